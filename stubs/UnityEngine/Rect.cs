// Stand-in for Unity's engine (see README): Rect, an axis-aligned rectangle.
namespace UnityEngine
{
    /// <summary>
    /// The edge, size and centre getters are internal and read-only here, while Unity's are public
    /// and settable.
    /// </summary>
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        internal float xMin { get { return x; } }
        internal float yMin { get { return y; } }
        internal float xMax { get { return x + width; } }
        internal float yMax { get { return y + height; } }
        internal Vector2 size { get { return new Vector2(width, height); } }
        internal Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } }

        internal bool Contains(Vector2 point) { return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax; }

        public override string ToString() { return "(x:" + x.ToString("F2") + ", y:" + y.ToString("F2") + ", width:" + width.ToString("F2") + ", height:" + height.ToString("F2") + ")"; }
    }
}
