/*
 * Fills one fight-info row from a transform: fighter weight, win percentage, icon and reward
 * icons. It works like AnimalInfoView but has no close button and no icon scaling. The constructor
 * caches the widgets and builds the reward slots. After that, SetInfo and SetReward can be called
 * in either order.
 */
using Framework.Core;
using UnityEngine;
using UnityEngine.UI;
using Game.Common;
using System.Collections.Generic;
using FarmConfigData = Game.Common.FarmConfigData;

namespace Game.Fight
{
    public class FightInfoItem
    {
        public RectTransform rectTransform;
        Text _labelWeight;
        Text _labelWin;
        Image _spriteIcon;
        List<AnimalRewardItem> _animalRewardItems = new List<AnimalRewardItem>();
        public FightInfoItem(Transform transform)
        {
            // `as` yields null when the transform isn't a RectTransform.
            rectTransform = transform as RectTransform;
            _labelWeight = transform.Find("LabelWeight").GetComponent<Text>();
            _labelWin = transform.Find("LabelWin").GetComponent<Text>();
            _spriteIcon = transform.Find("SpriteIcon").GetComponent<Image>();

            // One reward slot is created per child of GiftRoot, in child order.
            Transform rootRewardItems = transform.Find("GiftRoot");

            for (int i = 0; i < rootRewardItems.childCount; i++)
            {
                Transform child = rootRewardItems.GetChild(i);
                AnimalRewardItem d = new AnimalRewardItem(child);
                this._animalRewardItems.Add(d);
            }
        }

        public void SetInfo(Common.FarmData.Fighter fighter)
        {
            _labelWeight.text = $"{fighter.Weight}斤";
            _labelWin.text = $"{fighter.WinOdds * 100:N2}%";
            Sprite sprite = ResManager.Instance.Load<Sprite>(IconUtil.GetAnimalIcon(fighter.AnimalNo));
            _spriteIcon.sprite = sprite;
        }

        /// <summary>
        /// Slot i shows items[i]. Slots past the end of the list are hidden, and so is every slot
        /// when items is null.
        /// </summary>
        public void SetReward(List<FarmConfigData.Item> items)
        {
            for (int i = 0; i < _animalRewardItems.Count; i++)
            {
                AnimalRewardItem item = _animalRewardItems[i];
                if (items != null && i < items.Count)
                {
                    FarmConfigData.Item rewardItem = items[i];
                    item.transform.gameObject.SetActive(true);
                    string path = IconUtil.GetItemIconPath(rewardItem.ItemFrom, rewardItem.ItemID);
                    // A path containing IconEquip leaves the slot visible without loading a
                    // sprite, so the slot keeps whatever sprite it already had.
                    if (path.Contains("IconEquip"))
                    {
                        continue;
                    }
                    Sprite sprite = ResManager.Instance.Load<Sprite>(path);
                    item.sprite.sprite = sprite;
                }
                else
                {
                    item.transform.gameObject.SetActive(false);
                }
            }
        }
    }
}
