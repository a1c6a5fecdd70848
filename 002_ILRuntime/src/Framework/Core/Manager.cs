using System;
using UnityEngine;

namespace Framework.Core
{
    /// <summary>
    /// One shared instance per T, made on first use. MonoBehaviour T's are added as components on
    /// the FrameworkEngine object; other T's are constructed.
    /// </summary>
    public static class Manager<T> where T : class
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Create();
                }
                return instance;
            }
        }

        private static T Create()
        {
            if (typeof(MonoBehaviour).IsAssignableFrom(typeof(T)))
            {
                // Without an engine object (a test calling in directly) the host is a new object
                // named after T.
                GameObject host = FrameworkEngine.Instance != null
                    ? FrameworkEngine.Instance.gameObject
                    : new GameObject(typeof(T).Name);
                return host.AddComponent(typeof(T)) as T;
            }
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }
}
