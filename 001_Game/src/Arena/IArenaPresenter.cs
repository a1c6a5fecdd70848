/*
 * Declares the callbacks an arena screen sends to its presenter. They cover the handbook, match,
 * fight, settings and close buttons, page turns, list type changes, and choosing, confirming or
 * cancelling a LiveStock for a fight.
 */
using Game.Common.FarmData;

namespace Game.Arena
{
    public interface IArenaPresenter
    {
        void OnHandBookClick();
        void OnCloseClick();
        void OnMatchClick();
        void OnFightClick();
        void OnPageLeftClick();
        void OnPageRightClick();
        void OnFightAnimalChoose(LiveStock liveStock);
        void OnFightAnimalChooseConfirm();
        void OnFightAnimalCancel(LiveStock liveStock);
        void OnSettingClick();
        void OnListTypeChange(int type);
        void OnFightItemClick(int index);
    }
}
