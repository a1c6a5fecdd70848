// Replacement for DOTween: a timeline of tweens and callbacks played as one tween.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        private sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        private readonly List<Item> _items = new List<Item>();
        private int _lastLoop;
        private float _lastPosition;

        internal Sequence()
        {
        }

        /// <summary>
        /// Adding is still accepted after the sequence has started; DOTween locks a sequence once
        /// it starts and ignores any more additions.
        /// </summary>
        internal Sequence Add(float at, Tween tween)
        {
            if (tween == null || tween.isSequenced || tween.isKilled || tween == this)
            {
                return this;
            }
            tween.isSequenced = true;
            if (tween.loops < 0)
            {
                tween.loops = 1;
            }
            _items.Add(new Item { at = at, tween = tween });
            duration = System.Math.Max(duration, at + tween.FullDuration);
            return this;
        }

        internal Sequence AddCallback(float at, TweenCallback callback)
        {
            _items.Add(new Item { at = at, callback = callback });
            duration = System.Math.Max(duration, at);
            return this;
        }

        internal override void Startup()
        {
            _lastLoop = 0;
            _lastPosition = 0f;
        }

        internal override void Render(int loop, float position, bool callbacks)
        {
            if (loop != _lastLoop)
            {
                // The loop that ended plays to its end, then the timeline rewinds for the next.
                Play(_lastPosition, duration, callbacks);
                Play(duration, 0f, false);
                _lastPosition = 0f;
                foreach (Item item in _items)
                {
                    item.fired = false;
                }
                _lastLoop = loop;
            }
            Play(_lastPosition, position, callbacks);
            _lastPosition = position;
        }

        /// <summary>Moves the timeline from one position to another; callbacks fire going forward, a rewind restores start values.</summary>
        private void Play(float from, float to, bool callbacks)
        {
            if (to >= from)
            {
                for (int i = 0; i < _items.Count && !isKilled; i++)
                {
                    Item item = _items[i];
                    if (item.at > to)
                    {
                        continue;
                    }
                    if (item.tween != null)
                    {
                        item.tween.GotoNested(to - item.at, callbacks);
                    }
                    else if (!item.fired)
                    {
                        item.fired = true;
                        if (callbacks && item.callback != null)
                        {
                            item.callback();
                        }
                    }
                }
            }
            else
            {
                for (int i = _items.Count - 1; i >= 0 && !isKilled; i--)
                {
                    Item item = _items[i];
                    if (item.tween != null && item.at < from)
                    {
                        item.tween.GotoNested(System.Math.Max(0f, to - item.at), false);
                    }
                }
            }
        }

        internal override void DoKill()
        {
            isKilled = true;
            foreach (Item item in _items)
            {
                if (item.tween != null)
                {
                    item.tween.isKilled = true;
                }
            }
        }
    }
}
