// Stand-in for UnityEngine's Random, written for this project: plain maths, no rendering. The host's
// Reset starts it again from the same seed, so a run of frames goes the same way every time.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random rng = new System.Random(0);

        internal static void Reset() => rng = new System.Random(0);

        // Like Unity: a float in [0, 1], both ends included.
        public static float value
        {
            get { lock (rng) return rng.Next(0, 0x800000) / 8388607f; }
        }

        // Like Unity: both ends included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = value;
            return (1f - t) * minInclusive + t * maxInclusive;
        }

        // Like Unity: max excluded; if min > max the result lies in (max, min]; min == max gives min.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            lock (rng)
            {
                if (minInclusive < maxExclusive) return (int)(minInclusive + (long)(rng.NextInt64((long)maxExclusive - minInclusive)));
                return (int)(minInclusive - rng.NextInt64((long)minInclusive - maxExclusive));
            }
        }
    }
}
