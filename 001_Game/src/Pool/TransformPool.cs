/*
 * Clones and reuses bare transforms with no lifecycle hooks, the same way TfObjectPool does: a new
 * clone is made under the template's parent only when no released transform is waiting.
 */
using UnityEngine;

namespace Game.Pool
{
    public class TransformPool
    {
        private Transform m_source;

        private Pool<Transform> m_pool;

        public TransformPool(Transform source)
        {
            m_pool = new Pool<Transform>(OnGet);
            m_source = source;
            m_source.gameObject.SetActive(false);
        }

        private Transform OnGet()
        {
            var node = Object.Instantiate(m_source);
            node.SetParent(m_source.parent);
            node.localScale = m_source.localScale;
            return node;
        }

        public void Release(Transform target)
        {
            // A null or destroyed transform compares equal to null in Unity, so it is ignored and
            // never reaches the pool.
            if (target == null)
            {
                return;
            }

            target.gameObject.SetActive(false);
            m_pool.Relase(target);
        }

        public Transform Get()
        {
            var target = m_pool.Get();
            target.gameObject.SetActive(true);
            return target;
        }
    }
}
