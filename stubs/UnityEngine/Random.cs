// Stand-in for the Unity engine: Random.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        // In [0, 1], both ends included.
        public static float value => (float)(generator.Next(0, 16777217) / 16777216.0);

        // Max included.
        public static float Range(float min, float max) => min + (max - min) * value;

        // Max excluded (min when max <= min).
        public static int Range(int min, int max) => max <= min ? min : generator.Next(min, max);
    }
}
