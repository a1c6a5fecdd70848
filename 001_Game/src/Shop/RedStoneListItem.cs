/*
 * One row of the red-stone recharge list. OnBind finds the widgets, UpdateData shows the red-stone
 * amount, the price in yuan and the icon for the offer, and Repaint slides the row up from below
 * with a delay proportional to its index.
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
    /// 元宝商品list单元
    /// </summary>
    public class RedStoneListItem : UIListElement
    {
        // ----------------- 绑定组件 --------------
        private Text _labelName;
        private Text _labelCost;
        private Image _spriteIcon;
        public Button btnBuy;
        private Transform _nodeBuy;
        private Transform _nodeBuyDisable;
        private RechargeItem _data;
        private Transform _nodeContent;
        public RedStoneListItem() {

        }

        public void Repaint()
        {
            // Completing the previous tween first means a repaint during a slide snaps that slide
            // to its end before the new one starts.
            DOTween.Complete(_nodeContent);
            _nodeContent.localPosition = new Vector3(0, -452f);
            // Row 4 waits 0.10 × 4 × 0.343 ≈ 0.14 s before its 0.35 s move.
            float delayTime = 0.10f * index*Mathf.Pow(0.7f,3) ;
            _nodeContent.DOLocalMove(Vector3.zero, 0.35f).SetDelay(delayTime);
        }

        public void UpdateData(RechargeItem data)
        {
            // A null offer leaves the row as it was.
            if (data == null)
                return;
            _data = data;
            _labelName.text = string.Format("{0}元宝", data.Gold);
            _labelCost.text = string.Format("￥{0}", data.Yuan);
			// ChargeID 1 maps to the first entry of redStoneIcons, so the ID must be between 1 and
			// the table length.
			Sprite iconSprite = ResManager.Instance.Load<Sprite>(Common.IconUtil.redStoneIcons[data.ChargeID-1]);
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
