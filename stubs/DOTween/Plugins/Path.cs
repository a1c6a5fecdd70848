// Replacement for DOTween: a waypoint path (linear or Catmull-Rom), timed by the length of its segments.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Plugins.Core.PathCore
{
    public class Path
    {
        private readonly PathType _type;
        private readonly Vector3[] _waypoints;
        private List<Vector3> _points;
        private float[] _lengths;
        private float _total;

        internal Path(PathType type, Vector3[] waypoints)
        {
            _type = type;
            _waypoints = waypoints ?? new Vector3[0];
        }

        /// <summary>The point at a fraction (0..1) of the path that starts at start.</summary>
        internal Vector3 Evaluate(Vector3 start, float fraction)
        {
            if (_points == null || !_points[0].Equals(start))
            {
                _points = new List<Vector3> { start };
                _points.AddRange(_waypoints);
                _lengths = new float[_points.Count - 1];
                _total = 0f;
                for (int i = 0; i < _lengths.Length; i++)
                {
                    _lengths[i] = Distance(_points[i], _points[i + 1]);
                    _total += _lengths[i];
                }
            }
            int n = _lengths.Length;
            if (n == 0)
            {
                return start;
            }
            float d = System.Math.Max(0f, System.Math.Min(1f, fraction)) * _total;
            int seg = 0;
            while (seg < n - 1 && d > _lengths[seg])
            {
                d -= _lengths[seg];
                seg++;
            }
            // A Catmull-Rom segment is timed by its straight-line length, and u runs the curve
            // parameter directly, so speed along a curve is uneven; DOTween samples curved
            // segments to even it out.
            float u = _lengths[seg] > 0f ? System.Math.Min(1f, d / _lengths[seg]) : 1f;
            Vector3 p1 = _points[seg];
            Vector3 p2 = _points[seg + 1];
            if (_type == PathType.Linear)
            {
                return Mix(p1, 1f - u, p2, u);
            }
            Vector3 p0 = seg > 0 ? _points[seg - 1] : Mix(p1, 2f, p2, -1f);
            Vector3 p3 = seg + 2 <= n ? _points[seg + 2] : Mix(p2, 2f, p1, -1f);
            float u2 = u * u;
            float u3 = u2 * u;
            float a = -0.5f * u3 + u2 - 0.5f * u;
            float b = 1.5f * u3 - 2.5f * u2 + 1f;
            float c = -1.5f * u3 + 2f * u2 + 0.5f * u;
            float e = 0.5f * u3 - 0.5f * u2;
            return new Vector3(a * p0.x + b * p1.x + c * p2.x + e * p3.x, a * p0.y + b * p1.y + c * p2.y + e * p3.y, a * p0.z + b * p1.z + c * p2.z + e * p3.z);
        }

        private static Vector3 Mix(Vector3 a, float wa, Vector3 b, float wb)
        {
            return new Vector3(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb);
        }

        private static float Distance(Vector3 a, Vector3 b)
        {
            float x = a.x - b.x;
            float y = a.y - b.y;
            float z = a.z - b.z;
            return (float)System.Math.Sqrt(x * x + y * y + z * z);
        }
    }
}
