/*
 * Shows one reward in a list. Init must run first to bind the transform and find the count label
 * and icon under Content, and UpdateData then fills them from an Item.
 */
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using UnityEngine;
using UnityEngine.UI;
namespace Game.IslandSingleGame
{
    public class RewardListItem
    {
        public Transform transform;
        public GameObject gameObject;

        private Text _labelCount;
        private Image _spriteIcon;

        Item _data;
        public RewardListItem()
        {

        }
        /// <summary>
        /// A null item leaves the previous count, icon and stored item unchanged.
        /// </summary>
        public void UpdateData(Item data)
        {
            if (data != null)
            {
                _data = data;
                if (data.ItemFrom == ItemFrom.Calender)
                {
                    // Calendar items show their count as a number of added days rather than as a
                    // bare count.
                    _labelCount.text = string.Format("增加{0}天", data.ItemCount);
                }
                else
                {
                    _labelCount.text = data.ItemCount.ToString();
                }
                string logo = IconUtil.GetItemIconPath(data.ItemFrom, data.ItemID);
                // The per-source icon scale is cut to 80 percent, so a source scale of 1.5 gives
                // 1.2.
                _spriteIcon.transform.localScale = Vector3.one * IconUtil.GetItemIconScale(data.ItemFrom) * 0.8f;
                Sprite sprite = ResManager.Instance.Load<Sprite>(logo);
                _spriteIcon.sprite = sprite;
                _spriteIcon.SetNativeSize();
            }
        }
        public void Init(Transform transform)
        {
            this.transform = transform;
            this.gameObject = transform.gameObject;
            _labelCount = transform.Find("Content/LabelCount").GetComponent<Text>();
            _spriteIcon = transform.Find("Content/Sprite").GetComponent<Image>();
        }
    }
}
