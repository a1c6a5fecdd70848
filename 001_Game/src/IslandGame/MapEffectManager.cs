/*
 * Pools Spine map effects by type name. The first request for a type looks under the effect node
 * for a child named Eff_ plus the type, which serves as both template and first pooled instance;
 * later requests reuse a free instance or clone the template. Each MapEffect derives its loop
 * count and playback speed from its animation length and its type's entry in
 * IslandGameConst.effectShowTypeConfigs. SetCompleteCallback then fires after that many loops.
 * SetEffectNode must be called before GetEffect.
 */
using System;
using UnityEngine;
using Spine.Unity;
using System.Collections.Generic;
using DG.Tweening;

namespace Game.IslandGame
{


    public class MapEffectManager
    {
        private Transform _effectNode;

        /// <summary>
        /// Type name to every instance made for it; index 0 is the scene template and the source of
        /// each clone.
        /// </summary>
        private Dictionary<string, List<MapEffect>> _effectDict = new Dictionary<string, List<MapEffect>>();

        public MapEffectManager()
        {

        }

        public void SetEffectNode(Transform node)
        {
            this._effectNode = node;
        }

        /// <summary>
        /// When the child is missing, no entry is added, so GetEffect returns null.
        /// </summary>
        private void InitEffect(string effectType)
        {
            var effect = this._effectNode.Find(string.Format("Eff_{0}", effectType));
            if (effect)
            {
                var mapEffect = new MapEffect(effect);
                mapEffect.SetEffectType(effectType);
                var mapEffects = new List<MapEffect>();
                mapEffects.Add(mapEffect);
                this._effectDict[effectType] = mapEffects;
            }
            else
            {
                // Since nothing is stored, every later GetEffect for this type searches and logs
                // again.
                Debug.Log(string.Format("can not find effect transform : {0}", effectType));
            }
        }


        public MapEffect GetEffect(string effectType)
        {
            if (!this._effectDict.ContainsKey(effectType))
            {
                this.InitEffect(effectType);
            }
            List<MapEffect> effects;
            if (!this._effectDict.TryGetValue(effectType, out effects))
            {
                return null;
            }
            for (int i = 0; i < effects.Count; i++)
            {
                var effect = effects[i];
                // A returned instance is only marked in use; activating, placing and starting it
                // is left to the caller.
                if (!effect.isInUse)
                {
                    effect.isInUse = true;
                    return effect;
                }
            }
            // Instantiate copies the template's current state, active flag included; the clone
            // gets its own Complete subscription through the MapEffect constructor.
            var newEffect = GameObject.Instantiate(effects[0].node);
            newEffect.SetParent(this._effectNode);
            var mapEffect = new MapEffect(newEffect);
            mapEffect.SetEffectType(effects[0].effectType);
            mapEffect.isInUse = true;
            effects.Add(mapEffect);
            return mapEffect;
        }

        public void ReleaseEffect(MapEffect mapEffect)
        {
            // Reparents under the effect node, resets scale, hides and restores sorting order;
            // unlike ReleaseAll, running tweens are not killed here.
            mapEffect.node.SetParent(this._effectNode);
            mapEffect.node.localScale = Vector3.one;
            mapEffect.isInUse = false;
            mapEffect.node.gameObject.SetActive(false);
            mapEffect.OnRelease();
        }

        public void ReleaseAll()
        {
            foreach (var key in this._effectDict.Keys)
            {
                var mapEffects = this._effectDict[key];
                for (int i = 0; i < mapEffects.Count; i++)
                {
                    var mapEffect = mapEffects[i];

                    // Kills tweens targeting the node, then hides it, but keeps its parent and
                    // scale as they are.
                    DOTween.Kill(mapEffect.node);
                    mapEffect.OnRelease();
                    mapEffect.isInUse = false;
                    mapEffect.node.gameObject.SetActive(false);
                }
            }
        }
    }

