// Stand-in for Unity's engine (see README): Mathf, the static maths helpers the code calls.
using System;

namespace UnityEngine
{
    public struct Mathf
    {
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
    }
}
