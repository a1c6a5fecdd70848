/*
 * Drives one pooled map monster's Spine skeleton through idle, attack and hurt states. Attack and
 * hurt each start a looping clip on track 0 and install a closure in _spineAnimComplete. The
 * skeleton's Complete event, subscribed once in the constructor, runs that closure at each loop
 * end. After playCount loops the closure returns the monster to idle and invokes the caller's
 * callback. A hurt also hides the skeleton and shows it again five seconds later through a
 * coroutine on FrameworkEngine. OnRelease clears the pending closure and coroutine so a returned
 * monster does nothing later.
 */
using DG.Tweening;
using Framework.Core;
using Spine;
using Spine.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.IslandSingleGame
{
    public class MapMonster : PoolObject<MapMonster>
    {
        public Transform node;
        public SkeletonAnimation spine;
        MeshRenderer _meshRendererSpine;
        public float animationTime = 1.7f;
        public float time;
        public int playCount;
        public int nowPlayerCount;
        public bool isInUse;
        public string type;
        public bool isHurtUseDead;
        float _attacKTimeScale;
        float _hurtTimeScale;
        IEnumerator _waitToShowRoutine;
        Action _spineAnimComplete;

        /// <summary>
        /// The Spine component is taken from child 0 of node. Without one, the constructor stops
        /// early and leaves playCount and both time scales at zero.
        /// </summary>
        public MapMonster(Transform node)
        {

            this.node = node;
            spine = this.node.GetChild(0).GetComponent<SkeletonAnimation>();
            _meshRendererSpine = spine != null ? spine.gameObject.GetComponent<MeshRenderer>() : null;
            if (spine == null)
            {
                return;
            }
            spine.Initialize(false);
            spine.AnimationState.Complete += this.OnSpineAnimComplete;
            spine.gameObject.SetActive(true);
            playCount = 2;

            float attackJieBaAnimationDuration = spine.SkeletonDataAsset.GetSkeletonData(true).FindAnimation("gongji").Duration;
            float attackJieBaAnimationJuli1Duration = 0.8f;
            // Time scale is clip duration over target seconds, so each loop lasts 0.8 s. For
            // example, a 1.6 s "gongji" clip gives a scale of 2.
            _attacKTimeScale = attackJieBaAnimationDuration / attackJieBaAnimationJuli1Duration;

            float hurtAnimationDuration = spine.SkeletonDataAsset.GetSkeletonData(true).FindAnimation("beida").Duration;
            float hurtAnimationJuli1Duration = 0.6f;
            // The same rule fits the "beida" clip into 0.6 s per loop, and DoHurt applies this
            // scale to "si" as well.
            _hurtTimeScale = hurtAnimationDuration / hurtAnimationJuli1Duration;

        }

        /// <summary>
        /// Sets sortingOrder, not the sorting layer, to 3 so the skeleton draws after renderers
        /// with a lower order in its layer; RevertSortingOrder puts it back to 0.
        /// </summary>
        public void SetSortingLayerOverUI()
        {
            this._meshRendererSpine.sortingOrder = 3;
        }

        public void RevertSortingOrder()
        {
            this._meshRendererSpine.sortingOrder = 0;
        }

        public void SetType(string type)
        {
            this.type = type;
        }
        public void DoIdle()
        {
            this.spine.Skeleton.SetToSetupPose();
            this.spine.AnimationState.SetAnimation(0, "daiji", true);
            this.spine.timeScale = 1;
            // Clearing the closure means idle loop completions no longer count toward any pending
            // action.
            this._spineAnimComplete = null;
        }

        public void DoAttack(Action callback)
        {
            this.spine.Skeleton.SetToSetupPose();
            this.spine.AnimationState.ClearTracks();
            this.spine.AnimationState.SetAnimation(0, "gongji", true);
            this.spine.timeScale = _attacKTimeScale;

            // Counting restarts at zero. With playCount 2, the callback runs after the second loop
            // of "gongji", about 1.6 s at the computed scale.
            this.nowPlayerCount = 0;
            this._spineAnimComplete = () =>
            {

                if (++this.nowPlayerCount == this.playCount)
                {
                    this.DoIdle();
                    if (callback != null)
                    {
                        callback();
                    }
                }
            };
        }

        public void DoHurt(Action callback)
        {
            this.spine.Skeleton.SetToSetupPose();
            this.spine.AnimationState.ClearTracks();

            // isHurtUseDead picks the "si" clip instead of "beida"; both loop and are counted the
            // same way.
            if (isHurtUseDead)
            {
                this.spine.AnimationState.SetAnimation(0, "si", true);
            }
            else
            {
                this.spine.AnimationState.SetAnimation(0, "beida", true);
            }

            this.spine.timeScale = _hurtTimeScale;

            this.nowPlayerCount = 0;
            this._spineAnimComplete = () =>
            {

                if (++this.nowPlayerCount == this.playCount)
                {
                    this.DoIdle();
                    // The skeleton is hidden after the counted loops, and WaitToShow reactivates
                    // it five seconds later unless OnRelease stops the routine first.
                    spine.gameObject.SetActive(false);
                    _waitToShowRoutine = WaitToShow();
                    FrameworkEngine.Instance.StartCoroutine(_waitToShowRoutine);

                    if (callback != null)
                    {
                        callback();
                    }
                }
            };
        }

        IEnumerator WaitToShow()
        {
            yield return new WaitForSeconds(5.0f);
            spine.gameObject.SetActive(true);
            _waitToShowRoutine = null;
        }

        /// <summary>
        /// Bound once to AnimationState.Complete in the constructor, this forwards every loop end
        /// to whichever closure the last Do call installed.
        /// </summary>
        void OnSpineAnimComplete(TrackEntry trackEntry)
        {
            if (this._spineAnimComplete != null)
            {
                this._spineAnimComplete();
            }
        }

        public void OnRelease()
        {
            if (_meshRendererSpine != null)
            {
                RevertSortingOrder();
            }

            _spineAnimComplete = null;
            // Stopping the routine keeps a released monster from reappearing; if it is released
            // during the wait, its skeleton stays inactive.
            if (_waitToShowRoutine != null)
            {
                FrameworkEngine.Instance.StopCoroutine(_waitToShowRoutine);
                _waitToShowRoutine = null;
            }
        }
    }
}
