// Stand-in for Unity's engine (see README): MonoBehaviour, script components with messages found by name and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken;
        [NonSerialized] internal bool m_Started;
        [NonSerialized] internal bool m_DestroyCalled;
        [NonSerialized] internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            Engine.AddCoroutine(co);
            co.Resume();
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in m_Coroutines.ToArray())
            {
                if (co.m_Routine == routine) co.Stop();
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this) routine.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (var co in m_Coroutines.ToArray()) co.Stop();
        }

        internal void CallAwake()
        {
            if (m_Awoken) return;
            m_Awoken = true;
            Call(Messages.Of(GetType()).Awake);
        }

        internal void CallOnEnable() { Call(Messages.Of(GetType()).OnEnable); }
        internal void CallOnDisable() { Call(Messages.Of(GetType()).OnDisable); }
        internal void CallUpdate() { Call(Messages.Of(GetType()).Update); }
        internal void CallLateUpdate() { Call(Messages.Of(GetType()).LateUpdate); }

        internal void CallStart()
        {
            m_Started = true;
            var m = Messages.Of(GetType()).Start;
            if (m == null) return;
            if (typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                var e = (IEnumerator)Call(m);
                if (e != null) StartCoroutine(e);
            }
            else
            {
                Call(m);
            }
        }

        internal void CallOnDestroy()
        {
            if (m_DestroyCalled) return;
            m_DestroyCalled = true;
            if (m_Awoken) Call(Messages.Of(GetType()).OnDestroy);
        }

        internal bool HasUpdate { get { return Messages.Of(GetType()).Update != null; } }
        internal bool HasLateUpdate { get { return Messages.Of(GetType()).LateUpdate != null; } }

        private object Call(MethodInfo m)
        {
            if (m == null) return null;
            try
            {
                return m.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>The message methods of a MonoBehaviour type, found by name at any visibility.</summary>
        private sealed class Messages
        {
            private static readonly Dictionary<Type, Messages> s_Cache = new Dictionary<Type, Messages>();

            /// <summary>
            /// This stub looks up only these seven messages, each with no parameters, so messages
            /// Unity also sends, such as FixedUpdate, never run here.
            /// </summary>
            public MethodInfo Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy;

            public static Messages Of(Type type)
            {
                lock (s_Cache)
                {
                    if (!s_Cache.TryGetValue(type, out var m))
                    {
                        m = new Messages
                        {
                            Awake = Find(type, "Awake"),
                            OnEnable = Find(type, "OnEnable"),
                            Start = Find(type, "Start"),
                            Update = Find(type, "Update"),
                            LateUpdate = Find(type, "LateUpdate"),
                            OnDisable = Find(type, "OnDisable"),
                            OnDestroy = Find(type, "OnDestroy"),
                        };
                        s_Cache[type] = m;
                    }
                    return m;
                }
            }

            private static MethodInfo Find(Type type, string name)
            {
                for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    var m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    if (m != null && !m.IsAbstract) return m;
                }
                return null;
            }
        }
    }
}
