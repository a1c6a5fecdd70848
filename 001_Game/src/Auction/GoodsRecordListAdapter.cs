/*
 * Adapts a list of AuctionSell records to a grid of GoodsRecordItem rows. It reports the count,
 * creates rows with no button wiring, and fills each row from the record at its index.
 */
using Game.Common.FarmData;
using Game.Common.UI;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Auction {
    public class GoodsRecordListAdapter : IUIListAdapter<GoodsRecordItem> {
        private List<AuctionSell> data;

        public GoodsRecordListAdapter() { }

        public void Init(List<AuctionSell> data) {
            this.data = data;
        }

        /// <summary>
        /// A null list is treated as empty until Init supplies data.
        /// </summary>
        public int GetElementCount() {
            if (data == null) {
                return 0;
            }
            return data.Count;
        }

        public GoodsRecordItem OnElementBind(RectTransform transform) {
            GoodsRecordItem listElement = new GoodsRecordItem();
            listElement.Init(transform);
            return listElement;
        }

        public void OnElementRepaint(int index, GoodsRecordItem element) {
        }

        public void OnElementUpdate(int index, GoodsRecordItem element) {
            GoodsRecordItem item = (GoodsRecordItem)element;
            item.UpdateData(data[index]);
        }
    }
}
