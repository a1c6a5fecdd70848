// Replacement for DOTween: the DO* shortcuts on UI components (CanvasGroup, Graphic, Slider).
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Make<float, float, FloatOptions>(target, () => target.alpha, v => target.alpha = v, endValue, duration, (s, e, p) => s + (e - s) * p);
        }

        /// <summary>Fades the alpha only; the colour channels stay as they are.</summary>
        public static TweenerCore<Color, Color, ColorOptions> DOFade(this Graphic target, float endValue, float duration)
        {
            Color end = target.color;
            end.a = endValue;
            return DOTween.Make<Color, Color, ColorOptions>(target, () => target.color, v => target.color = v, end, duration, (s, e, p) =>
            {
                Color c = target.color;
                c.a = s.a + (e.a - s.a) * p;
                return c;
            });
        }

        public static TweenerCore<float, float, FloatOptions> DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Make<float, float, FloatOptions>(target, () => target.value, v => target.value = v, endValue, duration, (s, e, p) =>
            {
                float v = s + (e - s) * p;
                return snapping ? (float)System.Math.Round(v) : v;
            });
        }
    }
}
