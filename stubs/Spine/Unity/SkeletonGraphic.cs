// Stand-in for the Spine runtime: SkeletonGraphic, a skeleton drawn as UI whose AnimationState runs on the frames.
using UnityEngine;
using UnityEngine.UI;

namespace Spine.Unity
{
    public class SkeletonGraphic : MaskableGraphic
    {
        // No art: the starting animation is "animation", and it loops, as the skeletons' art does.
        public string startingAnimation = "animation";
        public bool startingLoop = true;

        private SkeletonDataAsset skeletonDataAsset;
        private Skeleton skeleton;
        private AnimationState state;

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

        /// <summary>
        /// The starting animation plays when the skeleton is enabled, with startingLoop as it is
        /// then (as Spine sets it up when the object is activated); the tracks advance by the
        /// frame time.
        /// </summary>
        private void OnEnable()
        {
            if (!string.IsNullOrEmpty(startingAnimation))
            {
                AnimationState.SetAnimation(0, startingAnimation, startingLoop);
            }
        }

        private void Update()
        {
            AnimationState.Update(Time.deltaTime);
        }
    }
}
