// Stand-in for Unity's engine (see README): Transform, position in the tree (parent, children, local and world space).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps parent, children and local position, rotation and scale, and walks the parent chain to
    /// convert points between local and world space.
    /// </summary>
    public class Transform : Component
    {
        [NonSerialized] internal Transform m_Parent;
        [NonSerialized] internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        private static int s_MadeUp;

        internal Transform()
        {
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        public int childCount { get { return m_Children.Count; } }

        public Vector3 localPosition
        {
            get { return GetLocalPosition(); }
            set { SetLocalPosition(value); }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value; }
        }

        public Vector3 localEulerAngles
        {
            // This property is set-only here, while Unity's localEulerAngles can also be read.
            set { m_LocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        internal virtual Vector3 GetLocalPosition() { return m_LocalPosition; }
        internal virtual void SetLocalPosition(Vector3 value) { m_LocalPosition = value; }

        public Vector3 TransformPoint(Vector3 position)
        {
            for (var t = this; t != null; t = t.m_Parent)
            {
                position = t.localPosition + t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, position);
            }
            return position;
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            var chain = Chain();
            for (var i = chain.Count - 1; i >= 0; i--)
            {
                var t = chain[i];
                position = Unscale(t.m_LocalRotation.Inverse() * (position - t.localPosition), t.m_LocalScale);
            }
            return position;
        }

        public Vector3 InverseTransformVector(Vector3 vector)
        {
            var chain = Chain();
            for (var i = chain.Count - 1; i >= 0; i--)
            {
                var t = chain[i];
                vector = Unscale(t.m_LocalRotation.Inverse() * vector, t.m_LocalScale);
            }
            return vector;
        }

        private List<Transform> Chain()
        {
            var chain = new List<Transform>();
            for (var t = this; t != null; t = t.m_Parent) chain.Add(t);
            return chain;
        }

        private static Vector3 Unscale(Vector3 v, Vector3 s)
        {
            return new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);
        }

        internal Vector3 LossyScale()
        {
            var s = Vector3.one;
            for (var t = this; t != null; t = t.m_Parent) s = Vector3.Scale(s, t.m_LocalScale);
            return s;
        }

        internal Quaternion WorldRotation()
        {
            var q = Quaternion.identity;
            for (var t = this; t != null; t = t.m_Parent) q = t.m_LocalRotation * q;
            return q;
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == m_Parent) return;
            for (var t = parent; t != null; t = t.m_Parent)
            {
                if (t == this) throw new InvalidOperationException("Cannot parent " + name + " under itself.");
            }
            var go = gameObject;
            var wasActive = go.activeInHierarchy;
            Vector3 worldPos = position, worldScale = LossyScale();
            var worldRot = WorldRotation();
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            else Engine.RemoveRoot(go);
            m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(this);
                if (go.m_IsAsset && !parent.gameObject.m_IsAsset) go.m_IsAsset = false;
            }
            else
            {
                Engine.AddRoot(go);
            }
            if (worldPositionStays)
            {
                var parentScale = parent == null ? Vector3.one : parent.LossyScale();
                m_LocalScale = Unscale(worldScale, parentScale);
                m_LocalRotation = parent == null ? worldRot : parent.WorldRotation().Inverse() * worldRot;
                position = worldPos;
            }
            if (wasActive != go.activeInHierarchy) GameObject.ActivationChanged(go, !wasActive);
        }

        /// <summary>
        /// A path part that matches no child under an object flagged open creates that child at a
        /// grid place of its own, where Unity's Find returns null.
        /// </summary>
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform found = null;
                foreach (var child in t.m_Children)
                {
                    if (child.name == part)
                    {
                        found = child;
                        break;
                    }
                }
                if (found == null)
                {
                    if (!t.gameObject.m_Open) return null;
                    found = t.AddOpenChild(part);
                }
                t = found;
            }
            return t;
        }

        private Transform AddOpenChild(string childName)
        {
            var child = new GameObject(childName, true, true) { m_Open = true }.transform;
            child.m_Parent = this;
            m_Children.Add(child);
            // Each made-up object gets a world place of its own (a grid of 130 px), so that none covers another.
            var n = ++s_MadeUp;
            var scale = LossyScale();
            if (Math.Abs(scale.x) > 1E-04f && Math.Abs(scale.y) > 1E-04f) child.position = new Vector3(130f * (n % 100), -130f * (n / 100));
            child.gameObject.m_IsAsset = false;
            return child;
        }

        /// <summary>
        /// Under an open object, missing children named Item, Item1, Item2 and so on are added
        /// until the index exists, where Unity throws at once for an index past the end.
        /// </summary>
        public Transform GetChild(int index)
        {
            while (gameObject.m_Open && index >= m_Children.Count) AddOpenChild(m_Children.Count == 0 ? "Item" : "Item" + m_Children.Count);
            if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }

        public int GetSiblingIndex()
        {
            return m_Parent == null ? Engine.RootIndex(gameObject) : m_Parent.m_Children.IndexOf(this);
        }

        /// <summary>
        /// A root transform is left where it is here, where Unity reorders it among the scene's
        /// roots.
        /// </summary>
        public void SetSiblingIndex(int index)
        {
            var list = m_Parent == null ? null : m_Parent.m_Children;
            if (list == null) return;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
    }
}
