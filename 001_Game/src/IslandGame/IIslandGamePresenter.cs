/*
 * Declares island game handlers for the dice, cancelling auto play, getting ore, looking, settings
 * and closing.
 */
using UnityEngine;

namespace Game.IslandGame
{
    public interface IIslandGamePresenter
    {
        void OnCloseClick();
        void OnDiceClick();
        void OnOverCloseClick();
        void OnLookClick();
        void OnCancelAutoClick();
        void OnGetOreClick();
        void OnSettingClick();
    }
}
