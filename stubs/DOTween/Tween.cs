// Replacement for DOTween: the base of every tween (delay, loops, ease, OnComplete, kill and complete).
namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float delay;
        internal float duration;
        internal int loops = 1;
        internal Ease easeType = Ease.OutQuad;
        internal bool isSequenced;
        internal bool isKilled;
        internal bool isComplete;
        internal bool isStarted;
        internal float elapsed;
        internal TweenCallback onComplete;

        /// <summary>Delay plus every loop (an endless tween counts one loop): its length inside a Sequence.</summary>
        internal float FullDuration
        {
            get { return delay + duration * (loops < 0 ? 1 : loops); }
        }

        /// <summary>Takes the start values, the first time the tween plays.</summary>
        internal abstract void Startup();

        /// <summary>Shows the tween at a position (0..duration) inside the given loop.</summary>
        internal abstract void Render(int loop, float position, bool callbacks);

        /// <summary>A tween on a destroyed Unity object stops.</summary>
        internal bool TargetGone()
        {
            UnityEngine.Object o = target as UnityEngine.Object;
            return target is UnityEngine.Object && o == null;
        }

        internal void Fire(TweenCallback callback)
        {
            if (callback != null && !isKilled)
            {
                callback();
            }
        }

        /// <summary>Goes to a time after the delay; true when that is the end of the last loop.</summary>
        internal bool GotoTime(float time, bool callbacks)
        {
            if (!isStarted)
            {
                isStarted = true;
                Startup();
            }
            bool end = loops >= 0 && time >= duration * loops;
            int loop;
            float position;
            if (end)
            {
                loop = loops > 0 ? loops - 1 : 0;
                position = duration;
            }
            else
            {
                loop = duration > 0f ? (int)(time / duration) : 0;
                position = time - loop * duration;
            }
            Render(loop, position, callbacks);
            return end && !isKilled;
        }

        /// <summary>Advances a tween of the live list by one frame.</summary>
        internal void Update(float deltaTime)
        {
            if (isKilled)
            {
                return;
            }
            if (TargetGone())
            {
                DoKill();
                return;
            }
            elapsed += deltaTime;
            if (elapsed < delay)
            {
                return;
            }
            if (GotoTime(elapsed - delay, true))
            {
                Finish();
            }
        }

        /// <summary>Inside a Sequence: goes to a time of its own (delay included).</summary>
        internal void GotoNested(float time, bool callbacks)
        {
            if (isKilled)
            {
                return;
            }
            if (time < delay || (time == delay && duration > 0f))
            {
                if (isStarted)
                {
                    GotoTime(0f, false);
                    isComplete = false;
                }
                return;
            }
            if (isComplete && time >= FullDuration)
            {
                return;
            }
            bool end = GotoTime(System.Math.Min(time, FullDuration) - delay, callbacks);
            if (end && !isComplete)
            {
                isComplete = true;
                if (callbacks)
                {
                    Fire(onComplete);
                }
            }
            else if (!end)
            {
                isComplete = false;
            }
        }

        private void Finish()
        {
            isComplete = true;
            Fire(onComplete);
            DoKill();
        }

        /// <summary>Jumps to the end and fires OnComplete; endless tweens are left alone.</summary>
        internal bool DoComplete(bool callbacks)
        {
            if (isKilled || isComplete || loops < 0)
            {
                return false;
            }
            if (GotoTime(duration * loops, callbacks))
            {
                Finish();
            }
            return true;
        }

        internal virtual void DoKill()
        {
            isKilled = true;
        }
    }
}
