/*
 * A popup that lists reward items. OnBind takes the single row under "Content/Item" as a template.
 * SetRewards clones that row until there are enough rows, hides any extra rows and fills the rest
 * in order. RewardListItem caches one row's count label and icon and draws one Item into them.
 */
using System.Collections.Generic;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;
using Item = Game.Common.FarmConfigData.Item;

namespace Game.RankModule
{
    public class RewardView : BaseView
    {
        /// <summary>
        /// A pool of row views that only grows; index 0 is the template taken from the scene.
        /// </summary>
        private List<RewardListItem> _listRewards = new List<RewardListItem>();
        
        protected override void OnBind()
        {
            var btnClose = transform.Find("BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(OnCloseClick);
            
            var transItem = transform.Find("Content/Item");
            
            var item = new RewardListItem();
            item.Init(transItem);
            // The first entry is used as the clone source by SetRewards, so it must exist before
            // SetRewards is called.
            _listRewards.Add(item);
        }

        public void SetRewards(List<Item> rewardItems)
        {
            // Rows are cloned from the first row, including whatever it currently shows, under the
            // same parent with its scale and position. For example, 3 items and 1 row produce 2
            // clones.
            while (rewardItems.Count > _listRewards.Count)
            {
                var item = _listRewards[0];
                var copy = Object.Instantiate(item.transform);
                copy.SetParent(item.transform.parent);
                copy.localScale = item.transform.localScale;
                copy.localPosition = item.transform.localPosition;
                var newItem = new RewardListItem();
                newItem.Init(copy);
                _listRewards.Add(newItem);
            }
            // Rows beyond the item count are hidden, never destroyed, so they can be reused by a
            // later call with more items.
            for (int i = rewardItems.Count; i < _listRewards.Count; i++)
            {
                var item = _listRewards[i];
                item.gameObject.SetActive(false);
            }

            // Each row in use is set active again, because an earlier call with fewer items may
            // have hidden it.
            for (int i = 0; i < rewardItems.Count; i++)
            {
                var itemData = rewardItems[i];
                var itemView = _listRewards[i];
                itemView.gameObject.SetActive(true);
                itemView.UpdateData(itemData);
            }
        }

        private void OnCloseClick()
        {
            Hide();
        }
    }

    public class RewardListItem
    {
        public Transform transform;
        public GameObject gameObject;
        private Text _labelCount;
        private Image _spriteIcon;
        private Item _data;

        public void UpdateData(Item data)
        {
            // A null item leaves the row's previous count and icon in place.
            if (data != null)
            {
                _data = data;
                // Items with ItemFrom 12 show their count inside a days-added text; all others
                // show the bare number.
                if (data.ItemFrom == 12)
                {
                    _labelCount.text = $"增加{data.ItemCount}天";
                }
                else
                {
                    _labelCount.text = data.ItemCount.ToString();
                }
                var path = IconUtil.GetItemIconPath(data.ItemFrom, data.ItemID);
                // The icon scale is the per-source scale times 0.8; SetNativeSize afterwards sizes
                // the rect to the sprite without touching this scale.
                _spriteIcon.transform.localScale = Vector3.one * IconUtil.GetItemIconScale(data.ItemFrom) * 0.8f;
                var sprite = Framework.Core.Manager<Framework.Core.ResManager>.Instance.Load<Sprite>(path);
                _spriteIcon.sprite = sprite;
                _spriteIcon.SetNativeSize();
            }
        }

        public void Init(Transform transform)
        {
            // Init must run before UpdateData, which uses the label and icon found here.
            this.transform = transform;
            gameObject = transform.gameObject;
            _labelCount = this.transform.Find("Content/LabelCount").GetComponent<Text>();
            _spriteIcon = this.transform.Find("Content/Sprite").GetComponent<Image>();
        }
    }
}
