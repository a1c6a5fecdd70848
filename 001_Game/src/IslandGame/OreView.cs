/*
 * Ore popup that shows an item icon, its count and a line of text. OK forwards to the presenter's
 * OnGetOreClick when a presenter is set, while close only hides the popup without notifying the
 * presenter. The widgets are found in OnBind, so the setters must run after binding.
 */
using Game.Common.UI;
using Game.Common;
using Framework.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Game.IslandGame
{
    public class OreView : BaseView
    {
        private Text _label;
        private Button _btnOk;
        private Button _btnClose;
        private Text _labelCount;
        private Image _spriteOre;

        private IIslandGamePresenter _presenter;

        protected override void OnBind()
        {
            _label = transform.Find("Content/LabelContent").GetComponent<Text>();
            _btnOk = transform.Find("Content/BtnOk").GetComponent<Button>();
            _btnOk.onClick.AddListener(()=>
            {
                if(_presenter != null)
                {
                    _presenter.OnGetOreClick();
                }
            });
            _btnClose = transform.Find("Content/BtnClose").GetComponent<Button>();
            _btnClose.onClick.AddListener(OnCancelClick);
            _labelCount = transform.Find("Content/Ore/Text").GetComponent<Text>();
            _spriteOre = transform.Find("Content/Ore/Sprite").GetComponent<Image>();
        }

        public void SetPresenter(IIslandGamePresenter presenter)
        {
            _presenter = presenter;
        }

        private void OnCancelClick()
        {
            Hide();
        }

        /// <summary>
        /// The icon path comes from IconUtil for itemId and is loaded through ResManager. The count
        /// is shown as plain digits.
        /// </summary>
        public void SetOre(int itemId, int itemCount)
        {
            _labelCount.text = itemCount.ToString();
            var ironPath = IconUtil.GetGoodsIcon(itemId);
            var sprite = Framework.Core.Manager<ResManager>.Instance.Load<Sprite>(ironPath);
            _spriteOre.sprite = sprite;
        }

        public void SetLabel(string content)
        {
            _label.text = content;
        }
    }
}
