/*
 * Declares sign-in handlers; OnSignClick takes a level and an index.
 */
using UnityEngine;

namespace Game.Sign
{
    public interface ISignPresenter
    {
        void OnCloseClick();
        void OnSignClick(int level,int index);
        void OnOpenPaySignClick();
    }
}
