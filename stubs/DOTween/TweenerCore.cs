// Replacement for DOTween: the value tweener (getter, setter, end value, interpolation).
using System;

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        /// <summary>
        /// These are internal here, while DOTween's TweenerCore exposes its start and end values as
        /// public fields.
        /// </summary>
        internal T1 startValue;
        internal T2 endValue;
        private readonly Func<T1> _getter;
        private readonly Action<T1> _setter;
        private readonly Func<T1, T2, float, T1> _lerp;

        internal TweenerCore(object target, Func<T1> getter, Action<T1> setter, T2 endValue, float duration, Func<T1, T2, float, T1> lerp)
        {
            this.target = target;
            this.endValue = endValue;
            this.duration = duration;
            _getter = getter;
            _setter = setter;
            _lerp = lerp;
        }

        internal override void Startup()
        {
            startValue = _getter();
        }

        internal override void Apply(float eased)
        {
            _setter(_lerp(startValue, endValue, eased));
        }
    }
}
