/*
 * Declares mission handlers for close, refresh, and receiving or delivering by index.
 */
using UnityEngine;

namespace Game.Mission
{
    public interface IMissionPresenter
    {
        void OnCloseClick();
        void OnMissionRefresh();
        void OnMissionItemReceive(int index);
        void OnMissionItemDeliver(int index);
    }
}
