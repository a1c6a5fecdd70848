/*
 * Fills one trade-history row from an AuctionSell record: timestamp, order id, count, price, icon
 * and the buyer name label. It also picks a bought or sold state by comparing the record's buyer
 * with the cached current player. The name label is hidden rather than filled.
 */
using Framework.Core;
using Game.Common;
using Game.Common.FarmData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Auction {
    public class GoodsRecordItem : UIListElement {
        private Transform _nodeRootBuy;
        private Text _labelCost;
        private Text _labelName;
        private Text _labelCount;
        private Text _labelOrderId;
        private Image _spriteIcon;

        private Text _labelTime;
        private Text _labelSellState;
        private Text _labelBuyer;

        public GoodsRecordItem() { }

        public void UpdateData(AuctionSell data) {
            this._nodeRootBuy.gameObject.SetActive(true);
            // Formats the operation time as year/month/day followed by 24-hour
            // hours:minutes:seconds.
            this._labelTime.text = data.OpTime.ToString("yyyy/MM/dd HH:mm:ss");
            this._labelOrderId.text = data.RecordID.ToString();
            this._labelName.gameObject.SetActive(false);
            if (data.ItemFrom == 3) {
                this._labelCount.text = string.Format("{0}斤", data.ItemCount);
            } else {
                this._labelCount.text = data.ItemCount.ToString();
            }
            this._labelCost.text = data.Coin.ToString();

            Player player = CacheManager.GetData<Player>();

            // Marks the record as bought when the current player is the buyer, and as sold in
            // every other case.
            if (player.PlayerID == data.BuyerID) {
                this._labelSellState.text = "已买入";
            } else {
                this._labelSellState.text = "已卖出";
            }

            // The buyer label shows BuyerName for both bought and sold records.
            this._labelBuyer.text = string.Format("{0}", data.BuyerName);

            string path = IconUtil.GetItemIconPath(data.ItemFrom, data.ItemID);

            Sprite sprite = Manager<ResManager>.Instance.Load<Sprite>(path);
            this._spriteIcon.sprite = sprite;
        }

        /// <summary>
        /// Resolves all child widgets by path once; UpdateData relies on them having been found.
        /// </summary>
        protected override void OnBind() {
            _nodeRootBuy = transform.Find("RootBuy");
            _labelCost = transform.Find("RootBuy/LabelCost").GetComponent<Text>();
            _labelTime = transform.Find("RootBuy/LabelTime").GetComponent<Text>();
            _labelName = transform.Find("RootBuy/LabelName").GetComponent<Text>();
            _labelCount = transform.Find("RootBuy/LabelCount").GetComponent<Text>();
            _labelOrderId = transform.Find("RootBuy/LabelOrderId").GetComponent<Text>();
            _labelOrderId = transform.Find("RootBuy/LabelOrderId").GetComponent<Text>();
            _labelSellState = transform.Find("RootBuy/LabelSellState").GetComponent<Text>();
            _labelBuyer = transform.Find("RootBuy/LabelBuyPlayer").GetComponent<Text>();
            _spriteIcon = transform.Find("RootBuy/Goods/Sprite").GetComponent<Image>();
        }
    }
}
