// Stand-in for Unity's engine (see README): Quaternion, a rotation value.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Composes rotations and rotates vectors as Unity does, but Euler is internal and Inverse is
    /// an instance method here, where Unity has public static Quaternion.Euler and
    /// Quaternion.Inverse.
    /// </summary>
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        internal Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        internal static Quaternion Euler(Vector3 euler)
        {
            // Unity applies z, then x, then y.
            const double rad = Math.PI / 360.0;
            double cx = Math.Cos(euler.x * rad), sx = Math.Sin(euler.x * rad);
            double cy = Math.Cos(euler.y * rad), sy = Math.Sin(euler.y * rad);
            double cz = Math.Cos(euler.z * rad), sz = Math.Sin(euler.z * rad);
            var qx = new Quaternion((float)sx, 0f, 0f, (float)cx);
            var qy = new Quaternion(0f, (float)sy, 0f, (float)cy);
            var qz = new Quaternion(0f, 0f, (float)sz, (float)cz);
            return qy * qx * qz;
        }

        internal Quaternion Inverse() { return new Quaternion(-x, -y, -z, w); }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
                a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var p = q * new Quaternion(v.x, v.y, v.z, 0f) * q.Inverse();
            return new Vector3(p.x, p.y, p.z);
        }
    }
}
