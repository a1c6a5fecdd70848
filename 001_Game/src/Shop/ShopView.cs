/*
 * Root view of the shop window. It wires the close and exchange-record buttons, the main tab
 * group, the red-stone sub-tabs and the recharge-card exchange button, and routes each of them to
 * the bound presenter. Main-tab changes only notify the presenter. The main page is shown through
 * OnViewIndexChange, while the red-stone sub-page is switched here directly. BindPresenter must
 * run before any tab change or card exchange, since those handlers call the presenter without
 * checking it.
 */
using Framework.Core;
using Framework.Core.UI;
using Game.Common;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Shop
{
    class ShopView : UIView
    {
        private IShopPresenter presenter;

        private UIToggleGroup _toggleGroupWrapper;
        private UISwitchLayout _switchClickMode;
        private UISwitchLayout _switchRedStoneView;
        private BuyRedStoneView _rechargeMoneyView;
        private RechargeCardView _rechargeCardView;

        public ShopView(RectTransform transform) : base(transform)
        {
            Button closeBtn = transform.Find("Content/BtnClose").GetComponent<Button>();
            closeBtn.onClick.AddListener(() =>
            {
                if (presenter != null) {
                    presenter.OnCloseClick();
                }
                // The close click also posts a "change.effect" event carrying IntValue 1, whether
                // or not a presenter is bound.
                Bundle obj = new Bundle();
                obj.IntValue = 1;
                EventManager.Post("change.effect", obj);
            });
            Button exchangeRecordBtn = transform.Find("Content/ViewRoot/ViewExchange/BtnRecord").GetComponent<Button>();
            exchangeRecordBtn.onClick.AddListener(() =>
            {
                if (presenter != null)
                {
                    presenter.OnExchangeRealRecordClick();
                }
            });
            _toggleGroupWrapper = transform.Find("Content/ToggleGroup").GetComponent<UIToggleGroup>();
            _toggleGroupWrapper.OnValueChange = OnToggleGroupChange;
            _switchClickMode = transform.Find("Content/ViewRoot").GetComponent<UISwitchLayout>();
            _switchRedStoneView = transform.Find("Content/ViewRoot/ViewRedStone").GetComponent<UISwitchLayout>();
            // The red-stone tab's second page: redeem a recharge card.
            transform.Find("Content/ViewRoot/ViewRedStone/ToggleGroup").GetComponent<UIToggleGroup>().OnValueChange = OnToggleGroupRechargeChange;
            _rechargeCardView = new RechargeCardView(transform.Find("Content/ViewRoot/ViewRedStone/ViewRechargeCard"));
            // Sends the input field's text as typed, with no trimming here.
            _rechargeCardView.btnExchange.onClick.AddListener(() => presenter.OnExchangeCardClick(_rechargeCardView.editCardNumber.text));

        }

        public void BindPresenter(IShopPresenter presenter)
        {
            this.presenter = presenter;
        }
        public void SetToggleGroup(int index)
        {
            // This selects a tab from code, for example to open the shop on a given page; the page
            // follows, as after a tab click.
            _toggleGroupWrapper.SetToggleActive(index);
            OnToggleGroupChange(index);
        }

        private void OnToggleGroupChange(int index)
        {
            presenter.OnToggleGroupChange(index);
        }

        private void OnToggleGroupRechargeChange(int index)
        {
            presenter.OnToggleGroupRechargeChange(index);
            // Sub-tab 0 shows page 0 of the red-stone layout and any other index shows page 1, so
            // a third sub-tab would share page 1.
            if (index == 0)
            {
                _switchRedStoneView.activeIndex = 0;
            }
            else
            {
                _switchRedStoneView.activeIndex = 1;
            }
        }

        public void OnViewIndexChange(int index)
        {
            // Switches the main ViewRoot layout to the page at index; unlike SetToggleGroup, it
            // neither moves the tab highlight nor notifies the presenter.
            _switchClickMode.activeIndex = index;
        }

    }
}
