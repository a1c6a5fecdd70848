/*
 * Crafting page with two fixed slots, NodeSmelt0 and NodeSmelt1, whose smelt buttons send 0 or 1
 * to the presenter. SetCount shows owned material against the required amount plus an upgrade
 * count, and replaces the smelt button with a gray marker when material is short. ShowSmeltEffect
 * hides the button, loops the hammer animation and flies two particles from the material node to
 * the upgrade node. After a fixed 1.767 s wait it hides the animation node and runs the callback.
 * InitCompleteCallback adds handlers that hide each slot's animation node when a Spine track
 * completes.
 */
using DG.Tweening;
using Framework.Core;
using Game.Common;
using Game.Common.FarmData;
using Game.Common.FarmConfigData;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Spine.Unity;
using System;
using System.Collections;
using Spine;

namespace Game.Goods
{
    /// <summary>
    /// 合成界面
    /// </summary>
    public class SmeltView : Common.UI.BaseView
    {
        private SmeltItem _item0;
        private SmeltItem _item1;

        private IGoodsPresenter presenter;

        private bool _isCompleteInit;

        public void BindPresenter(IGoodsPresenter presenter)
        {
            this.presenter = presenter;
        }

        protected override void OnBind()
        {
            _item0 = new SmeltItem(this.transform.Find("NodeSmelt0"));
            _item1 = new SmeltItem(this.transform.Find("NodeSmelt1"));
            _item0.btnSmelt.onClick.AddListener(() => { presenter.OnSmeltClick(0); });
            _item1.btnSmelt.onClick.AddListener(() => { presenter.OnSmeltClick(1); });
        }

        private void InitCompleteCallback()
        {
            // The flag makes the Complete handlers attach only once; without it, each call would
            // add another pair.
            if (!_isCompleteInit)
            {
                _item0.spineHarmer.Initialize(false);
                _item1.spineHarmer.Initialize(false);

                _item0.spineHarmer.AnimationState.Complete += (TrackEntry trackEntry) =>
                {
                    _item0.nodeSpineAnim.gameObject.SetActive(false);
                };

                _item1.spineHarmer.AnimationState.Complete += (TrackEntry trackEntry) =>
                {
                    _item1.nodeSpineAnim.gameObject.SetActive(false);
                };
                _isCompleteInit = true;
            }
        }

        public void SetPresenter(IGoodsPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void ShowSmeltEffect(int index, Action callback)
        {
            SmeltItem item = null;
            // Index 0 picks the first slot, and any other value picks the second.
            if (index == 0)
            {
                item = _item0;
            }
            else
            {
                item = _item1;
            }

            item.btnSmelt.transform.gameObject.SetActive(false);
            item.transSmeltGray.gameObject.SetActive(false);
            item.nodeSpineAnim.gameObject.SetActive(true);
            // This timer is independent of the Spine animation's length: the callback runs 1.767 s
            // after the effect starts.
            item.labelCommon.StartCoroutine(HideAnimation(item, callback));

            item.spineHarmer.Skeleton.SetToSetupPose();
            item.spineHarmer.AnimationState.ClearTracks();
            item.spineHarmer.AnimationState.SetAnimation(0, "animation", true);

            for (int i = 0; i < 2; ++i)
            {
                var node = item.nodeParticles[i];
                node.gameObject.SetActive(true);
                // Each particle starts at the material node before following its path.
                node.localPosition = item.nodeCommon.localPosition;

                Vector3[] path = new Vector3[3];
                path[0] = item.nodeCommon.localPosition;
                // The middle control point is shifted 200 left for the first particle and 200
                // right for the second, with y halfway between the nodes. For common (0,-100) and
                // upgrade (0,100) this gives (-200,0) and (200,0), so the two particles arc out to
                // either side.
                path[1] = new Vector3(item.nodeCommon.localPosition.x + (i == 0 ? -200 : 200), (item.nodeCommon.localPosition.y + item.nodeUpgrade.localPosition.y) * 0.5f);
                path[2] = item.nodeUpgrade.localPosition;

                // Any earlier tween on this particle is completed and removed before the new path
                // starts.
                node.DOKill(true);

                Sequence seq = DOTween.Sequence();
                seq.Append(node.DOLocalPath(path, 0.35f, PathType.CatmullRom));
                // The particle is hidden once its 0.35 s flight ends.
                seq.OnComplete(() =>
                {
                    node.gameObject.SetActive(false);
                });
            }
        }

        private IEnumerator HideAnimation(SmeltItem item, Action callback)
        {
            yield return new WaitForSeconds(1.767f);
            item.nodeSpineAnim.gameObject.SetActive(false);
            if (callback != null)
            {
                callback.Invoke();
            }
        }

        public void SetCount(int index, int count0, int count1, int smeltCount)
        {
            SmeltItem item = null;
            if (index == 0)
            {
                item = _item0;
            }
            else
            {
                item = _item1;
            }
            // The slot counts as short only when count0 is below smeltCount. For example, 2 of 3
            // shows "2/3" with the first number in the shortage color and the gray marker; 3 of 3
            // keeps the button.
            if (count0 < smeltCount)
            {
                item.labelCommon.text = string.Format("<color=#ff4200>{0}</color><color=#8aff00>/{1}</color>", count0, smeltCount);
                item.btnSmelt.transform.gameObject.SetActive(false);
                item.transSmeltGray.gameObject.SetActive(true);
            }
            else
            {
                item.labelCommon.text = string.Format("<color=#8aff00>{0}</color><color=#8aff00>/{1}</color>", count0, smeltCount);
                item.btnSmelt.transform.gameObject.SetActive(true);
                item.transSmeltGray.gameObject.SetActive(false);
            }
            item.labelUpgrade.text = string.Format("<color=#fff600>{0}</color>", count1);
        }
    }
}
