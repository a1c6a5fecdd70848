/*
 * Declares the competition presenter: period, record and reward views, toggle changes, and
 * choosing, confirming or cancelling a LiveStock for a fight.
 */
using Game.Common.FarmData;
using UnityEngine;

namespace Game.Competition
{
    public interface ICompetitionPresenter
    {
        void OnPeriodClick();
        void OnRecordViewBtnClick(ContestInfo contestInfo);
        void OnRecordClick();
        void OnRecordClose();
        void OnRewardClick(int index);
        void OnCloseClick();
        void OnToggleGroupChange(int index);
        void OnFightClick();
        void OnFightAnimalClick(int index);
        /// <summary>
        /// Takes a fight ground index together with a fight index.
        /// </summary>
        void OnFightRecordClick(int fightGroundIndex, int fightIndex);
        void OnConfirmFight();
        void OnFightCancel(LiveStock liveStock);
        int GetSelectIndex();
    }
}
