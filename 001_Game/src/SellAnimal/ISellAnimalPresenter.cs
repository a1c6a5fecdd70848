/*
 * Declares the single close handler of the sell animal presenter.
 */
using UnityEngine;

namespace Game.SellAnimal
{
    public interface ISellAnimalPresenter
    {
        void OnCloseClick();
    }
}
