/*
 * One row of the item-card list. OnBind finds the widgets, UpdateData fills name, price and icon
 * from an ItemCardItem, and Repaint replays the staggered slide-in. The row's Repaint is the same
 * as in the other shop rows.
 */
using DG.Tweening;
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.UI;
using Game.GlobalScripts;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Shop
{
    /// <summary>
    /// 道具卡商品list单元
    /// </summary>
    public class EquipListItem : UIListElement
    {
        // ----------------- 绑定组件 --------------
        private Text _labelName;
        private Text _labelCost;
        private Image _spriteIcon;
        public Button btnBuy;
        private Transform _nodeBuy;
        private Transform _nodeBuyDisable;

        private ItemCardItem _data;
        private Transform _nodeContent;

        public EquipListItem()
        {

        }

        public void Repaint()
        {
            DOTween.Complete(_nodeContent);
            _nodeContent.localPosition = new Vector3(0, -452f);
            // At 0.0343 s per index step, row 5 waits about 0.17 s before sliding.
            float delayTime = 0.10f * index * Mathf.Pow(0.7f, 3);
            _nodeContent.DOLocalMove(Vector3.zero, 0.35f).SetDelay(delayTime);
        }

        public void UpdateData(ItemCardItem data)
        {
            // A null item changes nothing.
            if (data != null) {
                _data = data;
                _labelName.text = data.CardName;
                // Coin holds comma-separated prices and only the first field is shown, so "30,80"
                // displays 30.
                string[] coins = data.Coin.Split(',');
                _labelCost.text = coins[0];
                // Only the disabled-button node is hidden here; the buy node's visibility is not
                // changed by this method.
                _nodeBuyDisable.gameObject.SetActive(false);
                // The icon is chosen by the card's Type through IconUtil.GetEquipIcon, not by the
                // row's position.
                Sprite iconSprite = ResManager.Instance.Load<Sprite>(IconUtil.GetEquipIcon(data.Type));
                _spriteIcon.sprite = iconSprite;
                _spriteIcon.SetNativeSize();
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
