namespace Game.Common
{
    /// <summary>
    /// Module names opened and closed through Module.
    /// </summary>
    public class ModuleName
    {
        public const string IslandCreate = "IslandCreate";
        public const string IslandRoomList = "IslandRoomList";
    }
}
