/*
 * Shows one feed item in a livestock feeding list, lets the player choose how much to feed in
 * fixed steps, and previews the weight that amount adds. UpdateData writes to the child widgets,
 * so OnBind must run first to find them. UpdateData reads crop and animal config from the cache to
 * work out the step size and the weight per unit. The add and delete buttons then move _count by
 * one step, keeping it between one step and the held item count, and refresh both labels each
 * time. Callers read the chosen amount through GetCount. The public btnFeed has no click handler
 * attached here.
 */
using Framework.Core;
using Framework.Data;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Ranch
{
    public class FeedListItem : UIListElement
    {
        private Text _labelWieght;
        public Button btnFeed;
        private Transform _nodeFeedDisable;
        private Transform _nodeNormal;
        private Transform _nodeSpecial;
        private Text _labelCount;
        private Image _spriteIcon;
        private int _count;
        private int _unitFeedCount;
        private float _perWeight;
        private Item _data;
        private int _feedType;

        /// <summary>
        /// The crop config is matched by the item's ID and the animal config by the livestock's
        /// AnimalNo; the count starts at one step.
        /// </summary>
        public void UpdateData(int feedType, LiveStock liveStock, Item data)
        {
            _data = data;
            _feedType = feedType;
            var c = CacheManager.GetData<CropConfig>();
            var o = c.data.Find(x => x.CropNo == data.ItemID);
            var d = CacheManager.GetData<AnimalConfig>();
            var a = d.data.Find(x => x.AnimalNo == liveStock.AnimalNo);

            // Weight per feed unit is the crop's Coin divided by the animal's CoinPerKG, e.g. Coin
            // 2 and CoinPerKG 4 give 0.5.
            _perWeight = (float)o.Coin / a.CoinPerKG;
            // This is integer division: SeedCoin 10 and Coin 2 give a step of 5, and SeedCoin 7
            // and Coin 2 give 3.
            _unitFeedCount = o.SeedCoin / o.Coin;
            _count = _unitFeedCount;
            _labelCount.text = $"{_count}/{_data.ItemCount}";
            UpdateFeedWeight();
            // If fewer items are held than one step, the feed button is hidden and the disabled
            // node is shown instead.
            if (data.ItemCount < _unitFeedCount)
            {
                btnFeed.transform.gameObject.SetActive(false);
                _nodeFeedDisable.gameObject.SetActive(true);
            }
            else
            {
                btnFeed.transform.gameObject.SetActive(true);
                _nodeFeedDisable.gameObject.SetActive(false);
            }

            var iconPath = IconUtil.GetCropIcon(data.ItemID);
            var icon = Manager<ResManager>.Instance.Load<Sprite>(iconPath);
            _spriteIcon.sprite = icon;

            if (_feedType == 1) //特殊饲料
            {
                _nodeNormal.gameObject.SetActive(false);
                _nodeSpecial.gameObject.SetActive(true);
            }
            else
            {
                _nodeNormal.gameObject.SetActive(true);
                _nodeSpecial.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Each of these child names must exist directly under this transform.
        /// </summary>
        protected override void OnBind()
        {
            _nodeNormal = transform.Find("Normal");
            _nodeSpecial = transform.Find("Special");
            _labelWieght = transform.Find("LabelWeight").GetComponent<Text>();
            _labelCount = transform.Find("LabelCount").GetComponent<Text>();
            var btnDel = transform.Find("BtnDel").GetComponent<Button>();
            var btnAdd = transform.Find("BtnAdd").GetComponent<Button>();
            btnDel.onClick.AddListener(OnDelClick);
            btnAdd.onClick.AddListener(OnAddClick);
            btnFeed = transform.Find("BtnFeed").GetComponent<Button>();
            _nodeFeedDisable = transform.Find("BtnDisable");
            _spriteIcon = transform.Find("Image").GetComponent<Image>();
        }

        public int GetCount()
        {
            return _count;
        }

        private void OnDelClick()
        {
            // The count never drops below one step, which is also its starting value.
            if (_count == _unitFeedCount)
            {
                return;
            }
            _count -= _unitFeedCount;
            _labelCount.text = $"{_count}/{_data.ItemCount}";
            UpdateFeedWeight();
        }

        private void OnAddClick()
        {
            // A step that would go past the held count is refused, e.g. with a step of 5 and 12
            // held, the count stays at 10.
            if (_count + _unitFeedCount > _data.ItemCount)
            {
                return;
            }
            _count += _unitFeedCount;
            _labelCount.text = $"{_count}/{_data.ItemCount}";
            UpdateFeedWeight();
        }

        private void UpdateFeedWeight()
        {
            if (_feedType == 1)
            {
                // This shows a range of ±40% around the expected weight: a count of 5 at 0.5 per
                // unit gives 1.50~3.50.
                var unitRandom = 0.4f;
                var minWeight = _count * _perWeight * (1 - unitRandom);
                var maxWeight = _count * _perWeight * (1 + unitRandom);
                _labelWieght.text = $"{minWeight.ToString("N2")}~{maxWeight.ToString("N2")}斤";
            }
            else
            {
                // N2 formats the weight with two decimals.
                var weight = _count * _perWeight;
                _labelWieght.text = $"{weight.ToString("N2")}斤";
            }
        }
    }
}
