namespace Game.IslandGame
{
    /// <summary>
    /// Buff.Enum of the buffs a player of the island game can carry.
    /// </summary>
    public enum ConsumeableType
    {
        MP = 1,
        DamageBonusPresent = 2,
        HpLimit = 3,
        DEF = 4
    }
}
