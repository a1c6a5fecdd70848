/*
 * Drives the listing panel where the player picks an owned item or animal, sets a quantity and a
 * total price, and confirms. The constructor wires each button and the category toggle group
 * either to local handlers or to the presenter. BindPresenter must run before the confirm button,
 * a toggle or a list row is used. Quantity lives in _count, with _maxCount as its ceiling. The
 * price label also serves as the stored total price: SetUnitPrice seeds it, the price buttons
 * parse and rewrite it, and GetPrice reads it back.
 */
using DG.Tweening;
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using Framework.Core.UI;
using Game.Common.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Auction {
    /// <summary>
    /// 上架商品界面
    /// </summary>
    public class AuctionListView : UIView {
        private UIToggleGroup _toggleGroup;
        private UIGridListView<ListShopListItem> _listWidgetListShop;
        private ListShopListAdapter _listShopListAdapter;
        private Text _labelPrice;
        private Text _labelCount;
        private Transform _nodeCount;

        /// <summary>
        /// Upper bound for _count, checked by OnAddClick and set through SetMaxCount.
        /// </summary>
        private int _maxCount = 1;   // 可上架最大数量
        private int _count = 1;
        private int _unitPrice = 1;
        /// <summary>
        /// Per-unit step for the price buttons; each click moves the total by _deltaPrice * _count.
        /// </summary>
        private int _deltaPrice;     // 每次乘变化的值

        private IAuctionPresenter presenter;

        /// <summary>
        /// 构造
        /// </summary>
        public AuctionListView(RectTransform transform)
            : base(transform) {

            var btnClose = transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(() => {
                OnCloseClick();
            });

            // 加减数量
            var btnCountAdd = transform.Find("Content/Info/Count/BtnAdd").GetComponent<Button>();
            var btnCountDel = transform.Find("Content/Info/Count/BtnDel").GetComponent<Button>();
            var pressBtnAdd = new UIPressButton(btnCountAdd.transform);
            pressBtnAdd.SetClickEvent(OnAddClick);
            var pressBtnDel = new UIPressButton(btnCountDel.transform); ;
            pressBtnDel.SetClickEvent(OnDelClick);

            // 加减价格
            var btnPriceAdd = this.transform.Find("Content/Info/Price/BtnAdd").GetComponent<Button>();
            btnPriceAdd.onClick.AddListener(OnAddPriceClick);
            var btnPriceDel = this.transform.Find("Content/Info/Price/BtnDel").GetComponent<Button>();
            btnPriceDel.onClick.AddListener(OnDelPriceClick);

            // 上架
            var btnList = transform.Find("Content/BtnList").GetComponent<Button>();
            btnList.onClick.AddListener(() => {
                // There is no null check here, so BindPresenter must have run before this button
                // is pressed.
                presenter.OnListShopConfirmClick();
            });

            _labelPrice = transform.Find("Content/Info/Price/LabelValue").GetComponent<Text>();
            _labelCount = transform.Find("Content/Info/Count/LabelValue").GetComponent<Text>();
            _nodeCount = transform.Find("Content/Info/Count");

            // Attaches a MonoBehaviourAdapter to the scroll view and links the grid to
            // ListShopListAdapter, which supplies the row count and the row contents.
            var adapter = transform.Find("Content/ScrollView").gameObject.AddComponent<MonoBehaviourAdapter>();
            _listWidgetListShop = new UIGridListView<ListShopListItem>();
            _listShopListAdapter = new ListShopListAdapter();
            _listWidgetListShop.InitMonoAdapter(adapter);
            _listWidgetListShop.SetListAdapter(_listShopListAdapter);

            _toggleGroup = transform.Find("Content/ToggleGroup").GetComponent<UIToggleGroup>();
            _toggleGroup.OnValueChange = OnToggleGroupChange;
        }

        public void BindPresenter(IAuctionPresenter presenter) {
            this.presenter = presenter;
            _listShopListAdapter.SetPresenter(presenter);
        }

        private void OnAddClick() {
            // Increments stop once _count reaches _maxCount, and decrements stop at 1, so the
            // count stays within 1.._maxCount.
            if (_count == _maxCount)
                return;

            _count++;
            OnCountChange();
        }

        private void OnDelClick() {
            if (_count == 1)
                return;

            _count--;
            OnCountChange();
        }

        /// <summary>
        /// Rebuilds the price label from scratch as _count * _unitPrice, so any adjustment made
        /// with the price buttons is dropped whenever the count changes; for example, unit 10 and
        /// count 3 give 30.
        /// </summary>
        private void OnCountChange() {
            _labelCount.text = _count.ToString();
            _labelPrice.text = (_count * _unitPrice).ToString();
        }

        // 加价格
        private void OnAddPriceClick() {
            // The label holds the current total, not a unit price. The ceiling is twice the base
            // total: with unit 10, count 3 and delta 2 the maximum is 60, a click from 30 gives
            // 36, and a click from 58 is clamped to 60. At or above the ceiling a toast is posted
            // instead.
            int price = int.Parse(_labelPrice.text);
            int maxPrice = _unitPrice * 2 * _count;
            if (price >= maxPrice) {
                Bundle bundle = new Bundle();
                bundle.StringValue = "价格不能高于基础价格2倍。";
                EventManager.Post("Toast", bundle);
                return;
            }

            price += _deltaPrice * _count;
            price = Mathf.Min(maxPrice, price);
            _labelPrice.text = price.ToString();
        }

        // 减价格
        private void OnDelPriceClick() {
            // The floor is the base total _unitPrice * _count. With unit 10, count 3 and delta 2,
            // a click from 36 gives 30, a click from 31 is clamped to 30, and at 30 a toast is
            // posted instead.
            int price = int.Parse(_labelPrice.text);
            int minPrice = _unitPrice * _count;

            if (price <= minPrice) {
                Bundle bundle = new Bundle();
                bundle.StringValue = "价格不能低于基础价格。";
                EventManager.Post("Toast", bundle);
                return;
            }

            price -= _deltaPrice * _count;
            price = Mathf.Max(minPrice, price);
            _labelPrice.text = price.ToString();
        }

        public void SetNodeCountActive(bool active) {
            _nodeCount.gameObject.SetActive(active);
        }

        /// <summary>
        /// Writes only the label and leaves _count unchanged; GetCount reads the label, not _count.
        /// </summary>
        public void SetCount(int value) {
            _labelCount.text = value.ToString();
        }

        public int GetCount() {
            return int.Parse(_labelCount.text);
        }

        public void SetMaxCount(int value) {
            _maxCount = value;
        }

        /// <summary>
        /// Resets _count to 1 and shows the unit price as the total, which matches a count of 1;
        /// the count label is not touched here.
        /// </summary>
        public void SetUnitPrice(int value, int deltaPrice) {
            _count = 1;
            _unitPrice = value;
            _deltaPrice = deltaPrice;
            _labelPrice.text = value.ToString();
        }

        public int GetPrice() {
            return int.Parse(_labelPrice.text);
        }

        /// <summary>
        /// Replaces the adapter's list of rows, which are LiveStock or Item objects, then repaints
        /// the grid from it.
        /// </summary>
        public void SetListData(List<object> data) {
            _listShopListAdapter.Init(data);
            _listWidgetListShop.Repaint();
        }

        public void RefreshList() {
            _listWidgetListShop.Refresh();
        }

        /// <summary>
        /// Forwards the chosen tab index to the presenter; SetToggleGroupIndex sets the tab from
        /// code instead.
        /// </summary>
        private void OnToggleGroupChange(int index) {
            presenter.OnListShopClassicClick(index);
        }

        public void SetToggleGroupIndex(int index) {
            _toggleGroup.SetToggleActive(index);
        }

        private void OnCloseClick() {
            this.Hide();
        }
    }
}
