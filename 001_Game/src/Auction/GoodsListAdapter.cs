/*
 * Feeds a list of AuctionSellItem entries to a grid of GoodsListItem rows. It turns each row's
 * list, buy and unlist buttons into presenter calls that carry the row's position. Rows are
 * created once in OnElementBind and refilled in OnElementUpdate.
 */
using Game.Common.FarmData;
using Game.Common.UI;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Auction {
    public class GoodsListAdapter : IUIListAdapter<GoodsListItem> {
        private IAuctionPresenter presenter;
        private List<AuctionSellItem> data;

        public GoodsListAdapter() { }

        public void SetPresenter(IAuctionPresenter presenter) {
            this.presenter = presenter;
        }

        public void Init(List<AuctionSellItem> data) {
            this.data = data;
        }

        /// <summary>
        /// A null list counts as empty, so the grid can draw before Init is called.
        /// </summary>
        public int GetElementCount() {
            if (data != null) {
                return data.Count;
            }
            return 0;
        }

        public GoodsListItem OnElementBind(RectTransform transform) {
            GoodsListItem listElement = new GoodsListItem();
            listElement.Init(transform);
            // The listeners read listElement.index at click time, not at bind time, so a row that
            // is reused for another position reports its current index.
            listElement.btnList.onClick.AddListener(() => {
                OnListClick(listElement.index);
            });
            listElement.btnBuy.onClick.AddListener(() => {
                OnBuyClick(listElement.index);
            });
            listElement.btnUnlist.onClick.AddListener(() => {
                OnUnlistClick(listElement.index);
            });
            return listElement;
        }

        public void OnElementRepaint(int index, GoodsListItem element) {
        }

        public void OnElementUpdate(int index, GoodsListItem element) {
            GoodsListItem item = (GoodsListItem)element;
            item.UpdateData(data[index]);
        }

        /// <summary>
        /// The index is ignored here; the list button asks the presenter to open the listing flow
        /// without referring to any row.
        /// </summary>
        private void OnListClick(int index) {
            presenter.OnListShopClick();
        }

        private void OnBuyClick(int index) {
            presenter.OnAuctionItemBuy(index);
        }

        private void OnUnlistClick(int index) {
            presenter.OnAuctionItemUnlist(index);
        }
    }
}
