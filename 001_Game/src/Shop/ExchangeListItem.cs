/*
 * One row of the physical-goods exchange list. UpdateData sets the name and price immediately and
 * requests the picture from ImgUrl through FarmTool.GetNetSprite. Because rows are reused, the
 * sprite callback applies the image only if the row still shows the same item. Repaint slides the
 * row in with an index-based delay.
 */
using DG.Tweening;
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Shop
{
    /// <summary>
    /// 实物兑换list单元
    /// </summary>
    public class ExchangeListItem : UIListElement
    {
        // ----------------- 绑定组件 --------------
        private Text _labelName;
        private Text _labelCost;
        private Image _spriteIcon;
        public Button btnBuy;
        private Transform _nodeBuy;
        private Transform _nodeBuyDisable;

        /// <summary>
        /// The item the row currently shows.
        /// </summary>
        private RealProductExchangeItem _data;
        private Transform _nodeContent;

        public ExchangeListItem()
        {

        }

        public void Repaint()
        {
            DOTween.Complete(_nodeContent);
            _nodeContent.localPosition = new Vector3(0, -452f);
            // With a step of 0.0343 s, row 2 starts after about 0.069 s.
            float delayTime = 0.10f * index * Mathf.Pow(0.7f, 3);
            _nodeContent.DOLocalMove(Vector3.zero, 0.35f).SetDelay(delayTime);
        }

        public void UpdateData(RealProductExchangeItem data)
        {
            if (data != null) {
                _data = data;
                _labelName.text = data.ProductName;
                _labelCost.text = data.Coin.ToString();
                
                // Until the callback runs, the image keeps the sprite the row had before, which
                // can be a previous item's picture.
                FarmTool.GetNetSprite(data.ImgUrl, (Sprite sprite) =>
                {
                    // Unity's bool conversion rejects a null or destroyed sprite. The reference
                    // check drops a late image when the row has since been given another item:
                    // after a row moves from item A to item B, A's download no longer overwrites
                    // B's icon.
                    if (sprite && _data == data)
                    {
                        _spriteIcon.sprite = sprite;
                    }
                });
            }
        }

        protected override void OnBind()
        {
            _nodeContent = transform.Find("Content");
            _labelName = _nodeContent.Find("LabelName").GetComponent<Text>();
            _labelCost = _nodeContent.Find("LabelCost").GetComponent<Text>();
            _spriteIcon = _nodeContent.Find("Sprite").GetComponent<Image>();
            _nodeBuy = _nodeContent.Find("BtnBuy");
            _nodeBuyDisable = _nodeContent.Find("BtnBuyDisable");
            btnBuy = _nodeBuy.GetComponent<Button>();
        }
    }
}
