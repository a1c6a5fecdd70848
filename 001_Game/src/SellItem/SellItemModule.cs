/*
 * Runs the sell-item popup. OnLoad creates the SellItemView and wires its close event. OnOpen
 * reads the item and an Action<int> confirm callback from the bundle, fills the view from the crop
 * or treasure-key config that matches the item's source, then shows the view.
 */
using Game.Common;
using Framework.Core;
using System;
using UnityEngine;
using Game.Common.FarmConfigData;

namespace Game.SellItem
{
    public class SellItemModule : Module
    {
        private SellItemView _sellItemView;

        public SellItemModule()
        {
        }

        public override void OnLoad(Bundle bundle)
        {
            RectTransform entity = Manager<ViewManager>.Instance.LoadViewEntity("SellItemView", null);
            _sellItemView = new SellItemView(entity);
            _sellItemView.OnCloseClick = OnCloseClick;
        }

        public override void OnUnload(Bundle bundle)
        {
            Manager<ViewManager>.Instance.UnloadViewEntity("SellItemView", null);
        }

        public override void OnOpen(Bundle bundle)
        {
            var callback = bundle.objectDict["callback"] as Action<int>;
            var data = bundle.ObjectValue as Game.Common.FarmConfigData.Item;
            // Only Crop and Keep items are looked up, by CropNo and KeyID; any other source skips
            // SetData, so the view keeps the values from its previous use.
            if (data.ItemFrom == (int)Game.Common.ItemFrom.Crop)
            {
                var cropConfigCache = CacheManager.GetData<CropConfig>();
                var cropItem = cropConfigCache.data.Find(x => x.CropNo == data.ItemID);

                _sellItemView.SetData(data, cropItem.Coin, cropItem.Description, cropItem.CropName);
            }
            else if (data.ItemFrom == (int)Game.Common.ItemFrom.Keep)
            {
                var treasureKeyCache = Game.Common.CacheManager.GetData<Game.Common.FarmConfigData.TreasureKeyConfig>();
                var treasureKey = treasureKeyCache.data.Find(x => x.KeyID == data.ItemID);

                _sellItemView.SetData(data, treasureKey.Coin, treasureKey.Description, treasureKey.KeyName);
            }

            _sellItemView.Show();
            // The callback receives the quantity the player chose.
            _sellItemView.SetConfirmCallback(callback);
        }

        public override void OnClose(Bundle bundle)
        {
            _sellItemView.Hide();
        }

        void OnCloseClick()
        {
            // CloseModule runs only once the hide completes.
            _sellItemView.Hide(onComplete: ()=>
            {
                CloseModule("SellItem", null);
            });
        }
    }
}
