/*
 * Declares the single close handler of a guide screen presenter.
 */
using UnityEngine;

namespace Game.Guide 
{
    public interface IGuidePresenter {
        void OnCloseClick();
    }
}
