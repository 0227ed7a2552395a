// Stand-in for UnityEngine.Random (engine): seeded pseudo-random numbers with Unity's range rules.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random();

        // 0..1, both ends inclusive.
        public static float value { get { return rng.Next(0x1000001) / (float)0x1000000; } }

        // Float range: both ends inclusive.
        public static float Range(float min, float max) { return min + (max - min) * value; }

        // Int range: max exclusive; with max < min the result lies in (max, min].
        public static int Range(int min, int max)
        {
            if (max > min) return (int)(min + (long)(rng.NextDouble() * ((long)max - min)));
            if (max < min) return (int)(min - (long)(rng.NextDouble() * ((long)min - max)));
            return min;
        }
    }
}
