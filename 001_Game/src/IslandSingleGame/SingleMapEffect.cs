/*
 * Wraps a pooled effect node whose child 0 may hold a Spine skeleton. SetEffectType chooses a
 * looping clip from the effect type and scales playback so one loop lasts animationTime seconds.
 * SetCompleteCallback restarts the current clip and arranges a one-shot callback, fired from the
 * skeleton's Complete event through OnAnimComplete. Without a skeleton, a type change only stores
 * the name and callbacks run at once.
 */
using DG.Tweening;
using Framework.Core;
using Spine;
using Spine.Unity;
using System;
using UnityEngine;

namespace Game.IslandSingleGame
{
    public class SingleMapEffect : PoolObject<SingleMapEffect>
    {
        public Transform transform;
        public SkeletonAnimation spine;
        MeshRenderer _meshRendererSpine;
        public float animationTime = 1.7f;
        public int time;
        public int nowPlayerCount;
        public bool isInUse;
        public string effectType;
        Action _animCompleteCallback;

        public SingleMapEffect(Transform node)
        {
            this.transform = node;
            spine = node.GetChild(0).GetComponent<SkeletonAnimation>();
            _meshRendererSpine = spine != null ? spine.gameObject.GetComponent<MeshRenderer>() : null;
            if (spine != null)
            {
                spine.Initialize(false);
                spine.AnimationState.Complete += this.OnAnimComplete;
            }
        }

        public void SetSortingLayerOverUI()
        {
            this._meshRendererSpine.sortingOrder = 3;
        }

        public void RevertSortingOrder()
        {
            this._meshRendererSpine.sortingOrder = 0;
        }

        void UpdateAnimationTime(string animationName)
        {
            float animationDuration = spine.SkeletonDataAsset.GetSkeletonData(true).FindAnimation(animationName).Duration;
            // For example, a 3.4 s clip with animationTime 1.7 gives timeScale 2, so each loop
            // completes every 1.7 s.
            spine.timeScale = animationDuration / animationTime;
        }

        public void SetEffectType(string effectType)
        {
            this.effectType = effectType;

            if (spine == null)
            {
                return;
            }

            // "HouTui" maps to "hou" and "QianJin" to "qian"; every other type, null included,
            // uses the "animation" clip.
            if (effectType == "HouTui")
            {
                this.spine.AnimationState.SetAnimation(0, "hou", true);
                UpdateAnimationTime("hou");
            }
            else if (effectType == "QianJin")
            {
                this.spine.AnimationState.SetAnimation(0, "qian", true);
                UpdateAnimationTime("qian");
            }
            else
            {
                this.spine.AnimationState.SetAnimation(0, "animation", true);
                UpdateAnimationTime("animation");
            }
        }

        public void SetCompleteCallback(Action callback)
        {
            if (spine == null)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }

            // Restarting the current clip makes the next Complete arrive one full loop from now,
            // rather than partway through a loop already running.
            this.spine.AnimationState.SetAnimation(0, this.spine.AnimationName, true);
            _animCompleteCallback = () =>
            {
                // Clearing the field before invoking makes the callback fire only once, even
                // though the clip keeps looping.
                _animCompleteCallback = null;
                if (callback != null)
                {
                    callback();
                }
            };
        }

        void OnAnimComplete(TrackEntry trackEntry)
        {
            if (this._animCompleteCallback != null)
            {
                this._animCompleteCallback();
            }
        }
    }
}
