namespace Game.Common
{
    /// <summary>
    /// Game parameter names, used through nameof to find a GameParamItem by ParamName.
    /// </summary>
    public enum GameParamNameEnum
    {
        TreasureStage
    }
}
