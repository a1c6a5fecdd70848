/*
 * One row of the coin-exchange list. OnBind looks up the child widgets, UpdateData fills them from
 * a CoinExchangeItem, and Repaint plays an entry slide whose start is staggered by the row index.
 */
using DG.Tweening;
using Framework.Core;
using Game.Common.FarmConfigData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Shop
{
    /// <summary>
    /// 阳光币商品list单元
    /// </summary>
    public class CoinListItem : UIListElement
    {
        // ----------------- 绑定组件 --------------
        private Text _labelName;
        private Text _labelCost;
        private Image _spriteIcon;
        public Button btnBuy;
        private Transform _nodeBuy;
        private Transform _nodeBuyDisable;
        private CoinExchangeItem _data;
        private Transform _nodeContent;
        public CoinListItem() {

        }

        public void Repaint()
        {
            // Finishing any running tween first makes a row that is repainted mid-slide jump to
            // its end, so two moves never compete for the position.
            DOTween.Complete(_nodeContent);
            _nodeContent.localPosition = new Vector3(0, -452f);
            // The delay grows linearly with the row index at 0.10 × 0.343 ≈ 0.034 s per row, so
            // row 3 starts after about 0.10 s and row 0 starts at once.
            float delayTime = 0.10f * index*Mathf.Pow(0.7f,3) ;
            _nodeContent.DOLocalMove(Vector3.zero, 0.35f).SetDelay(delayTime);
        }

        public void UpdateData(CoinExchangeItem data)
        {
            // A null item leaves the row showing whatever it showed before.
            if (data == null)
                return;
            _data = data;
            _labelName.text = string.Format("{0}阳光币", data.Coin);
            _labelCost.text = data.Gold.ToString();
            // ProductID 1 maps to the first entry of coinIcons, so ProductID must be between 1 and
            // the table length.
            Sprite iconSprite = ResManager.Instance.Load<Sprite>(Common.IconUtil.coinIcons[data.ProductID-1]);
            _spriteIcon.sprite = iconSprite;
           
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
