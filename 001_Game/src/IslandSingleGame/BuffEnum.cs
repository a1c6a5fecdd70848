namespace Game.IslandSingleGame
{
    /// <summary>
    /// Buff.Enum of the buffs in the single-player island game.
    /// </summary>
    public enum BuffEnum
    {
        Stop = 1,
        StepEffect = 2,
        ProtectDice = 3,
        AddStep = 4,
        SkipRound = 5,
        Unhurt = 6,
        Block = 7,
        Defense = 8,
        Bless = 9,
        Bothurt = 10,
        Violent = 11,
        Plunder = 12,
        Sanctions = 13,
        Muteki = 100
    }
}
