// Replacement for DOTween: the ease curves (Penner's equations, back overshoot 1.70158).
namespace DG.Tweening
{
    internal static class EaseCurve
    {
        private const float Overshoot = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutCubic:
                    t *= 2f;
                    if (t < 1f)
                    {
                        return 0.5f * t * t * t;
                    }
                    t -= 2f;
                    return 0.5f * (t * t * t + 2f);
                case Ease.InBack:
                    return t * t * ((Overshoot + 1f) * t - Overshoot);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((Overshoot + 1f) * t + Overshoot) + 1f;
                default:
                    return -t * (t - 2f);
            }
        }
    }
}
