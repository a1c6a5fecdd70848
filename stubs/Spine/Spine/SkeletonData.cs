// Stand-in for the Spine runtime: SkeletonData; there is no skeleton art, so every animation named exists.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class SkeletonData
    {
        /// <summary>
        /// Length in seconds of every animation (there is no art to give another).
        /// </summary>
        public const float DefaultDuration = 1f;

        private readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();

        public Animation FindAnimation(string animationName)
        {
            if (animationName == null)
            {
                throw new ArgumentNullException(nameof(animationName));
            }
            Animation animation;
            if (!animations.TryGetValue(animationName, out animation))
            {
                animation = new Animation(animationName, DefaultDuration);
                animations.Add(animationName, animation);
            }
            return animation;
        }
    }
}
