/*
 * Shows the player's trade history in a grid list. SetListData hands a list of AuctionSell records
 * to GoodsRecordListAdapter, which fills one GoodsRecordItem per record, and the close button
 * hides the view. BindPresenter stores the presenter, but nothing else here uses it.
 */
using Framework.Core.MonoBehaviourAdapter;
using Game.Common.FarmData;
using Game.Common.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Auction {
    /// <summary>
    /// 交易记录界面
    /// </summary>
    public class AuctionRecordView : UIView {
        private UIGridListView<GoodsRecordItem> _listWidgetGoods;
        private GoodsRecordListAdapter _goodsRecordListAdapter;

        private IAuctionPresenter presenter;

        /// <summary>
        /// 构造
        /// </summary>
        public AuctionRecordView(RectTransform transform)
            : base(transform) {

            Button btnClose = transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(() => {
                OnCloseClick();
            });
            btnClose.onClick.AddListener(OnCloseClick);

            // Attaches a MonoBehaviourAdapter to the scroll view and links the grid to
            // GoodsRecordListAdapter, which supplies the record count and the row contents.
            var adapter = transform.Find("Content/ScrollView").gameObject.AddComponent<MonoBehaviourAdapter>();
            _listWidgetGoods = new UIGridListView<GoodsRecordItem>();
            _listWidgetGoods.InitMonoAdapter(adapter);
            _goodsRecordListAdapter = new GoodsRecordListAdapter();
            _listWidgetGoods.SetListAdapter(_goodsRecordListAdapter);
        }

        public void BindPresenter(IAuctionPresenter presenter) {
            this.presenter = presenter;
        }

        /// <summary>
        /// Replaces the record list, then repaints the grid from it.
        /// </summary>
        public void SetListData(List<AuctionSell> data) {
            _goodsRecordListAdapter.Init(data);
            _listWidgetGoods.Repaint();
        }

        public void RefreshList() {
            _listWidgetGoods.Refresh();
        }

        private void OnCloseClick() {
            this.Hide();
        }
    }
}
