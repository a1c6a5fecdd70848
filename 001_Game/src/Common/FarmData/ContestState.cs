namespace Game.Common.FarmData
{
    /// <summary>
    /// Internal enum. NotJoin is 0, so it is the default state.
    /// </summary>
    enum ContestState
    {
        NotJoin, //未加入
        Ready, //等待
        Over, //已完成
        Join //已报名
    }
}
