using UnityEngine;

namespace Game.Competition
{
    /// <summary>
    /// Free is 0 and so is the default. Over is 3.
    /// </summary>
    public enum GameState
    {
        Free,//自由加入
        Ready,//等待参加
        Fighting,//比赛中
        Over//已完成
    }
}
