/*
 * Holds a single cell of the crop grid: it finds its icon, count label, selection mark and button
 * under Content, and fills them from a config item. It also holds a small selection-state class.
 */
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Ranch
{
    public class CropItemInfo
    {
        public bool isSelect;
        public int chooseCount;
    }
    /// <summary>
    /// The list adapter attaches the click listener to btn, which is why that field is public.
    /// </summary>
    public class CropItem : UIListElement
    {
        private Image _imageCrop;
        private Text _textCount;
        public Button btn;
        private GameObject _objSelect;
        
        protected override void OnBind()
        {
            btn = transform.Find("Content/Btn").GetComponent<Button>();
            _objSelect = transform.Find("Content/Select").gameObject;
            _imageCrop = transform.Find("Content/Sprite").GetComponent<Image>();
            _textCount = transform.Find("Content/LabelCount").GetComponent<Text>();
        }

        /// <summary>
        /// Loads the icon from the item ID, clears the selection mark and shows the stack count.
        /// </summary>
        public void UpdateData(Game.Common.FarmConfigData.Item item)
        {
            Sprite icon = Manager<ResManager>.Instance.Load<Sprite>(IconUtil.GetCropIcon(item.ItemID));
            _imageCrop.sprite = icon;
            _objSelect.SetActive(false);
            _textCount.text = item.ItemCount.ToString();
        }
    }
}