    public class MapEffect
    {
        public Transform node;
        public SkeletonAnimation spine;
        private MeshRenderer _meshRendererSpine;
        //动画播放时间
        public float animationTime = 1.7f;
        //动画播放次数
        public int playCount = 1;
        public int nowPlayerCount;
        //是否被使用
        public bool isInUse;
        public string effectType;
        private Action _spineAnimComplete;
        public MapEffect(Transform node)
        {
            this.node = node;
            this.spine = this.node.GetComponent<SkeletonAnimation>();
            if (this.spine == null)
            {
                // Falls back to the first child when the node itself has no skeleton.
                this.spine = this.node.GetChild(0).GetComponent<SkeletonAnimation>();
            }
            if (this.spine != null)
            {
                this._meshRendererSpine = this.spine.gameObject.GetComponent<MeshRenderer>();
                this.spine.Initialize(false);
                // Subscribed once per instance; SetCompleteCallback only swaps _spineAnimComplete,
                // so pool reuse never stacks handlers.
                this.spine.AnimationState.Complete += OnSpineAnimComplete;
            }
        }

        public void SetSortingLayerOverUI()
        {
            // Raises the skeleton renderer to sorting order 3; RevertSortingOrder, run on release,
            // puts it back to 0.
            this._meshRendererSpine.sortingOrder = 3;
        }

        public void RevertSortingOrder()
        {
            if (this._meshRendererSpine == null)
            {
                return;
            }
            this._meshRendererSpine.sortingOrder = 0;
        }
        public void SetEffectType(string effectType)
        {
            this.effectType = effectType;
            if (this.spine == null)
            {
                return;
            }
            if (this.spine != null)
            {
                if (this.spine.AnimationName == null || this.spine.AnimationName == string.Empty)
                {
                    this.spine.AnimationName = "animation";
                }
            }
            // Loops are fitted to animationTime: a 1.0 s clip gives 1.7 / 1.0, which rounds to 2
            // loops, and timeScale becomes 1.0 / 0.85, about 1.18, so two loops last 1.7 s.
            // Duration comes from the clip named animation regardless of AnimationName.
            var singleAnimationtime = this.spine.SkeletonDataAsset.GetSkeletonData(true).FindAnimation("animation").Duration;
            this.playCount = Mathf.RoundToInt(this.animationTime / singleAnimationtime);
            this.spine.timeScale = singleAnimationtime / (this.animationTime / this.playCount);
            var showConfig = IslandGameConst.effectShowTypeConfigs.Find(x => x.type == this.effectType);
            if (showConfig != null)
            {
                // Forces the count to 2 or 4: 1 becomes 2, 3 becomes 4, and anything above 4
                // becomes 4. timeScale was set earlier, so this changes the total time, not the
                // loop speed.
                if (showConfig.direction != Direction.Noraml)
                {
                    if (this.playCount > 4)
                    {
                        this.playCount = 4;
                    }
                    if (this.playCount < 2)
                    {
                        this.playCount = 2;
                    }
                    if (this.playCount == 3)
                    {
                        this.playCount = 4;
                    }
                }

            }
        }

        public void SetCompleteCallback(Action callback)
        {
            if (this.spine == null)
            {
                if (callback != null)
                {
                    callback();
                }
                return;
            }

            // Restarts the clip as a loop from a zero count; the callback runs once, on the
            // playCount-th completion, while the clip keeps looping.
            this.spine.AnimationState.ClearTracks();
            this.spine.AnimationState.SetAnimation(0, "animation", true);
            this.nowPlayerCount = 0;
            this._spineAnimComplete = () =>
            {
                if (++nowPlayerCount == playCount)
                {
                    if (callback != null)
                    {
                        callback();
                    }
                }
            };
        }


        private void OnSpineAnimComplete(Spine.TrackEntry trackEntry)
        {
            if (this._spineAnimComplete != null)
            {
                this._spineAnimComplete();
            }
        }

        public void OnRelease()
        {
            this.RevertSortingOrder();
        }
    }
}
