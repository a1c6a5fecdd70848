// Stand-in for Unity's engine (see README): RectTransform, a Transform laid out in its parent's rect by anchors, pivot and size.
namespace UnityEngine
{
    /// <summary>
    /// Computes rect and local position on each read from anchors, pivot, size delta and the
    /// parent's rect. Pivot has no public property here, unlike Unity, where it is settable.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchoredPosition;
        internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchorMax { get { return m_AnchorMax; } set { m_AnchorMax = value; } }
        public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

        public Rect rect
        {
            get
            {
                var size = m_SizeDelta + Scale(m_AnchorMax - m_AnchorMin, ParentRect().size);
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        internal override Vector3 GetLocalPosition()
        {
            var p = AnchorReference() + m_AnchoredPosition;
            return new Vector3(p.x, p.y, m_LocalPosition.z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            m_AnchoredPosition = new Vector2(value.x, value.y) - AnchorReference();
            m_LocalPosition.z = value.z;
        }

        internal void TakeOver(Transform old)
        {
            m_GameObject = old.m_GameObject;
            m_Parent = old.m_Parent;
            m_Children.AddRange(old.m_Children);
            foreach (var c in m_Children) c.m_Parent = this;
            if (m_Parent != null) m_Parent.m_Children[m_Parent.m_Children.IndexOf(old)] = this;
            m_LocalRotation = old.m_LocalRotation;
            m_LocalScale = old.m_LocalScale;
            localPosition = old.m_LocalPosition;
            old.m_Destroyed = true;
        }

        // A RectTransform under no RectTransform is laid out in a screen-sized area centred on its parent.
        private Rect ParentRect()
        {
            return m_Parent is RectTransform p ? p.rect : new Rect(-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height);
        }

        private Vector2 AnchorReference()
        {
            var r = ParentRect();
            var min = new Vector2(r.x, r.y) + Scale(m_AnchorMin, r.size);
            var max = new Vector2(r.x, r.y) + Scale(m_AnchorMax, r.size);
            return new Vector2(min.x + (max.x - min.x) * m_Pivot.x, min.y + (max.y - min.y) * m_Pivot.y);
        }

        private static Vector2 Scale(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }
    }
}
