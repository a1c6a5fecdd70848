// Stand-in for Unity's engine (see README): Object, the base of engine objects (name, Instantiate, Destroy, null once destroyed).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] private string m_Name;
        [NonSerialized] internal bool m_Destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value; }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return (IsNull(this) ? "null" : name) + " (" + GetType().FullName + ")"; }

        public static T Instantiate<T>(T original) where T : Object
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return (T)(Object)Cloner.CloneTree(go).copy;
            if (original is Component c)
            {
                var (copy, map) = Cloner.CloneTree(c.gameObject);
                return (T)map[c];
            }
            // Any other Object is copied field by field here, so reference fields such as lists
            // stay shared with the original, while Unity builds the copy from its serialized data.
            var clone = (T)original.MemberwiseClone();
            clone.name = original.name + "(Clone)";
            return clone;
        }

        public static void Destroy(Object obj)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj);
        }

        /// <summary>Instantiate's deep copy of a GameObject tree and its components' fields.</summary>
        private static class Cloner
        {
            public static (GameObject copy, Dictionary<Object, Object> map) CloneTree(GameObject original)
            {
                var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                var copy = Build(original, map);
                foreach (var pair in map)
                {
                    if (pair.Key is Component src) CopyFields(src, (Component)pair.Value, map);
                }
                copy.name = original.name + "(Clone)";
                copy.m_IsAsset = false;
                Engine.AddRoot(copy);
                var from = original.transform;
                if (from.m_Parent != null)
                {
                    // As in Unity, the copy keeps the original's place in the world.
                    copy.transform.m_LocalRotation = from.WorldRotation();
                    copy.transform.m_LocalScale = from.LossyScale();
                    copy.transform.position = from.position;
                }
                if (copy.activeInHierarchy) GameObject.ActivationChanged(copy, true);
                return (copy, map);
            }

            private static GameObject Build(GameObject src, Dictionary<Object, Object> map)
            {
                var dst = new GameObject(src.name, src.transform is RectTransform, true);
                dst.m_ActiveSelf = src.m_ActiveSelf;
                dst.m_Open = src.m_Open;
                map[src] = dst;
                foreach (var c in src.m_Components)
                {
                    if (c.m_Destroyed) continue;
                    if (c is Transform)
                    {
                        map[c] = dst.transform;
                        continue;
                    }
                    var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                    dst.Attach(nc);
                    map[c] = nc;
                }
                foreach (var child in src.transform.m_Children)
                {
                    if (child.m_Destroyed) continue;
                    var cc = Build(child.gameObject, map);
                    cc.transform.m_Parent = dst.transform;
                    dst.transform.m_Children.Add(cc.transform);
                }
                return dst;
            }

            private static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
            {
                for (var t = src.GetType(); t != typeof(Component); t = t.BaseType)
                {
                    bool engine = t.Assembly == typeof(Object).Assembly;
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsNotSerialized || f.IsInitOnly) continue;
                        if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                        var ft = f.FieldType;
                        if (typeof(Delegate).IsAssignableFrom(ft) || typeof(Events.UnityEventBase).IsAssignableFrom(ft)) continue;
                        if (!Copyable(ft)) continue;
                        f.SetValue(dst, Remap(f.GetValue(src), map));
                    }
                }
            }

            private static bool Copyable(Type t)
            {
                if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
                if (typeof(Object).IsAssignableFrom(t)) return true;
                if (t.IsArray) return Copyable(t.GetElementType());
                if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Copyable(t.GetGenericArguments()[0]);
                return t.IsSerializable && t.Namespace != null && !t.Namespace.StartsWith("System");
            }

            private static object Remap(object value, Dictionary<Object, Object> map)
            {
                switch (value)
                {
                    case null:
                        return null;
                    case Object o:
                        return map.TryGetValue(o, out var c) ? c : o;
                    case Array a:
                    {
                        var na = (Array)a.Clone();
                        for (var i = 0; i < na.Length; i++) na.SetValue(Remap(na.GetValue(i), map), i);
                        return na;
                    }
                    case IList list when value.GetType().IsGenericType:
                    {
                        var nl = (IList)Activator.CreateInstance(value.GetType());
                        foreach (var item in list) nl.Add(Remap(item, map));
                        return nl;
                    }
                    default:
                        // A nested plain serializable object is copied only one level deep, so its
                        // inner lists and objects stay shared and its references to objects in the
                        // tree are not remapped, while Unity's serialized copy duplicates and
                        // remaps them.
                        return value.GetType().IsValueType || value is string ? value : MemberwiseCopy(value);
                }
            }

            private static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

            private static object MemberwiseCopy(object value) { return s_MemberwiseClone.Invoke(value, null); }
        }
    }
}
