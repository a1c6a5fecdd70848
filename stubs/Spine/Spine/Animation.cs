// Stand-in for the Spine runtime: Animation, a named animation of a skeleton (no keys, only its duration).
namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; }

        public float Duration { get; set; }
    }
}
