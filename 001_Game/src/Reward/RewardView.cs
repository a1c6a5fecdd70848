/*
 * Lays out a reward popup whose rows are cloned from one template row in the prefab. RewardView
 * wraps the template as the first RewardListItem. SetRewards grows the pool by copying that first
 * widget until there is one row per reward, hides the surplus and fills the rest in order. Each
 * RewardListItem finds its count label and icon in Init and redraws them in UpdateData. The close
 * button forwards to the bound presenter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Reward
{
    public class RewardView : Game.Common.UI.UIView
    {
        IRewardPresenter presenter;

        /// <summary>
        /// Pool of row widgets; it only grows, and index 0 is always the template found in the
        /// constructor.
        /// </summary>
        List<RewardListItem> _listRewards = new List<RewardListItem>();

        public RewardView(RectTransform transform) : base(transform)
        {
            var btnClose = this.transform.Find("Content/BtnClose").GetComponent<UnityEngine.UI.Button>();
            btnClose.onClick.AddListener(OnCloseClick);

            var item = this.transform.Find("Content/Content/Item");
            var rewardItem = new RewardListItem();
            rewardItem.Init(item);
            _listRewards.Add(rewardItem);
        }

        public void BindPresenter(IRewardPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void SetRewards(List<Game.Common.FarmConfigData.Item> rewardItems)
        {
            // Example: 3 rewards with 1 pooled widget clone the template twice; a later call with
            // 1 reward keeps widgets 1 and 2 in the pool, and the next loop hides them.
            while (rewardItems.Count > _listRewards.Count)
            {
                var pushupItemWidget = _listRewards[0].transform.gameObject;
                var go = GameObject.Instantiate(pushupItemWidget);
                // Placed under the template's parent, then given the template's local scale and
                // position so the copy matches the original.
                go.transform.SetParent(pushupItemWidget.transform.parent);
                go.transform.localScale = pushupItemWidget.transform.localScale;
                go.transform.localPosition = pushupItemWidget.transform.localPosition;
                var item = new RewardListItem();
                item.Init(go.transform);

                _listRewards.Add(item);
            }

            for (int i = rewardItems.Count; i < _listRewards.Count; ++i)
            {
                var widgetItem = _listRewards[i];
                widgetItem.gameObject.SetActive(false);
            }

            for (int i = 0; i < rewardItems.Count; ++i)
            {
                var data = rewardItems[i];
                var item = _listRewards[i];
                item.gameObject.SetActive(true);
                item.UpdateData(data);
            }
        }

        private void OnCloseClick()
        {
            // BindPresenter must have run before the close button is pressed.
            presenter.OnCloseClick();
        }
    }

    public class RewardListItem
    {
        public Transform transform;
        public GameObject gameObject;

        UnityEngine.UI.Text _labelCount;
        UnityEngine.UI.Image _spriteIcon;

        private Game.Common.FarmConfigData.Item _data;

        public RewardListItem() { }

        public void UpdateData(Game.Common.FarmConfigData.Item data)
        {
            // A null entry is skipped, and the row keeps showing its previous item.
            if(data != null)
            {
                this._data = data;

                if (data.ItemFrom == (int)Game.Common.ItemFrom.Calender)
                {
                    this._labelCount.text = $"增加{data.ItemCount}天";
                }
                else
                {
                    this._labelCount.text = data.ItemCount.ToString();
                }

                var path = Common.IconUtil.GetItemIconPath(data.ItemFrom, data.ItemID);
                // The icon scale is the source's IconUtil scale times 0.8, applied on top of the
                // native size set below; a source scale of 1.5 gives 1.2.
                this._spriteIcon.transform.localScale = Vector3.one * Common.IconUtil.GetItemIconScale(data.ItemFrom) * 0.8f;
                var sprite = Framework.Core.Manager<Framework.Core.ResManager>.Instance.Load<Sprite>(path);
                this._spriteIcon.sprite = sprite;
                this._spriteIcon.SetNativeSize();
            }
        }

        /// <summary>
        /// Must run before UpdateData, which uses the label and icon found here.
        /// </summary>
        public void Init(Transform transform)
        {
            this.transform = transform;
            this.gameObject = transform.gameObject;
            this._labelCount = this.transform.Find("Content/LabelCount").GetComponent<UnityEngine.UI.Text>();
            this._spriteIcon = this.transform.Find("Content/Sprite").GetComponent<Image>();
        }
    }
}
