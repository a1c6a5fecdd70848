/*
 * Declares the goods presenter: tab changes for the general, sell, smelt and buy groups, and
 * smelting with ore added or removed by index. It also covers buying seeds and crops, selling
 * crops and animals, and opening an animal's details.
 */
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using UnityEngine;

namespace Game.Goods
{
    public interface IGoodsPresenter
    {
        void OnCloseClick();
        void OnToggleGroupChange(int index);
        void OnToggleGroupChangeSell(int index);
        void OnToggleGroupChangeSmelt(int index);
        void OnToggleGroupChangeBuy(int index);
        void OnSmeltClick(int index);
        void OnSmeltOreClick(int index);
        void OnSmeltOreAddClick(int index);

        void OnSmeltOreDelClick(int index);
        void OnSeedBuy(int index, CropItem data);
        void OnCropBuy(int index, CropItem data);
        void OnCropSell(int index, Item data);
        void OnAnimalSell(int index, LiveStock data);
        void OnAnimalDetail(int index, LiveStock data);
    }
}
