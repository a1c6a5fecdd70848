/*
 * One row of the seed buying list, built like the crop row but showing the item's SeedCoin price
 * and its seed icon. OnBind resolves the child widgets, UpdateData fills them and Repaint slides
 * the content in from a fixed offset.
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
    /// 买种子列表元素
    /// </summary>
    public class BuySeedListItem : UIListElement
    {
        private Text _labelName;

        private Text _labelCost;

        private Image _spriteIcon;

        public Button btnBuy;

        private CropItem _data;

        private Transform _nodeContent;

        public void Repaint()
        {
            _nodeContent.DOComplete();
            // Content starts at y -452 and moves back to zero over 0.35 s after the index-based
            // delay.
            _nodeContent.localPosition = new Vector3(0, -452);

            // The delay grows by 0.0343 s per row; for example, row 2 waits about 0.069 s.
            float delay = 0.1f * index * Mathf.Pow(0.7f, 3);
            _nodeContent.DOLocalMove(Vector3.zero, 0.35f).SetDelay(delay);
        }

        public void UpdateData(CropItem data)
        {
            // A null CropItem leaves the row unchanged.
            if (data != null)
            {
                _data = data;
                _labelName.text = data.CropName;
                _labelCost.text = "" + data.SeedCoin;

                Sprite sprite = ResManager.Instance.Load<Sprite>(IconUtil.GetSeedIcon(data.CropNo));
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
