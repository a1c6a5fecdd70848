// Replacement for DOTween: a tween of one value from its start to its end value.
namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        /// <summary>Sets the value at an eased fraction (0 = start value, 1 = end value).</summary>
        internal abstract void Apply(float eased);

        internal override void Render(int loop, float position, bool callbacks)
        {
            if (TargetGone())
            {
                return;
            }
            Apply(duration > 0f ? EaseCurve.Evaluate(easeType, position / duration) : 1f);
        }
    }
}
