// Stand-in for Unity's engine (see README): GameObject, a node of the object tree holding components.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] internal bool m_ActiveSelf = true;
        // Open: a placeholder prefab or a copy of one; Find and GetComponent make what is missing.
        [NonSerialized] internal bool m_Open;
        // Asset: the root of a loaded prefab, outside the scene (no messages, no frames).
        [NonSerialized] internal bool m_IsAsset;
        [NonSerialized] private Transform m_Transform;

        public GameObject(string name) : this(name, false, false)
        {
        }

        internal GameObject(string name, bool rectTransform, bool asset)
        {
            this.name = name;
            m_IsAsset = asset;
            m_Transform = rectTransform ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            if (!asset) Engine.AddRoot(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_ActiveSelf; } }

        internal bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf) return false;
                var parent = m_Transform.m_Parent;
                return parent == null ? !m_IsAsset : parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            var before = activeInHierarchy;
            m_ActiveSelf = value;
            if (before != activeInHierarchy) ActivationChanged(this, !before);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(RectTransform))
            {
                if (m_Transform is RectTransform rt) return rt;
                var nt = new RectTransform();
                nt.TakeOver(m_Transform);
                m_Components[0] = nt;
                m_Transform = nt;
                return nt;
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (m_Open) c.OpenPlaceholder();
            if (c is MonoBehaviour mb && activeInHierarchy)
            {
                mb.CallAwake();
                if (mb.enabled && activeInHierarchy && !mb.m_Destroyed) mb.CallOnEnable();
            }
            return c;
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            EmptySerializedCollections(c);
            m_Components.Add(c);
            if (c is MonoBehaviour mb) Engine.Register(mb);
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_Components)
            {
                if (c is T t && !c.m_Destroyed) return t;
            }
            // On a placeholder prefab or its copy (m_Open), this stub adds and returns a missing
            // concrete component other than Transform, while Unity's GetComponent never adds a
            // component and gives null when none is found.
            if (m_Open && typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract && typeof(T) != typeof(Transform))
            {
                return (T)(object)AddComponent(typeof(T));
            }
            return default(T);
        }

        internal void GetComponentsInChildren<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !m_ActiveSelf) return;
            foreach (var c in m_Components)
            {
                if (c is T t && !c.m_Destroyed) result.Add(t);
            }
            foreach (var child in m_Transform.m_Children)
            {
                if (!child.m_Destroyed) child.gameObject.GetComponentsInChildren(result, includeInactive);
            }
        }

        /// <summary>Runs Awake/OnEnable or OnDisable through a subtree whose activeInHierarchy changed.</summary>
        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            foreach (var c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                if (nowActive)
                {
                    if (!go.activeInHierarchy) return;
                    mb.CallAwake();
                    if (mb.enabled && go.activeInHierarchy && !mb.m_Destroyed) mb.CallOnEnable();
                }
                else
                {
                    if (mb.m_Awoken && mb.enabled) mb.CallOnDisable();
                    mb.StopAllCoroutines();
                }
            }
            foreach (var child in go.m_Transform.m_Children.ToArray())
            {
                if (child.gameObject.m_ActiveSelf && !child.m_Destroyed) ActivationChanged(child.gameObject, nowActive);
            }
        }

        private static void EmptySerializedCollections(Component c)
        {
            for (var t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.GetValue(c) != null) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    var ft = f.FieldType;
                    if (ft.IsArray)
                    {
                        f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        f.SetValue(c, Activator.CreateInstance(ft));
                    }
                }
            }
        }
    }
}
