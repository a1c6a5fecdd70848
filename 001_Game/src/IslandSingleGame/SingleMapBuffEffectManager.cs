/*
 * Pools buff effects per type name. The first instance of each type is a child named "Buff_{type}"
 * already under the effect node, and it is cloned when every pooled one is in use. SetEffectNode
 * must run before the first GetEffect, because both lookup and cloning use that node. Each
 * handed-out effect is marked in use and has its animation restarted through SetEffectType.
 * Release and ReleaseAll hide effects and mark them free for reuse.
 */
using DG.Tweening;
using Framework.Core;
using System.Collections.Generic;
using UnityEngine;

namespace Game.IslandSingleGame
{

    public class SingleMapBuffEffectManager : PoolManager<SingleMapEffect>
    {
        Transform _effectNode;

        Dictionary<string, List<SingleMapEffect>> _effectDict = new Dictionary<string, List<SingleMapEffect>>();

        public SingleMapBuffEffectManager()
        {

        }

        public void SetEffectNode(Transform node)
        {
            _effectNode = node;
        }

        public SingleMapEffect GetEffect(string effectType)
        {
            if (!_effectDict.ContainsKey(effectType))
            {
                InitMapEffect(effectType);
            }

            var list = _effectDict[effectType];
            for (int i = 0; i < list.Count; i++)
            {
                var effect = list[i];
                if (!effect.isInUse)
                {
                    // Reused entries also pass through SetEffectType, which restarts the type's
                    // looping clip and resets its time scale.
                    effect.SetEffectType(effectType);
                    effect.isInUse = true;
                    return effect;
                }
            }

            // The first list entry serves as the clone template; copies are parented under the
            // effect node and registered with this manager.
            var newChild = UnityEngine.Object.Instantiate(list[0].transform);
            newChild.SetParent(_effectNode);

            SingleMapEffect mapEffect = new SingleMapEffect(newChild);
            mapEffect.SetEffectType(effectType);
            mapEffect.SetPoolManager(this);
            mapEffect.isInUse = true;
            list.Add(mapEffect);

            return mapEffect;
        }

        void InitMapEffect(string effectType)
        {
            Transform node = _effectNode.Find(string.Format("Buff_{0}", effectType));
            if (node != null)
            {
                // The scene node itself becomes the first pool entry; it is not copied.
                SingleMapEffect mapEffect = new SingleMapEffect(node);
                mapEffect.SetEffectType(effectType);

                List<SingleMapEffect> list = new List<SingleMapEffect>();
                list.Add(mapEffect);
                _effectDict.Add(effectType, list);
            }
            else
            {
                Debug.LogWarning(string.Format("map effect : {0} not found", effectType));
            }
        }

        public override void Release(SingleMapEffect mapEffect)
        {
            mapEffect.transform.SetParent(_effectNode);
            mapEffect.transform.localScale = Vector3.one;
            mapEffect.isInUse = false;
            mapEffect.transform.gameObject.SetActive(false);
        }

        public void ReleaseAll()
        {
            foreach (var type in _effectDict.Keys)
            {
                List<SingleMapEffect> list = _effectDict[type];
                for (int i = 0; i < list.Count; i++)
                {
                    var effect = list[i];
                    // SetEffectType(null) falls to the default branch, so a skeleton is switched
                    // to its "animation" clip. Unlike Release, parent and scale are left as they
                    // are.
                    effect.SetEffectType(null);
                    DOTween.Kill(effect.transform);

                    effect.isInUse = false;
                    effect.transform.gameObject.SetActive(false);
                }
            }
        }
    }
}
