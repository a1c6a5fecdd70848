/*
 * Declares the ranch presenter: adopt list paging, feeding a LiveStock and collecting its gains,
 * and making and selling food. It also lets the view query the selected LiveStock and the feed
 * type.
 */
using Game.Common.FarmData;
using UnityEngine;

namespace Game.Ranch
{
    public interface IRanchPresenter
    {
        void OnCloseClick();
        void OnCoinAddClick();
        void OnRedStoneAddClick();
        void OnWarehouseClick();
        void OnGoodsClick();
        void OnRuleClick();
        void OnAdoptPagePre();
        void OnAdoptPageNext();
        void OnAdoptItemClick(int index);
        void OnAnimalFeedClick(LiveStock liveStock);
        void OnAnimalFeedCloseClick();
        /// <summary>
        /// Confirms feeding with a crop number and a crop count.
        /// </summary>
        void OnAnimalFeedConfirm(int cropNo, int cropCount);
        void OnAnimalGainClick(LiveStock liveStock);
        LiveStock GetSelectLiveStock();
        int GetFeedType();
        void OnFoodClick();
        void OnFoodMake();
        void OnFoodSell();
        void OnFoodSellChoose(int count);
        /// <summary>
        /// Passes the chosen config Item with the count to make.
        /// </summary>
        void OnFoodMakeChoose(Common.FarmConfigData.Item item, int count);
        void OnCropItemSelect(Common.FarmConfigData.Item item);
    }
}
