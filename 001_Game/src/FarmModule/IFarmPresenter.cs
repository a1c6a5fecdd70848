/*
 * Declares the farm screen's presenter callbacks: seed paging and buying, and plot-indexed
 * farmland clicks, harvest-all and unlock. It also covers stealing from other players with a
 * refreshable list and record, investigate actions, and video, warehouse and close buttons.
 */
using Framework;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.FarmModule
{
    public interface IFarmPresenter
    {
        void OnCloseClick();
        void OnBtnVideoClick();
        void OnWarehouseClick();
        void OnStealClick();
        void OnStealCloseClick();
        void OnStealRecordClick();
        void OnSeedPagePre();
        void OnSeedPageNext();
        void OnBuySeedClick();
        /// <summary>
        /// Seed items report a pointer gesture as start, move, end or cancel, each with the item
        /// index and Unity's PointerEventData.
        /// </summary>
        void OnSeedItemTouchStart(int index, PointerEventData eventData);
        void OnSeedItemTouchMove(int index, PointerEventData eventData);
        void OnSeedItemTouchEnd(int index, PointerEventData eventData);
        void OnSeedItemTouchCancel(int index, PointerEventData eventData);
        void OnFarmlandClick(int index);
        void OnFarmlandGainsAllClick(int index);
        void OnFarmlandUnlockClick(int index);
        void OnNextPlayerClick();
        void OnInvestigateClick();
        void OnInvestigateCancelClick();
        void OnStealTriggerClick();
        void OnStealListRefreshClick();
        /// <summary>
        /// Receives both the row index and that row's StealableItem.
        /// </summary>
        void OnStealItemClick(int index,Common.FarmData.StealableItem data);
    }
}
