/*
 * Shows a popup with one animal fighter's weight, win percentage and icon, plus a row of reward
 * icons. OnBind caches the child widgets and builds one reward slot per child of GiftRoot. SetInfo
 * fills the fighter fields and SetReward fills the slots, so both depend on OnBind having run
 * first. Clicking the root button hides the view.
 */
using System.Collections.Generic;
using Framework.Core;
using Game.Common;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;
using FarmConfigData = Game.Common.FarmConfigData;

namespace Game.Fight
{
    public class AnimalInfoView : BaseView
    {
        Text _labelWeight;
        Text _labelWinPercent;
        Image _spriteIcon;
        /// <summary>
        /// Reward slots in GiftRoot child order. Their count caps how many rewards SetReward can
        /// show.
        /// </summary>
        List<AnimalRewardItem> _animalRewardItems = new List<AnimalRewardItem>();

        protected override void OnBind()
        {
            Button btnClose = this.transform.GetComponent<Button>();
            btnClose.onClick.AddListener(OnCloseClick);
            _labelWeight = transform.Find("LabelWeight").GetComponent<Text>();
            _labelWinPercent = transform.Find("LabelWinPercent").GetComponent<Text>();
            _spriteIcon = transform.Find("SpriteIcon").GetComponent<Image>();

            Transform rootRewardItems = transform.Find("GiftRoot");

            for (int i = 0; i < rootRewardItems.childCount; i++)
            {
                Transform child = rootRewardItems.GetChild(i);
                AnimalRewardItem d = new AnimalRewardItem(child);
                this._animalRewardItems.Add(d);
            }
        }

        /// <summary>
        /// WinOdds is a fraction shown with two decimals, so 0.4567 becomes "45.67%". The icon path
        /// is built from the animal number.
        /// </summary>
        public void SetInfo(Common.FarmData.Fighter fighter)
        {
            _labelWeight.text = $"{fighter.Weight}斤";
            _labelWinPercent.text = $"{fighter.WinOdds * 100:N2}%";
            Sprite sprite = ResManager.Instance.Load<Sprite>(IconUtil.GetAnimalIcon(fighter.AnimalNo));
            _spriteIcon.sprite = sprite;
        }

        /// <summary>
        /// Slot i shows items[i]. Slots past the end of the list are hidden, and so is every slot
        /// when items is null. Items beyond the slot count are ignored. With 3 slots and 2 items,
        /// slots 0 and 1 show and slot 2 hides.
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
                    // The icon's size is the per-source factor for its ItemFrom times 0.7.
                    item.sprite.transform.localScale = Vector3.one * IconUtil.GetItemIconScale(rewardItem.ItemFrom) * 0.7f;
                    Sprite sprite = ResManager.Instance.Load<Sprite>(path);
                    item.sprite.sprite = sprite;
                }
                else
                {
                    item.transform.gameObject.SetActive(false);
                }
            }
        }
        void OnCloseClick()
        {
            this.Hide();
        }

    }

    /// <summary>
    /// Wraps one reward slot: its transform, used to show or hide it, and the Image on its child
    /// named Sprite, looked up once in the constructor. FightInfoItem uses the same wrapper.
    /// </summary>
    public class AnimalRewardItem
    {
        public Transform transform;
        public Image sprite;

        public AnimalRewardItem(Transform transform)
        {
            this.transform = transform;
            sprite = transform.Find("Sprite").GetComponent<Image>();
        }
    }

}
