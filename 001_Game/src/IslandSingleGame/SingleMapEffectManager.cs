/*
 * Pools map effects per type. The first time a type is requested, the prefab
 * "PrefabsEffects/Eff_{type}" is loaded through ResManager and instantiated under the effect node.
 * Later requests reuse an entry not in use or clone the type's first entry, so each list only
 * grows. SetEffectNode should run first, since new instances are parented to that node. Release
 * and ReleaseAll return effects by reparenting them to the effect node, resetting scale and
 * deactivating them.
 */
using DG.Tweening;
using Framework.Core;
using System.Collections.Generic;
using UnityEngine;

namespace Game.IslandSingleGame
{

    public class SingleMapEffectManager : PoolManager<SingleMapEffect>
    {
        Transform _effectNode;

        Dictionary<string, List<SingleMapEffect>> _effectDict = new Dictionary<string, List<SingleMapEffect>>();

        public SingleMapEffectManager()
        {

        }

        public void SetEffectNode(Transform node)
        {
            _effectNode = node;
        }

        public SingleMapEffect GetEffect(string effectType)
        {
            // If the prefab fails to load only a warning is logged, and null is returned.
            if (!_effectDict.ContainsKey(effectType))
            {
                InitMapEffect(effectType);
            }

            List<SingleMapEffect> list;
            // TryGetValue covers the failed-load case, where InitMapEffect added no list for this
            // type.
            if (!_effectDict.TryGetValue(effectType, out list))
            {
                return null;
            }
            for (int i = 0; i < list.Count; i++)
            {
                var effect = list[i];
                // Reused entries keep their current animation state, because SetEffectType is not
                // called again on this path.
                if (!effect.isInUse)
                {
                    effect.isInUse = true;
                    return effect;
                }
            }

            // GetEffect does not call SetActive(true), so activating the returned effect is left
            // to the caller.
            var newChild = UnityEngine.Object.Instantiate(list[0].transform);
            newChild.SetParent(_effectNode);

            SingleMapEffect mapEffect = new SingleMapEffect(newChild);
            mapEffect.SetPoolManager(this);
            // The clone takes its type from the template entry, which equals effectType since each
            // list holds one type.
            mapEffect.SetEffectType(list[0].effectType);
            mapEffect.isInUse = true;
            list.Add(mapEffect);

            return mapEffect;
        }

        void InitMapEffect(string effectType)
        {
            GameObject gameObject = Manager<ResManager>.Instance.Load<GameObject>(string.Format("PrefabsEffects/Eff_{0}", effectType));
            if (gameObject != null)
            {
                Transform node = UnityEngine.Object.Instantiate(gameObject).transform;
                node.SetParent(_effectNode);
                node.localScale = Vector3.one;

                SingleMapEffect mapEffect = new SingleMapEffect(node);
                mapEffect.SetPoolManager(this);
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
                    // Kills any DOTween tweens targeting the transform so none keep moving it
                    // after it returns to the pool.
                    DOTween.Kill(effect.transform);

                    effect.transform.SetParent(_effectNode);
                    effect.transform.localScale = Vector3.one;
                    effect.isInUse = false;
                    effect.transform.gameObject.SetActive(false);
                }
            }
        }
    }
}
