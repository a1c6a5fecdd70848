/*
 * Declares island screen handlers for start, join, create, help, close and a never-hint toggle.
 */
using UnityEngine;

namespace Game.Island
{
    public interface IIslandPresenter
    {
        void OnCloseClick();
        void OnStartClick();
        void OnJoinClick();
        void OnCreateClick();
        void OnHelpClick();
        void OnToggleNeverHintChange(bool isOn);
    }
}
