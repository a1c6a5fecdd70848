/*
 * Declares RealConfirm screen handlers for close, bind, code and change clicks.
 */
using UnityEngine;

namespace Game.RealConfirm
{
    public interface IRealConfirmPresenter
    {
        void OnCloseClick();
        void OnBindClick();
        void OnCodeClick();
        void OnChangeClick();
    }
}
