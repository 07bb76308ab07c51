// Stand-in for Unity's Random (UnityEngine): Range over a System.Random; int max exclusive, float max inclusive.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random rng = new System.Random();

        // min <= result < max; if max < min the range is (max, min]; min == max gives min.
        public static int Range(int min, int max) =>
            min == max ? min : min < max ? rng.Next(min, max) : rng.Next(max + 1, min + 1);

        public static float Range(float min, float max) => min + (max - min) * (float)rng.NextDouble();
    }
}
