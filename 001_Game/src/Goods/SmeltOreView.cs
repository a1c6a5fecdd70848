/*
 * Ore washing page with three slots, NodeSmelt0 to NodeSmelt2. Each slot's smelt, add and delete
 * buttons report the slot index to the presenter. SetCount shows a slot's ratio label, its ore
 * stock against the needed amount and a scissors count, and swaps the smelt button for a gray one
 * when stock is short. ShowSmeltEffect hides the button and loops the hammer animation. A
 * coroutine then shows the success or failure animation, restores the slot and runs the callback.
 * SetPresenter must run before any button is pressed.
 */
using System;
using DG.Tweening;
using Framework.Core;
using Game.Common;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Spine.Unity;
using Spine;
using System.Collections;

namespace Game.Goods
{
    /// <summary>
    /// 洗矿界面
    /// </summary>
    public class SmeltOreView : Common.UI.BaseView
    {
        private IGoodsPresenter presenter;

        private List<SmeltOreItem> _items = new List<SmeltOreItem>();

        protected override void OnBind()
        {
            for (int i = 0; i < 3; i++)
            {
                var item = new SmeltOreItem(transform.Find("NodeSmelt" + i));
                // This copy gives each listener its own slot number; capturing the loop variable i
                // would hand 3 to every listener once the loop ends.
                int index = i;
                item.btnSmelt.onClick.AddListener(() => { presenter.OnSmeltOreClick(index); });
                item.btnAdd.onClick.AddListener(() => { presenter.OnSmeltOreAddClick(index); });
                item.btnDel.onClick.AddListener(() => { presenter.OnSmeltOreDelClick(index); });
                _items.Add(item);
            }
        }

        public void SetPresenter(IGoodsPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void ShowSmeltEffect(int index, bool isSuccess, Action callback)
        {
            // index must be 0, 1 or 2, matching the slots built in OnBind.
            var item = _items[index];
            item.btnSmelt.transform.gameObject.SetActive(false);
            item.objSmeltGray.SetActive(false);
            item.nodeSpineAnim.gameObject.SetActive(true);

            item.spineHarmer.Skeleton.SetToSetupPose();
            item.spineHarmer.AnimationState.ClearTracks();
            item.spineHarmer.AnimationState.SetAnimation(0, "animation", true);

            // The coroutine is hosted on labelCommon, so it only runs while that label's object
            // stays active.
            item.labelCommon.StartCoroutine(HideAnimation(item, isSuccess, callback));
        }

        private IEnumerator HideAnimation(SmeltOreItem item, bool isSuccess, Action callback)
        {
            yield return new WaitForSeconds(1f);
            item.imageUpgrade.gameObject.SetActive(false);
            SkeletonGraphic spine = null;
            if (isSuccess)
            {
                spine = item.spineSuccess;
            }
            else
            {
                spine = item.spineFailure;
            }
            spine.gameObject.SetActive(true);
            // The wait uses the length of the "jin" animation from the chosen skeleton's data, so
            // the result animation plays through before the slot is restored.
            float duration = spine.SkeletonDataAsset.GetSkeletonData(true).FindAnimation("jin").Duration;
            yield return new WaitForSeconds(duration);
            
            spine.gameObject.SetActive(false);
            item.nodeSpineAnim.gameObject.SetActive(false);
            item.imageUpgrade.gameObject.SetActive(true);
            if (callback != null)
            {
                callback.Invoke();
            }
        }

        public void SetCount(int index, int smeltCount, int oreCount, int scissorsCount)
        {
            SmeltOreItem item = null;
            item = _items[index];

            // Ratio label: 0 shows "0" in white, 1 shows "50%" in green, and any other value shows
            // "100%" in red.
            if (smeltCount == 0)
            {
                item.labelPercent.text = "0";
                item.labelPercent.color = Color.white;
            }
            else if (smeltCount == 1)
            {
                item.labelPercent.text = "50%";
                item.labelPercent.color = Color.green;
            }
            else
            {
                item.labelPercent.text = "100%";
                item.labelPercent.color = Color.red;
            }

            // With too little ore, for example oreCount 1 and smeltCount 2, the label reads "1/2"
            // with the stock in the shortage color and the gray button replaces the smelt button.
            // Equal counts keep the button active.
            if (smeltCount > oreCount)
            {
                item.labelCommon.text = string.Format("<color=#ff4200>{0}</color><color=#8aff00>/{1}</color>", oreCount, smeltCount);
                item.btnSmelt.transform.gameObject.SetActive(false);
                item.objSmeltGray.SetActive(true);
            }
            else
            {
                item.labelCommon.text = string.Format("<color=#8aff00>{0}</color><color=#8aff00>/{1}</color>", oreCount, smeltCount);
                item.btnSmelt.transform.gameObject.SetActive(true);
                item.objSmeltGray.SetActive(false);
            }
            item.labelUpgrade.text = string.Format("<color=#fff600>{0}</color>", scissorsCount);
        }
    }
}
