/*
 * Plays a flying-icon animation that carries an animal's icon from a world position to a fixed end
 * node. Finished icons go into a pool for reuse. The constructor takes the effect root and uses
 * its "Image" child as the template to clone. SetEndPositionNode must be called before ShowEffect,
 * which reads that node. Each ShowEffect call takes an idle item or clones a new one, sets its
 * sprite, and runs a tween sequence whose completion returns the item to the pool.
 */
using System.Collections.Generic;
using DG.Tweening;
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Ranch
{
    public class AnimalGainEffect
    {
        public Transform transform;
        private Transform _nodeEffect;
        /// <summary>
        /// Idle items waiting for reuse; an item leaves this list while it animates and is added
        /// back in the sequence's OnComplete.
        /// </summary>
        private List<AnimalGainItem> _effects = new List<AnimalGainItem>();
        private Transform _endPositionNode;

        public AnimalGainEffect(Transform transform)
        {
            this.transform = transform;
            _nodeEffect = transform.Find("Image");
        }

        public void SetEndPositionNode(Transform worldPositionNode)
        {
            _endPositionNode = worldPositionNode;
        }

        public void ShowEffect(int animalNo, Vector3 worldPosition)
        {
            // The end node's origin is turned into world space and then into this root's local
            // space, so the tween target is in the same space as the items' localPosition.
            var endPos = _endPositionNode.TransformPoint(Vector3.zero);
            var endLocalPosition = transform.InverseTransformPoint(endPos);

            AnimalGainItem gainEffect;
            if (_effects.Count == 0)
            {
                var t = Object.Instantiate(_nodeEffect);
                t.SetParent(transform);
                gainEffect = new AnimalGainItem(t);
            }
            else
            {
                gainEffect = _effects[0];
                _effects.Remove(gainEffect);
            }

            var iconPath = IconUtil.GetAnimalIcon(animalNo);
            var iconAsset = Manager<ResManager>.Instance.Load<Sprite>(iconPath);
            gainEffect.spriteEffect.sprite = iconAsset;


            var newPos = transform.InverseTransformPoint(worldPosition);
            // Only x and y are kept, so z becomes 0; the midpoint sits 50 units above the start.
            var fromLocal = new Vector3(newPos.x, newPos.y);
            var centerLocal = new Vector3(newPos.x, newPos.y + 50);

            gainEffect.transform.gameObject.SetActive(true);
            gainEffect.transform.localPosition = fromLocal;

            // A reused item ended its last run faded to alpha 0 at scale 0.5, so alpha, scale and
            // any running tweens are reset before the new sequence starts.
            var c = gainEffect.spriteEffect.color;
            c.a = 1;
            gainEffect.spriteEffect.color = c;
            gainEffect.transform.localScale = Vector3.one;
            gainEffect.transform.DOKill();

            gainEffect.spriteEffect.DOKill();
            var seq = DOTween.Sequence();
            // Timeline: from 0 to 0.3 s the icon rises to the midpoint, then from 0.3 to 0.8 s it
            // moves to the end while shrinking to half size and fading out.
            seq.Insert(0, gainEffect.transform.DOLocalMove(centerLocal, 0.3f));
            seq.Insert(0.3f, gainEffect.transform.DOLocalMove(endLocalPosition, 0.5f));
            seq.Insert(0.3f, gainEffect.transform.DOScale(0.5f, 0.5f));
            seq.Insert(0.3f, gainEffect.spriteEffect.DOFade(0, 0.5f));
            seq.OnComplete(() =>
            {
                _effects.Add(gainEffect);
                gainEffect.transform.gameObject.SetActive(false);
            });
        }
    }

    public class AnimalGainItem
    {
        public Transform transform;
        public Image spriteEffect;

        public AnimalGainItem(Transform transform)
        {
            this.transform = transform;
            spriteEffect = this.transform.GetComponent<Image>();
        }
    }
}
