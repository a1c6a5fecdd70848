namespace Game.FarmModule
{
    /// <summary>
    /// Growth stage of a planted crop as FarmTool.GetState returns it; God is ripe.
    /// </summary>
    public enum CropState
    {
        Small = 0,
        Middle = 1,
        Big = 2,
        God = 3
    }
}
