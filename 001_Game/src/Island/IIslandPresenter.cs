using UnityEngine;

namespace Game.Island
{
    public interface IIslandPresenter
    {
        void OnCloseClick();
        void OnStartClick();
        void OnJoinClick();
        void OnHelpClick();
        /// <summary>
        /// Receives the new isOn state of the never-hint toggle.
        /// </summary>
        void OnToggleNeverHintChange(bool isOn);
    }
}
