/*
 * Wraps a map position node, its SpriteRenderer and the Button on its Btn child, whose size is set
 * to 50 by 40.
 */
using UnityEngine;
using Spine.Unity;
using DG.Tweening;
using UnityEngine.UI;

namespace Game.IslandGame
{
    public class PositionHolder
    {
        public Transform transform;

        public Button btnNode;

        public SpriteRenderer image;

        public PositionHolder(Transform transform)
        {
            this.transform = transform;

            this.image = this.transform.gameObject.GetComponent<SpriteRenderer>();
            // Btn must be a RectTransform; the cast throws otherwise.
            var btn = this.transform.Find("Btn");
            ((RectTransform)btn).sizeDelta = new Vector2(50, 40);
            this.btnNode = btn.gameObject.GetComponent<Button>();

        }
    }
}
