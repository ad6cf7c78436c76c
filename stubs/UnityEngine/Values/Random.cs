// Stand-in of the Unity engine: Random, deterministic (a System.Random re-made whenever seed is set).
namespace UnityEngine
{
    public static class Random
    {
        static int seedValue;
        static System.Random rng = new System.Random(0);

        public static int seed { get { return seedValue; } set { seedValue = value; rng = new System.Random(value); } }

        /// <summary>Between min and max, both included.</summary>
        public static float Range(float min, float max) { return min + (float)(rng.Next() / (double)(int.MaxValue - 1)) * (max - min); }

        /// <summary>min included, max excluded; min when they are equal.</summary>
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            return min < max ? rng.Next(min, max) : min - rng.Next(0, min - max);
        }
    }
}
