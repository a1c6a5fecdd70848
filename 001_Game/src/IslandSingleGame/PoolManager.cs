/*
 * Base for pools that take back the objects they hand out.
 */
using Game.IslandSingleGame;
using UnityEngine;

namespace Game.IslandSingleGame
{
    public abstract class PoolManager<T>
    {
        public abstract void Release(T t);
    }
}
