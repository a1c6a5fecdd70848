// Stand-in for the Spine runtime: AnimationState, the tracks of a skeleton, advanced by its component's Update.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);

        /// <summary>
        /// Raised when a track reaches its animation's end; a looping track raises it every loop.
        /// </summary>
        public event TrackEntryDelegate Complete;

        /// <summary>
        /// Raised when a track is replaced or cleared.
        /// </summary>
        public event TrackEntryDelegate End;

        private readonly SkeletonData data;
        private readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationState(SkeletonData data)
        {
            this.data = data;
        }

        /// <summary>
        /// Set by any SetAnimation/ClearTrack(s); the components reset it when enabled, so their
        /// starting animation yields to what the code plays.
        /// </summary>
        internal bool Touched { get; set; }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            Animation animation = data.FindAnimation(animationName);
            ClearTrack(trackIndex);
            while (tracks.Count <= trackIndex)
            {
                tracks.Add(null);
            }
            TrackEntry entry = new TrackEntry(trackIndex, animation, loop);
            tracks[trackIndex] = entry;
            return entry;
        }

        public void ClearTrack(int trackIndex)
        {
            Touched = true;
            if (trackIndex >= tracks.Count || tracks[trackIndex] == null)
            {
                return;
            }
            TrackEntry entry = tracks[trackIndex];
            tracks[trackIndex] = null;
            End?.Invoke(entry);
        }

        public void ClearTracks()
        {
            Touched = true;
            for (int i = 0; i < tracks.Count; i++)
            {
                ClearTrack(i);
            }
        }

        internal TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        /// <summary>
        /// Advances every track by delta seconds and raises Complete where an animation ends.
        /// </summary>
        internal void Update(float delta)
        {
            for (int i = 0; i < tracks.Count; i++)
            {
                TrackEntry entry = tracks[i];
                if (entry == null)
                {
                    continue;
                }
                float duration = entry.Animation.Duration;
                float last = entry.TrackTime;
                entry.TrackTime = last + delta;
                bool complete;
                if (entry.Loop)
                {
                    complete = duration <= 0 || Math.Floor(entry.TrackTime / duration) > Math.Floor(last / duration);
                }
                else
                {
                    complete = !entry.Completed && entry.TrackTime >= duration;
                    entry.Completed |= complete;
                }
                if (complete)
                {
                    Complete?.Invoke(entry);
                }
            }
        }
    }
}
