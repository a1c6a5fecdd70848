/*
 * Declares animation states for hall animals and for the boat.
 */
using Framework;
using Game.Common;
using Game.Common.FarmData;
using UnityEngine;

namespace Game.Hall
{
    public enum AnimalAnimState {
        /// <summary>
        /// None is -1, so idle takes the value 0.
        /// </summary>
        None = -1, idle, walk, action
    }

    public enum BoatState
    {
        Idle,        // 无操作为待机动画
        ActionOut,   // 出发动画
        ActionIn     // 登岛动画
        
    }

}
