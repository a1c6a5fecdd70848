namespace Game.Common
{
    /// <summary>
    /// PlayerQuest.State of a daily quest: accepted quests are 0, delivered ones wait for their
    /// reward at 3 (2 is rewarded).
    /// </summary>
    public enum MissionState
    {
        Uncomplete = 0,
        New = 1,
        Completed = 3
    }
}
