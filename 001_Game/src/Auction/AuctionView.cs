/*
 * Runs the main auction screen: a paged grid of sale entries, three tabs (animal, scissors and the
 * player's own shop), a tax label, and a my-shop panel with back and record buttons. Every button
 * forwards to the presenter, and each handler skips the call while no presenter is bound. The tabs
 * are highlighted locally before the presenter is told. Choosing the my-shop tab also hides the
 * other two tabs until ResetToggleGroup shows them again. Grid rows come from GoodsListAdapter,
 * which receives the same presenter.
 */
using DG.Tweening;
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using Framework.Core.UI;
using Game.Common.FarmData;
using Game.Common.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Auction {
    /// <summary>
    /// 商城界面
    /// </summary>
    public class AuctionView : UIView {
        private UIGridListView<GoodsListItem> _listWidgetGoods;
        private GoodsListAdapter _goodsListAdapter;

        /// <summary>
        /// Collected from the ToggleGroup children in hierarchy order; the tab handlers treat
        /// indices 0, 1 and 2 as the animal, scissors and my-shop tabs.
        /// </summary>
        private UIToggle[] _toggles;
        private Button _btnLeft;
        private Button _btnRight;
        private Text _labelTax;
        private Button _btnBack;
        private Transform _nodeMyShop;


        private IAuctionPresenter presenter;


        /// <summary>
        /// 构造
        /// </summary>
        public AuctionView(RectTransform transform)
            : base(transform) {

            Button btnClose = transform.Find("Content/BtnClose").GetComponent<Button>();

            btnClose.onClick.AddListener(() => {
                if (presenter != null)
                    presenter.OnCloseClick();
            });

            // _btnLeft and _btnRight page backward and forward; SetLeftBtnActive and
            // SetRightBtnActive show or hide them.
            _btnLeft = transform.Find("Content/BtnUp").GetComponent<Button>();
            _btnLeft.onClick.AddListener(() => {
                if (presenter != null)
                    presenter.OnPrePageClick();
            });

            _btnRight = transform.Find("Content/BtnDown").GetComponent<Button>();
            _btnRight.onClick.AddListener(() => {
                if (presenter != null)
                    presenter.OnNextPageClick();
            });

            _nodeMyShop = transform.Find("Content/NodeMyShop");
            _btnBack = transform.Find("Content/NodeMyShop/BtnBack").GetComponent<Button>();
            _btnBack.onClick.AddListener(() => {
                if (presenter != null)
                    presenter.OnMyShopBackClick();
            });
            var btnRecord = transform.Find("Content/NodeMyShop/BtnRecord").GetComponent<Button>();
            btnRecord.onClick.AddListener(() => {
                if (presenter != null)
                    presenter.OnRecordClick();
            });

            var btnAnimal = transform.Find("Content/ToggleGroup/Toggle0/BtnToggle").GetComponent<Button>();
            btnAnimal.onClick.AddListener(() => {
                OnAnimalClick();
            });

            var btnScissors = transform.Find("Content/ToggleGroup/Toggle1/BtnToggle").GetComponent<Button>();
            btnScissors.onClick.AddListener(() => {
                OnScissorsClick();
            });

            var btnMyShop = transform.Find("Content/ToggleGroup/Toggle2/BtnToggle").GetComponent<Button>();
            btnMyShop.onClick.AddListener(() => {
                OnMyShopClick();
            });

            // The MonoBehaviourAdapter on the sell scroll view is handed to the grid, whose rows
            // are supplied by GoodsListAdapter.
            var adapter = transform.Find("Content/ViewSell/ScrollView").gameObject.AddComponent<MonoBehaviourAdapter>();
            _listWidgetGoods = new UIGridListView<GoodsListItem>();
            _goodsListAdapter = new GoodsListAdapter();
            _listWidgetGoods.InitMonoAdapter(adapter);
            _listWidgetGoods.SetListAdapter(_goodsListAdapter);

            _labelTax = transform.Find("Content/LabelTax").GetComponent<Text>();

            _toggles = transform.Find("Content/ToggleGroup").GetComponentsInChildren<UIToggle>();
        }

        public void BindPresenter(IAuctionPresenter presenter) {
            this.presenter = presenter;
            _goodsListAdapter.SetPresenter(this.presenter);
        }

        /// <summary>
        /// Deselects every tab and makes all of them visible again, undoing the hiding done by
        /// OnMyShopClick.
        /// </summary>
        public void ResetToggleGroup() {
            for (var i = 0; i < _toggles.Length; i++) {
                _toggles[i].SetActive(false);
                _toggles[i].gameObject.SetActive(true);
            }
        }

        public void SetMyShopBtnActive(bool active) {
            _nodeMyShop.gameObject.SetActive(active);
        }

        public void SetLeftBtnActive(bool active) {

            _btnLeft.gameObject.SetActive(active);
        }

        public void SetRightBtnActive(bool active) {
            _btnRight.gameObject.SetActive(active);
        }

        /// <summary>
        /// Expects a fraction, so a value of 0.25 is shown as 赋税: 25%.
        /// </summary>
        public void SetTax(float value) {
            _labelTax.text = string.Format("赋税: {0}%", value * 100);
        }

        /// <summary>
        /// The tab handlers below check presenter for null, like the buttons above.
        /// </summary>
        private void OnAnimalClick() {
            for (var i = 0; i < _toggles.Length; i++) {
                _toggles[i].SetActive(i == 0);
            }
            if (presenter != null)
                presenter.OnAnimalClick();
        }

        private void OnScissorsClick() {
            for (var i = 0; i < _toggles.Length; i++) {
                _toggles[i].SetActive(i == 1);
            }
            if (presenter != null)
                presenter.OnScissorsClick();
        }

        /// <summary>
        /// Unlike the other two tabs, this one hides the tab objects that are not selected and
        /// opens the my-shop panel; ResetToggleGroup reverses the hiding.
        /// </summary>
        private void OnMyShopClick() {
            for (var i = 0; i < _toggles.Length; i++) {
                _toggles[i].SetActive(i == 2);
                _toggles[i].gameObject.SetActive(i == 2);
            }
            _nodeMyShop.gameObject.SetActive(true);
            if (presenter != null)
                presenter.OnMyShopClick();
        }

        #region 拍卖列表
        /// <summary>
        /// Does the same as BindPresenter: it stores the presenter and passes it to the grid
        /// adapter so that row buttons can reach it.
        /// </summary>
        public void SetPresenter(IAuctionPresenter presenter) {
            this.presenter = presenter;
            _goodsListAdapter.SetPresenter(presenter);
        }

        /// <summary>
        /// Replaces the sale list held by the adapter, then repaints the grid.
        /// </summary>
        public void SetListData(List<AuctionSellItem> data) {
            _goodsListAdapter.Init(data);
            _listWidgetGoods.Repaint();
        }

        public void RefreshList() {
            _listWidgetGoods.Refresh();
        }
        #endregion

    }
}
