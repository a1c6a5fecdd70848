/*
 * Declares item shop handlers for closing, shutting the module and buying an Item by index.
 */
using Game.Common.FarmConfigData;
using UnityEngine;

namespace Game.ItemShop
{
    public interface IShopPresenter
    {
        void OnCloseClick();
        void CloseModule();

        void OnItemBuy(int index, Item data);
    }
}
