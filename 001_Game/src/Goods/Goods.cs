/*
 * Runs the goods screen as a module. On load it builds the main view, the two smelting panels and
 * the seed and crop purchase dialogs; on open it picks a starting tab from the bundle string and
 * fills the panels. Its four list widgets are built on the first call of their Init method and
 * only repainted after that, and each list adapter calls back into this class as presenter. Buy,
 * sell and smelt actions each post one FarmHttp request and, on success, update PlayerInfo or the
 * cached Player balance, post change events and refresh the affected list or panel. Bag items and
 * livestock come from caches, and they are fetched from the server or updater when the cache is
 * empty.
 */
using DG.Tweening;
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.UI;
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Goods
{
    public class Goods : Module, IGoodsPresenter
    {
        private GoodsView _view;
        // 熔炉
        private SmeltView _smeltView;
        // 炼钢打铁
        private SmeltOreView _smeltOreView;
        // 购买种子
        private BuySeedView _buySeedView;
        // 购买作物
        private BuyCropView _buyCropView;
        // 种子列表
        private UIGridListView<BuySeedListItem> _listWidgetSeed;
        private BuySeedListAdapter _buySeedListAdapter;
        // 作物列表
        private UIGridListView<BuyCropListItem> _listWidgetCrop;
        private BuyCropListAdapter _buyCropListAdapter;
        // 出售作物列表
        private UIGridListView<SellCropListItem> _listWidgetSellCrop;
        private SellCropListAdapter _sellCropListAdapter;
        // 出售动物列表
        private UIGridListView<SellAnimalListItem> _listWidgetSellAnimal;
        private SellAnimalListAdapter _sellAnimalListAdapter;
        // 背包作物
        private List<Item> _dataCrop = new List<Item>();
        // 背包动物
        private List<LiveStock> _dataAnimal = new List<LiveStock>();
        // 购买作物的仓库税
        float _repoTax;

        // 熔炼次数数据
        List<int> _smeltCounts = new List<int> { 1, 1, 1 };

        /// <summary>
        /// Loads three view entities by name, and OnUnload releases the same three names, so a view
        /// added here needs a matching unload.
        /// </summary>
        public override void OnLoad(Bundle bundle) {
            var transform = Manager<ViewManager>.Instance.LoadViewEntity("GoodsView");
            _view = new GoodsView(transform);
            _view.BindPresenter(this);
            // Both smelt panels are child objects found under the GoodsView hierarchy, so
            // GoodsView has to be loaded and wrapped before they can be bound.
            var content = _view.transform.Find("Content/ViewRoot/ViewSmelt/ViewUpgrade");
            _smeltView = new SmeltView();
            _smeltView.SetPresenter(this);
            _smeltView.BindWidget(content);
            // 炼钢打铁
            var content1 = _view.transform.Find("Content/ViewRoot/ViewSmelt/ViewSmelt");
            _smeltOreView = new SmeltOreView();
            _smeltOreView.SetPresenter(this);
            _smeltOreView.BindWidget(content1);
            // 购买种子/
            transform = Manager<ViewManager>.Instance.LoadViewEntity("BuySeedView");
            _buySeedView = new BuySeedView(transform);
            _buySeedView.BindPresenter(this);
            // 购买作物
            transform = Manager<ViewManager>.Instance.LoadViewEntity("BuyCropView");
            _buyCropView = new BuyCropView(transform);
            _buyCropView.BindPresenter(this);
        }

        public override void OnUnload(Bundle bundle) {
            Manager<ViewManager>.Instance.UnloadViewEntity("GoodsView");
            Manager<ViewManager>.Instance.UnloadViewEntity("BuySeedView");
            Manager<ViewManager>.Instance.UnloadViewEntity("BuyCropView");
        }

        /// <summary>
        /// bundle.StringValue picks the starting tab. "crop" opens buy tab 0 on its crop sub-tab
        /// and builds the crop list. "ore" opens tab 2 on smelt sub-tab 1. Anything else, including
        /// a null bundle, builds the seed list.
        /// </summary>
        public override void OnOpen(Bundle bundle) {
            _view.Show();

            if (bundle != null && bundle.StringValue == "crop") {
                _view.SetToggleGroupIndex(0);
                _view.SetBuyToggleIndex(1);
                InitCrop();
            } else if (bundle != null && bundle.StringValue == "ore") {
                _view.SetToggleGroupIndex(2);
                _view.SetSmeltToggleIndex(1);
            } else {
                InitSeed();
            }

            // Both smelt panels are redrawn from PlayerInfo on every open, whichever tab is shown.
            UpdateSmelt();
            UpdateSmeltOre();

            // 背包数据
            InitSeed();
            // Bag items are requested only when PlayerInfo holds none. The response is stored in
            // PlayerInfo before InitItems reads crops from it, and a transport error returns with
            // no message.
            if (!PlayerInfo.HasItems()) {
                var req = new ShowMyBagReq();
                FarmHttp.PostData<ShowMyBagResp>(FarmUrl.ShowMyBag, req, (err, showMyBagResp) => {
                    if (err != null) {
                        return;
                    }
                    if (showMyBagResp.ErrorCode == ErrorCode.Success) {
                        PlayerInfo.InitItems(showMyBagResp.Items);
                        InitItems();
                    } else {
                        FarmHttp.ShowError(showMyBagResp);
                    }
                }, _view);
            } else {
                InitItems();
            }

            // Livestock is read from the "LiveStocks" cache entry. When that entry is missing, the
            // updater is asked to refresh it and its callback reads the cache again.
            var stocks = CacheManager.GetData<List<LiveStock>>("LiveStocks");
            if (stocks != null) {
                InitAnimalData(stocks);
            } else {
                var delta = AnimalDataUpdater.instance;
                delta.Update(() => {
                    // The updater callback can arrive after the view has been torn down, and in
                    // that case it does nothing.
                    if (_view == null || _view.transform == null) {
                        return;
                    }
                    stocks = CacheManager.GetData<List<LiveStock>>("LiveStocks");
                    InitAnimalData(stocks);
                });
            }
        }

        /// <summary>
        /// bundle2.boolValue ends up true if any key in WareData.key maps to true in the comparison
        /// result, and false otherwise. It is then posted as "update.sign".
        /// </summary>
        public override void OnClose(Bundle bundle) {
            _view.Hide();

            var dataDict = WareData.Instance.CompareData();
            Bundle bundle2 = new Bundle();
            bundle2.boolValue = false;
            for (int i = 0; i < WareData.Instance.key.Length; i++) {
                if (dataDict[WareData.Instance.key[i]]) {
                    bundle2.boolValue = true;
                }
            }
            EventManager.Post("update.sign", bundle2);
        }

        /// <summary>
        /// 熔炉
        /// </summary>
        private void UpdateSmelt() {
            // Two rows. Row i shows key id i+1 as the input and key id i+2 as the output, so row 0
            // pairs keys 1 and 2 and row 1 pairs keys 2 and 3. A key the player lacks counts as 0.
            for (int i = 0; i < 2; i++) {
                int inputKeyId = i + 1;
                int outputKeyId = i + 2;
                var inputKeyItem = PlayerInfo.GetItem((int)ItemType.Key, inputKeyId);
                var outputKeyItem = PlayerInfo.GetItem((int)ItemType.Key, outputKeyId);
                var inputKeyCount = inputKeyItem != null ? inputKeyItem.ItemCount : 0;
                var outputKeyCount = outputKeyItem != null ? outputKeyItem.ItemCount : 0;
                // The last argument, 3, matches the three input keys that OnSmeltClick removes for
                // each smelt.
                _smeltView.SetCount(i, inputKeyCount, outputKeyCount, 3);
            }
        }

        /// <summary>
        /// 炼钢打铁
        /// </summary>
        private void UpdateSmeltOre() {
            // Three rows. Row i pairs ore id 4+i with key id i+1; for example, row 2 uses ore 6
            // and key 3.
            for (int i = 0; i < 3; i++) {
                var keyItem = PlayerInfo.GetItem((int)ItemType.Key, i + 1);
                var keyCount = keyItem != null ? keyItem.ItemCount : 0;
                var oreItem = PlayerInfo.GetItem((int)ItemType.Ore, 4 + i);
                var oreCount = oreItem != null ? oreItem.ItemCount : 0;
                var eachCount = 1;
                // Each row's chosen smelt count is reset to 1 here, which drops any value picked
                // with the add and delete buttons.
                _smeltCounts[i] = eachCount;
                _smeltOreView.SetCount(i, eachCount, oreCount, keyCount);
            }
        }

        /// <summary>
        /// 初始化种子
        /// </summary>
        private void InitSeed() {
            // The first call attaches a MonoBehaviourAdapter to ScrollViewSeed, creates the widget
            // and adapter, and hands the adapter the CropConfig list. Later calls only repaint. If
            // CropConfig is not cached on the first call, the adapter keeps null data and shows no
            // rows, and the data is not requested again.
            if (_listWidgetSeed == null) {
                MonoBehaviourAdapter adapter = _view.transform.Find("Content/ViewRoot/ViewBuy/ScrollViewSeed").gameObject.AddComponent<MonoBehaviourAdapter>();
                _listWidgetSeed = new UIGridListView<BuySeedListItem>();
                _buySeedListAdapter = new BuySeedListAdapter();
                _buySeedListAdapter.SetPresenter(this);
                _listWidgetSeed.InitMonoAdapter(adapter);
                _listWidgetSeed.SetListAdapter(_buySeedListAdapter);
                var crops = CacheManager.GetData<CropConfig>();
                if (crops != null) {
                    _buySeedListAdapter.SetData(crops.data);
                }
            } else {
                _listWidgetSeed.Repaint();
            }
        }

        /// <summary>
        /// 初始化作物
        /// </summary>
        private void InitCrop() {
            // Follows the same lazy pattern as InitSeed, for the crop purchase list on
            // ScrollViewCrop, and uses the same CropConfig list.
            if (_listWidgetCrop == null) {
                MonoBehaviourAdapter adapter = _view.transform.Find("Content/ViewRoot/ViewBuy/ScrollViewCrop").gameObject.AddComponent<MonoBehaviourAdapter>();
                _listWidgetCrop = new UIGridListView<BuyCropListItem>();
                _buyCropListAdapter = new BuyCropListAdapter();
                _listWidgetCrop.InitMonoAdapter(adapter);
                _listWidgetCrop.SetListAdapter(_buyCropListAdapter);
                _buyCropListAdapter.SetPresenter(this);
                var crops = CacheManager.GetData<CropConfig>();
                if (crops != null) {
                    _buyCropListAdapter.SetData(crops.data);
                }
            } else {
                _listWidgetCrop.Repaint();
            }
        }

        /// <summary>
        /// 初始化出售作物
        /// </summary>
        private void InitSellCrop() {
            // Builds the sell-crop list over _dataCrop. If bag data has not arrived yet, that is
            // still the empty list created with the field.
            if (_listWidgetSellCrop == null) {
                MonoBehaviourAdapter adapter = _view.transform.Find("Content/ViewRoot/ViewSell/ScrollViewCrop").gameObject.AddComponent<MonoBehaviourAdapter>();
                _listWidgetSellCrop = new UIGridListView<SellCropListItem>();
                _sellCropListAdapter = new SellCropListAdapter();
                _listWidgetSellCrop.InitMonoAdapter(adapter);
                _listWidgetSellCrop.SetListAdapter(_sellCropListAdapter);
                _sellCropListAdapter.SetPresenter(this);
                // Hands over the list reference itself, so removals from _dataCrop in the sell
                // handler show up on Refresh; InitItems swaps in a new list and hands it to a
                // widget built earlier.
                if (_dataCrop != null) {
                    _sellCropListAdapter.SetData(_dataCrop);
                }
            } else {
                _listWidgetSellCrop.Repaint();
            }
        }

        /// <summary>
        /// 初始化出售动物
        /// </summary>
        private void InitSellAnimal() {
            // Passes the _dataAnimal list object itself. InitAnimalData clears and refills that
            // same object, so calling Refresh is enough to show new livestock.
            if (_listWidgetSellAnimal == null) {
                MonoBehaviourAdapter adapter = _view.transform.Find("Content/ViewRoot/ViewSell/ScrollViewAnimal").gameObject.AddComponent<MonoBehaviourAdapter>();
                _listWidgetSellAnimal = new UIGridListView<SellAnimalListItem>();
                _sellAnimalListAdapter = new SellAnimalListAdapter();
                _listWidgetSellAnimal.InitMonoAdapter(adapter);
                _listWidgetSellAnimal.SetListAdapter(_sellAnimalListAdapter);
                _sellAnimalListAdapter.SetPresenter(this);
                if (_dataAnimal != null) {
                    _sellAnimalListAdapter.SetData(_dataAnimal);
                }
            } else {
                _listWidgetSellAnimal.Repaint();
            }
        }

        /// <summary>
        /// 初始化背包数据
        /// </summary>
        private void InitItems() {
            // Replaces _dataCrop with the list PlayerInfo returns for crops. A sell list built
            // earlier is given the new list and refreshed; otherwise InitSellCrop passes it on
            // when the list is first built.
            _dataCrop = PlayerInfo.GetItems((int)ItemType.Crop);
            if (_listWidgetSellCrop != null && _dataCrop != null) {
                _sellCropListAdapter.SetData(_dataCrop);
                _listWidgetSellCrop.Refresh();
            }
        }

        /// <summary>
        /// Keeps only stock whose AnimalState is above 0 and whose Weight is below MinWeight. For
        /// example, state 1 with weight 8 and minimum 10 is listed, while weight 10 is not. Expects
        /// stocks to be a non-null list.
        /// </summary>
        private void InitAnimalData(List<LiveStock> stocks) {
            // Clears in place rather than assigning a new list, because the sell-animal adapter
            // holds this same list object.
            _dataAnimal.Clear();
            for (int i = 0; i < stocks.Count; i++) {
                var stock = stocks[i];
                if (stock.AnimalState > 0 && stock.Weight < stock.MinWeight) {
                    _dataAnimal.Add(stock);
                }
            }
            if (_listWidgetSellAnimal != null) {
                _listWidgetSellAnimal.Refresh();
            }
        }

        /// <summary>
        /// 点击购买
        /// </summary>
        public void OnSeedBuy(int index, CropItem data) {
            // Each call gives the shared dialog a new confirm callback that captures this row's
            // index and data, so confirming acts on the row opened most recently.
            _buySeedView.Show();
            _buySeedView.SetData(data);
            _buySeedView.SetConfirmCallback((count, cost) => {
                OnSeedBuyConfirm(index, data, count, cost);
            });
        }

        /// <summary>
        /// 点击购买
        /// </summary>
        public void OnSeedBuyConfirm(int index, CropItem data, int count, int cost) {
            // cost comes from the dialog. When the cached coin balance is below it, a dialog
            // offers to open the Shop module with "coin", and no request is sent.
            var player = CacheManager.GetData<Player>();
            if (player.Coin < cost) {
                var bundle1 = new Bundle();
                bundle1.StringValue = "阳光币不足！是否前往商城购买？";
                bundle1.stringDict["ok"] = "前往";
                bundle1.callbackDict["ok"] = () => {
                    _buySeedView.Hide();
                    var bundle2 = new Bundle();
                    bundle2.StringValue = "coin";
                    Module.OpenModule("Shop", bundle2);
                };
                bundle1.stringDict["cancel"] = "取消";
                EventManager.Post("Dialog", bundle1);
            } else {
                // The server charges for the purchase and returns the new Balance. Locally, count
                // is added as a Seed item whose id is CropNo.
                var req = new BuyCropReq {
                    CropNo = data.CropNo,
                    Count = count,
                };
                FarmHttp.PostData<BuyCropResp>(FarmUrl.BuyCrop, req, (err, buyCropResp) => {
                    // A transport error returns here with no message and no state change; only
                    // server error codes reach ShowError.
                    if (err != null) {
                        return;
                    }
                    if (buyCropResp.ErrorCode == ErrorCode.Success) {
                        _buySeedView.Hide();
                        Debug.Log("购买成功");
                        PlayerInfo.AddItem(new Item {
                            ItemCount = count,
                            ItemFrom = (int)ItemType.Seed,
                            ItemID = data.CropNo,
                        });
                        Bundle bundle = new Bundle();
                        bundle.StringValue = string.Format("购买{0}成功。", data.CropName);
                        EventManager.Post("Dialog", bundle);
                        //更改金币数量
                        player.Coin = buyCropResp.Balance;
                        // These events carry empty bundles; the new balance exists only on the
                        // cached Player object set just above.
                        Bundle bundle3 = new Bundle();
                        EventManager.Post("change.coin", bundle3);
                        _buySeedView.Hide();
                        Bundle bundle4 = new Bundle();
                        EventManager.Post("change.seed", bundle4);
                    } else {
                        Debug.Log("购买失败");
                        FarmHttp.ShowError(buyCropResp);
                    }
                }, _view);
            }
        }

        /// <summary>
        /// Reads the CropTax parameter from GameParamConfig each time the dialog opens and parses
        /// it with the invariant culture, so "0.1" gives 0.1 whatever the device locale.
        /// GameParamConfig has to contain a CropTax entry.
        /// </summary>
        public void OnCropBuy(int index, CropItem data) {
            _buyCropView.Show();
            // 获取仓库交易税率
            var gameParamConfig = CacheManager.GetData<GameParamConfig>();
            var gameParam = gameParamConfig.data.Find((x) => {
                return x.ParamName == "CropTax";
            });
            _repoTax = float.Parse(gameParam.ParamValue, CultureInfo.InvariantCulture);

            _buyCropView.SetData(data, _repoTax);
            _buyCropView.SetConfirmCallback((count, cost) => {
                OnCropBuyConfirm(index, data, count, cost);
            });
        }

        /// <summary>
        /// Works like the seed confirm, but posts BuyGains and adds count as a Crop item.
        /// Afterwards the sell-crop list is refreshed if it has been built.
        /// </summary>
        public void OnCropBuyConfirm(int index, CropItem data, int count, int cost) {
            var player = CacheManager.GetData<Player>();
            if (player.Coin < cost) {
                var bundle1 = new Bundle();
                bundle1.StringValue = "阳光币不足！是否前往商城购买？";
                bundle1.stringDict["ok"] = "前往";
                bundle1.callbackDict["ok"] = () => {
                    _buyCropView.Hide();
                    var bundle2 = new Bundle();
                    bundle2.StringValue = "coin";
                    Module.OpenModule("Shop", bundle2);
                };
                bundle1.stringDict["cancel"] = "取消";
                EventManager.Post("Dialog", bundle1);
            } else {
                var req = new BuyGainsReq {
                    ItemID = data.CropNo,
                    ItemCount = count,
                };
                FarmHttp.PostData<BuyGainsResp>(FarmUrl.BuyGains, req, (err, buyGainsResp) => {
                    if (err != null) {
                        return;
                    }
                    if (buyGainsResp.ErrorCode == ErrorCode.Success) {
                        _buyCropView.Hide();
                        Debug.Log("购买成功");
                        PlayerInfo.AddItem(new Item {
                            ItemCount = count,
                            ItemFrom = (int)ItemType.Crop,
                            ItemID = data.CropNo,
                        });
                        Bundle bundle = new Bundle();
                        bundle.StringValue = string.Format("购买{0}成功。", data.CropName);
                        EventManager.Post("Dialog", bundle);
                        // 更改金币数量
                        player.Coin = buyGainsResp.Balance;
                        Bundle bundle3 = new Bundle();
                        EventManager.Post("change.coin", bundle3);
                        _buySeedView.Hide();
                        if (_listWidgetSellCrop != null) {
                            _listWidgetSellCrop.Refresh();
                        }
                    } else {
                        Debug.Log("购买失败");
                        FarmHttp.ShowError(buyGainsResp);
                    }
                }, _view);
            }
        }

        /// <summary>
        /// Opens the SellItem module with the item and its index, and stores an Action&lt;int&gt;
        /// under "callback" that receives the count chosen there.
        /// </summary>
        public void OnCropSell(int index, Item data) {
            Bundle bundle = new Bundle();
            bundle.ObjectValue = data;
            bundle.IntValue = index;
            bundle.objectDict["callback"] = (Action<int>)((count) => {
                OnCropSellConfirm(index, data, count);
            });
            Module.OpenModule("SellItem", bundle);
        }

        public void OnCropSellConfirm(int index, Item data, int count) {
            // 增加上限10000
            if (count > 10000) {
                Bundle bundle = new Bundle();
                bundle.StringValue = string.Format("出售作物超过上限10000");
                EventManager.Post("Toast", bundle);
                return;
            }

            var player = CacheManager.GetData<Player>();
            var req = new SellGainsReq {
                ItemID = data.ItemID,
                ItemCount = count,
            };
            FarmHttp.PostData<SellGainsResp>(FarmUrl.SellGains, req, (err, sellGainsResp) => {
                if (err != null) {
                    return;
                }
                if (sellGainsResp.ErrorCode == ErrorCode.Success) {
                    Debug.Log("出售成功");

                    // The count is decremented on the passed item object. When it reaches exactly
                    // zero, that object is removed from _dataCrop; for example, selling 5 of 5
                    // removes the row, while selling 3 of 5 leaves 2.
                    data.ItemCount -= count;
                    if (data.ItemCount == 0) {
                        _dataCrop.Remove(data);
                    }
                    Bundle bundle = new Bundle();
                    bundle.StringValue = string.Format("出售成功,获得{0}阳光币。", sellGainsResp.Coin);
                    EventManager.Post("Dialog", bundle);

                    // 更新金币
                    player.Coin = sellGainsResp.Balance;
                    Bundle bundle3 = new Bundle();
                    EventManager.Post("change.coin", bundle3);


                    // SellItem is closed before the list refresh so the updated row shows after
                    // the popup is gone.
                    Module.CloseModule("SellItem");
                    _listWidgetSellCrop.Refresh();
                } else {
                    Debug.Log("出售失败");
                    FarmHttp.ShowError(sellGainsResp);
                }
            }, _view);
        }

        /// <summary>
        /// Opens SellAnimal with the stock and a parameterless Callback, since the request
        /// identifies the animal only by StockNo.
        /// </summary>
        public void OnAnimalSell(int index, LiveStock data) {
            Bundle bundle = new Bundle();
            bundle.ObjectValue = data;
            bundle.IntValue = index;
            bundle.Callback = () => {
                OnAnimalSellConfirm(index, data);
            };
            Module.OpenModule("SellAnimal", bundle);
        }

        public void OnAnimalSellConfirm(int index, LiveStock data) {
            var req = new SellAnimalReq {
                StockNo = data.StockNo,
            };
            FarmHttp.PostData<SellAnimalResp>(FarmUrl.SellAnimal, req, (err, sellAnimalResp) => {
                if (err != null) {
                    return;
                }
                if (sellAnimalResp.ErrorCode == ErrorCode.Success) {
                    Debug.Log("出售成功");

                    // The sold stock is removed by reference from the cached LiveStocks list and
                    // from _dataAnimal, so a later open that reuses the cache does not list it
                    // again.
                    var stocks = CacheManager.GetData<List<LiveStock>>("LiveStocks");
                    stocks.Remove(data);

                    Bundle bundle = new Bundle();
                    bundle.StringValue = string.Format("出售成功,获得{0}阳光币。", sellAnimalResp.Coin);
                    EventManager.Post("Dialog", bundle);

                    // 更新金币数据
                    var player = CacheManager.GetData<Player>();
                    player.Coin = sellAnimalResp.Balance;
                    Bundle bundle3 = new Bundle();
                    EventManager.Post("change.coin", bundle3);

                    Module.CloseModule("SellAnimal");

                    _dataAnimal.Remove(data);
                    _listWidgetSellAnimal.Refresh();
                } else {
                    Debug.Log("出售失败");
                    FarmHttp.ShowError(sellAnimalResp);
                }
            }, _view);
        }

        public void OnAnimalDetail(int index, LiveStock data) {

        }

        /// <summary>
        /// index is the smelt row. The request asks for one key of id index+2. On success, three
        /// keys of id index+1 are removed locally and one of id index+2 is added, so row 0 turns
        /// three key 1 into one key 2.
        /// </summary>
        public void OnSmeltClick(int index) {
            var req = new SwapKeysReq {
                ItemID = index + 2,
                ItemCount = 1,
            };
            FarmHttp.PostData<SwapKeysResp>(FarmUrl.SwapKeys, req, (err, swapKeysResp) => {
                if (err != null) {
                    return;
                }
                if (swapKeysResp.ErrorCode == ErrorCode.Success) {
                    PlayerInfo.DelItemData((int)ItemType.Key, index + 1, 3);
                    PlayerInfo.AddItemData((int)ItemType.Key, index + 2, 1);
                    // All three key counts are read again because row 1's input is row 0's output.
                    // They are captured now and applied to both rows when the effect ends.
                    var key1Item = PlayerInfo.GetItem((int)ItemType.Key, 1);
                    var key2Item = PlayerInfo.GetItem((int)ItemType.Key, 2);
                    var key3Item = PlayerInfo.GetItem((int)ItemType.Key, 3);
                    var count0 = key1Item != null ? key1Item.ItemCount : 0;
                    var count1 = key2Item != null ? key2Item.ItemCount : 0;
                    var count2 = key3Item != null ? key3Item.ItemCount : 0;
                    _smeltView.ShowSmeltEffect(index, () => {
                        _smeltView.SetCount(0, count0, count1, 3);
                        _smeltView.SetCount(1, count1, count2, 3);
                    });
                } else {
                    FarmHttp.ShowError(swapKeysResp);
                }
            }, _view);
        }

        /// <summary>
        /// The add and delete handlers keep each row's smelt count at 1 or 2: adding stops at 2.
        /// The row is redrawn with fresh key and ore counts.
        /// </summary>
        public void OnSmeltOreAddClick(int index) {
            var smeltCount = _smeltCounts[index];
            if (smeltCount == 2) {
                return;
            }
            smeltCount += 1;
            _smeltCounts[index] = smeltCount;
            var keyItem = PlayerInfo.GetItem((int)ItemType.Key, index + 1);
            var keyCount = keyItem != null ? keyItem.ItemCount : 0;
            var oreItem = PlayerInfo.GetItem((int)ItemType.Ore, 4 + index);
            var oreCount = oreItem != null ? oreItem.ItemCount : 0;
            _smeltOreView.SetCount(index, smeltCount, oreCount, keyCount);
        }

        /// <summary>
        /// Works like the add handler, but lowers the count and stops at 1.
        /// </summary>
        public void OnSmeltOreDelClick(int index) {
            var smeltCount = _smeltCounts[index];
            if (smeltCount == 1) {
                return;
            }
            smeltCount -= 1;
            _smeltCounts[index] = smeltCount;
            var keyItem = PlayerInfo.GetItem((int)ItemType.Key, index + 1);
            var keyCount = keyItem != null ? keyItem.ItemCount : 0;
            var oreItem = PlayerInfo.GetItem((int)ItemType.Ore, 4 + index);
            var oreCount = oreItem != null ? oreItem.ItemCount : 0;
            _smeltOreView.SetCount(index, smeltCount, oreCount, keyCount);
        }

        /// <summary>
        /// Sends the row's chosen count of ore id index+4. On success, that much ore is removed and
        /// one key of id index+1 is added. Error code 405 also removes the ore but adds no key and
        /// plays the failure effect. In both cases the counts are read before the effect and shown
        /// when it ends.
        /// </summary>
        public void OnSmeltOreClick(int index) {
            var smeltCount = _smeltCounts[index];
            var req = new SwapOreKeysReq {
                ItemID = index + 4,
                ItemCount = smeltCount,
            };
            FarmHttp.PostData<SwapOreKeysResp>(FarmUrl.SwapOreKeys, req, (err, swapKeysResp) => {
                if (err != null) {
                    return;
                }
                if (swapKeysResp.ErrorCode == ErrorCode.Success) {
                    PlayerInfo.DelItemData((int)ItemType.Ore, index + 4, smeltCount);
                    PlayerInfo.AddItemData((int)ItemType.Key, index + 1, 1);
                    var scissorsItem = PlayerInfo.GetItem((int)ItemType.Key, index + 1);
                    var scissorsCount = scissorsItem != null ? scissorsItem.ItemCount : 0;
                    var itemOre = PlayerInfo.GetItem((int)ItemType.Ore, 4 + index);
                    var oreCount = itemOre != null ? itemOre.ItemCount : 0;
                    _smeltOreView.ShowSmeltEffect(index, true, () => {
                        _smeltOreView.SetCount(index, smeltCount, oreCount, scissorsCount);

                        // The toast names the key found in TreasureKeyConfig by the ItemID the
                        // server returned, not by the id added locally.
                        var treasureDataConfig = CacheManager.GetData<TreasureKeyConfig>();
                        var treasureData = treasureDataConfig.data.Find((x) => {
                            return x.KeyID == swapKeysResp.ItemID;
                        });
                        Bundle bundle = new Bundle();
                        bundle.StringValue = string.Format("熔炼成功,获得一把{0}！", treasureData.KeyName);
                        EventManager.Post("Toast", bundle);
                    });
                } else if (swapKeysResp.ErrorCode == 405) {
                    PlayerInfo.DelItemData((int)ItemType.Ore, index + 4, smeltCount);
                    var scissorsItem = PlayerInfo.GetItem((int)ItemType.Key, index + 1);
                    var scissorsCount = scissorsItem != null ? scissorsItem.ItemCount : 0;
                    var itemOre = PlayerInfo.GetItem((int)ItemType.Ore, 4 + index);
                    var oreCount = itemOre != null ? itemOre.ItemCount : 0;
                    _smeltOreView.ShowSmeltEffect(index, false, () => {
                        _smeltOreView.SetCount(index, smeltCount, oreCount, scissorsCount);

                        Bundle bundle = new Bundle();
                        bundle.StringValue = string.Format("熔炼失败！");
                        EventManager.Post("Toast", bundle);
                    });
                } else {
                    FarmHttp.ShowError(swapKeysResp);
                }
            }, _view);
        }

        /// <summary>
        /// Plays a scale hide animation with InBack easing and closes the Goods module from the
        /// animation's completion callback.
        /// </summary>
        public void OnCloseClick() {
            Action action = () => {
                Module.CloseModule("Goods");
            };
            _view.Hide(AnimationHideType.Scale, 0.35f, Ease.InBack, 0, action);
        }

        /// <summary>
        /// Top-level tab 0 is buy and tab 1 is sell, and each picks a list by its current sub-tab.
        /// Any other index does nothing here; the smelt panels are refreshed by OnOpen and
        /// OnToggleGroupChangeSmelt.
        /// </summary>
        public void OnToggleGroupChange(int index) {
            if (index == 0) {
                var subIndex = _view.GetBuyToggleIndex();
                if (subIndex == 0) {
                    InitSeed();
                } else {
                    InitCrop();
                }
            } else if (index == 1) {
                var subIndex = _view.GetSellToggleIndex();
                if (subIndex == 0) {
                    InitSellCrop();
                } else {
                    InitSellAnimal();
                }
            } else {
            }
        }

        /// <summary>
        /// Sell sub-tab 1 shows animals; any other index shows crops.
        /// </summary>
        public void OnToggleGroupChangeSell(int index) {
            if (index == 1) {
                InitSellAnimal();
            } else {
                InitSellCrop();
            }
        }

        /// <summary>
        /// Buy sub-tab 1 shows crops; any other index shows seeds.
        /// </summary>
        public void OnToggleGroupChangeBuy(int index) {
            if (index == 1) {
                InitCrop();
            } else {
                InitSeed();
            }
        }

        /// <summary>
        /// Index 0 redraws the key smelt panel; any other index redraws the ore panel.
        /// </summary>
        public void OnToggleGroupChangeSmelt(int index) {
            if(index == 0) {
                UpdateSmelt();
            } else {
                UpdateSmeltOre();
            }
        }
    }
}
