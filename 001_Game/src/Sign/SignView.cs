/*
 * Renders the sign-in screen for SignModule: a day counter label and two containers of item cards,
 * row 0 for normal sign-in and row 1 for paid sign-in. Each setter picks the container by level,
 * takes the child at the day index and wraps it in a new SignItemView to set its state, gift icon
 * or gift count. No card wrappers are kept between calls. The close button only forwards to the
 * presenter.
 */
namespace Game.Sign
{
    using Framework.Core;
    using Game.Common.UI;
    using UnityEngine;
    using UnityEngine.UI;

    public class SignView : UIView
    {
        ISignPresenter presenter;

        Text _labelDay;
        /// <summary>
        /// SignModule also uses this name to load and unload this view's entity.
        /// </summary>
        public static string VIEW_NAME = "SignView";

        RectTransform _normalItemContainer;

        RectTransform _payItemContainer;

        public SignView(RectTransform transform) : base(transform)
        {
            Button btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(this.OnCloseClick);

            this._labelDay = transform.Find("Content/TabGroup/LabelDay").GetComponent<Text>();   //获取底端的签到时间这个节点

            //获取两个小卡片的父节点

            this._normalItemContainer = transform.Find("Content/Content1/Viewport/Content").GetComponent<RectTransform>();

            this._payItemContainer = transform.Find("Content/Content2/Viewport/Content").GetComponent<RectTransform>();
        }

        public void BindPresenter(ISignPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void SetSignItem(int level, int day, int status)
        {
            RectTransform container;
            // Any level other than 0 selects the paid container.
            if (level == 0)
            {
                container = this._normalItemContainer; //一级的container为normal的父节点
            }
            else
            {
                container = this._payItemContainer;
            }

            // day is a direct child index, so it must be below the container's child count.
            Transform itemTransform = container.GetChild(day); //获取对应第几天的小卡片父节点28个
            SignItemView itemView = new SignItemView(level, day, itemTransform.GetComponent<RectTransform>());//创建签到
            itemView.SetState(status);
        }

        public void SetSignItemGift(int level, int day, Sprite icon)
        {
            RectTransform container;
            if (level == 0)
            {
                container = this._normalItemContainer;
            }
            else
            {
                container = this._payItemContainer;
            }

            Transform itemTransform = container.GetChild(day);
            SignItemView itemView = new SignItemView(level, day, itemTransform.GetComponent<RectTransform>());
            itemView.SetGiftIcon(icon);
        }

        //声明底端的天数的时间
        public void SetSignDay(int day)
        {
            // For example, day 5 shows "5天".
            this._labelDay.text = string.Format("{0}天", day);
        }

        public void SetSignItemGiftCount(int level, int day, int value)
        {
            RectTransform container;
            if (level == 0)
            {
                container = this._normalItemContainer;
            }
            else
            {
                container = this._payItemContainer;
            }

            Transform itemTransform = container.GetChild(day);
            SignItemView itemView = new SignItemView(level, day, itemTransform.GetComponent<RectTransform>());
            itemView.RefreshGiftDesc(value);
        }

        private void OnCloseClick()
        {
            // The view does not hide itself. SignModule's OnCloseClick closes the Sign module,
            // whose OnClose hides this view.
            presenter.OnCloseClick();
        }
    }
}
