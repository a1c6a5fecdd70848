/*
 * Shop window that switches between buy, sell and smelt pages and forwards the user's choices to
 * an IGoodsPresenter. The constructor looks up every widget by path under "Content". It wires the
 * close button and four toggle groups: a top group that picks the page, and one group per page
 * that picks its sub-tab. Each toggle change first sets the matching UISwitchLayout and then tells
 * the presenter. The Set*ToggleIndex methods let the presenter drive the toggles back.
 * BindPresenter must run before any toggle changes, because those handlers call the presenter
 * directly.
 */
using Framework.Core;
using Framework.Core.UI;
using Game.Common;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Goods
{
    /// <summary>
    /// 商店界面
    /// </summary>
    public class GoodsView : UIView
    {
        private IGoodsPresenter presenter;

        private UIToggleGroup _toggleGroupView;

        private UISwitchLayout _switchView;

        private UIToggleGroup _toggleGroupBuyView;
        private UIToggleGroup _toggleGroupSellView;
        private UIToggleGroup _toggleGroupSmeltView;

        private UISwitchLayout _switchBuyView;
        private UISwitchLayout _switchSellView;
        private UISwitchLayout _switchSmeltView;

        public GoodsView(RectTransform transform) : base(transform)
        {
            var btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            // Closing always posts "change.effect" with IntValue 1, even when no presenter is
            // bound; only the presenter notification is conditional.
            btnClose.onClick.AddListener(() => 
            {
                if (presenter != null)
                {
                    presenter.OnCloseClick();
                }
                var bundle = new Bundle();
                bundle.IntValue = 1;
                EventManager.Post("change.effect", bundle);
            });

            _toggleGroupView = this.transform.Find("Content/ToggleGroup").GetComponent<UIToggleGroup>();
            _toggleGroupView.OnValueChange = OnToggleGroupViewChange;
            // The ViewRoot switch layout's activeIndex is driven by the top toggle index, so its
            // pages must be ordered like the top toggles.
            _switchView = this.transform.Find("Content/ViewRoot").GetComponent<UISwitchLayout>();

            _switchBuyView = this.transform.Find("Content/ViewRoot/ViewBuy").GetComponent<UISwitchLayout>();
            _switchSellView = this.transform.Find("Content/ViewRoot/ViewSell").GetComponent<UISwitchLayout>();
            _switchSmeltView = this.transform.Find("Content/ViewRoot/ViewSmelt").GetComponent<UISwitchLayout>();
            _toggleGroupBuyView = this.transform.Find("Content/ViewRoot/ViewBuy/ToggleGroup").GetComponent<UIToggleGroup>();
            _toggleGroupSellView = this.transform.Find("Content/ViewRoot/ViewSell/ToggleGroup").GetComponent<UIToggleGroup>();
            _toggleGroupSmeltView = this.transform.Find("Content/ViewRoot/ViewSmelt/ToggleGroup").GetComponent<UIToggleGroup>();
            _toggleGroupBuyView.OnValueChange = OnToggleGroupBuyViewChange;
            _toggleGroupSellView.OnValueChange = OnToggleGroupSellViewChange;
            _toggleGroupSmeltView.OnValueChange = OnToggleGroupSmeltViewChange;
        }

        public void BindPresenter(IGoodsPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void SetToggleGroupIndex(int index)
        {
            // SetToggleActive is only called when the index differs, so asking for the tab that is
            // already active does nothing.
            if (_toggleGroupView.GetActiveToggleIndex() != index)
            {
                _toggleGroupView.SetToggleActive(index);
            }
        }

        public void SetBuyToggleIndex(int index)
        {
            if (_toggleGroupBuyView.GetActiveToggleIndex() != index)
            {
                _toggleGroupBuyView.SetToggleActive(index);
            }
        }

        public void SetSmeltToggleIndex(int index)
        {
            if (_toggleGroupSmeltView.GetActiveToggleIndex() != index)
            {
                _toggleGroupSmeltView.SetToggleActive(index);
            }
        }

        private void OnToggleGroupViewChange(int index)
        {
            // The switch already points at the new page when OnToggleGroupChange runs, so the
            // presenter can rely on the new selection.
            _switchView.activeIndex = index;
            presenter.OnToggleGroupChange(index);
        }

        private void OnToggleGroupBuyViewChange(int index)
        {
            // Sub-page handlers follow the same order: the page's own switch first, then the
            // presenter call for that page.
            _switchBuyView.activeIndex = index;
            presenter.OnToggleGroupChangeBuy(index);
        }

        private void OnToggleGroupSellViewChange(int index)
        {
            _switchSellView.activeIndex = index;
            presenter.OnToggleGroupChangeSell(index);
        }

        private void OnToggleGroupSmeltViewChange(int index)
        {
            _switchSmeltView.activeIndex = index;
            presenter.OnToggleGroupChangeSmelt(index);
        }

        /// <summary>
        /// These getters read the toggle groups directly, so they reflect the user's clicks as well
        /// as the Set calls.
        /// </summary>
        public int GetBuyToggleIndex()
        {
            return _toggleGroupBuyView.GetActiveToggleIndex();
        }

        public int GetSellToggleIndex()
        {
            return _toggleGroupSellView.GetActiveToggleIndex();
        }
    }
}
