// Stand-in for Unity's engine (see README): Screen, a fixed portrait screen whose pixels are world units.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }
}
