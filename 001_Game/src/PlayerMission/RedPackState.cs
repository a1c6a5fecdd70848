using UnityEngine;

namespace Game.PlayerMission
{
    /// <summary>
    /// UnPack is 0, so an unset red pack state reads as unclaimed.
    /// </summary>
    public enum RedPackState {
        UnPack,   // 未领取
        Packing,  // 领取中
        Packed    // 已领取
    }
}
