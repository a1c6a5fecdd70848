// Replacement for DOTween: the DO* shortcuts on Transform and the DOKill/DOComplete on any component.
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Make<Vector3, Vector3, VectorOptions>(target, () => target.position, v => target.position = v, endValue, duration, (s, e, p) => Lerp(s, e, p, snapping));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.Make<Vector3, Vector3, VectorOptions>(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, (s, e, p) => Lerp(s, e, p, snapping));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make<Vector3, Vector3, VectorOptions>(target, () => target.localScale, v => target.localScale = v, endValue, duration, (s, e, p) => Lerp(s, e, p, false));
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>Moves through the waypoints, starting from the local position the tween starts at.</summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            // resolution, pathMode and gizmoColor are ignored here, while DOTween uses resolution
            // to sample curved paths.
            return DOTween.Make<Vector3, Path, PathOptions>(target, () => target.localPosition, v => target.localPosition = v, new Path(pathType, path), duration, (s, e, p) => e.Evaluate(s, p));
        }

        /// <summary>
        /// Only tweens whose target equals the component are matched here; DOTween also matches
        /// tweens whose id is the component.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            return DOTween.Complete(target, withCallbacks);
        }

        private static Vector3 Lerp(Vector3 s, Vector3 e, float p, bool snapping)
        {
            Vector3 v = new Vector3(s.x + (e.x - s.x) * p, s.y + (e.y - s.y) * p, s.z + (e.z - s.z) * p);
            if (snapping)
            {
                v = new Vector3((float)System.Math.Round(v.x), (float)System.Math.Round(v.y), (float)System.Math.Round(v.z));
            }
            return v;
        }
    }
}
