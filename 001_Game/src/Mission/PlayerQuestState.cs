namespace Game.Mission
{
    /// <summary>
    /// Uncompleted is 0, so it is the default quest state.
    /// </summary>
    public enum PlayerQuestState {
        Uncompleted, // 任务未完成
        Receive,     // 领取
        Completed,   // 已完成
        WillComplete // 即将完成
    }
}
