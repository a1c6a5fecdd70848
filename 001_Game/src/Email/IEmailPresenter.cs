/*
 * Declares mail handlers for toggles, item selection, single or one-key receive and delete, and
 * reading the selected index.
 */
using UnityEngine;

namespace Game.Email
{
    public interface IEmailPresenter
    {
        void OnCloseClick();
        void OnToggleChange(int index);
        void OnMailItemClick(int index);
        void OnOneKeyReceiveClick();
        void OnReceiveClick();
        void OnOneKeyDelClick();
        void OnDelClick();
        int GetSelectedIndex();
    }
}
