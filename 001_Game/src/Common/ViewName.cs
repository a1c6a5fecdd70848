namespace Game.Common
{
    /// <summary>
    /// View locations loaded through ViewManager.
    /// </summary>
    public class ViewName
    {
        public const string IslandRoomListView = "IslandRoomListView";
    }
}
