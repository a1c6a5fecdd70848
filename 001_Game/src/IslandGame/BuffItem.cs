/*
 * Holds a buff entry's RectTransform and its LabelCount text child, both found once at
 * construction and exposed as public fields.
 */
using Framework.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Game.IslandGame
{
    public class BuffItem
    {
        public RectTransform transform;
        public Text labelCount;



        public BuffItem(Transform node)
        {
            transform = node as RectTransform;
            labelCount = node.Find("LabelCount").GetComponent<Text>();


        }

    }

}
