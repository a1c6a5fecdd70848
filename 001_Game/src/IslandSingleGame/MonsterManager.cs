/*
 * Pools `MapMonster` objects by type. Each type is set up the first time it is asked for, from a
 * template child of the root node named Monster_{type}. The template itself becomes the first
 * pooled instance. `Get` hands out an idle instance or clones the first one, while `Release` and
 * `ReleaseAll` put instances back. `SetRootNode` must be called before any `Get`.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

namespace Game.IslandSingleGame
{
    public class MapMonsterInfo
    {
        public string monsterName;
        public string attackTime;
        public float defeatPercent;
    }
    public class MonsterManager : PoolManager<MapMonster>
    {
        private Transform _rootNode;
        private Dictionary<string, List<MapMonster>> _monsterDict = new Dictionary<string, List<MapMonster>>();
        public MonsterManager()
        {
            
        }

        public void SetRootNode(Transform node)
        {
            _rootNode = node;
        }
        /// <summary>
        /// Returns null with a warning if no template node exists for the type. A type is looked up
        /// again on each call until its template is found.
        /// </summary>
        public MapMonster Get(string monsterType)
        {
            if (!_monsterDict.ContainsKey(monsterType))
            {
                InitMonsterType(monsterType);
            }
            List<MapMonster> monsterList;
            _monsterDict.TryGetValue(monsterType, out monsterList);
            if (monsterList == null)
            {
                Debug.LogWarning($"can not Find type: {monsterType}");
                return null;
            }
            // Linear scan for the first instance with `isInUse` false. Its flag is set before it
            // is returned.
            for (int i = 0; i < monsterList.Count; i++)
            {
                var monster = monsterList[i];
                if (!monster.isInUse)
                {
                    monster.isInUse = true;
                    return monster;
                }
            }
            // When every instance is busy, the first list entry is cloned under the root node and
            // added to the pool. The pool therefore grows by one for each extra concurrent use.
            var newNode = GameObject.Instantiate(monsterList[0].node);
            newNode.SetParent(_rootNode);
            var newMonster = new MapMonster(newNode);
            newMonster.SetPoolManager(this);
            newMonster.SetType(monsterList[0].type);
            newMonster.isInUse = true;
            monsterList.Add(newMonster);
            return newMonster;
        }

        private void InitMonsterType(string monsterType)
        {
            var node = _rootNode.Find($"Monster_{monsterType}");
            if (node)
            {
                var monster = new MapMonster(node);
                monster.SetPoolManager(this);
                monster.SetType(monsterType);
                var list = new List<MapMonster>();
                list.Add(monster);
                _monsterDict[monsterType] = list;
            }
            else
            {
                Debug.LogWarning($"effect monsterType: {monsterType} not found.");
            }
        }
        /// <summary>
        /// Returns one monster to the pool: reparents it to the root, resets its scale, marks it
        /// idle and hides it.
        /// </summary>
        public override void Release(MapMonster mapMonster)
        {
            mapMonster.node.SetParent(_rootNode);
            mapMonster.node.localScale = Vector3.one;
            mapMonster.isInUse = false;
            mapMonster.node.gameObject.SetActive(false);
        }

        /// <summary>
        /// Frees every instance of every type. Unlike `Release`, it kills the node's DOTween tweens
        /// and calls `OnRelease`, but does not reparent or reset scale.
        /// </summary>
        public void ReleaseAll()
        {
            foreach(var key in _monsterDict.Keys)
            {
                var monsterList = _monsterDict[key];
                foreach (var monster in monsterList)
                {
                    DOTween.Kill(monster.node);
                    monster.isInUse = false;
                    monster.node.gameObject.SetActive(false);
                    monster.OnRelease();
                }
            }
        }
    }
}
