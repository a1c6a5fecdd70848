/*
 * Pools ore markers cloned from a single scene template named Eff_Ore under the root node. GetOre
 * hands out the first free marker or clones the template. ReleaseOre returns one marker to the
 * root, hidden at unit scale, and ReleaseAll hides every marker. MapOre shows a goods icon loaded
 * by id and a count label.
 */
using UnityEngine;
using Spine.Unity;
using System.Collections.Generic;
using DG.Tweening;
using Framework.Core;
using Game.Common;

namespace Game.IslandGame
{
    public class MapOreManager
    {
        private Transform _oreRootNode;

        private List<MapOre> _mapOres = new List<MapOre>();
        public MapOreManager()
        {

        }

        public void SetRootNode(Transform node)
        {
            this._oreRootNode = node;
            var effect = this._oreRootNode.Find("Eff_Ore");
            if (effect)
            {
                var mapEffect = new MapOre(effect);
                this._mapOres.Add(mapEffect);
            }
            else
            {
                Debug.LogWarning("source ore not found");
            }
        }

        /// <summary>
        /// Needs SetRootNode to have found the template; with an empty list the clone step indexes
        /// element 0 and throws ArgumentOutOfRangeException.
        /// </summary>
        public MapOre GetOre()
        {
            for (int i = 0; i < this._mapOres.Count; i++)
            {
                var ore = this._mapOres[i];
                if (!ore.isInUse)
                {
                    ore.isInUse = true;
                    return ore;
                }
            }
            var newMapIcon = GameObject.Instantiate(this._mapOres[0].node.gameObject).transform;
            newMapIcon.SetParent(this._oreRootNode);
            var mapOre = new MapOre(newMapIcon);
            mapOre.isInUse = true;
            this._mapOres.Add(mapOre);
            return mapOre;
        }

        public void ReleaseOre(MapOre mapOre)
        {
            mapOre.node.SetParent(this._oreRootNode);
            mapOre.node.localScale = Vector3.one;
            mapOre.isInUse = false;
            mapOre.node.gameObject.SetActive(false);
        }

        /// <summary>
        /// Unlike ReleaseOre, this leaves parent and scale unchanged.
        /// </summary>
        public void ReleaseAll()
        {
            for (int i = 0; i < this._mapOres.Count; i++)
            {
                var mapOre = this._mapOres[i];
                mapOre.isInUse = false;
                mapOre.node.gameObject.SetActive(false);
            }
        }
    }


    public class MapOre
    {
        public Transform node;
        public SpriteRenderer sprite;
        public TextMesh labelCount ;
        public bool isInUse;
        public int id;
        public MapOre(Transform node)
        {
            this.node = node;
            this.sprite = node.Find("Sprite").GetComponent<SpriteRenderer>();
            this.labelCount = node.Find("LabelDes").GetComponent<TextMesh>();
            var renderer = this.labelCount.gameObject.GetComponent<MeshRenderer>();
            // The label renderer is pinned to sorting order 0 on every marker, clones included.
            renderer.sortingOrder = 0;
        }

        public void SetCount(int count)
        {
            this.labelCount.text = count.ToString();
        }

        public void SetId(int id)
        {
            // Stores the id and swaps the sprite to the icon at IconUtil's path for that id,
            // loaded through ResManager.
            this.id = id;
            var path = IconUtil.GetGoodsIcon(id);
            var sprite = Manager<ResManager>.Instance.Load<Sprite>(path);
            this.sprite.sprite = sprite;
        }
    }
}
