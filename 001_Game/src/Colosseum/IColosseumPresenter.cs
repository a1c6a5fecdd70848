/*
 * Declares the colosseum screen's close, fight and competition click handlers.
 */
using UnityEngine;

namespace Game.Colosseum
{
    public interface IColosseumPresenter
    {
        void OnCloseClick();
        void OnFightClick();
        void OnCompetitionClick();
    }
}
