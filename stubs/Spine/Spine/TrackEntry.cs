// Stand-in for the Spine runtime: TrackEntry, one animation playing on one track of an AnimationState.
namespace Spine
{
    public class TrackEntry
    {
        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            Loop = loop;
        }

        public int TrackIndex { get; }

        public Animation Animation { get; }

        public bool Loop { get; }

        /// <summary>
        /// Seconds played so far (already scaled by the component's time scale).
        /// </summary>
        public float TrackTime { get; internal set; }

        internal bool Completed { get; set; }
    }
}
