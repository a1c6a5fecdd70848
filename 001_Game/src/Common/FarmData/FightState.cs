namespace Game.Common.FarmData
{
    /// <summary>
    /// Internal enum. Fighting is 0, so it is the default state.
    /// </summary>
    enum FightState
    {
        Fighting,//战斗中
        Over //已完成
    }
}
