namespace Game.Common
{
    /// <summary>
    /// PlayerQuest.State of a treasure achievement: reached but not yet claimed, or claimed.
    /// </summary>
    public enum TreasureState
    {
        InComplete = 1,
        Success = 2
    }
}
