/*
 * Declares fight screen handlers; OnSupportClick takes both a fighter number and an index.
 */
using UnityEngine;

namespace Game.Fight
{
    public interface IFightPresenter
    {
        void OnCoinAddClick();
        void OnCloseClick();
        void OnOverCloseClick();

        void OnSupportClick(int fighter, int index);
    }
}
