// Stand-in for UnityEngine's Mathf and Random (the Unity engine is not rebuilt here).
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public static int Abs(int value) => Math.Abs(value);
        public static float Min(float a, float b) => a < b ? a : b;
        public static int Min(int a, int b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static int Max(int a, int b) => a > b ? a : b;

        // Halves round to the even number, as in Unity (2.5 gives 2).
        public static float Round(float f) => (float)Math.Round(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);

        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);

        // The shortest turn from current to target, in -180..180 degrees.
        public static float DeltaAngle(float current, float target)
        {
            float delta = ((target - current) % 360f + 360f) % 360f;
            return delta > 180f ? delta - 360f : delta;
        }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        // Lets a host make the draws repeatable.
        public static void InitState(int seed)
        {
            random = new System.Random(seed);
        }

        // max is excluded; max <= min gives min.
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);

        // Both ends included: a draw of 2^24 + 1 even steps.
        public static float Range(float min, float max) => min + random.Next(0, (1 << 24) + 1) / (float)(1 << 24) * (max - min);
    }
}
