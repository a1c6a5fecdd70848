/*
 * Declares room status values and the ways a room can be exited.
 */
namespace Game.Common
{
    public enum RoomStatu {
        Ready,
        Game,
        End 
    }

    public enum ExitRoomType {
        Normal,
        TimeOut,
        Force
    }
}
