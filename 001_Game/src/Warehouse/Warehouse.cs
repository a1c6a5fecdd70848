/*
 * Shows the player's inventory in a tabbed warehouse screen: a farm tab with seed, crop, dog and
 * glove sub-tabs, an animal tab, a chest tab with chest and key sub-tabs, and an ore tab. OnLoad
 * builds the views once, and each OnOpen refills the data lists from PlayerInfo and CacheManager,
 * fetching the bag from the server when PlayerInfo has none. Grid widgets are built lazily when
 * their tab is first selected and are repainted afterwards. Row actions call back into the public
 * handlers, which post a FarmHttp request and on success adjust counts, remove emptied entries and
 * refresh the affected grid.
 */
using System.Collections.Generic;
using DG.Tweening;
using Framework.Core;
using Game.Common;
using UnityEngine;
using Game.Common.UI;
using Framework.Core.MonoBehaviourAdapter;
using System;
using Game.Common.FarmData;
using Game.Common.FarmConfigData;

namespace Game.Warehouse
{
    public class Warehouse : Module, ISeedListPresenter, ICropListPresenter, IScissorsListPresenter,
        IGloveListPresenter, IAnimalListPresenter, IRedpacketListPresenter, IDogListPresenter, IOreListPresenter
    {
        /// <summary>
        /// Created in OnLoad and kept for the module's life; OnOpen, OnClose, InitSign and the Init
        /// methods all dereference it, so OnLoad must run before any of them.
        /// </summary>
        private WarehouseView _wareHouseView;
        private DetailSeedView _detailSeedView;
        private DetailAnimalView _detailAnimalView;
        private DetailRedpacketView _detailRedpacketView;
        /// <summary>
        /// Each grid stays null until its Init method first runs, which happens when its tab or
        /// sub-tab is selected or when OnOpen forces one; code that can run earlier reaches it
        /// through ?. instead.
        /// </summary>
        UIGridListView<SeedListItem> _listWidgetSeed;
        UIGridListView<CropListItem> _listWidgetCrop;
        UIGridListView<AnimalListItem> _listWidgetAnimal;
        UIGridListView<RedpacketListItem> _listWidgetRedpacket;
        UIGridListView<ScissorsListItem> _listWidgetScissors;
        UIGridListView<DogListItem> _listWidgetDog;
        UIGridListView<GloveListItem> _listWidgetGlove;
        UIGridListView<OreListItem> _listWidgetOre;

        /// <summary>
        /// Backing lists for the grids. They are created once and are only cleared, filled and
        /// pruned, never reassigned, so the object a presenter receives in its Init call is the one
        /// later refilled.
        /// </summary>
        List<Item> _dataSeed = new List<Item>();
        List<Item> _dataCrop = new List<Item>();
        /// <summary>
        /// Holds only livestock whose AnimalState is above zero; see InitAnimalData.
        /// </summary>
        List<LiveStock> _dataAnimal = new List<LiveStock>();
        List<Item> _dataRedpacket = new List<Item>();
        List<Item> _dataScissors = new List<Item>();
        List<Item> _dataDog = new List<Item>();
        /// <summary>
        /// Filled from the cached PlayerItemCards list; when that cache is empty at open, this list
        /// keeps whatever it held before.
        /// </summary>
        List<PlayerItemCard> _dataGlove = new List<PlayerItemCard>();
        List<Item> _dataOre = new List<Item>();
        /// <summary>
        /// Flags per WareData key, as returned by CompareData; InitSign indexes it by the keys 1,
        /// 2, 3, 6, 8, 9 and 10, and OnClose by every entry of WareData.Instance.key.
        /// </summary>
        private Dictionary<int, bool> _state;

        /// <summary>
        /// Loads the main view and three detail views by name and wires the main view's buttons and
        /// tab groups to this module's handlers. The fields set here are used by every later call;
        /// OnUnload releases the same four names.
        /// </summary>
        public override void OnLoad(Bundle bundle)
        {
            var transform = Manager<ViewManager>.Instance.LoadViewEntity("WarehouseView");
            _wareHouseView = new WarehouseView(transform);
            _wareHouseView.OnCloseClick = OnCloseClick;
            _wareHouseView.OnExhangeRecordClick = OnExhangeRecordClick;
            _wareHouseView.OnToggleGroupChange = OnToggleGroupChange;
            _wareHouseView.OnToggleGroupFarmChange = OnToggleGroupFarmChange;
            _wareHouseView.OnToggleGroupRedpacketChange = OnToggleGroupRedpacketChange;
            _wareHouseView.OnToggleGroupToolChange = OnToggleGroupToolChange;

            var transformDetailSeed = Manager<ViewManager>.Instance.LoadViewEntity("DetailSeedView");
            _detailSeedView = new DetailSeedView(transformDetailSeed);

            var transformDetailAnimal = Manager<ViewManager>.Instance.LoadViewEntity("DetailAnimalView");
            _detailAnimalView = new DetailAnimalView(transformDetailAnimal);

            var transformDetailRedpacket = Manager<ViewManager>.Instance.LoadViewEntity("DetailRedpacketView");
            _detailRedpacketView = new DetailRedpacketView(transformDetailRedpacket);
            // The chest detail view's open action lands in OnOpenRedpacket, which is where the
            // open request is actually sent.
            _detailRedpacketView.onOpenRedpacket = OnOpenRedpacket;
        }

        public override void OnUnload(Bundle bundle)
        {
            Manager<ViewManager>.Instance.UnloadViewEntity("WarehouseView");
            Manager<ViewManager>.Instance.UnloadViewEntity("DetailSeedView");
            Manager<ViewManager>.Instance.UnloadViewEntity("DetailAnimalView");
            Manager<ViewManager>.Instance.UnloadViewEntity("DetailRedpacketView");
        }

        /// <summary>
        /// Brings the screen up and gathers its data from several sources, some asynchronously:
        /// items from PlayerInfo or the ShowMyBag request, livestock from cache or
        /// AnimalDataUpdater, glove cards from cache, and the chest open count from the server. The
        /// bundle then picks the starting tab, badges are recomputed, and every grid already built
        /// is refreshed.
        /// </summary>
        public override void OnOpen(Bundle bundle)
        {
            // Paired with the UnRegister in OnClose, so livestock updates rebuild the animal list
            // only while the screen is open.
            EventManager.Register("change.liveStocks", OnAnimalDateChange);

            _wareHouseView.Show(AnimationShowType.Bottom);

            // When PlayerInfo already holds items no request is made; otherwise the bag is fetched
            // and the same two steps run inside the callback.
            if (PlayerInfo.HasItems())
            {
                InitItems();
                InitSeed();
            }
            else
            {
                ShowMyBagReq request = new ShowMyBagReq();
                FarmHttp.PostData<ShowMyBagResp>(FarmUrl.ShowMyBag, request, (err, showMyBagResp) =>
                 {
                     // A transport error returns without any message and leaves the lists as they
                     // were; server-side errors go through ShowError instead.
                     if (err != null)
                     {
                         return;
                     }

                     if (showMyBagResp.ErrorCode == ErrorCode.Success)
                     {
                         PlayerInfo.InitItems(showMyBagResp.Items);
                         // InitItems refills _dataSeed, _dataCrop, _dataRedpacket and
                         // _dataScissors in place, so presenters already built see the new items.
                         InitItems();
                         // Builds the seed grid, the farm sub-tab at index 0, even when the bundle
                         // later selects another tab.
                         InitSeed();
                     }
                     else
                     {
                         FarmHttp.ShowError(showMyBagResp);
                     }
                 }, _wareHouseView);
            }

            // Livestock comes from the "LiveStocks" cache; when it is absent the updater is asked
            // to load it and the list is filled in its callback.
            var liveStocks = CacheManager.GetData<List<LiveStock>>("LiveStocks");
            if (liveStocks != null)
            {
                InitAnimalData(liveStocks);
            }
            else
            {
                AnimalDataUpdater.instance.Update(() =>
                {
                    // Returns when the view or its transform is gone by the time the callback
                    // runs; a destroyed Unity transform compares equal to null here.
                    if (_wareHouseView == null || _wareHouseView.transform == null)
                    {
                        return;
                    }

                    // Reads the cache again rather than using the outer variable, which was null
                    // when the update started.
                    liveStocks = CacheManager.GetData<List<LiveStock>>("LiveStocks");
                    InitAnimalData(liveStocks);
                });
            }

            // Runs after both branches, so it is called even when the cache was already filled.
            AnimalDataUpdater.instance.CheckUpdateOnce();

            // The glove tab lists the cards the shop, mail or auction last fetched.
            var playerItemCards = CacheManager.GetData<List<PlayerItemCard>>("PlayerItemCards");
            if (playerItemCards != null)
            {
                InitGloveData(playerItemCards);
            }


            // Refreshes Player.RedpacketOpenCount, which OnOpenRedpacket compares with the VIP
            // unlock limit before allowing another chest to be opened.
            GetOpenedCountReq getOpenedCountReq = new GetOpenedCountReq();

            FarmHttp.PostData<GetOpenedCountResp>(FarmUrl.GetOpenedCount, getOpenedCountReq, (err, getOpenedCountResp) =>
             {
                 if (err != null)
                 {
                     return;
                 }

                 if (getOpenedCountResp.ErrorCode == ErrorCode.Success)
                 {
                     // Assumes a Player is already cached; the count is written onto that cached
                     // object.
                     Player player = CacheManager.GetData<Player>();
                     player.RedpacketOpenCount = getOpenedCountResp.OpenCount;
                 }
                 else
                 {
                     FarmHttp.ShowError(getOpenedCountResp);
                 }
             }, _wareHouseView);

            // With no bundle the screen opens on the first tab and first sub-tab. A "seed" bundle
            // does the same, "dog" selects sub-tab 2 of tab 0, and "animal" selects tab 1.
            if (bundle == null)
            {
                // Each index is compared first so the view is only set when it differs from the
                // wanted tab.
                if (_wareHouseView.GetToggleGroupIndex() != 0)
                {
                    _wareHouseView.SetToggleGroupIndex(0);
                }

                if (_wareHouseView.GetToggleGroupCropIndex() != 0)
                {
                    _wareHouseView.SetToggleGroupCropIndex(0);
                }

                // Key 2 is the one InitSign shows on _farmSigns[0], the badge of the sub-tab this
                // branch selects.
                WareData.Instance.SetSingleData(2);
            }

            // The bundle checks are independent ifs, so a StringValue matching none of them
            // changes no selection and calls no SetSingleData.
            if (bundle != null && bundle.StringValue == "seed")
            {
                if (_wareHouseView.GetToggleGroupIndex() != 0)
                {
                    _wareHouseView.SetToggleGroupIndex(0);
                }

                if (_wareHouseView.GetToggleGroupCropIndex() != 0)
                {
                    _wareHouseView.SetToggleGroupCropIndex(0);
                }

                WareData.Instance.SetSingleData(2);
            }
            if (bundle != null && bundle.StringValue == "dog")
            {
                if (_wareHouseView.GetToggleGroupIndex() != 0)
                {
                    _wareHouseView.SetToggleGroupIndex(0);
                }

                if (_wareHouseView.GetToggleGroupCropIndex() != 2)
                {
                    _wareHouseView.SetToggleGroupCropIndex(2);
                }
                // Selecting a tab from code raises no change, so its list is built here.
                InitDog();

                // Key 6 is the one InitSign shows on _farmSigns[2], the badge of sub-tab 2.
                WareData.Instance.SetSingleData(6);
            }
            // Only the top tab changes here; the farm sub-tab index is left as it was.
            if (bundle != null && bundle.StringValue == "animal")
            {
                if (_wareHouseView.GetToggleGroupIndex() != 1)
                {
                    _wareHouseView.SetToggleGroupIndex(1);
                }
                InitAnimal();

                // Key 3 is the one InitSign shows on _toggleSigns[1], the badge of tab 1.
                WareData.Instance.SetSingleData(3);
            }
            // Runs after the bundle handling, so any SetSingleData call made there precedes
            // CompareData.
            InitSign();

            // On a first open most grids are still null until their tab is chosen, and ?. skips
            // them.
            _listWidgetSeed?.Refresh();
            _listWidgetCrop?.Refresh();
            _listWidgetAnimal?.Refresh();
            _listWidgetRedpacket?.Refresh();
            _listWidgetScissors?.Refresh();
            _listWidgetDog?.Refresh();
            _listWidgetGlove?.Refresh();
            _listWidgetOre?.Refresh();
        }

        /// <summary>
        /// Reverses OnOpen's registration, then reports whether any badge key is set:
        /// bundle2.boolValue starts false and turns true if CompareData flags any key in
        /// WareData.Instance.key. For keys 1, 2 and 3 with only 3 flagged, the posted "update.sign"
        /// carries true.
        /// </summary>
        public override void OnClose(Bundle bundle)
        {
            EventManager.UnRegister("change.liveStocks", OnAnimalDateChange);
            _state = WareData.Instance.CompareData();
            Bundle bundle2 = new Bundle();
            bundle2.boolValue = false;
            for (int i = 0; i < WareData.Instance.key.Length; i++)
            {
                // Indexes _state directly, so CompareData must return an entry for every key in
                // the array or the lookup throws.
                if (_state[WareData.Instance.key[i]]) bundle2.boolValue = true;
            }
            EventManager.Post("update.sign", bundle2);
            _wareHouseView.Hide();
        }
        /// <summary>
        /// Maps WareData flags to badges. Top tab 0 lights for key 1, 2 or 6, tab 1 for key 3, tab
        /// 2 for key 8 or 9, tab 3 for key 10. Farm sub-tabs 0, 1 and 2 show keys 2, 1 and 6; chest
        /// sub-tabs 0 and 1 show keys 9 and 8. Each top-tab badge is thus the OR of its sub-tab
        /// badges: only key 6 set lights tab 0 and farm sub-tab 2.
        /// </summary>
        private void InitSign()
        {
            _state = WareData.Instance.CompareData();
            _wareHouseView._toggleSigns[0].SetActive(_state[1] || _state[2] || _state[6]);
            _wareHouseView._toggleSigns[1].SetActive(_state[3]);

            _wareHouseView._toggleSigns[2].SetActive(_state[9] || _state[8]);
            _wareHouseView._toggleSigns[3].SetActive(_state[10]);

            _wareHouseView._farmSigns[0].SetActive(_state[2]);
            _wareHouseView._farmSigns[1].SetActive(_state[1]);
            _wareHouseView._farmSigns[2].SetActive(_state[6]);

            _wareHouseView._redpacketSigns[0].SetActive(_state[9]);
            _wareHouseView._redpacketSigns[1].SetActive(_state[8]);
        }
        /// <summary>
        /// Rebuilds every PlayerInfo-backed list, clearing each first so repeated opens do not
        /// duplicate entries.
        /// </summary>
        private void InitItems()
        {
            CopyItems(_dataSeed, PlayerInfo.GetItems(ItemFrom.种子));
            CopyItems(_dataCrop, PlayerInfo.GetItems(ItemFrom.作物));
            CopyItems(_dataRedpacket, PlayerInfo.GetItems(ItemFrom.宝箱));
            CopyItems(_dataScissors, PlayerInfo.GetItems(ItemFrom.钥匙));
            // Ore keeps only ItemIDs 4 through 6 inclusive from ItemFrom.宝石; an item with ID 3 or
            // 7 is skipped.
            var ores = PlayerInfo.GetItems(ItemFrom.宝石);
            _dataOre.Clear();
            for (int i = 0; ores != null && i < ores.Count; i++)
            {
                var item = ores[i];
                if (item.ItemID >= 4 && item.ItemID <= 6)
                {
                    _dataOre.Add(item);
                }
            }

            var doglists = PlayerInfo.GetItems(ItemFrom.狗);
            _dataDog.Clear();

            // The dog list puts the dog food entry first, only when at least one is owned,
            // followed by the ItemFrom.狗 items in their order. OnDogUse treats index 0 with
            // ItemFrom.宝石 as this entry.
            var dogfood = PlayerInfo.GetItem(ItemFrom.宝石, (int)GoodsId.DogFood);
            if (dogfood != null && dogfood.ItemCount > 0)
                _dataDog.Add(dogfood);
            // Unlike the ore loop there is no null test here, so GetItems must return a list for
            // ItemFrom.狗.
            for (int i = 0; i < doglists.Count; i++)
            {
                _dataDog.Add(doglists[i]);
            }
        }

        /// <summary>
        /// Empties target and appends the elements of source; a null source leaves target empty
        /// rather than unchanged.
        /// </summary>
        private static void CopyItems(List<Item> target, List<Item> source)
        {
            target.Clear();
            if (source != null)
            {
                target.AddRange(source);
            }
        }

        /// <summary>
        /// Replaces the glove list with the given cards and refreshes the grid if it was built; the
        /// argument must be non-null.
        /// </summary>
        private void InitGloveData(List<PlayerItemCard> playerItemCards)
        {
            _dataGlove.Clear();

            for (int i = 0; i < playerItemCards.Count; i++)
            {
                _dataGlove.Add(playerItemCards[i]);
            }

             _listWidgetGlove?.Refresh();
        }

        /// <summary>
        /// Keeps only livestock with AnimalState above zero, so for states 0, 2 and 1 the list gets
        /// the last two, in order. Refresh is skipped while the animal grid is unbuilt; InitAnimal
        /// later binds the already-filled list.
        /// </summary>
        private void InitAnimalData(List<LiveStock> liveStocks)
        {
            _dataAnimal.Clear();
            for (int i = 0; i < liveStocks.Count; i++)
            {
                LiveStock ls = liveStocks[i];
                if (ls.AnimalState > 0)
                {
                    _dataAnimal.Add(ls);
                }
            }

            _listWidgetAnimal?.Refresh();
        }

        /// <summary>
        /// Handler for "change.liveStocks": applies the same AnimalState filter to the current
        /// cache. The cache must be filled, since liveStocks is used without a null test.
        /// </summary>
        private void OnAnimalDateChange(Bundle bundle)
        {
            var liveStocks = CacheManager.GetData<List<LiveStock>>("LiveStocks");

            _dataAnimal.Clear();
            for (int i = 0; i < liveStocks.Count; i++)
            {
                var ls = liveStocks[i];
                if (ls.AnimalState > 0)
                {
                    _dataAnimal.Add(ls);
                }
            }

            _listWidgetAnimal?.Refresh();
        }

        /// <summary>
        /// Builds the seed grid on first use: finds the scroll view under the main view, attaches a
        /// MonoBehaviourAdapter, and binds a presenter over _dataSeed with this module as its row
        /// handler. Later calls only repaint, and the null test keeps another adapter component
        /// from being added on each tab switch. The other Init methods follow the same pattern with
        /// their own path and list.
        /// </summary>
        private void InitSeed()
        {
            if (_listWidgetSeed == null)
            {
                MonoBehaviourAdapter monoAdapter = _wareHouseView.transform.Find("Content/ViewRoot/ViewCrop/ScrollViewSeed").gameObject.AddComponent<MonoBehaviourAdapter>();
                _listWidgetSeed = new UIGridListView<SeedListItem>();
                _listWidgetSeed.InitMonoAdapter(monoAdapter);

                SeedListPresenter presenter = new SeedListPresenter();
                presenter.Init(_dataSeed);
                presenter.SetHandler(this);
                _listWidgetSeed.SetListAdapter(presenter);
            }
            else
            {
                _listWidgetSeed.Repaint();
            }
        }

        /// <summary>
        /// Crop grid over _dataCrop, under the same ViewCrop root as the seed grid.
        /// </summary>
        private void InitCrop()
        {
            if (_listWidgetCrop == null)
            {
                MonoBehaviourAdapter monoAdapter = _wareHouseView.transform.Find("Content/ViewRoot/ViewCrop/ScrollViewCrop").gameObject.AddComponent<MonoBehaviourAdapter>();
                _listWidgetCrop = new UIGridListView<CropListItem>();
                _listWidgetCrop.InitMonoAdapter(monoAdapter);

                CropListPresenter presenter = new CropListPresenter();
                presenter.Init(_dataCrop);
                presenter.SetHandler(this);
                _listWidgetCrop.SetListAdapter(presenter);
            }
            else
            {
                _listWidgetCrop.Repaint();
            }
        }

        /// <summary>
        /// Animal grid over _dataAnimal, built from OnOpen for an "animal" bundle or when tab 1 is
        /// selected.
        /// </summary>
        private void InitAnimal()
        {
            if (_listWidgetAnimal == null)
            {
                MonoBehaviourAdapter monoAdapter = _wareHouseView.transform.Find("Content/ViewRoot/ViewAnimal/ScrollView").gameObject.AddComponent<MonoBehaviourAdapter>();
                _listWidgetAnimal = new UIGridListView<AnimalListItem>();
                _listWidgetAnimal.InitMonoAdapter(monoAdapter);

                AnimalListPresenter presenter = new AnimalListPresenter();
                presenter.Init(_dataAnimal);
                presenter.SetHandler(this);
                _listWidgetAnimal.SetListAdapter(presenter);
            }
            else
            {
                _listWidgetAnimal.Repaint();
            }
        }

        /// <summary>
        /// Chest grid over _dataRedpacket; OnToggleGroupChange calls this for tab 2 whatever the
        /// sub-tab, and OnOpenRedpacket refreshes it without a null test.
        /// </summary>
        private void InitTreasure()
        {
            if (_listWidgetRedpacket == null)
            {
                MonoBehaviourAdapter monoAdapter = _wareHouseView.transform.Find("Content/ViewRoot/ViewRedpacket/ScrollViewRedpacket").gameObject.AddComponent<MonoBehaviourAdapter>();
                _listWidgetRedpacket = new UIGridListView<RedpacketListItem>();
                _listWidgetRedpacket.InitMonoAdapter(monoAdapter);

                RedpacketListPresenter presenter = new RedpacketListPresenter();
                presenter.Init(_dataRedpacket);
                presenter.SetHandler(this);
                _listWidgetRedpacket.SetListAdapter(presenter);
            }
            else
            {
                _listWidgetRedpacket.Repaint();
            }
        }

        /// <summary>
        /// Key grid over _dataScissors, reached through chest sub-tab 1.
        /// </summary>
        private void InitKey()
        {
            if (_listWidgetScissors == null)
            {
                MonoBehaviourAdapter monoAdapter = _wareHouseView.transform.Find("Content/ViewRoot/ViewRedpacket/ScrollViewScissors").gameObject.AddComponent<MonoBehaviourAdapter>();
                _listWidgetScissors = new UIGridListView<ScissorsListItem>();
                _listWidgetScissors.InitMonoAdapter(monoAdapter);

                ScissorsListPresenter presenter = new ScissorsListPresenter();
                presenter.Init(_dataScissors);
                presenter.SetHandler(this);
                _listWidgetScissors.SetListAdapter(presenter);
            }
            else
            {
                _listWidgetScissors.Repaint();
            }
        }

        /// <summary>
        /// Dog grid over _dataDog, built from OnOpen for a "dog" bundle or from farm sub-tab 2.
        /// </summary>
        private void InitDog()
        {
            if (_listWidgetDog == null)
            {
                MonoBehaviourAdapter monoAdapter = _wareHouseView.transform.Find("Content/ViewRoot/ViewCrop/ScrollViewDog").gameObject.AddComponent<MonoBehaviourAdapter>();
                _listWidgetDog = new UIGridListView<DogListItem>();
                _listWidgetDog.InitMonoAdapter(monoAdapter);

                DogListPresenter presenter = new DogListPresenter();
                presenter.Init(_dataDog);
                presenter.SetHandler(this);
                _listWidgetDog.SetListAdapter(presenter);
            }
            else
            {
                _listWidgetDog.Repaint();
            }
        }

        /// <summary>
        /// Glove grid over _dataGlove; any farm sub-tab index other than 0, 1 or 2 lands here.
        /// </summary>
        private void InitGlove()
        {
            if (_listWidgetGlove == null)
            {
                MonoBehaviourAdapter monoAdapter = _wareHouseView.transform.Find("Content/ViewRoot/ViewCrop/ScrollViewGlove").gameObject.AddComponent<MonoBehaviourAdapter>();
                _listWidgetGlove = new UIGridListView<GloveListItem>();
                _listWidgetGlove.InitMonoAdapter(monoAdapter);

                GloveListAdapter presenter = new GloveListAdapter();
                presenter.Init(_dataGlove);
                presenter.SetHandler(this);
                _listWidgetGlove.SetListAdapter(presenter);
            }
            else
            {
                _listWidgetGlove.Repaint();
            }
        }

        /// <summary>
        /// Ore grid over _dataOre, under the tool view; it is the only grid on the last top tab.
        /// </summary>
        private void InitOre()
        {
            if (_listWidgetOre == null)
            {
                MonoBehaviourAdapter monoAdapter = _wareHouseView.transform.Find("Content/ViewRoot/ViewTool/ScrollViewOre").gameObject.AddComponent<MonoBehaviourAdapter>();
                _listWidgetOre = new UIGridListView<OreListItem>();
                _listWidgetOre.InitMonoAdapter(monoAdapter);

                OreListAdapter presenter = new OreListAdapter();
                presenter.Init(_dataOre);
                presenter.SetHandler(this);
                _listWidgetOre.SetListAdapter(presenter);
            }
            else
            {
                _listWidgetOre.Repaint();
            }
        }

        /// <summary>
        /// Plays the hide animation downward over 0.35 seconds with an InBack ease, and closes the
        /// module only in the completion callback, so the close waits for the animation to finish.
        /// </summary>
        public void OnCloseClick()
        {
            _wareHouseView.Hide(AnimationHideType.Bottom, 0.35f, Ease.InBack, 0f, () =>
            {
                CloseModule("Warehouse");
            });
        }

        /// <summary>
        /// Looks up the crop config whose CropNo equals the item's ItemID and shows it in the seed
        /// detail view.
        /// </summary>
        public void OnDetailSeed(int index, Item data)
        {
            var crops = CacheManager.GetData<CropConfig>();
            CropItem cropitem = crops.data.Find(x => x.CropNo == data.ItemID);
            _detailSeedView.Show(AnimationShowType.Bottom);
            _detailSeedView.SetData(cropitem);
        }

        /// <summary>
        /// Opens SellItem with the item, its index and a callback under objectDict["callback"];
        /// that callback carries the count chosen there back into OnCropSellConfirm together with
        /// the captured index and item.
        /// </summary>
        public void OnCropSell(int index, Item data)
        {
            Bundle bundle = new Bundle();
            bundle.ObjectValue = data;
            bundle.IntValue = index;
            bundle.objectDict["callback"] = new Action<int>((count) =>
            {
                OnCropSellConfirm(index, data, count);
            });
            OpenModule("SellItem", bundle);
        }

        /// <summary>
        /// Sells count units of a crop. Counts above 10000 are refused locally with a toast and no
        /// request; exactly 10000 passes. On success the local count drops and the SellItem module
        /// closes.
        /// </summary>
        public void OnCropSellConfirm(int index, Item data, int count)
        {
            if (count > 10000)
            {
                Bundle bundle2 = new Bundle();
                bundle2.StringValue = $"出售作物超过上限10000";
                EventManager.Post("Toast", bundle2);
                return;
            }

            var player = CacheManager.GetData<Player>();

            SellGainsReq request = new SellGainsReq();
            request.ItemID = data.ItemID;
            request.ItemCount = count;
            FarmHttp.PostData<SellGainsResp>(FarmUrl.SellGains, request, (err, sellGainsResp) =>
             {
                 if (err != null)
                 {
                     return;
                 }

                 if (sellGainsResp.ErrorCode == ErrorCode.Success)
                 {
                     Debug.Log("出售成功");
                     // Example: 5 owned and 5 sold leaves 0, and the item leaves both _dataCrop
                     // and the PlayerInfo list; 3 sold leaves 2 and the row stays.
                     data.ItemCount -= count;
                     if (data.ItemCount == 0)
                     {
                         this._dataCrop.Remove(data);
                         PlayerInfo.GetItems(ItemFrom.作物).Remove(data);
                     }
                     Bundle bundle2 = new Bundle();
                     bundle2.StringValue = $"出售成功,获得{sellGainsResp.Coin}阳光币。";
                     EventManager.Post("Dialog", bundle2);

                     // The balance is taken from the response rather than adding Coin locally, and
                     // "change.coin" is posted so listeners redraw it.
                     player.Coin = sellGainsResp.Balance;
                     Bundle bundle = new Bundle();
                     EventManager.Post("change.coin", bundle);

                     CloseModule("SellItem");

                     _listWidgetCrop.Refresh();
                 }
                 else
                 {
                     Debug.Log("出售失败");
                     FarmHttp.ShowError(sellGainsResp);
                 }
             }, _wareHouseView);
        }

        /// <summary>
        /// Unlike crops and keys an animal is sold whole, so SellAnimal gets a plain Callback with
        /// no count.
        /// </summary>
        public void OnAnimalSell(int index, LiveStock data)
        {
            Bundle bundle = new Bundle();
            bundle.ObjectValue = data;
            bundle.IntValue = index;
            bundle.Callback = () =>
            {
                OnAnimalSellConfirm(index, data);
            };
            OpenModule("SellAnimal", bundle);
        }

        /// <summary>
        /// Sells one animal by StockNo. On success the LiveStock is removed from the shared
        /// "LiveStocks" cache and from _dataAnimal, so the cache and the list agree without another
        /// fetch.
        /// </summary>
        public void OnAnimalSellConfirm(int index, LiveStock data)
        {
            Warehouse self = this;

            SellAnimalReq request = new SellAnimalReq();
            request.StockNo = data.StockNo;
            FarmHttp.PostData<SellAnimalResp>(FarmUrl.SellAnimal, request, (err, sellAnimalResp) =>
             {
                 if (err != null)
                 {
                     return;
                 }

                 if (sellAnimalResp.ErrorCode == ErrorCode.Success)
                 {
                     Debug.Log("出售成功");

                     var liveStocks = CacheManager.GetData<List<LiveStock>>("LiveStocks");

                     liveStocks.Remove(data);

                     Bundle bundle2 = new Bundle();
                     bundle2.StringValue = $"出售成功,获得{sellAnimalResp.Coin}阳光币。";
                     EventManager.Post("Dialog", bundle2);

                     var player = CacheManager.GetData<Player>();
                     player.Coin = sellAnimalResp.Balance;
                     Bundle bundle = new Bundle();
                     EventManager.Post("change.coin", bundle);

                     CloseModule("SellAnimal");
                     self._dataAnimal.Remove(data);
                     self._listWidgetAnimal.Refresh();
                 }
                 else
                 {
                     Debug.Log("出售失败");
                     FarmHttp.ShowError(sellAnimalResp);
                 }
             }, _wareHouseView);
        }

        /// <summary>
        /// Finds the AnimalConfig entry with the same AnimalNo and shows it in the animal detail
        /// view.
        /// </summary>
        public void OnAnimalDetail(int index, LiveStock data)
        {
            var animals = CacheManager.GetData<AnimalConfig>();
            AnimalItem item = animals.data.Find(x => x.AnimalNo == data.AnimalNo);
            _detailAnimalView.Show(AnimationShowType.Bottom);
            _detailAnimalView.SetData(item);
        }

        /// <summary>
        /// Shows the chosen chest in the detail view; nothing is sent to the server here.
        /// </summary>
        public void OnRedpacketUse(int index, Item data)
        {
            _detailRedpacketView.Show(AnimationShowType.Bottom);
            _detailRedpacketView.SetData(data);
        }

        /// <summary>
        /// Opens one chest after two local checks, in order: the open count against the limit for
        /// the player's VipLevel, then key stock. The TreasureConfig row whose TreasureID equals
        /// the chest's ItemID gives the key item (KeyID) and how many are needed (KeyCount).
        /// </summary>
        public void OnOpenRedpacket(Item data)
        {
            Warehouse self = this;

            var player = CacheManager.GetData<Player>();

            var treasure = CacheManager.GetData<TreasureConfig>();
            TreasureItem treasureItem = treasure.data.Find(x => x.TreasureID == data.ItemID);

            var treasureUnlock = CacheManager.GetData<TreasureUnlockConfig>();
            TreasureUnlockItem treasureUnlockItem = treasureUnlock.data.Find(x => x.VipLevel == player.VipLevel);

            var keyItem = PlayerInfo.GetItem(ItemFrom.钥匙, treasureItem.KeyID);

            // Example: with UnlockMax 3 and an open count of 3 the limit toast shows and nothing
            // is sent; at 2 the check passes.
            if (player.RedpacketOpenCount >= treasureUnlockItem.UnlockMax)
            {
                Bundle bundle3 = new Bundle();
                bundle3.StringValue = "已达到开启数量上限。";
                EventManager.Post("Toast", bundle3);
                return;
            }

            // A missing key item and too few keys both refuse: with KeyCount 2 and one key owned,
            // the toast shows.
            if (keyItem == null || keyItem.ItemCount < treasureItem.KeyCount)
            {
                Bundle bundle2 = new Bundle();
                bundle2.StringValue = "钥匙数量不足！钥匙可以再拍卖行购买，或者斗兽场比赛中获得。";
                EventManager.Post("Toast", bundle2);
                return;
            }

            OpenTreasureReq request = new OpenTreasureReq();
            request.ItemID = data.ItemID;

            FarmHttp.PostData<OpenTreasureResp>(FarmUrl.OpenTreasure, request, (err, openTreasureResp) =>
             {
                 if (err != null)
                 {
                     return;
                 }

                 if (openTreasureResp.ErrorCode == ErrorCode.Success)
                 {
                     self._detailRedpacketView.Hide();

                     // The server's count replaces the local one, keeping the limit check in step
                     // with the server.
                     player.RedpacketOpenCount = openTreasureResp.OpenCount;

                     data.ItemCount--;
                     // Removes the item from the list held by PlayerInfo and from the copy in
                     // _dataRedpacket that InitItems filled.
                     var dataRedpacket = PlayerInfo.GetItems(ItemFrom.宝箱);
                     if (data.ItemCount == 0)
                     {
                         dataRedpacket.Remove(data);
                         self._dataRedpacket.Remove(data);
                     }

                     var keys = PlayerInfo.GetItems(ItemFrom.钥匙);
                     // Keys are removed when they reach zero or below, chests only at exactly
                     // zero. Only the chest grid is refreshed here; the key grid shows the change
                     // on its next Repaint or Refresh.
                     keyItem.ItemCount -= treasureItem.KeyCount;
                     if (keyItem.ItemCount <= 0)
                     {
                         keys.Remove(keyItem);
                         self._dataScissors.Remove(keyItem);
                     }
                     self._listWidgetRedpacket.Refresh();

                     Bundle bundle = new Bundle();
                     bundle.StringValue = $"打开{data.ItemID}级红包成功，请在“兑换记录”中查看进度!";
                     EventManager.Post("Toast", bundle);
                 }
                 else if (openTreasureResp.ErrorCode == ErrorCode.KYZ_NOPASS_IDENTIFY_USER)
                 {
                     // For ErrorCode.KYZ_NOPASS_IDENTIFY_USER a two-button dialog is posted
                     // instead of ShowError; its ok action opens the RealConfirm module.
                     var ensureParams = new Bundle();
                     ensureParams.StringValue = "请先完善实名认证再开启红包！";
                     ensureParams.stringDict["ok"] = "前往";
                     ensureParams.callbackDict["ok"] = () =>
                     {
                         OpenModule("RealConfirm", null);
                     };
                     ensureParams.stringDict["cancel"] = "取消";
                     EventManager.Post("Dialog", ensureParams);
                 }
                 else
                 {
                     Debug.Log("失败");
                     FarmHttp.ShowError(openTreasureResp);
                 }
             }, _wareHouseView);
        }

        /// <summary>
        /// Same flow as OnCropSell, routed through SellItem into OnScissorsSellConfirm.
        /// </summary>
        public void OnScissorsSell(int index, Item data)
        {
            Bundle bundle = new Bundle();
            bundle.ObjectValue = data;
            bundle.IntValue = index;
            bundle.objectDict["callback"] = new Action<int>((count) =>
            {
                OnScissorsSellConfirm(index, data, count);
            });
            OpenModule("SellItem", bundle);
        }

        /// <summary>
        /// Sells count keys. Unlike OnCropSellConfirm there is no local 10000 check. A sale leaving
        /// exactly zero removes the key from _dataScissors and the PlayerInfo list.
        /// </summary>
        public void OnScissorsSellConfirm(int index, Item data, int count)
        {
            var player = CacheManager.GetData<Player>();

            Warehouse self = this;

            SellKeyReq request = new SellKeyReq();
            request.ItemID = data.ItemID;
            request.ItemCount = count;
            FarmHttp.PostData<SellKeyResp>(FarmUrl.SellKey, request, (err, sellKeyResp) =>
             {
                 if (err != null)
                 {
                     return;
                 }

                 if (sellKeyResp.ErrorCode == ErrorCode.Success)
                 {
                     Debug.Log("出售成功");
                     data.ItemCount -= count;
                     if (data.ItemCount == 0)
                     {
                         this._dataScissors.Remove(data);
                         PlayerInfo.GetItems(ItemFrom.钥匙).Remove(data);
                     }

                     Bundle bundle2 = new Bundle();
                     bundle2.StringValue = $"出售成功,获得{sellKeyResp.Coin}阳光币。";
                     EventManager.Post("Dialog", bundle2);

                     player.Coin = sellKeyResp.Balance;
                     Bundle bundle = new Bundle();
                     EventManager.Post("change.coin", bundle);

                     CloseModule("SellItem");

                     _listWidgetScissors.Refresh();
                 }
                 else
                 {
                     Debug.Log("出售失败");
                     FarmHttp.ShowError(sellKeyResp);
                 }
             }, _wareHouseView);
        }

        /// <summary>
        /// Equips one glove card by sending Used = 1 for its CardID. On success every card in the
        /// cached list is rewritten: the matching CardID gets Used 1 and all others 0, so with
        /// distinct CardIDs the chosen card is the only one marked.
        /// </summary>
        public void OnGloveUse(int index, PlayerItemCard data)
        {
            Warehouse self = this;

            UseItemCardReq request = new UseItemCardReq();
            request.CardID = data.CardID;
            request.Used = 1;

            FarmHttp.PostData<UseItemCardResp>(FarmUrl.UseItemCard, request, (err, useItemCardResp) =>
             {
                 if (err != null)
                 {
                     return;
                 }

                 if (useItemCardResp.ErrorCode == ErrorCode.Success)
                 {
                     Debug.Log("使用 切换手套成功");
                     // Assumes the PlayerItemCards cache is filled; it is the same source
                     // InitGloveData copies from.
                     var cards = CacheManager.GetData<List<PlayerItemCard>>("PlayerItemCards");
                     for (int i = 0; i < cards.Count; i++)
                     {
                         var item = cards[i];
                         if (item.CardID == data.CardID)
                         {
                             item.Used = 1;
                         }
                         else
                         {
                             item.Used = 0;
                         }
                     }
                     self._listWidgetGlove.Refresh();
                 }
                 else
                 {
                     Debug.Log("购买失败");
                     FarmHttp.ShowError(useItemCardResp);
                 }
             }, _wareHouseView);
        }

        /// <summary>
        /// Index 0 with ItemFrom.宝石 is the dog food entry InitItems put first, so that row feeds;
        /// any other row is a dog, and switching is confirmed through a dialog before
        /// OnDogUseConfirm runs.
        /// </summary>
        public void OnDogUse(int index, Item data)
        {
            if (index == 0 && data.ItemFrom == ItemFrom.宝石)
            {
                OnDogFoodUse();
                return;
            }

            Bundle bundle2 = new Bundle();
            bundle2.StringValue = "切换后狗将进入饥饿状态！";
            bundle2.stringDict["ok"] = "确定";
            bundle2.callbackDict["ok"] = () =>
            {
                OnDogUseConfirm(index, data);
            };
            bundle2.stringDict["cancel"] = "取消";
            EventManager.Post("Dialog", bundle2);
        }

        /// <summary>
        /// Switches the farm's dog to this item's ItemID and posts "change.dog" on success.
        /// </summary>
        public void OnDogUseConfirm(int index, Item data)
        {
            Warehouse self = this;

            ChangeDogReq request = new ChangeDogReq();
            request.Dog = data.ItemID;

            FarmHttp.PostData<ChangeDogResp>(FarmUrl.ChangeDog, request, (err, changeDogResp) =>
             {
                 if (err != null)
                 {
                     return;
                 }

                 if (changeDogResp.ErrorCode == ErrorCode.Success)
                 {
                     Debug.Log("切换狗成功");

                     var farm = CacheManager.GetData<Farm>();

                     if (farm != null)
                     {
                         farm.Dog = data.ItemID;
                         // Setting DogExpried to now makes the new dog count as unfed, since
                         // OnDogFoodUse only refuses while now is earlier than this time.
                         farm.DogExpried = DateTime.Now;
                     }

                     self._listWidgetDog.Refresh();
                     Bundle bundle = new Bundle();

                     EventManager.Post("change.dog", bundle);
                 }
                 else
                 {
                     Debug.Log("购买失败");
                     FarmHttp.ShowError(changeDogResp);
                 }
             }, _wareHouseView);
        }

        /// <summary>
        /// Feeds the current farm dog. It checks, in order, a cached Farm, enough food for the
        /// dog's Food cost, and that the dog is not still fed; only then is the request sent.
        /// </summary>
        public void OnDogFoodUse()
        {
            var self = this;

            var farm = CacheManager.GetData<Farm>();

            if (farm == null)
            {
                return;
            }

            var dogFoodItem = PlayerInfo.GetItem(ItemFrom.宝石, (int)GoodsId.DogFood);

            var dogs = CacheManager.GetData<DogConfig>();

            // DogConfig rows are indexed by dog number minus one, so farm.Dog 1 reads data[0]; a
            // Dog of 0 would index -1 and throw.
            var dogItemConfig = dogs.data[farm.Dog - 1];

            if (dogFoodItem == null || dogFoodItem.ItemCount < dogItemConfig.Food)
            {
                Bundle bundle3 = new Bundle();
                bundle3.StringValue = $"狗粮不足！喂养{dogItemConfig.Description}需要消耗{dogItemConfig.Food}份狗粮！狗粮请从商店购买。";
                EventManager.Post("Toast", bundle3);
                return;
            }

            long dogExpiredTicks = farm.DogExpried.Ticks;
            long nowTicks = DateTime.Now.Ticks;

            // While now is before DogExpried the dog is still fed: fed 20 hours ago, 4 hours
            // remain and the feed is refused.
            if (nowTicks < dogExpiredTicks)
            {
                Bundle bundle3 = new Bundle();
                bundle3.StringValue = $"您的狗已经吃饱了！";
                EventManager.Post("Toast", bundle3);
                return;
            }

            FeedDogReq request = new FeedDogReq();
            request.Dog = farm.Dog;

            FarmHttp.PostData<FeedDogResp>(FarmUrl.FeedDog, request, (err, feedDogResp) =>
             {
                 if (err != null)
                 {
                     return;
                 }

                 if (feedDogResp.ErrorCode == ErrorCode.Success)
                 {
                     Debug.Log("使用狗粮成功");
                     dogFoodItem.ItemCount -= dogItemConfig.Food;
                     Bundle bundle3 = new Bundle();
                     bundle3.StringValue = $"喂养成功！消耗{dogItemConfig.Food}份狗粮{dogItemConfig.Description}开始工作。";
                     EventManager.Post("Toast", bundle3);

                     // The new expiry is computed from the local clock, one day ahead, rather than
                     // from a value in the response.
                     long dayTicks = TimeSpan.TicksPerDay;

                     long ticks = DateTime.Now.Ticks + dayTicks;

                     farm.DogExpried = new DateTime(ticks);

                     Bundle bundle = new Bundle();
                     EventManager.Post("change.dog.time", bundle);
                     // Only the _dataDog entry is removed at zero; PlayerInfo keeps the item, and
                     // InitItems skips it next time because its count is not above zero.
                     if (dogFoodItem.ItemCount <= 0)
                     {
                         self._dataDog.Remove(dogFoodItem);
                     }
                     self._listWidgetDog.Refresh();
                 }
                 else
                 {
                     Debug.Log("失败");
                     FarmHttp.ShowError(feedDogResp);
                 }
             }, _wareHouseView);
        }

        /// <summary>
        /// Leaves the warehouse and opens the Goods module with "ore" as its StringValue; the
        /// tapped row is not passed on.
        /// </summary>
        public void OnOreUse(int index, Item item)
        {
            CloseModule("Warehouse");
            var bundle = new Bundle();
            bundle.StringValue = "ore";
            OpenModule("Goods", bundle);
        }

        /// <summary>
        /// Top-tab dispatch: 0 builds the grid of the currently selected farm sub-tab (0 seed, 1
        /// crop, 2 dog, anything else glove), 1 animals, 2 the chest or key grid, and any other
        /// index ore.
        /// </summary>
        public void OnToggleGroupChange(int index)
        {
            if (index == 0)
            {
                var use = _wareHouseView.GetToggleGroupCropIndex();
                if (use == 0)
                {
                    InitSeed();
                }
                else if (use == 1)
                {
                    InitCrop();
                }
                else if (use == 2)
                {
                    InitDog();
                }
                else
                {
                    InitGlove();
                }
            }
            else if (index == 1)
            {
                InitAnimal();
            }
            else if (index == 2)
            {
                var use = _wareHouseView.GetToggleGroupTreasureIndex();
                if (use == 0)
                {
                    InitTreasure();
                }
                else
                {
                    InitKey();
                }
                // InitTreasure also runs after the sub-tab branch, so the chest grid exists
                // whichever sub-tab is shown; on sub-tab 0 it runs twice and the second call only
                // repaints.
                InitTreasure();
            }
            else
            {
                InitOre();
            }
        }

        /// <summary>
        /// Farm sub-tab dispatch, with the same mapping as tab 0 above.
        /// </summary>
        public void OnToggleGroupFarmChange(int index)
        {
            if (index == 0)
            {
                InitSeed();
            }
            else if (index == 1)
            {
                InitCrop();
            }
            else if (index == 2)
            {
                InitDog();
            }
            else
            {
                InitGlove();
            }
        }

        /// <summary>
        /// Chest sub-tab 0 is chests; any other index is keys.
        /// </summary>
        public void OnToggleGroupRedpacketChange(int index)
        {
            if (index == 0)
            {
                InitTreasure();
            }
            else
            {
                InitKey();
            }
        }

        /// <summary>
        /// The tool tab has a single grid, so the index does not matter.
        /// </summary>
        public void OnToggleGroupToolChange(int index)
        {
            InitOre();
        }

        /// <summary>
        /// Opens the ExchangeRecord module from the main view's record button.
        /// </summary>
        public void OnExhangeRecordClick()
        {
            OpenModule("ExchangeRecord");
        }
    }
}
