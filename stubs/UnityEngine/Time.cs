// Stand-in for Unity's engine (see README): Time, the game clock advanced by each frame's step.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        internal static int frameCount { get; set; }
    }
}
