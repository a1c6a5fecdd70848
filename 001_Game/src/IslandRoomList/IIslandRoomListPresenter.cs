/*
 * Declares room list handlers for paging, searching, ending a room edit, min or max coin changes
 * and joining a given AdventureRoom.
 */
using Game.Common.FarmData;

namespace Game.IslandRoomList
{
    public interface IIslandRoomListPresenter
    {
        void OnCloseClick();
        void OnPageLeftClick();
        void OnPageRightClick();
        void OnSearchClick();
        void OnRoomEditEnd();

        void OnJoinClick(AdventureRoom room);
        void OnMinOrMaxCoinChange();
        
    }
}
