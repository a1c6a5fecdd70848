/*
 * Builds the daily sign-in panel. The constructor looks up each widget by child path, creates two
 * seven-slot reward rows (level 0 normal, level 1 high), and routes close, slot and tab clicks to
 * an ISignPresenter. The presenter must be attached with BindPresenter before any slot is clicked.
 * After that it drives the display through setters that take a level and a slot index. The tab
 * toggle group and the switch layout are kept in step, so choosing a tab shows the matching row,
 * and a separate confirmation popup forwards its OK button to the same presenter interface.
 */
using DG.Tweening;
using Framework.Core;
using Game.Common.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Sign
{
    public class SignView : UIView
    {
        public static string VIEW_NAME = "SignView";

        private ISignPresenter presenter;

        /// <summary>
        /// Level 0 row; slot clicks from it report level 0.
        /// </summary>
        SignLevelView _normalView;
        /// <summary>
        /// Level 1 row; the setters pick it for any level other than 0.
        /// </summary>
        SignLevelView _highView;
        Framework.Core.UI.UIToggleGroup _toggleGroupViews;
        Framework.Core.UI.UISwitchLayout _switchViews;
        UnityEngine.UI.Text _labelSignDay;

        public SignView(RectTransform transform) : base(transform)
        {
            Button btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(() =>
            {
                // The close button tolerates a missing presenter, so clicking it before
                // BindPresenter does nothing.
                if (presenter != null)
                {
                    presenter.OnCloseClick();
                }
            });

            _switchViews = this.transform.Find("Content").GetComponent<Framework.Core.UI.UISwitchLayout>();
            _toggleGroupViews = this.transform.Find("Content/ToggleGroup").
                GetComponent<Framework.Core.UI.UIToggleGroup>();
            // This is a plain assignment, so it replaces any handler set earlier rather than
            // adding one.
            _toggleGroupViews.OnValueChange = OnToggleGroupViewsChange;

            _normalView = new SignLevelView(this.transform.Find("Content/Normal"));
            _highView = new SignLevelView(this.transform.Find("Content/High"));
            // The loop is bounded by the normal row's slot count (seven, see SignLevelView) but
            // also indexes the high row, so both rows need the same number of slots.
            for (int i = 0; i < _normalView.items.Count; i++)
            {
                // Each lambda needs its own copy because the for variable is shared across
                // iterations; capturing i directly would make every button report its final value,
                // 7.
                int index = i;
                _normalView.items[index].btn.onClick.AddListener(() => {
                    OnSignClick(0, index);
                });

                _highView.items[index].btn.onClick.AddListener(() =>
                {
                    OnSignClick(1, index);
                });
            }

            _labelSignDay = this.transform.Find("Content/LabelDay").GetComponent<Text>();
        }

        public void BindPresenter(ISignPresenter presenter)
        {
            this.presenter = presenter;
        }

        void OnSignClick(int level,int index)
        {            
            // Unlike the close button, this path has no null check, so BindPresenter must run
            // before any slot is clicked.
            presenter.OnSignClick(level, index);
        }
        
        public void SetSignDay(int day)
        {
            // The day number is inserted into a fixed text template with no range check.
            _labelSignDay.text = string.Format("今日签到第{0}天", day);
        }

        public void SetSignItem(int level,int index,int signState)
        {
            // Level 0 picks the normal row; every other value, negatives included, picks the high
            // row. The index must be 0 to 6, or the list indexer throws.
            SignLevelView levelView = level == 0 ? _normalView : _highView;
            SignItem signItem = levelView.items[index];
            // Any value other than 0 or 1 falls through to the greyed branch, so only state 1
            // leaves the button enabled.
            if (signState == 0)
            {
                //已领取        
                signItem.nodeLight.gameObject.SetActive(true);
                signItem.nodeSign.gameObject.SetActive(true);
                signItem.nodeMask.gameObject.SetActive(true);

                signItem.btn.interactable = false;
            }else if(signState == 1)
            {
                //可领取
                signItem.nodeLight.gameObject.SetActive(true);
                signItem.nodeSign.gameObject.SetActive(false);
                signItem.nodeMask.gameObject.SetActive(false);

                signItem.btn.interactable = true;

            }
            else
            {
                //不可领取  灰色
                signItem.nodeLight.gameObject.SetActive(false);
                signItem.nodeSign.gameObject.SetActive(false);
                signItem.nodeMask.gameObject.SetActive(true);

                signItem.btn.interactable = false;
            }
        }

        public void SetSignItemGiftCount(int level, int index,int count)
        {
            SignLevelView levelView = level == 0 ? _normalView : _highView;
            SignItem signItem = levelView.items[index];
            // The count is prefixed with x, for example 5 becomes x5.
            signItem.labelCount.text = string.Format("x{0}", count);            
        }
        
        public void SetSignItemGift(int level, int index,Sprite sprite)
        {
            SignLevelView levelView = level == 0 ? _normalView : _highView;
            SignItem signItem = levelView.items[index];
            signItem.spriteReward.sprite = sprite;            
            // SetNativeSize resizes the Image to the sprite's own pixel size, so reward icons of
            // different sizes are not stretched to one box.
            signItem.spriteReward.SetNativeSize();
        }

        void OnToggleGroupViewsChange(int index)
        {
            // The toggle index becomes the switch layout's active index, so the tab order has to
            // match the layout's page order.
            _switchViews.activeIndex = index;
        }

    }

    /// <summary>
    /// Wraps one reward row and collects its seven slots from children named Item0 to Item6, in
    /// index order.
    /// </summary>
    public class SignLevelView
    {
        public Transform transform;
        public List<SignItem> items = new List<SignItem>();
        public SignLevelView(Transform transform)
        {
            this.transform = transform;
            for(int i = 0; i < 7; i++)
            {
                SignItem item = new SignItem(this.transform.Find("Item" + i));
                items.Add(item);
            }
        }
        
    }

    /// <summary>
    /// Caches the parts of one reward slot. The button sits on the slot root, and the light, stamp,
    /// mask, icon and count are found by child name for SignView.SetSignItem and the gift setters.
    /// </summary>
    public class SignItem
    {
        public Transform transform;
        public Transform nodeSign;
        public Transform nodeMask;
        public Image spriteReward;
        public Text labelCount;
        public Transform nodeLight;
        public Button btn;
        public SignItem(Transform transform)
        {
            this.transform = transform;
            btn = this.transform.GetComponent<Button>();
            nodeSign = this.transform.Find("NodeSign");
            nodeMask = this.transform.Find("Mask");
            spriteReward = this.transform.Find("Sprite").GetComponent<Image>();
            labelCount = this.transform.Find("Label").GetComponent<Text>();
            nodeLight = this.transform.Find("NodeLight");
        }
        
    }

    /// <summary>
    /// Confirmation popup: cancel hides it locally, while OK is handed to the presenter's paid
    /// sign-in handler.
    /// </summary>
    public class SignToastView : UIView
    {
        ISignPresenter presenter;
        Text _labelContent;

        public SignToastView(RectTransform transform) : base(transform)
        {
            _labelContent = this.transform.Find("Content/LabelContent").GetComponent<Text>();

            Button btnCancel = this.transform.Find("Content/BtnCancel").GetComponent<Button>();
            btnCancel.onClick.AddListener(OnCloseClick);

            Button btnOk = this.transform.Find("Content/BtnOk").GetComponent<Button>();
            btnOk.onClick.AddListener(() => {
                // With no presenter bound, OK does nothing.
                if (presenter != null)
                {
                    presenter.OnOpenPaySignClick();
                }
            });
        }

        public void BindPresenter(ISignPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void SetToast(string message)
        {
            _labelContent.text = message;
        }

        void OnCloseClick()
        {
            Hide();
        }
    }
}
