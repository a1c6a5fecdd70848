// Replacement for DOTween: the chained settings (each returns its receiver's own type) and Sequence building.
namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        /// <summary>-1 loops for ever.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            // A tween that has already started still takes the new loop count here, while DOTween
            // ignores SetLoops once a tween has started.
            if (t != null)
            {
                t.loops = loops == 0 ? 1 : (loops < 0 ? -1 : loops);
            }
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.easeType = ease;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null)
            {
                t.delay = delay;
            }
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            if (t != null)
            {
                t.target = target;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.onComplete = action;
            }
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            return s.Add(s.duration, t);
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            return s.Add(atPosition, t);
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            return s.AddCallback(s.duration, callback);
        }
    }
}
