/*
 * Pools clones of one template transform, each wrapped in a TfObject subclass. Pool<T> calls
 * OnClone to build a new clone, which runs Init and so OnInit once. Get and Release switch the
 * clone's active state around the OnGet and OnRelease hooks.
 */
using UnityEngine;

namespace Game.Pool
{
    public abstract class TfObject
    {
        public Transform transform { get; private set; }
        public GameObject gameObject { get; private set; }

        public void Init(Transform transform)
        {
            this.transform = transform;
            this.gameObject = transform.gameObject;
            OnInit();
        }

        public abstract void OnInit();

        public abstract void OnGet();

        public abstract void OnRelease();
    }

    public class TfObjectPool<T> where T : TfObject, new()
    {
        private Transform m_sourceNode;

        private Pool<T> m_pool;

        public TfObjectPool(Transform source)
        {
            m_pool = new Pool<T>(OnClone);
            m_sourceNode = source;
            // The template is hidden so it never shows; clones copy this inactive state until Get
            // activates them.
            m_sourceNode.gameObject.SetActive(false);
        }

        private T OnClone()
        {
            var node = Object.Instantiate(m_sourceNode);
            node.SetParent(m_sourceNode.parent);
            // SetParent keeps the world position, which can change local scale, so the template's
            // local scale is copied back.
            node.localScale = m_sourceNode.localScale;
            var t = new T();
            t.Init(node);
            return t;
        }


        public void Release(T target)
        {
            target.gameObject.SetActive(false);
            target.OnRelease();
            m_pool.Relase(target);
        }

        public T Get()
        {
            var target = m_pool.Get();
            // OnGet runs while a reused object is still inactive; the object is activated only
            // afterwards.
            target.OnGet();
            target.gameObject.SetActive(true);
            return target;
        }
    }
}
