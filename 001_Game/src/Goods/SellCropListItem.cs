/*
 * One row of the crop sale list. OnBind resolves the widgets under "Content". UpdateData matches
 * the Item's ItemID against CropNo in the cached CropConfig to show the crop's name and icon next
 * to the held count. Repaint replays the staggered slide-in used by the other rows.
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
    /// 卖作物列表元素
    /// </summary>
    public class SellCropListItem : UIListElement
    {
        private Text _labelName;

        private Text _labelCount;

        private Image _spriteIcon;

        public Button btnSell;

        private Item _data;

        private Transform _nodeContent;

        public void Repaint()
        {
            _nodeContent.DOComplete();
            _nodeContent.localPosition = new Vector3(0, -452);

            float delay = 0.1f * index * Mathf.Pow(0.7f, 3);
            _nodeContent.DOLocalMove(Vector3.zero, 0.35f).SetDelay(delay);
        }

        public void UpdateData(Item data)
        {
            // A null Item leaves the row showing its previous contents.
            if (data != null)
            {
                var cropConfig = CacheManager.GetData<CropConfig>();
                // Find returns the first config entry whose CropNo equals ItemID, so an inventory
                // item's ID is treated as a crop number.
                var crop = cropConfig.data.Find(x => x.CropNo == data.ItemID);

                _data = data;
                _labelName.text = crop.CropName;
                // The label shows how many of this item are held, not a price.
                _labelCount.text = data.ItemCount.ToString();

                Sprite sprite = ResManager.Instance.Load<Sprite>(IconUtil.GetCropIcon(crop.CropNo));
                _spriteIcon.sprite = sprite;
            }
        }

        protected override void OnBind()
        {
            _nodeContent = transform.Find("Content");
            _labelName = _nodeContent.Find("LabelName").GetComponent<Text>();
            _labelCount = _nodeContent.Find("LabelCount").GetComponent<Text>();
            _spriteIcon = _nodeContent.Find("Sprite").GetComponent<Image>();
            btnSell = _nodeContent.Find("BtnSell").GetComponent<Button>();
        }
    }
}
