/*
 * Gives a plain C# object coroutine support by borrowing a MonoBehaviourAdapter component on a
 * scene object. Init must run first: it records the transform and game object, reuses an adapter
 * already on that object or adds one, and then calls the subclass's OnInit.
 */
using System.Collections;
using Framework.Core.MonoBehaviourAdapter;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Common
{
    public abstract class MonoAdapterObject
    {
        protected MonoBehaviourAdapter _adapter;

        public abstract void OnInit();

        public Transform    transform   { get; private set; }

        public GameObject gameObject { get; private set; }

        public void Init(Transform transform)
        {
            this.transform = transform;
            gameObject     = transform.gameObject;
            // Because an existing adapter is reused, several wrappers initialised on one transform
            // share the same component.
            _adapter       = transform.GetComponent<MonoBehaviourAdapter>();
            if (_adapter == null)
            {
                _adapter = transform.gameObject.AddComponent<MonoBehaviourAdapter>();
            }

            OnInit();
        }

        public void StartCoroutine(IEnumerator routine)
        {
            // Before Init, _adapter is null, so this call and the other coroutine methods throw
            // NullReferenceException.
            _adapter.StartCoroutine(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            _adapter.StopCoroutine(routine);
        }
        public void StopAllCoroutines()
        {
            _adapter.StopAllCoroutines();
        }
    }

}
