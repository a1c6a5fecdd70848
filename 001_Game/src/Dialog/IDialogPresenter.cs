/*
 * Declares the OK and cancel click handlers of a dialog presenter.
 */
using UnityEngine;

namespace Game.Dialog
{
    public interface IDialogPresenter
    {
        void OnOkClick();
        void OnCancelClick();
    }
}
