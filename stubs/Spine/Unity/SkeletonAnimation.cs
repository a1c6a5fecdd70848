// Stand-in for the Spine runtime: SkeletonAnimation, a skeleton in the scene whose AnimationState runs on the frames.
using UnityEngine;

namespace Spine.Unity
{
    // The real class inherits Initialize, Skeleton and SkeletonDataAsset from SkeletonRenderer; the
    // bindings look members up DeclaredOnly, so they are declared here.
    public class SkeletonAnimation : MonoBehaviour
    {
        public float timeScale = 1;

        // No art: the starting animation is "animation" and loops.
        [SerializeField]
        private string animationName = "animation";
        [SerializeField]
        private bool loop = true;

        private SkeletonDataAsset skeletonDataAsset;
        private Skeleton skeleton;
        private AnimationState state;
        private bool startPending;

        public AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return state;
            }
        }

        /// <summary>
        /// The animation on track 0 (before the first frame, the starting one); setting it plays
        /// it on track 0, an empty name clears the track.
        /// </summary>
        public string AnimationName
        {
            get
            {
                TrackEntry entry = AnimationState.GetCurrent(0);
                return entry == null ? animationName : entry.Animation.Name;
            }
            set
            {
                animationName = value;
                if (string.IsNullOrEmpty(value))
                {
                    AnimationState.ClearTrack(0);
                }
                else
                {
                    AnimationState.SetAnimation(0, value, loop);
                }
            }
        }

        public Skeleton Skeleton
        {
            get
            {
                Initialize(false);
                return skeleton;
            }
        }

        public SkeletonDataAsset SkeletonDataAsset
        {
            get
            {
                if (skeletonDataAsset == null)
                {
                    skeletonDataAsset = new SkeletonDataAsset();
                }
                return skeletonDataAsset;
            }
        }

        public void Initialize(bool overwrite)
        {
            if (state != null && !overwrite)
            {
                return;
            }
            skeleton = new Skeleton();
            state = new AnimationState(SkeletonDataAsset.GetSkeletonData(false));
        }

        private void OnEnable()
        {
            startPending = true;
            if (state != null)
            {
                state.Touched = false;
            }
        }

        /// <summary>
        /// On the first frame after being enabled the starting animation plays, unless the code has
        /// set or cleared a track since; then the tracks advance by the scaled frame time.
        /// </summary>
        private void Update()
        {
            if (startPending)
            {
                startPending = false;
                if (!AnimationState.Touched && !string.IsNullOrEmpty(animationName))
                {
                    state.SetAnimation(0, animationName, loop);
                }
            }
            AnimationState.Update(Time.deltaTime * timeScale);
        }
    }
}
