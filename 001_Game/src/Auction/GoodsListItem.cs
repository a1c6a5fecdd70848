/*
 * Shows one auction entry, either as a lone list button for a placeholder slot or as the buy panel
 * with order id, name, count, price and icon. If the entry belongs to the current player, the row
 * offers unlisting and runs a per-frame countdown to the entry's end time on the id label.
 * Otherwise it offers buying and shows the seller's name. Because rows are reused, each real entry
 * first stops any countdown left on the label.
 */
using Framework.Core;
using Game.Common;
using Game.Common.FarmData;
using Game.Common.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Auction {
    public class GoodsListItem : UIListElement {
        public Button btnList;
        public Button btnBuy;
        public Button btnUnlist;

        private Transform _nodeRootBuy;
        private Text _labelCost;
        private Text _labelName;
        private Text _labelCount;
        private Text _labelOrderId;
        private Image _spriteIcon;

        private Text _labelId;
        private IAuctionPresenter presenter;

        public GoodsListItem() { }

        public void SetPresenter(IAuctionPresenter presenter) {
            this.presenter = presenter;
        }

        public void UpdateData(AuctionSellItem data) {
            // A RecordID of -1 marks a placeholder slot that shows only the list button; the buy
            // panel's labels keep whatever they held before.
            if (data.RecordID == -1) {
                btnList.gameObject.SetActive(true);
                _nodeRootBuy.gameObject.SetActive(false);
            } else {
                btnList.gameObject.SetActive(false);
                _nodeRootBuy.gameObject.SetActive(true);

                _labelOrderId.text = data.RecordID.ToString();
                _labelName.text = data.ItemName;
                // For ItemFrom 3 the count gets a 斤 suffix, so 12 shows as 12斤; other sources show
                // the bare number.
                if (data.ItemFrom == 3) {
                    this._labelCount.text = string.Format("{0}斤", data.ItemCount);
                } else {
                    this._labelCount.text = data.ItemCount.ToString();
                }
                this._labelCost.text = data.Coin.ToString();
                Player player = CacheManager.GetData<Player>();

                // Stops any countdown that a previous entry started on this reused label, so it
                // cannot overwrite the new text.
                _labelId.StopAllCoroutines();
                if (player.PlayerID == data.PlayerID) {
                    btnBuy.gameObject.SetActive(false);
                    btnUnlist.gameObject.SetActive(true);
                    // Both times are compared in ticks; if the end time has already passed, the
                    // expired text is shown instead of starting a countdown.
                    long ticks = DateTime.Now.Ticks;
                    long endTime = data.EndTime.Ticks;
                    if (ticks >= endTime) {
                        _labelId.text = "已到期！";
                    } else {
                        _labelId.StartCoroutine(UpdateTime(endTime));
                    }
                } else {
                    btnBuy.gameObject.SetActive(true);
                    btnUnlist.gameObject.SetActive(false);
                    _labelId.text = string.Format("卖家: {0}", data.NickName);
                }
                string path = IconUtil.GetItemIconPath(data.ItemFrom, data.ItemID);
                Sprite sprite = Manager<ResManager>.Instance.Load<Sprite>(path);
                this._spriteIcon.sprite = sprite;
            }
        }

        /// <summary>
        /// Rewrites the label every frame until the end time passes, then stops all coroutines on
        /// the label, this one included.
        /// </summary>
        IEnumerator UpdateTime(long expriedTime) {
            while (true) {
                long nowTime = DateTime.Now.Ticks;
                long leftTime = expriedTime - nowTime;

                if (leftTime < 0) {
                    _labelId.StopAllCoroutines();
                    _labelId.text = "已到期！";
                } else {
                    // The remaining ticks become a DateTime whose hour, minute and second fields
                    // give the clock part, while whole days come from integer division by
                    // TicksPerDay. For example, 1 day 2 h 3 min 4 s left gives totalDay 1 and Hour
                    // 2, so the label reads 剩余时间：26:03:04; under a day the HH:mm:ss format is used
                    // directly.
                    DateTime time = new DateTime(leftTime);
                    float totalDay = Mathf.Floor((float)(leftTime / TimeSpan.TicksPerDay));

                    if (totalDay > 0.0f) {
                        string minuteAndSecond = time.ToString("mm:ss");
                        float totalHours = totalDay * 24 + time.Hour;
                        _labelId.text = string.Format("剩余时间：{0}:{1}", totalHours, minuteAndSecond);
                    } else {
                        _labelId.text = time.ToString("剩余时间：HH:mm:ss");
                    }
                }

                yield return null;
            }
        }

        /// <summary>
        /// Resolves the child widgets by path once; the row prefab must have BtnList and the
        /// RootBuy subtree under these names.
        /// </summary>
        protected override void OnBind() {
            btnList = transform.Find("BtnList").GetComponent<Button>();
            _nodeRootBuy = transform.Find("RootBuy");
            btnBuy = transform.Find("RootBuy/BtnBuy").GetComponent<Button>();
            btnUnlist = transform.Find("RootBuy/BtnUnlist").GetComponent<Button>();
            _labelCost = transform.Find("RootBuy/LabelCost").GetComponent<Text>();
            _labelId = transform.Find("RootBuy/LabelId").GetComponent<Text>();
            _labelName = transform.Find("RootBuy/LabelName").GetComponent<Text>();
            _labelCount = transform.Find("RootBuy/LabelCount").GetComponent<Text>();
            _labelOrderId = transform.Find("RootBuy/LabelOrderId").GetComponent<Text>();
            _spriteIcon = transform.Find("RootBuy/Goods/Sprite").GetComponent<Image>();
        }
    }
}
