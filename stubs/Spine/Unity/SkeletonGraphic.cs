// Stand-in for the Spine runtime: SkeletonGraphic, a skeleton drawn as UI whose AnimationState runs on the frames.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        // No art: the starting animation is "animation".
        public string startingAnimation = "animation";
        public bool startingLoop;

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
        /// On the first frame after being enabled the starting animation plays (with startingLoop
        /// as it is then), unless the code has set or cleared a track since; then the tracks
        /// advance by the frame time.
        /// </summary>
        private void Update()
        {
            if (startPending)
            {
                startPending = false;
                if (!AnimationState.Touched && !string.IsNullOrEmpty(startingAnimation))
                {
                    state.SetAnimation(0, startingAnimation, startingLoop);
                }
            }
            AnimationState.Update(Time.deltaTime);
        }
    }
}
