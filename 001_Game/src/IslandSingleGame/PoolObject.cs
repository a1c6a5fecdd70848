/*
 * Lets a pooled object return itself to its pool. `SetPoolManager` must be called before
 * `Release`.
 */
using UnityEngine;

namespace Game.IslandSingleGame
{
    public abstract class PoolObject<T> where T : PoolObject<T>
    {
        protected PoolManager<T> _poolManager;
        public void SetPoolManager(PoolManager<T> poolManager)
        {
            _poolManager = poolManager;
        }
        public void Release()
        {
            _poolManager.Release((T)this);
        }
    }
}
