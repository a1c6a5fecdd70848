/*
 * Gives each manager type T one lazily created instance, bound to a new GameObject named after T
 * under the framework engine's object.
 */
using Framework.Core;
using UnityEngine;

namespace Game.Common
{
    public abstract class MonoAdapterManager<T> : MonoAdapterObject where T : MonoAdapterManager<T>, new()
    {
        private static T instance;

        protected MonoAdapterManager()
        {
        }

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    var go = new GameObject(typeof(T).Name);

                    go.transform.SetParent(FrameworkEngine.Instance.gameObject.transform);
                    instance = new T();
                    instance.Init(go.transform);
                    instance.OnCreate();
                }
                return instance;
            }
        }

        /// <summary>
        /// Hooks the adapter's onDestroy callback. When it fires, OnDestroy runs and the static
        /// field is cleared, so the next Instance access builds a fresh manager.
        /// </summary>
        protected void OnCreate()
        {
            _adapter.onDestroy = OnDestroyInternal;
        }

        private void OnDestroyInternal()
        {
            OnDestroy();
            instance = null;
        }

        protected abstract void OnDestroy();
    }

}
