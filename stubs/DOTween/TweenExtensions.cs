// Replacement for DOTween: Kill on a tween.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        /// <summary>complete: sends the tween to its end (firing OnComplete) before killing it.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.isKilled)
            {
                return;
            }
            if (complete)
            {
                t.DoComplete(true);
            }
            t.DoKill();
        }
    }
}
