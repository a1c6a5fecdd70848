// Stand-in for Unity's engine (see README): Mathf, the static maths helpers the code calls.
using System;

namespace UnityEngine
{
    public struct Mathf
    {
        public const float Rad2Deg = (float)(180.0 / Math.PI);
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int value) { return Math.Abs(value); }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
        public static float Ceil(float f) { return (float)Math.Ceiling(f); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
        /// <summary>
        /// Clamp and Clamp01 are internal in this stub, so outside code cannot call them, while
        /// Unity's Mathf makes both public.
        /// </summary>
        internal static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        internal static float Clamp01(float value) { return Clamp(value, 0f, 1f); }
    }
}
