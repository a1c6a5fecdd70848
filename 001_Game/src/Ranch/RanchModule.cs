/*
 * Runs the ranch screen and acts as the presenter that every ranch view calls back into. OnLoad
 * builds the view wrappers once; OnOpen subscribes to events, fills the coin, red-stone and food
 * readouts, and spawns animals once both the livestock list and the ranch info are in the cache,
 * fetching whichever is missing. Each click handler checks the player's intent against cached data
 * (player, RanchInfo, the "LiveStocks" list, crop and animal config), posts a FarmHttp request,
 * and on success updates the cache, the inventory and the open views. OnClose undoes OnOpen's
 * registrations and clears the spawned animals, and OnUnload releases what OnLoad loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using UnityEngine;

namespace Game.Ranch
{
    /// <summary>
    /// Hands itself to each view through BindPresenter or SetPresenter, so those views reach the
    /// public handlers below through IRanchPresenter.
    /// </summary>
    public class RanchModule : global::Framework.Core.Module, IRanchPresenter
    {
        /// <summary>
        /// Margin over an animal's MaxWeight in the feed check: with MaxWeight 50, a projected
        /// weight of 51.9 floors to 51, which is below 52, so no warning; a projected 52.0 triggers
        /// the over-limit dialog.
        /// </summary>
        public const int LIMIT_MIN_WEIGHT = 2;
        
        public const int LIMIT_MAX_WEIGHT = 300;
        
        /// <summary>
        /// Root ranch view; its transform holds FeedQuickView, RuleView, FeedView and the map node
        /// as children. Async callbacks test it and its transform for null because a response can
        /// arrive after the view is gone.
        /// </summary>
        private RanchView _view;

        private RuleView _ruleView;
        
        private FeedQuickView _feedQuickView;

        private AnimalAdoptView _adoptView;

        private FeedView _feedView;

        /// <summary>
        /// Creates, updates and removes the on-map Animal objects for LiveStock records; OnClose
        /// resets it so the next open starts with no animals.
        /// </summary>
        private AnimalManager _animalManager;

        private CropAddView _cropAddView;
        
        private CropCountChooseView _cropCountChooseView;
        
        private FoodSellView _foodSellView;

        /// <summary>
        /// Crop inventory taken from PlayerInfo on each OnOpen; it feeds the crop-add list, the
        /// "convert everything" request and the empty-state check.
        /// </summary>
        private List<Item> _cropItems;

        private int _currentMakeFoodCount;

        private Dictionary<int, CropItemInfo> _cropItemInfos = new Dictionary<int, CropItemInfo>();

        /// <summary>
        /// Zero-based page of the four-slot adoption grid; InitAdopt resets it to 0 and the page
        /// and item handlers turn it into config indices.
        /// </summary>
        private int _adoptPageIndex;

        /// <summary>
        /// Stock chosen in OnAnimalFeedClickOld; read later by the crop-feed confirm and request
        /// and by GetSelectLiveStock, and null until that method runs.
        /// </summary>
        private LiveStock _selectLiveStock;

        /// <summary>
        /// Handle of the follow coroutine, also used as its loop flag: UpdateFeedViewPos keeps
        /// running only while this field is non-null.
        /// </summary>
        public IEnumerator _updateFeedViewPosRoutine;

        /// <summary>
        /// Loads the music and every view entity, then wraps them. Three panels are bound to child
        /// nodes of the RanchView rect, so they live inside it. Adopt, crop add, crop choose and
        /// food sell are separate entities that OnUnload must release under the same names.
        /// </summary>
        public override void OnLoad(Bundle bundle)
        {
            // The clip is registered under a key equal to its path; OnOpen plays it and OnUnload
            // unloads it by that same string.
            global::Framework.Core.Manager<AudioManager>.Instance.LoadAudioClip("Audios/bgm_muchang", "Audios/bgm_muchang");
            var rect = global::Framework.Core.Manager<ViewManager>.Instance.LoadViewEntity("RanchView");
            _view = new RanchView(rect);
            _view.BindPresenter(this);
            
            // Sub-panels start hidden and are shown only by their click handlers.
            _feedQuickView = new FeedQuickView();
            _feedQuickView.BindWidget(rect.Find("Content/FeedQuickView"));
            _feedQuickView.Hide();
            
            _ruleView = new RuleView();
            _ruleView.BindWidget(rect.Find("Content/RuleView"));
            _ruleView.Hide();
            
            var trans = _view.transform.Find("Content/FeedView");
            _feedView = new FeedView();
            _feedView.BindWidget(trans);
            _feedView.SetPresenter(this);
            _feedView.Hide();

            var rectAdopt = global::Framework.Core.Manager<ViewManager>.Instance.LoadViewEntity("AnimalAdoptView");
            _adoptView = new AnimalAdoptView(rectAdopt);
            _adoptView.SetPresenter(this);

            // Animals are parented under the map's Content node, so their local positions are in
            // map space.
            _animalManager = new AnimalManager();
            _animalManager.SetPresenter(this);
            _animalManager.BindNode(_view.transform.Find("Content/Map/Content"));
            
            var rectCropAdd = global::Framework.Core.Manager<ViewManager>.Instance.LoadViewEntity("RanchCropAddView");
            _cropAddView = new CropAddView(rectCropAdd);
            _cropAddView.SetPresenter(this);
            
            var rectCropChoose = global::Framework.Core.Manager<ViewManager>.Instance.LoadViewEntity("RanchCropChooseView");
            _cropCountChooseView = new CropCountChooseView(rectCropChoose);
            _cropCountChooseView.SetPresenter(this);
            
            var rectFoodSell = global::Framework.Core.Manager<ViewManager>.Instance.LoadViewEntity("RanchFoodSellView");
            _foodSellView = new FoodSellView(rectFoodSell);
            _foodSellView.SetPresenter(this);
        }

        /// <summary>
        /// Mirrors OnLoad by name; adding a view entity there needs a matching unload here.
        /// </summary>
        public override void OnUnload(Bundle bundle)
        {
            global::Framework.Core.Manager<AudioManager>.Instance.UnloadAudioClip("Audios/bgm_muchang");
            global::Framework.Core.Manager<ViewManager>.Instance.UnloadViewEntity("RanchView");
            global::Framework.Core.Manager<ViewManager>.Instance.UnloadViewEntity("AnimalAdoptView");
            global::Framework.Core.Manager<ViewManager>.Instance.UnloadViewEntity("RanchCropAddView");
            global::Framework.Core.Manager<ViewManager>.Instance.UnloadViewEntity("RanchCropChooseView");
            global::Framework.Core.Manager<ViewManager>.Instance.UnloadViewEntity("RanchFoodSellView");
        }

        /// <summary>
        /// Order matters: events are registered and the view shown before any readout is set, and
        /// InitAdopt resets paging before the animals are loaded.
        /// </summary>
        public override void OnOpen(Bundle bundle)
        {
            global::Framework.Core.Manager<AudioManager>.Instance.PlayBgm("Audios/bgm_muchang");
            // Each registration is paired with an UnRegister of the same handler in OnClose;
            // leaving one out would keep handlers calling into a hidden view.
            EventManager.Register("update.sign", SetWareSign);
            EventManager.Register("change.redStone", OnRedStoneChange);
            EventManager.Register("change.coin", OnCoinChange);
            
            _view.Show();

            Game.Common.FarmData.Player player = CacheManager.GetData<Game.Common.FarmData.Player>();
            _view.SetCoin(player.Coin);
            _view.SetRedStone(player.Gold);

            InitAdopt();

            // Either value may still be null if it has not been fetched yet this session.
            var liveStocks = CacheManager.GetData<List<LiveStock>>("LiveStocks");
            var ranchInfo = CacheManager.GetData<RanchInfo>();

            // Two readiness flags start true and become false only for data that must be fetched.
            // Each callback sets its own flag and calls InitAnimals only when the other flag is
            // also true, so with both missing the later response spawns the animals. With only one
            // missing, its callback spawns them.
            var getRanchInfo = true;
            var getLiveStocks = true;
            if (liveStocks == null)
            {
                getLiveStocks = false;
                AnimalDataUpdater.instance.Update(() =>
                {
                    getLiveStocks = true;
                    
                    // The flag is set before this guard so the other callback still learns the
                    // data arrived, even if the view is already gone.
                    if (_view == null || _view.transform == null)
                        return;
                    
                    liveStocks = CacheManager.GetData<List<LiveStock>>("LiveStocks");
                    if (getRanchInfo && getLiveStocks)
                    {
                        InitAnimals(liveStocks);
                    }
                });
            }

            if (ranchInfo == null)
            {
                getRanchInfo = false;
                AnimalDataUpdater.instance.UpdateFood(() =>
                {
                    getRanchInfo = true;
                    // The food-change hook is attached here because ranchInfo was null when OnOpen
                    // ran.
                    ranchInfo = CacheManager.GetData<RanchInfo>();
                    // Assignment, not +=, so only this handler is attached; OnClose sets it back
                    // to null.
                    ranchInfo.FoodCount.OnDataChange = OnFoodChange;
                    if (_view != null && _view.transform != null)
                        _view.SetFood(ranchInfo.FoodCount.Value);
                    
                    if (_view == null || _view.transform == null)
                        return;

                    liveStocks = CacheManager.GetData<List<LiveStock>>("LiveStocks");
                    if (getRanchInfo && getLiveStocks)
                    {
                        InitAnimals(liveStocks);
                    }
                });
            }
            else
            {
                // Cached path: hook and food label are set at once.
                ranchInfo.FoodCount.OnDataChange = OnFoodChange;
                _view.SetFood(ranchInfo.FoodCount.Value);
            }

            // Both were cached, so animals are spawned synchronously.
            if (ranchInfo != null && liveStocks != null)
            {
                InitAnimals(liveStocks);
            }

            _cropItems = PlayerInfo.GetItems(ItemFromId.Crop);

            // CompareData gives a flag per warehouse key, and the sign is lit if any key is true.
            // For keys {1, 2} with flags {1: false, 2: true} the bundle becomes true. Every key
            // must exist in the dictionary, or the indexer throws. OnAnimalGainConfirm repeats
            // this computation.
            Dictionary<int, bool> sign = WareData.Instance.CompareData();
            var bundle1 = new Bundle();
            bundle1.boolValue = false;
            for (int i = 0; i < WareData.Instance.key.Length; i++)
            {
                if (sign[WareData.Instance.key[i]])
                {
                    bundle1.boolValue = true;
                }
            }

            SetWareSign(bundle1);
        }

        /// <summary>
        /// Unregisters the same three handlers, hides the view and resets the animal manager, so
        /// the next InitAnimals does not spawn duplicates.
        /// </summary>
        public override void OnClose(Bundle bundle)
        {
            EventManager.UnRegister("update.sign", SetWareSign);
            EventManager.UnRegister("change.redStone", OnRedStoneChange);
            EventManager.UnRegister("change.coin", OnCoinChange);
            
            _view.Hide();
            _animalManager.Reset();

            var ranchInfo = CacheManager.GetData<RanchInfo>();
            if (ranchInfo != null)
            {
                // Detaches the food hook so later writes to FoodCount do not reach this module
                // while it is closed.
                ranchInfo.FoodCount.OnDataChange = null;
            }
        }

        /// <summary>
        /// Called directly from OnOpen and as the "update.sign" handler; the bundle's boolValue
        /// drives the warehouse sign node.
        /// </summary>
        private void SetWareSign(Bundle bundle)
        {
            _view._nodeSign.SetActive(bundle.boolValue);
        }
        
        /// <summary>
        /// Ignores the bundle and rereads the player from cache, so whoever posts the event must
        /// change the cached value first.
        /// </summary>
        private void OnRedStoneChange(Bundle bundle)
        {
            Game.Common.FarmData.Player player = CacheManager.GetData<Game.Common.FarmData.Player>();
            _view.SetRedStone(player.Gold);
        }

        private void OnCoinChange(Bundle bundle)
        {
            Game.Common.FarmData.Player player = CacheManager.GetData<Game.Common.FarmData.Player>();
            _view.SetCoin(player.Coin);
        }

        /// <summary>
        /// Hides the adoption panel, sets page 0 and hands the whole animal config list to the
        /// view.
        /// </summary>
        private void InitAdopt()
        {
            _view.SetAdoptViewVisible(false);
            _adoptPageIndex = 0;
            var animalConfig = CacheManager.GetData<AnimalConfig>();
            _view.SetAdoptData(animalConfig.data);
        }
        
        /// <summary>
        /// Spawns only records with AnimalState 0; OnAnimalGainConfirm sets 1 on harvested stock.
        /// AnimalNo is used as a 1-based index, so AnimalNo 3 maps to data[2]. This needs the
        /// config in number order with no gaps, unlike the Find by AnimalNo used elsewhere.
        /// </summary>
        private void InitAnimals(List<LiveStock> liveStocks)
        {
            var animalConfig = CacheManager.GetData<AnimalConfig>();
            for (int i = 0; i < liveStocks.Count; i++)
            {
                var ls = liveStocks[i];
                if (ls.AnimalState == 0)
                {
                    var ai = animalConfig.data[ls.AnimalNo - 1];
                    _animalManager.AddAnimal(ls, ai);
                }
            }
        }

        /// <summary>
        /// Same filter and index mapping as InitAnimals, but refreshes existing animals instead of
        /// adding them.
        /// </summary>
        private void UpdateAnimals(List<LiveStock> liveStocks)
        {
            var animalConfig = CacheManager.GetData<AnimalConfig>();
            for (int i = 0; i < liveStocks.Count; i++)
            {
                var ls = liveStocks[i];
                if (ls.AnimalState == 0)
                {
                    var ai = animalConfig.data[ls.AnimalNo - 1];
                    _animalManager.UpdateAniaml(ls, ai);
                }
            }
        }

        /// <summary>
        /// Bound to FoodCount.OnDataChange, so any write to FoodCount.Value, including those in the
        /// handlers below, refreshes the food label through here.
        /// </summary>
        private void OnFoodChange(int value)
        {
            _view.SetFood(value);
        }

        public void OnCloseClick()
        {
            global::Framework.Core.Module.CloseModule("Ranch");
            global::Framework.Core.Module.OpenModule("Hall");
        }

        /// <summary>
        /// Opens the crop-add panel with the cached crop list; the empty-state flag is on when the
        /// list has no items.
        /// </summary>
        public void OnFoodClick()
        {
            _cropAddView.Show();
            _cropAddView.SetCrops(_cropItems);
            _cropAddView.SetNoCrops(_cropItems.Count <= 0);
            var ranchInfo = CacheManager.GetData<RanchInfo>();
            _cropAddView.SetFoodCount(ranchInfo.FoodCount.Value);
        }

        /// <summary>
        /// Builds one request entry for every crop held and estimates the feed it gives as Coin /
        /// 10 with integer division, times the count. Coin 25 with 4 units gives 2 × 4 = 8; any
        /// Coin below 10 gives 0. The list and total are captured by the dialog's ok callback.
        /// </summary>
        public void OnFoodMake()
        {
            List<AnimalCropItem> crops = new List<AnimalCropItem>();
            int currentMakeFoodCount = 0;

            var config = CacheManager.GetData<CropConfig>();
            for (int i = 0; i < _cropItems.Count; i++)
            {
                var item = _cropItems[i];
                var animalCropItem = new AnimalCropItem();
                animalCropItem.CropNo = item.ItemID;
                animalCropItem.Count = item.ItemCount;
                
                // Every held crop needs a config entry, or cropItem is null on the next line.
                var cropItem = config.data.Find(x => x.CropNo == item.ItemID);
                int foodCount = cropItem.Coin / 10 * item.ItemCount;
                currentMakeFoodCount += foodCount;
                crops.Add(animalCropItem);
            }

            var bundle = new Bundle();
            bundle.StringValue = string.Format("加工全部作物可以获得{0}克饲料。", currentMakeFoodCount);
            bundle.stringDict["ok"] = "确定";
            bundle.stringDict["cancel"] = "取消";
            bundle.callbackDict["ok"] = () =>
            {
                OnFoodMakeConfirm(crops, currentMakeFoodCount);
            };
            EventManager.Post("Dialog", bundle);
        }

        /// <summary>
        /// The 250000 cap is checked against the local estimate: food 249990 plus 20 gives 250010,
        /// so a toast is shown and nothing is sent. On success the server's FeedStorage replaces
        /// the local count instead of adding the estimate, and each converted crop is removed from
        /// the inventory with the amount that was sent.
        /// </summary>
        private void OnFoodMakeConfirm(List<AnimalCropItem> crops, int currentMakeFoodCount)
        {
            var ranchInfo = CacheManager.GetData<RanchInfo>();
            // An empty crop list returns before any cap check or request.
            if (crops.Count <= 0)
            {
                return;
            }

            if (ranchInfo.FoodCount.Value + currentMakeFoodCount > 250000)
            {
                var bundle = new Bundle();
                bundle.StringValue = string.Format("饲料超过上限25万");
                EventManager.Post("Toast", bundle);
                return;
            }
            
            var data = new SetAnimalConfigReq
            {
                Crops = crops
            };
            FarmHttp.PostData<SetAnimalConfigResp>(FarmUrl.SetAnimalConfig, data,
                (err, setAnimalConfigResp) =>
                {
                    // Transport errors end the callback with no state change; server-side failures
                    // go to ShowError below.
                    if (err != null)
                    {
                        return;
                    }
                    
                    if (setAnimalConfigResp.ErrorCode == ErrorCode.Success)
                    {
                        ranchInfo.FoodCount.Value = setAnimalConfigResp.FeedStorage;
                        for (int i = 0; i < crops.Count; i++)
                        {
                            var item = crops[i];
                            PlayerInfo.DelItemData(1, item.CropNo, item.Count);
                        }

                        _view.SetFood(ranchInfo.FoodCount.Value);
                        _cropAddView.SetFoodCount(ranchInfo.FoodCount.Value);
                        _cropAddView.RefreshCropList();
                        _cropAddView.SetNoCrops(_cropItems.Count <= 0);
                    }
                    else
                    {
                        FarmHttp.ShowError(setAnimalConfigResp);
                    }
                }, _view, true);
        }

        /// <summary>
        /// Converts a single crop type. Rounding happens per unit before multiplying, so Coin 35
        /// with 3 units gives 3 × 3 = 9, not 10. The cap check and the success handling match
        /// OnFoodMakeConfirm, but only this item's chosen count is deducted.
        /// </summary>
        public void OnFoodMakeChoose(Item item, int count)
        {
            var ranchInfo = CacheManager.GetData<RanchInfo>();
            List<AnimalCropItem> crops = new List<AnimalCropItem>();
            var cropItem = new AnimalCropItem();
            cropItem.CropNo = item.ItemID;
            cropItem.Count = count;
            crops.Add(cropItem);
            var cropConfig = CacheManager.GetData<CropConfig>();
            var cI = cropConfig.data.Find(x => x.CropNo == item.ItemID);
                
            int foodCount = cI.Coin / 10;
            int currentMakeFoodCount = foodCount * count;
            //超过上限了
            if (ranchInfo.FoodCount.Value + currentMakeFoodCount > 250000)
            {
                var bundle = new Bundle();
                bundle.StringValue = string.Format("饲料超过上限25万");
                EventManager.Post("Toast", bundle);
                return;
            }
            
            var data = new SetAnimalConfigReq
            {
                Crops = crops
            };

            FarmHttp.PostData<SetAnimalConfigResp>(FarmUrl.SetAnimalConfig, data,
                (err, setAnimalConfigResp) =>
                {
                    if (err != null)
                    {
                        return;
                    }
                    
                    if (setAnimalConfigResp.ErrorCode == ErrorCode.Success)
                    {
                        ranchInfo.FoodCount.Value = setAnimalConfigResp.FeedStorage;
                        
                        PlayerInfo.DelItemData(1, item.ItemID, count);

                        _view.SetFood(ranchInfo.FoodCount.Value);
                        _cropAddView.SetFoodCount(ranchInfo.FoodCount.Value);
                        _cropAddView.RefreshCropList();
                        _cropAddView.SetNoCrops(_cropItems.Count <= 0);
                    }
                    else
                    {
                        FarmHttp.ShowError(setAnimalConfigResp);
                    }
                }, _view, true);
        }

        /// <summary>
        /// Opens the count chooser for the chosen crop item.
        /// </summary>
        public void OnCropItemSelect(Item item)
        {
            _cropCountChooseView.Show();
            _cropCountChooseView.SetItem(item);
        }

        /// <summary>
        /// Opens the sell panel with the current food total as the starting count.
        /// </summary>
        public void OnFoodSell()
        {
            var ranchInfo = CacheManager.GetData<RanchInfo>();
            _foodSellView.Show();
            _foodSellView.SetCount(ranchInfo.FoodCount.Value);
        }

        /// <summary>
        /// On success the count is subtracted locally, since this response carries no stored total.
        /// The player gets 10 coins per unit, so selling 50 adds 500. Posting "change.coin" lets
        /// OnCoinChange redraw the coin label from the cache.
        /// </summary>
        public void OnFoodSellChoose(int count)
        {
            var data = new SellFeedStorageReq
            {
                Storage = count
            };
            FarmHttp.PostData<SellFeedStorageResp>(FarmUrl.SellFeedStorage, data, (err, sellFeedStorageResp) =>
            {
                if (err != null)
                {
                    return;
                }
                
                if (sellFeedStorageResp.ErrorCode == ErrorCode.Success)
                {
                    var ranchInfo = CacheManager.GetData<RanchInfo>();
                    ranchInfo.FoodCount.Value -= count;
                    
                    var player = CacheManager.GetData<Game.Common.FarmData.Player>();
                    player.Coin += count * 10;
                    EventManager.Post("change.coin");

                    _view.SetFood(ranchInfo.FoodCount.Value);
                    _cropAddView.SetFoodCount(ranchInfo.FoodCount.Value);
                    
                    _foodSellView.SetCount(ranchInfo.FoodCount.Value);
                }
                else
                {
                    FarmHttp.ShowError(sellFeedStorageResp);
                }
            }, _view, true);
        }

        /// <summary>
        /// These four handlers open other modules and pass a string that picks the tab or category
        /// there.
        /// </summary>
        public void OnCoinAddClick()
        {
            var bundle = new Bundle();
            bundle.StringValue = "coin";
            Module.OpenModule("Shop", bundle);
        }

        public void OnRedStoneAddClick()
        {
            var bundle = new Bundle();
            bundle.StringValue = "redStone";
            Module.OpenModule("Shop", bundle);
        }

        public void OnWarehouseClick()
        {
            var bundle = new Bundle();
            bundle.StringValue = "animal";
            Module.OpenModule("Warehouse", bundle);
        }

        public void OnGoodsClick()
        {
            var bundle = new Bundle();
            bundle.StringValue = "crop";
            Module.OpenModule("Goods", bundle);
        }

        public void OnRuleClick()
        {
            _ruleView.Show();
        }

        /// <summary>
        /// Pages hold four items. Going back stops at page 0, and each slot shows data[page × 4 +
        /// i] or null past the end. With 10 animals, page 2 shows indices 8 and 9 and leaves two
        /// slots empty.
        /// </summary>
        public void OnAdoptPagePre()
        {
            var pageCount = 4;
            var animalConfig = CacheManager.GetData<AnimalConfig>();
            if (_adoptPageIndex == 0)
            {
                return;
            }

            _adoptPageIndex--;
            for (int i = 0; i < pageCount; i++)
            {
                int index = _adoptPageIndex * pageCount + i;
                if (index < animalConfig.data.Count)
                {
                    _view.SetAdoptItem(i, animalConfig.data[index]);
                }
                else
                {
                    _view.SetAdoptItem(i, null);
                }
            }
        }

        public void OnAdoptPageNext()
        {
            var pageCount = 4;
            var animalConfig = CacheManager.GetData<AnimalConfig>();
            // Ceiling of count / 4: 10 animals gives 3 pages, so the last index is 2 and Next
            // stops there.
            var pageTotal = Mathf.CeilToInt((float) animalConfig.data.Count / pageCount );
            if (_adoptPageIndex == pageTotal - 1)
            {
                return;
            }

            _adoptPageIndex++;
            for (int i = 0; i < pageCount; i++)
            {
                int index = _adoptPageIndex * pageCount + i;
                if (index < animalConfig.data.Count)
                {
                    _view.SetAdoptItem(i, animalConfig.data[index]);
                }
                else
                {
                    _view.SetAdoptItem(i, null);
                }
            }
        }

        /// <summary>
        /// Turns the slot into a config index on the current page. The item and the slot are
        /// captured in the adopt view's callback, which returns the chosen weight.
        /// </summary>
        public void OnAdoptItemClick(int index)
        {
            var pageCount = 4;
            var animalConfig = CacheManager.GetData<AnimalConfig>();

            var dataIndex = _adoptPageIndex * pageCount + index;
            var itemData = animalConfig.data[dataIndex];
            _adoptView.SetData(itemData);
            _adoptView.SetCallback((weight) => { OnAdoptItemConfirm(index, weight, itemData); });
            _adoptView.Show();
        }

        /// <summary>
        /// Three checks run in order, each ending with a dialog or toast: enough coins for
        /// BabyCoin, fewer than three living animals of this kind, then enough feed for the chosen
        /// weight. The request is sent only when all three pass.
        /// </summary>
        private void OnAdoptItemConfirm(int index, int weight, AnimalItem data)
        {
            var player = CacheManager.GetData<Game.Common.FarmData.Player>();
            if (player.Coin < data.BabyCoin)
            {
                var bundle = new Bundle();
                bundle.StringValue = "阳光币不足！是否前往商城购买？";
                bundle.stringDict["ok"] = "确定";
                bundle.callbackDict["ok"] = () =>
                {
                    var bundle1 = new Bundle();
                    bundle1.StringValue = "coin";
                    Module.OpenModule("Shop", bundle1);
                };
                bundle.stringDict["cancel"] = "取消";
                EventManager.Post("Dialog", bundle);
                return;
            }

            var count = 0;
            var liveStocks = CacheManager.GetData<List<LiveStock>>("LiveStocks");
            // Counts only living stock (state 0) of the same AnimalNo and stops at the third
            // match.
            for (int i = 0; i < liveStocks.Count; i++)
            {
                var ls = liveStocks[i];
                if (ls.AnimalState == 0 && ls.AnimalNo == data.AnimalNo)
                {
                    count++;
                    if (count >= 3)
                    {
                        var bundle = new Bundle();
                        bundle.StringValue = "您已经喂养3只该种类的动物了！";
                        EventManager.Post("Toast", bundle);
                        return;
                    }
                }
            }
            
            var ranchInfo = CacheManager.GetData<RanchInfo>();
            // Feed cost is CoinPerKG / 10 with integer division, times weight − 1. CoinPerKG 40 at
            // weight 20 costs 4 × 19 = 76.
            var needFoodCount = data.CoinPerKG / 10 * (weight - 1);
            if (ranchInfo.FoodCount.Value < needFoodCount)
            {
                var bundle = new Bundle();
                // The message shows the shortfall, need minus current food.
                bundle.StringValue = string.Format("当前饲料已经不满足领养此动物的数量,需要继续添加{0}克饲料", needFoodCount - ranchInfo.FoodCount.Value);
                bundle.stringDict["ok"] = "确定";
                EventManager.Post("Dialog", bundle);
                return;
            }

            var req = new BuyAnimalReq
            {
                AnimalNo = data.AnimalNo, 
                Weight = weight,
            };

            // On success, food and coins are deducted locally, and the returned stock is added to
            // the cached list and spawned on the map. Posting "change.coin" refreshes the coin
            // label.
            FarmHttp.PostData<BuyAnimalResp>(FarmUrl.BuyAnimal, req, (err, buyAnimalResp) =>
            {
                if (err != null)
                {
                    return;
                }
                
                if (buyAnimalResp.ErrorCode == ErrorCode.Success)
                {
                    _adoptView.Hide();
                    ranchInfo.FoodCount.Value -= needFoodCount;

                    liveStocks.Add(buyAnimalResp.Stock);
                    var animalConfig = CacheManager.GetData<AnimalConfig>();
                    // Looks the config up by AnimalNo here instead of by position as InitAnimals
                    // does.
                    var ai = animalConfig.data.Find(x => x.AnimalNo == data.AnimalNo);

                    player.Coin -= data.BabyCoin;
                    EventManager.Post("change.coin");

                    _animalManager.AddAnimal(buyAnimalResp.Stock, ai);
                }
                else
                {
                    FarmHttp.ShowError(buyAnimalResp);
                }
            }, _view, true);
        }

        /// <summary>
        /// Stock chosen by OnAnimalFeedClickOld; null until that method has run.
        /// </summary>
        public LiveStock GetSelectLiveStock()
        {
            return _selectLiveStock;
        }

        /// <summary>
        /// Feed type as set in FeedView; the crop-feed request sends it as IsLucky.
        /// </summary>
        public int GetFeedType()
        {
            return _feedView.GetFeedType();
        }

        /// <summary>
        /// "Now" is local ticks plus FarmHttp.deltaNetTime, the same offset used when EndTime is
        /// set after catalysis. At or past EndTime the animal has reached its target and only a
        /// toast is shown. Otherwise the quick-feed panel opens with its confirm bound to this
        /// stock.
        /// </summary>
        public void OnAnimalFeedClick(LiveStock liveStock)
        {
            var ranchInfo = CacheManager.GetData<RanchInfo>();
            long now = DateTime.Now.Ticks + FarmHttp.deltaNetTime;
            if (now >= liveStock.EndTime.Ticks)
            {
                var bundle = new Bundle();
                bundle.StringValue = "已经成长到设定体重。";
                EventManager.Post("Toast", bundle);
                return;
            }
            
            _feedQuickView.Show();
            _feedQuickView.SetLiveStock(liveStock);
            _feedQuickView.SetConfirmCallback(() =>
            {
                OnAnimalFeedConfirm(liveStock);
            });
        }

        /// <summary>
        /// Speeds growth up to completion. On success EndTime becomes the offset current time, so
        /// later feed clicks take the "already grown" branch. The animal is refreshed, and the coin
        /// cost reported by the server is deducted and shown in a dialog.
        /// </summary>
        private void OnAnimalFeedConfirm(LiveStock liveStock)
        {
            var data = new CatalyticReq
            {
                StockNo = liveStock.StockNo
            };
            
            FarmHttp.PostData<CatalyticResp>(FarmUrl.Catalytic, data, (err, catalyticResp) =>
            {
                if (err != null)
                {
                    return;
                }
                
                if (catalyticResp.ErrorCode == ErrorCode.Success)
                {
                    var ranchInfo = CacheManager.GetData<RanchInfo>();
                    liveStock.EndTime = DateTime.Now.AddTicks(FarmHttp.deltaNetTime);
                    var animalConfig = CacheManager.GetData<AnimalConfig>();
                    var ai = animalConfig.data.Find(x => x.AnimalNo == liveStock.AnimalNo);
                    _animalManager.UpdateAniaml(liveStock, ai);
                    
                    
                    var player = CacheManager.GetData<Game.Common.FarmData.Player>();
                    player.Coin -= catalyticResp.Coin;
                    EventManager.Post("change.coin");
                    var bundle = new Bundle();
                    bundle.StringValue = string.Format("催化成功，消耗{0}阳光币", catalyticResp.Coin);
                    bundle.stringDict["ok"] = "确定";
                    EventManager.Post("Dialog", bundle);

                }
                else
                {
                    FarmHttp.ShowError(catalyticResp);
                }    
            }, _view, true);
        }
        
        
        
        //老版本喂食不用
        private void OnAnimalFeedClickOld(LiveStock liveStock)
        {
            // Shows the feed panel at the animal, stores the selection for the confirm step, and
            // starts a coroutine that keeps the panel following the animal.
            _feedView.Show();
            _selectLiveStock = liveStock;
            List<Item> items = PlayerInfo.GetItems(ItemFromId.Crop);
            _feedView.SetData(items);
            
            Animal animal =_animalManager.GetAnimal(liveStock);
            _feedView.UpdatePosition(animal.transform.localPosition);
            
            _updateFeedViewPosRoutine = UpdateFeedViewPos(animal);
            StartCoroutine(_updateFeedViewPosRoutine);
        }

        /// <summary>
        /// Copies the animal's local position to the panel every frame and ends once
        /// _updateFeedViewPosRoutine is set to null.
        /// </summary>
        private IEnumerator UpdateFeedViewPos(Animal animal)
        {
            while (_updateFeedViewPosRoutine != null)
            {
                _feedView.UpdatePosition(animal.transform.localPosition);
                yield return null;
            }
        }

        /// <summary>
        /// Stops the follow coroutine and clears the handle, which also ends its loop.
        /// </summary>
        public void OnAnimalFeedCloseClick()
        {
            if (_updateFeedViewPosRoutine != null)
            {
                StopCoroutine(_updateFeedViewPosRoutine);
                _updateFeedViewPosRoutine = null;
            }
        }

        /// <summary>
        /// Hides the panel and stops the follower, then needs a selected stock. Expiry here uses
        /// local ticks only, without deltaNetTime.
        /// </summary>
        public void OnAnimalFeedConfirm(int cropNo, int cropCount)
        {
            _feedView.Hide();
            
            if (_updateFeedViewPosRoutine != null)
            {
                StopCoroutine(_updateFeedViewPosRoutine);
                _updateFeedViewPosRoutine = null;
            }
            
            if (_selectLiveStock == null)
                return;

            LiveStock liveStock = _selectLiveStock;
            
            long nowTime = DateTime.Now.Ticks;
            long endTime = liveStock.EndTime.Ticks;
            if (nowTime >= endTime)
            {
                var bundle = new Bundle();
                bundle.StringValue = "已经过期不能喂养！";
                EventManager.Post("Toast", bundle);
                return;
            }


            var cropConfig = CacheManager.GetData<CropConfig>();
            var cropItem = cropConfig.data.Find(x => x.CropNo == cropNo);
            var animalConfig = CacheManager.GetData<AnimalConfig>();
            var animalItem = animalConfig.data.Find(x => x.AnimalNo == liveStock.AnimalNo);
            // Projected weight is Weight plus Coin / CoinPerKG per unit, in floating point. Coin
            // 20 with CoinPerKG 40 gives 0.5 kg per unit. From weight 48, 6 units give 51, below
            // MaxWeight 50 + 2, so the request goes out; 8 units give 52 and the warning dialog
            // appears first.
            float coinPerKg = (float) cropItem.Coin / animalItem.CoinPerKG;
            float weight = liveStock.Weight + coinPerKg * cropCount;

            // The feed type is read before the dialog and captured, so the request sends the value
            // the panel had at confirmation.
            int isLucky = _feedView.GetFeedType();
            //超过上限
            if (Mathf.FloorToInt(weight) >= liveStock.MaxWeight + LIMIT_MIN_WEIGHT)
            {
                var bundle = new Bundle();
                bundle.StringValue = "本次喂养超出该动物体重上限，将造成食物浪费，强烈建议使用低级食用喂养。";
                bundle.stringDict["ok"] = "任性喂养";
                bundle.callbackDict["ok"] = () => { OnAnimalFeedConfirmRequest(cropNo, cropCount, isLucky);};
                bundle.stringDict["cancel"] = "取消";
                EventManager.Post("Dialog", bundle);
            }
            else
            {
                OnAnimalFeedConfirmRequest(cropNo, cropCount, isLucky);
            }
        }

        /// <summary>
        /// Reads _selectLiveStock at send time. On success the server's weight is stored in
        /// FeedWeight and the next meal is set max(3, cropCount) seconds ahead: 10 units wait 10 s,
        /// 1 unit waits 3 s. The crop count is reduced in the PlayerInfo list and the entry is
        /// removed at zero or below. The fed crop must be in that list, or item is null.
        /// </summary>
        private void OnAnimalFeedConfirmRequest(int cropNo, int cropCount, int isLucky)
        {
            LiveStock liveStock = _selectLiveStock;
            var data = new FeedReq
            {
                StockNo = liveStock.StockNo,
                CropNo = cropNo,
                Count = cropCount,
                IsLucky = isLucky
            };
            FarmHttp.PostData<FeedResp>(FarmUrl.Feed, data, (err, feedResp) =>
            {
                if (err != null)
                {
                    return;
                }
                
                if (feedResp.ErrorCode == ErrorCode.Success)
                {
                    liveStock.FeedWeight = feedResp.Stock.Weight;
                    liveStock.LastEatTime = DateTime.Now;
                    liveStock.NextEatTime = DateTime.Now.AddSeconds(Mathf.Max(3, cropCount));
                    _animalManager.UpdateAniaml(liveStock, null);
                    List<Item> items = PlayerInfo.GetItems(ItemFromId.Crop);
                    var item = items.Find(x => x.ItemID == cropNo);
                    item.ItemCount -= cropCount;
                    if (item.ItemCount <= 0)
                    {
                        items.Remove(item);
                    }

                    _feedView.RefreshList();
                }
                else
                {
                    FarmHttp.ShowError(feedResp);
                }                
            }, _view, true);
        }

        /// <summary>
        /// Warns only while the animal is still growing and below MaxWeight; once EndTime has
        /// passed or the weight reaches MaxWeight, it harvests at once. The warning's ok button
        /// also harvests.
        /// </summary>
        public void OnAnimalGainClick(LiveStock liveStock)
        {
            long nowTime = DateTime.Now.Ticks;
            long endTime = liveStock.EndTime.Ticks;
            if (nowTime < endTime && liveStock.Weight < liveStock.MaxWeight)
            {
                var bundle = new Bundle();
                bundle.StringValue = "还不够强壮哦！体重影响斗兽胜率。";
                bundle.stringDict["ok"] = "立即出栏";
                bundle.callbackDict["ok"] = () => { OnAnimalGainConfirm(liveStock); };
                bundle.stringDict["cancel"] = "继续喂养";
                EventManager.Post("Dialog", bundle);
                return;
            }
            
            OnAnimalGainConfirm(liveStock);

        }

        /// <summary>
        /// Sends the harvest request. On success the stock is marked state 1, so the spawn and
        /// update loops skip it.
        /// </summary>
        private void OnAnimalGainConfirm(LiveStock liveStock)
        {
            var data = new InBagReq
            {
                StockNo = liveStock.StockNo
            };
            FarmHttp.PostData<InBagResp>(FarmUrl.InBag, data, (err, inBagResp) =>
            {
                if (err != null)
                {
                    return;
                }
                
                if (inBagResp.ErrorCode == ErrorCode.Success)
                {
                    var liveStocks = CacheManager.GetData<List<LiveStock>>("LiveStocks");
                    liveStock.AnimalState = 1;
                    // If the server's weight differs, the local weight is corrected and the
                    // difference is returned to feed storage. Here the code multiplies before
                    // dividing: local 30, server 27, CoinPerKG 15 gives 3 × 15 / 10 = 4. A higher
                    // server weight makes the difference negative and removes feed.
                    if (liveStock.Weight != inBagResp.Stock.Weight)
                    {
                        if (liveStock.LastEatTime < liveStock.EndTime)
                        {
                            Debug.LogWarning("提前收获 weight error");
                        }
                        else
                        {
                            Debug.LogWarning("weight error");
                        }

                        var weight = liveStock.Weight - inBagResp.Stock.Weight;
                        liveStock.Weight = inBagResp.Stock.Weight;
                        var animalConfig = CacheManager.GetData<AnimalConfig>();
                        var animalItem = animalConfig.data.Find(x => x.AnimalNo == liveStock.AnimalNo);
                        int foodCount = weight * animalItem.CoinPerKG / 10;
                        var ranchInfo = CacheManager.GetData<RanchInfo>();
                        ranchInfo.FoodCount.Value += foodCount;
                    }
                    
                    // The effect position is read in world space before DelAnimal removes the
                    // object, so this order must stay.
                    Animal animal = _animalManager.GetAnimal(liveStock);
                    Vector3 outWallPos = animal.transform.TransformPoint(Vector3.zero);
                    _view.ShowGainEffect(liveStock.AnimalNo, outWallPos);
                    _animalManager.DelAnimal(liveStock);

                    // Drops go into the inventory first, so the warehouse sign recomputed next
                    // includes them. Posting "update.sign" reaches SetWareSign while the module is
                    // open.
                    if (inBagResp.Drops != null && inBagResp.Drops.Count > 0)
                    {
                        for (int i = 0; i < inBagResp.Drops.Count; i++)
                        {
                            var item = inBagResp.Drops[i];
                            PlayerInfo.AddItem(item);
                        }
                    }

                    Dictionary<int, bool> sign = WareData.Instance.CompareData();
                    var bundle = new Bundle();
                    bundle.boolValue = false;
                    for (int i = 0; i < WareData.Instance.key.Length; i++)
                    {
                        if (sign[WareData.Instance.key[i]])
                        {
                            bundle.boolValue = true;
                        }
                    }

                    EventManager.Post("update.sign", bundle);
                }
                else if (inBagResp.ErrorCode == 406)
                {
                    var bundle = new Bundle();
                    bundle.StringValue = "已达到仓库上限，每种动物仓库存放数量最大为15只。";
                    EventManager.Post("Toast", bundle);
                }
                else
                {
                    FarmHttp.ShowError(inBagResp);
                }
            }, _view, true);
        }
    }
}
