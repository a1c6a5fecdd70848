// Stand-in for Unity's engine (see README): Random, the engine's random numbers.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random s_Random = new System.Random();

        /// <summary>
        /// Never 1 here, unlike Unity's inclusive value.
        /// </summary>
        public static float value { get { lock (s_Random) return (float)s_Random.NextDouble(); } }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive) return minInclusive;
            lock (s_Random) return s_Random.Next(minInclusive, maxExclusive);
        }
    }
}
