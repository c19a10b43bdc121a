// Stand-in for UnityEngine.Random (Unity engine math), written for this project's callers.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random rng = new System.Random();

        // Both ends can come out, as in Unity.
        public static float value => rng.Next(0x1000001) / 16777216f;

        public static float Range(float min, float max) => min + (max - min) * value;

        public static int Range(int min, int max)
        {
            if (min == max) return min;
            return min < max ? (int)rng.NextInt64(min, max) : (int)rng.NextInt64(max + 1L, min + 1L);
        }
    }
}
