namespace Game.Common
{
    /// <summary>
    /// MissionItem.MainQuestType of the quest config rows.
    /// </summary>
    public enum TaskConditionEnum
    {
        Treasures = 5
    }
}
