namespace Framework.Core
{
    /// <summary>
    /// Names of the modules the framework and the game refer to by constant. Dialog is also the
    /// name of the event that shows a dialog.
    /// </summary>
    public static class ModuleConfig
    {
        public const string Loading = "Loading";
        public const string LevelUp = "LevelUp";
        public const string ItemShop = "ItemShop";
        public const string Shop = "Shop";
        public const string Dialog = "Dialog";
    }
}
