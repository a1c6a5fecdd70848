/*
 * One row of the crop buying list. OnBind finds the name, cost, icon and buy button under the
 * "Content" child. UpdateData fills them from a CropItem, showing its Coin price and crop icon.
 * Repaint replays a staggered slide-in tween.
 */
using DG.Tweening;
using Framework.Core;
using Game.Common;
using Game.Common.UI;
using Game.Common.FarmConfigData;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Goods
{
    /// <summary>
    /// 买作物列表元素
    /// </summary>
    public class BuyCropListItem : UIListElement
    {
        private Text _labelName;

        private Text _labelCost;

        private Image _spriteIcon;

        public Button btnBuy;

        private CropItem _data;

        private Transform _nodeContent;

        public void Repaint()
        {
            // Completing any running tween first keeps repeated Repaint calls from stacking moves
            // on top of the reset position.
            _nodeContent.DOComplete();
            _nodeContent.localPosition = new Vector3(0, -452);

            // Pow(0.7, 3) is 0.343, so each row waits 0.0343 s times its index; row 3 starts after
            // about 0.103 s, which staggers the rows.
            float delay = 0.1f * index * Mathf.Pow(0.7f, 3);
            _nodeContent.DOLocalMove(Vector3.zero, 0.35f).SetDelay(delay);
        }

        public void UpdateData(CropItem data)
        {
            // A null CropItem leaves the row showing its previous contents.
            if (data != null)
            {
                _data = data;
                _labelName.text = data.CropName;
                _labelCost.text = "" + data.Coin;

                Sprite sprite = ResManager.Instance.Load<Sprite>(IconUtil.GetCropIcon(data.CropNo));
                _spriteIcon.sprite = sprite;
            }
        }

        protected override void OnBind()
        {
            _nodeContent = transform.Find("Content");
            _labelName = _nodeContent.Find("LabelName").GetComponent<Text>();
            _labelCost = _nodeContent.Find("LabelCost").GetComponent<Text>();
            _spriteIcon = _nodeContent.Find("Sprite").GetComponent<Image>();
            btnBuy = _nodeContent.Find("BtnBuy").GetComponent<Button>();
        }
    }
}
