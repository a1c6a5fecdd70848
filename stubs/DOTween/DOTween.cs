// Replacement for DOTween: the static entry (Sequence, Kill, Complete) and the list of live tweens.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> s_tweens = new List<Tween>();

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        /// <summary>Kills the live tweens on a target (completing them first if asked); returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int count = 0;
            foreach (Tween t in Live(targetOrId))
            {
                if (complete)
                {
                    t.DoComplete(true);
                }
                if (!t.isKilled)
                {
                    t.DoKill();
                }
                count++;
            }
            return count;
        }

        /// <summary>Sends the live tweens on a target to their end; returns how many.</summary>
        public static int Complete(object targetOrId, bool withCallbacks = false)
        {
            int count = 0;
            foreach (Tween t in Live(targetOrId))
            {
                if (t.DoComplete(withCallbacks))
                {
                    count++;
                }
            }
            return count;
        }

        internal static TweenerCore<T1, T2, TPlugOptions> Make<T1, T2, TPlugOptions>(object target, Func<T1> getter, Action<T1> setter, T2 endValue, float duration, Func<T1, T2, float, T1> lerp) where TPlugOptions : struct
        {
            return Add(new TweenerCore<T1, T2, TPlugOptions>(target, getter, setter, endValue, duration, lerp));
        }

        private static T Add<T>(T tween) where T : Tween
        {
            s_tweens.Add(tween);
            DOTweenComponent.Ensure();
            return tween;
        }

        private static List<Tween> Live(object target)
        {
            List<Tween> found = new List<Tween>();
            if (target == null)
            {
                return found;
            }
            foreach (Tween t in s_tweens)
            {
                if (!t.isKilled && !t.isSequenced && Equals(t.target, target))
                {
                    found.Add(t);
                }
            }
            return found;
        }

        /// <summary>One frame: every live tween advances by its time step.</summary>
        internal static void Update(float deltaTime)
        {
            foreach (Tween t in s_tweens.ToArray())
            {
                if (!t.isSequenced)
                {
                    t.Update(deltaTime);
                }
            }
            s_tweens.RemoveAll(t => t.isKilled || t.isSequenced);
        }
    }
}
