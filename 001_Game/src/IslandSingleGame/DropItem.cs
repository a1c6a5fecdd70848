/*
 * Wraps one drop entry's widgets: the constructor keeps the given root and looks up its child
 * Image named "Sprite" and child Text named "LabelCount" once.
 */
using DG.Tweening;
using Framework.Core;
using Game.Common;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

namespace Game.IslandSingleGame
{
    public class DropItem
    {
        public Transform node;
        public Image sprite;
        public Text labelCount;
        public DropItem(Transform node)
        {
            this.node = node;
            sprite = node.Find("Sprite").GetComponent<Image>();
            labelCount = node.Find("LabelCount").GetComponent<Text>();
        }
    }
}
