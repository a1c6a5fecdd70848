/*
 * Declares island room handlers for the close, start, left and right clicks.
 */
using Game.Common;
using UnityEngine;

namespace Game.IslandRoom
{
    public interface IIslandRoomPresenter
    {
        void OnCloseClick();
        void OnStartClick();
        void OnLeftClick();
        void OnRightClick();
    }
}
