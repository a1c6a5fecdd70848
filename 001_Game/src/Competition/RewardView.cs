/*
 * Shows a reward popup with a placement title and a row of reward items. RewardView keeps a pool
 * of RewardListItem objects, seeded in OnBind from the prefab's single Content/Item. It clones the
 * first pool entry whenever more rewards arrive than the pool holds, and hides entries beyond the
 * current reward count. Each RewardListItem caches its label and icon in Init and fills them from
 * an Item.
 */
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace Game.Competition
{
    public class RewardView : BaseView
    {
        Text _rankText;
        /// <summary>
        /// The pool only grows: spare entries are hidden and reused on later calls, never
        /// destroyed.
        /// </summary>
        List<RewardListItem> _listRewards = new List<RewardListItem>(); protected override void OnBind()
        {
            var btnClose = transform.Find("BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(OnCloseClick);
            _rankText = transform.Find("Text").GetComponent<Text>();
            var itemTracsnform = transform.Find("Content/Item");
            var rewardItem = new RewardListItem();
            rewardItem.Init(itemTracsnform);
            _listRewards.Add(rewardItem);
        }
        public void SetRewards(List<Item> rewardItems)
        {
            // Clones copy pool entry 0 and go under the same parent with its local scale and
            // position. For example, 3 rewards with a pool of 1 clone twice.
            while (rewardItems.Count > _listRewards.Count)
            {
                var itemTransform = _listRewards[0].transform;
                var transform = GameObject.Instantiate(itemTransform);
                transform.SetParent(itemTransform.parent);
                transform.localScale = itemTransform.localScale;
                transform.localPosition = itemTransform.localPosition;
                var item = new RewardListItem();
                item.Init(transform);
                _listRewards.Add(item);
            }
            // Entries past the reward count are hidden. An empty list hides every entry, including
            // the one found in the prefab.
            for (var i = rewardItems.Count; i < _listRewards.Count; i++)
            {
                var item = _listRewards[i];
                item.gameObject.SetActive(false);
            }

            for (var i = 0; i < rewardItems.Count; i++)
            {
                var rewardData = rewardItems[i];
                var rewardItem = _listRewards[i];
                rewardItem.gameObject.SetActive(true);
                rewardItem.UpdateData(rewardData);
            }
        }

        public void SetRankText(int rank)
        {
            // Ranks 1 to 4 each get their own title, and any other rank leaves the previous text
            // unchanged.
            switch (rank)
            {
                case 1:
                    _rankText.text = "冠军";
                    break;
                case 2:
                    _rankText.text = "亚军";
                    break;
                case 3:
                    _rankText.text = "季军";
                    break;
                case 4:
                    _rankText.text = "殿军";
                    break;
            }
        }
        void OnCloseClick()
        {
            Hide();
        }
    }

    public class RewardListItem
    {
        public Transform transform;
        public GameObject gameObject;
        Text _labelCount;
        Image _spriteIcon;
        Item _data;
        public RewardListItem()
        {

        }

        public void UpdateData(Item data)
        {
            // A null item leaves the entry showing whatever it showed before.
            if (data != null)
            {
                _data = data;

                // Items whose ItemFrom is 12 show the count as a days-added text, so 7 becomes
                // "增加7天". All other items show the bare count.
                if (data.ItemFrom == 12)
                {
                    _labelCount.text = string.Format("增加{0}天", data.ItemCount);
                }
                else
                {
                    _labelCount.text = data.ItemCount.ToString();
                }

                var path = IconUtil.GetItemIconPath(data.ItemFrom, data.ItemID);
                // Icon scale is the per-source scale from IconUtil times 0.8. SetNativeSize below
                // resets only the rect size, so this scale still applies on top of it.
                _spriteIcon.transform.localScale = Vector3.one * IconUtil.GetItemIconScale(data.ItemFrom) * 0.8f;
                var sprite = Manager<ResManager>.Instance.Load<Sprite>(path);
                _spriteIcon.sprite = sprite;
                _spriteIcon.SetNativeSize();
            }
        }

        /// <summary>
        /// Must run before UpdateData, because it caches the LabelCount and Sprite children that
        /// UpdateData writes to.
        /// </summary>
        public void Init(Transform transform)
        {
            this.transform = transform;
            gameObject = transform.gameObject;
            _labelCount = this.transform.Find("LabelCount").GetComponent<Text>();
            _spriteIcon = this.transform.Find("Sprite").GetComponent<Image>();
        }
    }
}
