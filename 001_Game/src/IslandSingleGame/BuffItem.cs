/*
 * Holds a buff UI node as a RectTransform plus the Text of its "LabelCount" child, looked up once
 * at construction.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.IslandSingleGame
{
    public class BuffItem
    {
        public RectTransform node;
        public Text labelCount;
        public BuffItem(Transform node)
        {
            this.node = node as RectTransform;
            this.labelCount = node.Find("LabelCount").GetComponent<Text>();
        }

    }
}
