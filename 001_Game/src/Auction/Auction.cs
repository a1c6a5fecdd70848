/*
 * Runs an auction screen in which one presenter class loads four views by name, fetches paged
 * listings over HTTP and handles buying, unlisting and putting livestock or keys up for sale. The
 * main list reads `_listData`, and the filter state is `_currentPage`, `_currentClassicIndex` and
 * `_currentClassicWord`. `OnOpen`, the back button and a category pick reset that filter state
 * before fetching, and responses that arrive after the filter has changed are dropped. The classic
 * view, adapter and item show a pick list of animals or keys, and clicking an entry calls the
 * presenter's `OnClassicClick`, which restarts the listing at page 1. `OnLoad` must run before any
 * other handler, because it creates the views that every other method uses.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using Spine.Unity;
using Framework.Core;
using Game.Common;
using Game.Common.UI;
using Game.Common.FarmData;
using Game.Common.FarmConfigData;
using MonoBehaviourAdapter = Framework.Core.MonoBehaviourAdapter;

namespace Game.Auction
{
    /// <summary>
    /// Acts as the presenter for all four auction views; each view gets this instance through
    /// `BindPresenter` in `OnLoad`.
    /// </summary>
    public class Auction : Module, IAuctionPresenter
    {
        private AuctionView _view;
        private AuctionListView _listView;
        private AuctionClassicView _classicView;
        private AuctionRecordView _recordView;

        private int _currentPage = 1;
        /// <summary>
        /// Page size sent with every listing request; nothing in the class changes it.
        /// </summary>
        private int _pageSize = 20;
        /// <summary>
        /// Filter mode: 0 means no filter, 1 and 2 are set by picking an animal or key entry, and 3
        /// is set by the my-shop view.
        /// </summary>
        private int _currentClassicIndex = 0;
        /// <summary>
        /// The keyword sent as `Word` with listing requests; it is compared only when the filter
        /// mode is not 0.
        /// </summary>
        private string _currentClassicWord = string.Empty;
        /// <summary>
        /// Backing list for the main view; list indexes passed back by the view (buy, unlist) index
        /// into it.
        /// </summary>
        private List<AuctionSellItem> _listData = new List<AuctionSellItem>();
        /// <summary>
        /// The index into `_listShopData` of the entry picked in the listing dialog, or -1 when
        /// nothing is picked.
        /// </summary>
        private int _currentSelectIndex = -1;

        /// <summary>
        /// Holds a mix of `LiveStock` and `Item` objects, which are told apart with type checks
        /// when used.
        /// </summary>
        private List<object> _listShopData = new List<object>();

        public Auction()
        {
            
        }

        /// <summary>
        /// Each view is loaded by the name that `OnUnload` later unloads and is bound to this
        /// presenter.
        /// </summary>
        public override void OnLoad(Bundle bundle)
        {
            RectTransform auctionViewRoot = Manager<ViewManager>.Instance.LoadViewEntity("AuctionView");
            _view = new AuctionView(auctionViewRoot);
            _view.BindPresenter(this);

            RectTransform auctionListViewRoot = Manager<ViewManager>.Instance.LoadViewEntity("AuctionListView");
            _listView = new AuctionListView(auctionListViewRoot);
            _listView.BindPresenter(this);

            RectTransform auctionClassicViewRoot = Manager<ViewManager>.Instance.LoadViewEntity("AuctionClassicView");
            _classicView = new AuctionClassicView(auctionClassicViewRoot);
            _classicView.BindPresenter(this);

            RectTransform auctionRecordViewRoot = Manager<ViewManager>.Instance.LoadViewEntity("AuctionRecordView");
            _recordView = new AuctionRecordView(auctionRecordViewRoot);
            _recordView.BindPresenter(this);
        }

        public override void OnUnload(Bundle bundle)
        {
            Manager<ViewManager>.Instance.UnloadViewEntity("AuctionView");
            Manager<ViewManager>.Instance.UnloadViewEntity("AuctionListView");
            Manager<ViewManager>.Instance.UnloadViewEntity("AuctionClassicView");
            Manager<ViewManager>.Instance.UnloadViewEntity("AuctionRecordView");
        }

        /// <summary>
        /// Opening always starts unfiltered on page 1, with the previous-page and my-shop buttons
        /// hidden and the next-page button shown.
        /// </summary>
        public override void OnOpen(Bundle bundle)
        {
            _view.Show();

            _currentPage = 1;
            _currentClassicIndex = 0;
            _currentClassicWord = string.Empty;

            _view.ResetToggleGroup();
            _view.SetLeftBtnActive(false);
            _view.SetRightBtnActive(true);
            _view.SetMyShopBtnActive(false);

            // The request is asynchronous; `_currentPage` is already 1, so the response takes the
            // same-page branch in `GetAucitioning`.
            GetAucitioning(_currentPage);

            // Expects a config entry named `AuctionTax`; `Find` gives null when it is absent, and
            // `gpi.ParamValue` would then throw.
            GameParamConfig paramConfig = CacheManager.GetData<GameParamConfig>();
            // The auction tax comes from the config entry "AuctionTax" and is parsed as a float
            // with invariant culture settings.
            GameParamItem gpi = paramConfig.data.Find((x) => x.ParamName == "AuctionTax");
            _view.SetTax(float.Parse(gpi.ParamValue, CultureInfo.InvariantCulture));
        }

        public override void OnClose(Bundle bundle)
        {
            _view.Hide();
        }

        public void OnCloseClick()
        {
            Module.CloseModule("Auction");
        }

        /// <summary>
        /// Called by a `ClassicListItem` with mode 1 for animals or 2 for keys and the entry's name
        /// as keyword; the page resets so the filtered results start at 1.
        /// </summary>
        public void OnClassicClick(int classicIndex, string keyWord)
        {
            _classicView.Hide();

            _currentClassicIndex = classicIndex;
            _currentClassicWord = keyWord;
            _currentPage = 1;

            GetAucitioning(_currentPage);
        }

        /// <summary>
        /// Coin is checked locally before the confirm dialog; the server's answer in
        /// `ConfirmAuctionItemBuy` still decides the purchase.
        /// </summary>
        public void OnAuctionItemBuy(int index)
        {
            AuctionSellItem auction = _listData[index];
            Player player = CacheManager.GetData<Player>();
            if (player.Coin < auction.Coin)
            {
                Bundle b = new Bundle();
                b.StringValue = "阳光币不足！";
                EventManager.Post("Toast", b);
                return;
            }

            Bundle b2 = new Bundle();
            b2.StringValue = "是否购买该物品？";
            b2.stringDict["ok"] = "确定";
            // The dialog callback captures the item object, not the index, so the purchase goes to
            // the item that was clicked even if the list changes in between.
            b2.callbackDict["ok"] = () =>
            {
                ConfirmAuctionItemBuy(auction);
            };
            b2.stringDict["cancel"] = "取消";
            EventManager.Post("Dialog", b2);
        }

        /// <summary>
        /// On success the item leaves the list, the player's coin is set to the server's balance
        /// rather than computed locally, and the goods are delivered according to where they come
        /// from.
        /// </summary>
        private void ConfirmAuctionItemBuy(AuctionSellItem auction)

        {
                AuctionBuyReq _req = new AuctionBuyReq();
                _req.RecordID = auction.RecordID;
                FarmHttp.PostData<AuctionBuyResp>(FarmUrl.AuctionBuy, _req, (err, auctionBuyResp) =>
                {
                    if (err != null)
                    {
                        return;
                    }
                    if (auctionBuyResp.ErrorCode == ErrorCode.Success)
                    {
                        _listData.Remove(auction);
                        _view.RefreshList();
                        Player player = CacheManager.GetData<Player>();
                        player.Coin = auctionBuyResp.Balance;
                        // Animals and gloves are not added locally; their caches are reloaded from
                        // the server instead, while every other source is added through
                        // `PlayerInfo.AddItemData`.
                        if (auction.ItemFrom == ItemFromId.Animal)
                        {
                            //牛棚的动物
                            UpdateRanch();
                        }
                        else if (auction.ItemFrom == ItemFromId.Glove)
                        {
                            //手套
                            UpdateGlove();
                        }
                        else
                        {
                            PlayerInfo.AddItemData(auction.ItemFrom, auction.ItemID, auction.ItemCount);
                        }
                        Bundle b = new Bundle();
                        // Notifies listeners that the coin amount changed; the bundle carries no
                        // value.
                        EventManager.Post("change.coin", b);
                        Bundle b2 = new Bundle();
                        b2.StringValue = "购买物品成功，物品已经添加到您的背包中！";
                        EventManager.Post("Toast", b2);
                    }
                    else if (auctionBuyResp.ErrorCode == 405)
                    {
                        Bundle b = new Bundle();
                        b.StringValue = "购买失败，商品已被人捷足先登。";
                        EventManager.Post("Toast", b);
                    }
                    else
                    {
                        FarmHttp.ShowError(auctionBuyResp);
                    }
                }, _view);
            }

        /// <summary>
        /// Replaces the cached `PlayerItemCards` with the server's result; failures leave the cache
        /// as it was.
        /// </summary>
        private void UpdateGlove()
        {
            GetMyCardsReq _req = new GetMyCardsReq();
            FarmHttp.PostData<GetMyCardsResp>(FarmUrl.GetMyCards, _req, (err, getMyCardResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (getMyCardResp.ErrorCode == ErrorCode.Success)
                {
                    CacheManager.SetData("PlayerItemCards", getMyCardResp.Result);
                }
            });
        }

        /// <summary>
        /// Reloads livestock from the server while keeping the client-side `NextEatTime` and
        /// `IsChoosed` values of stock already known.
        /// </summary>
        private void UpdateRanch()
        {
            GetRanchReq _req = new GetRanchReq();
            FarmHttp.PostData<GetRanchResp>(FarmUrl.GetRanch, _req, (err, getRanchResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (getRanchResp.ErrorCode == ErrorCode.Success)
                {
                    // The old list is read before `SetData` replaces it, so it is still available
                    // for the merge below.
                    List<LiveStock> originLiveStocks = CacheManager.GetData<List<LiveStock>>("LiveStocks");
                    if (originLiveStocks == null)
                    {
                        CacheManager.SetData("LiveStocks", getRanchResp.Stocks);
                    }
                    else
                    {
                        CacheManager.SetData("LiveStocks", getRanchResp.Stocks);
                        // Stock is matched by `StockNo`; for example, if old stock 7 had
                        // `IsChoosed` true and the new list also has stock 7, the new object gets
                        // true, while new stock with no match keeps the server's values.
                        for (int i = 0; i < getRanchResp.Stocks.Count; i++)
                        {
                            LiveStock newStock = getRanchResp.Stocks[i];
                            LiveStock oldStock = originLiveStocks.Find((x) => x.StockNo == newStock.StockNo);
                            if (oldStock != null)
                            {
                                newStock.NextEatTime = oldStock.NextEatTime;
                                newStock.IsChoosed = oldStock.IsChoosed;
                            }
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Unlisting gives the goods back locally (animals by reloading the ranch, other items
        /// through `AddItemData`) before the entry leaves the list.
        /// </summary>
        public void OnAuctionItemUnlist(int index)
        {
            AuctionSellItem auction = _listData[index];
            AuctionRemoveReq _req = new AuctionRemoveReq();
            _req.RecordID = auction.RecordID;
            FarmHttp.PostData<AuctionRemoveResp>(FarmUrl.AuctionRemove, _req, (err, auctionRemoveResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (auctionRemoveResp.ErrorCode == ErrorCode.Success)
                {
                    if (auction.ItemFrom == ItemFromId.Animal)
                    {
                        UpdateRanch();
                    }
                    else
                    {
                        PlayerInfo.AddItemData(auction.ItemFrom, auction.ItemID, auction.ItemCount);
                    }
                    _listData.Remove(auction);
                    _view.RefreshList();
                }
                else
                {
                    FarmHttp.ShowError(auctionRemoveResp);
                }
            }, _view);
        }

        /// <summary>
        /// Shows the pick list filled with every animal from the animal config; the filter only
        /// changes when an entry is clicked.
        /// </summary>
        public void OnAnimalClick()
        {
            _classicView.Show();
            AnimalConfig animalConfig = CacheManager.GetData<AnimalConfig>();
            _classicView.SetListData(animalConfig.data);
        }

        /// <summary>
        /// Same as `OnAnimalClick`, but the list is filled from the treasure key config.
        /// </summary>
        public void OnScissorsClick()
        {
            _classicView.Show();
            TreasureKeyConfig keyConfig = CacheManager.GetData<TreasureKeyConfig>();
            _classicView.SetListData(keyConfig.data);
        }

        /// <summary>
        /// Called when the pick list is closed without a choice; the toggle group is reset only
        /// when no filter is active, so an existing filter keeps its toggle state.
        /// </summary>
        public void OnClassicClickCancel()
        {
            if (_currentClassicIndex == 0)
            {
                _view.ResetToggleGroup();
            }
        }

        /// <summary>
        /// Switches to mode 3 and hides both paging buttons, because the my-shop list is fetched in
        /// one request without pages.
        /// </summary>
        public void OnMyShopClick()
        {
            _view.SetLeftBtnActive(false);
            _view.SetRightBtnActive(false);

            // Mode 3 also makes any listing response still in flight fail the mode check in
            // `GetAucitioning` and be dropped.
            _currentClassicIndex = 3;

            GetMyAuctioningReq _req = new GetMyAuctioningReq();
            FarmHttp.PostData<GetMyAuctioningResp>(FarmUrl.GetMyAuctioning, _req, (err, getMyAuctioningResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (getMyAuctioningResp.ErrorCode == ErrorCode.Success)
                {
                    _listData.Clear();
                    // A placeholder with `RecordID` -1 is put at index 0, so the player's own
                    // listings start at index 1 in `_listData` and in the indexes the view sends
                    // back.
                    AuctionSellItem addItem = new AuctionSellItem();
                    addItem.RecordID = -1;
                    _listData.Add(addItem);
                    for (int i = 0; i < getMyAuctioningResp.List.Count; i++)
                    {
                        _listData.Add(getMyAuctioningResp.List[i]);
                    }
                    _view.SetListData(_listData);
                }
                else
                {
                    FarmHttp.ShowError(getMyAuctioningResp);
                }
            }, _view);
        }

        /// <summary>
        /// Returns from my-shop to the unfiltered page 1, mirroring the reset in `OnOpen`.
        /// </summary>
        public void OnMyShopBackClick()
        {
            _view.ResetToggleGroup();
            _view.SetMyShopBtnActive(false);
            _view.SetLeftBtnActive(false);
            _view.SetRightBtnActive(true);

            _currentClassicIndex = 0;
            _currentPage = 1;
            _currentClassicWord = string.Empty;

            // The list is cleared and redrawn at once, so the view is empty until the page-1
            // response arrives.
            _listData.Clear();
            _view.RefreshList();
            GetAucitioning(_currentPage);
        }

        /// <summary>
        /// Shows the record view at once and fills it when the sales history response arrives.
        /// </summary>
        public void OnRecordClick()
        {
            _recordView.Show();

            GetMyLastSell50Req _req = new GetMyLastSell50Req();
            FarmHttp.PostData<GetMyLastSell50Resp>(FarmUrl.AuctionGetMyLastSell50, _req, (err, getMyLastSell50Resp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (getMyLastSell50Resp.ErrorCode == ErrorCode.Success)
                {
                    _recordView.SetListData(getMyLastSell50Resp.Result);
                }
                else
                {
                    FarmHttp.ShowError(getMyLastSell50Resp);
                }
            } , _view);
        }

        /// <summary>
        /// Page 1 is the lower bound; `_currentPage` itself only changes when the response is
        /// handled in `GetAucitioning`.
        /// </summary>
        public void OnPrePageClick()
        {
            if (_currentPage == 1)
            {
                return;
            }
            int _page = _currentPage - 1;
            GetAucitioning(_page);
        }

        /// <summary>
        /// There is no upper bound here; the end is found when the server returns an empty page.
        /// </summary>
        public void OnNextPageClick()
        {
            int _page = _currentPage + 1;
            GetAucitioning(_page);
        }

        /// <summary>
        /// The filter mode and keyword are captured when the request is sent and compared with the
        /// current ones when the response arrives, so stale responses are dropped.
        /// </summary>
        private void GetAucitioning(int page)
        {
            int classicIndex = _currentClassicIndex;
            string classicWord = _currentClassicWord;
            GetAuctioningReq _req = new GetAuctioningReq();
            _req.PageNo = page;
            _req.PageSize = _pageSize;
            _req.Word =classicWord;
            FarmHttp.PostData<GetAuctioningResp>(FarmUrl.GetAuctioning, _req, (err, getAuctioningResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (getAuctioningResp.ErrorCode == ErrorCode.Success)
                {
                    if (classicIndex != _currentClassicIndex)
                    {
                        return;
                    }
                    // The keyword only matters while a filter is active; in mode 0 a keyword
                    // change alone does not drop the response.
                    if (classicIndex != 0 && classicWord != _currentClassicWord)
                    {
                        return;
                    }
                    // A differing page means a page-turn request; for example, on page 2 pressing
                    // next asks for 3, and if page 3 comes back empty a toast is shown and the
                    // view stays on page 2 with its list unchanged.
                    if (page != _currentPage)
                    {
                        if (page > _currentPage)
                        {
                            if (getAuctioningResp.List == null || getAuctioningResp.List.Count == 0)
                            {
                                Bundle b = new Bundle();
                                b.StringValue = "已经是最后一页了。";
                                EventManager.Post("Toast", b);
                                return;
                            }
                            else
                            {
                                _currentPage = page;
                            }
                        }
                        else
                        {
                            _currentPage = page;
                        }

                        // The previous-page button is shown whenever the new page is past 1.
                        _view.SetLeftBtnActive(_currentPage != 1);

                        Player playerData = CacheManager.GetData<Player>();
                        _listData.Clear();

                        if (getAuctioningResp.List != null)
                        {
                            for (int i = 0; i < getAuctioningResp.List.Count; i++)
                            {
                                AuctionSellItem info = getAuctioningResp.List[i];
                                _listData.Add(info);
                            }
                        }
                        _view.SetListData(_listData);
                    }
                    else
                    {
                        Player playerData = CacheManager.GetData<Player>();
                        _listData.Clear();
                        if (getAuctioningResp.List != null)
                        {
                            for (int i = 0; i < getAuctioningResp.List.Count; i++)
                            {
                                AuctionSellItem info = getAuctioningResp.List[i];
                                _listData.Add(info);
                            }
                        }
                        _view.SetListData(_listData);

                        // An empty result shows the not-found toast only under a filter; an empty
                        // unfiltered page shows nothing.
                        if (classicIndex != 0 && _listData.Count == 0)
                        {
                            Bundle b = new Bundle();
                            b.StringValue = "查无此物！";
                            EventManager.Post("Toast", b);
                        }
                    }
                }
                else
                {
                    FarmHttp.ShowError(getAuctioningResp);
                }
            }, _view);
        }

        /// <summary>
        /// Listing needs VIP level 1 or above; otherwise only a toast is shown and the dialog stays
        /// closed.
        /// </summary>
        public void OnListShopClick()
        {
            Player playerData = CacheManager.GetData<Player>();
            if (playerData.VipLevel < 1)
            {
                Bundle b = new Bundle();
                b.StringValue = "VIP等级达到1才可以上架商品。";
                EventManager.Post("Toast", b);
                return;
            }

            // The dialog opens on tab 0 with price and count zeroed, then loads tab 0's data,
            // which holds both livestock and keys.
            _listView.Show();
            _listView.SetToggleGroupIndex(0);
            _listView.SetUnitPrice(0, 0);
            _listView.SetCount(0);

            OnListShopClassicClick(0);
        }

        /// <summary>
        /// Tab 0 lists both kinds, tab 1 only livestock and tab 2 only keys; any other index gives
        /// an empty list.
        /// </summary>
        public void OnListShopClassicClick(int index)
        {
            // The selection is cleared because the old index would point into the rebuilt list.
            _currentSelectIndex = -1;

            _listShopData.Clear();
            if (index == 0 || index == 1)
            {
                List<LiveStock> liveStocks = CacheManager.GetData<List<LiveStock>>("LiveStocks");
                for (int i = 0; i < liveStocks.Count; i++)
                {
                    LiveStock liveStock = liveStocks[i];
                    // Only stock with `AnimalState` 1 whose `Weight` has reached `MinWeight` can
                    // be listed.
                    if (liveStock.AnimalState == 1 && liveStock.Weight >= liveStock.MinWeight)
                    {
                        _listShopData.Add(liveStock);
                    }
                }
            }
            if (index == 0 || index == 2)
            {
                List<Item> itemsKey = PlayerInfo.GetItems(ItemFromId.Key);   // 钥匙
                for (int i = 0; i < itemsKey.Count; i++)
                {
                    _listShopData.Add(itemsKey[i]);
                }
            }

            _listView.SetListData(_listShopData);
        }

        /// <summary>
        /// Fills the price fields from config for the picked entry; the same minimum price is
        /// checked again in `OnListShopConfirmClick`.
        /// </summary>
        public void OnListShopItemClick(int index)
        {
            _currentSelectIndex = index;
            _listView.RefreshList();
            
            object data = _listShopData[index];
            if (data is LiveStock)
            {
                LiveStock liveStock = data as LiveStock;
                AnimalConfig animalConfig = CacheManager.GetData<AnimalConfig>();
                AnimalItem item = animalConfig.data.Find((x) => x.AnimalNo == liveStock.AnimalNo);
                // An animal's price is weight times coin per kilogram; for example, weight 40 at 5
                // per kilogram gives 200, with `BabyCoin` as the second value.
                int sysPrice = liveStock.Weight * item.CoinPerKG;
                _listView.SetUnitPrice(sysPrice, item.BabyCoin);
                _listView.SetCount(1);
                // An animal is always listed as a single unit, so the count field is hidden.
                _listView.SetNodeCountActive(false);
            }
            else
            {
                Item key = data as Item;
                AuctionConfig auctionConfig = CacheManager.GetData<AuctionConfig>();
                TreasureKeyConfig keyConfig = CacheManager.GetData<TreasureKeyConfig>();
                TreasureKeyItem keyItem = keyConfig.data.Find((x) => x.KeyID == key.ItemID);
                // For a key, the second value is a tenth of the key's coin, truncated; for
                // example, 95 gives 9.
                _listView.SetUnitPrice(keyItem.Coin, (int)(keyItem.Coin * 0.1f));
                _listView.SetCount(1);
                // The count is capped by how many of this key the player holds.
                _listView.SetMaxCount(key.ItemCount);
                _listView.SetNodeCountActive(true);
            }
        }

        public int GetSelectItemIndex()
        {
            return _currentSelectIndex;
        }

        /// <summary>
        /// Does nothing until an entry is picked; a rejected price leaves the dialog open so the
        /// player can change it.
        /// </summary>
        public void OnListShopConfirmClick()
        {
            if (_currentSelectIndex == -1)
            {
                return;
            }

            object data = _listShopData[_currentSelectIndex];
            if (data is LiveStock)
            {
                LiveStock liveStock = data as LiveStock;
                AnimalConfig animalConfig = CacheManager.GetData<AnimalConfig>();
                AnimalItem item = animalConfig.data.Find((x) => x.AnimalNo == liveStock.AnimalNo);
                int sysPrice = liveStock.Weight * item.CoinPerKG;

                // 要考核判断价格不能小于量*单价
                int inputPrice = _listView.GetPrice();
                // For example, an animal valued at 200 rejects an entered price of 150 with a
                // toast naming the 200 minimum.
                if (inputPrice < sysPrice)
                {
                    Bundle b = new Bundle();
                    b.StringValue = $"最小金额不能小于{sysPrice}阳光币";
                    EventManager.Post("Toast", b);
                    return;
                }

                OnListShopAnimal(liveStock, inputPrice, item.AnimalName);
            }
            else
            {
                Item key = data as Item;
                int count = _listView.GetCount();
                int inputPrice = _listView.GetPrice();
                TreasureKeyConfig keyConfig = CacheManager.GetData<TreasureKeyConfig>();
                TreasureKeyItem keyItem = keyConfig.data.Find((x) => x.KeyID == key.ItemID);

                // A key's minimum price grows with the count; for example, 3 keys at 20 coin each
                // need at least 60.
                int sysPrice = count * keyItem.Coin;

                // 要考核判断价格不能小于量*单价
                if (inputPrice < sysPrice)
                {
                    Bundle b = new Bundle();
                    b.StringValue = $"最小金额不能小于{sysPrice}阳光币";
                    EventManager.Post("Toast", b);
                    return;
                }

                TreasureKeyItem keyData = keyConfig.data.Find((x) => x.KeyID == key.ItemID);

                OnListShopItem(key, count, inputPrice, keyData.KeyName);
            }
            // The dialog is hidden as soon as the request is sent, before the server replies.
            _listView.Hide();
        }

        /// <summary>
        /// On success the listed count is taken off the local stack, the stack is dropped from the
        /// inventory when it reaches zero, and the my-shop list is reloaded.
        /// </summary>
        private void OnListShopItem (Item data, int count, int coin, string description)
        {
            AddItemReq _req = new AddItemReq();
            _req.ItemID = data.ItemID;
            _req.ItemFrom = data.ItemFrom;
            _req.ItemCount = count;
            _req.Coin = coin;
            _req.Description = description;
            FarmHttp.PostData<GetMyAuctioningResp>(FarmUrl.AuctionAddItem, _req, (err, getMyAuctioningResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (getMyAuctioningResp.ErrorCode == ErrorCode.Success)
                {
                    data.ItemCount -= count;
                    // For example, listing 3 out of 3 keys leaves 0, so the `Item` object is
                    // removed from `PlayerInfo`'s list for its source.
                    if(data.ItemCount <= 0)
                    {
                        List<Item> items = PlayerInfo.GetItems(data.ItemFrom);
                        items.Remove(data);
                    }
                    OnMyShopClick();
                }
                else
                {
                    FarmHttp.ShowError(getMyAuctioningResp);
                }
            }, _view);
        }

        /// <summary>
        /// On success the stock is marked with `AnimalState` 6, which also keeps it out of the
        /// listable stock filtered in `OnListShopClassicClick`, and the my-shop list is reloaded.
        /// </summary>
        private void OnListShopAnimal(LiveStock data, int coin, string description)
        {
            AddAnimalReq _req = new AddAnimalReq();
            _req.StockNo = data.StockNo;
            _req.ItemID = data.AnimalNo;
            _req.Coin = coin;
            _req.Description = description;
            FarmHttp.PostData<AddAnimalResp>(FarmUrl.AuctionAddAnimal, _req, (err, addAnimalResp) =>
            {
                if (err != null)
                {
                    return;
                }

                if (addAnimalResp.ErrorCode == ErrorCode.Success)
                {
                    data.AnimalState = 6;

                    OnMyShopClick();
                }
                else
                {
                    FarmHttp.ShowError(addAnimalResp);
                }
            }, _view);
        }
    }

    /// <summary>
    /// A pick list of animal or key entries; closing it without a choice tells the presenter
    /// through `OnClassicClickCancel`.
    /// </summary>
    public class AuctionClassicView : UIView
    {
        private UIGridListView<ClassicListItem> _listWidgetClassic;
        private ClassicListAdatper _classicListAdapter;

        private IAuctionPresenter presenter;

        /// <summary>
        /// The constructor adds a `MonoBehaviourAdapter` to the scroll view object for the grid
        /// list, then wires the adapter to it.
        /// </summary>
        public AuctionClassicView(RectTransform transform) : base(transform)
        {
            Button btnClose = transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(() =>
            {
                OnCloseClick();
            });
            MonoBehaviourAdapter.MonoBehaviourAdapter monoBehaviour = transform.Find("Content/ScrollView").gameObject.AddComponent<MonoBehaviourAdapter.MonoBehaviourAdapter>();
            _listWidgetClassic = new UIGridListView<ClassicListItem>();
            _classicListAdapter = new ClassicListAdatper();
            _listWidgetClassic.InitMonoAdapter(monoBehaviour);
            _listWidgetClassic.SetListAdapter(_classicListAdapter);
        }

        /// <summary>
        /// Must be called before rows are bound, because the adapter hands this presenter to each
        /// row only when the row is created.
        /// </summary>
        public void BindPresenter(IAuctionPresenter presenter)
        {
            this.presenter = presenter;
            _classicListAdapter.SetPresenter(presenter);
        }

        private void OnCloseClick()
        {
            Hide();
            presenter.OnClassicClickCancel();
        }

        /// <summary>
        /// Each overload swaps the adapter's data and repaints the grid.
        /// </summary>
        public void SetListData(List<AnimalItem> data)
        {
            _classicListAdapter.Init(data);
            _listWidgetClassic.Repaint();
        }

        public void SetListData(List<TreasureKeyItem> data)
        {
            _classicListAdapter.Init(data);
            _listWidgetClassic.Repaint();
        }
    }

    /// <summary>
    /// Holds either the animal list or the key list; setting one clears the other, so the element
    /// count and row updates follow whichever list was set last.
    /// </summary>
    public class ClassicListAdatper : IUIListAdapter<ClassicListItem>
    {
        private List<AnimalItem> animalItems;
        private List<TreasureKeyItem> treaasureKeyItems;
        private IAuctionPresenter presenter;

        public ClassicListAdatper()
        {

        }

        public void SetPresenter(IAuctionPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void Init(List<AnimalItem> data)
        {
            animalItems = data;
            treaasureKeyItems = null;
        }

        public void Init(List<TreasureKeyItem> data)
        {
            treaasureKeyItems = data;
            animalItems = null;
        }

        /// <summary>
        /// Returns 0 before either `Init` overload has been called; the key list is checked first.
        /// </summary>
        public int GetElementCount()
        {
            if (treaasureKeyItems == null && animalItems == null)
            {
                return 0;
            }
            if (treaasureKeyItems != null)
            {
                return treaasureKeyItems.Count;
            }

            return animalItems.Count;
        }

        /// <summary>
        /// Creates the row wrapper and hands it the presenter stored by `SetPresenter`.
        /// </summary>
        public ClassicListItem OnElementBind(RectTransform transform)
        {
            ClassicListItem item = new ClassicListItem();
            item.Init(transform);
            item.SetPresenter(presenter);
            return item;
        }

        public void OnElementRepaint(int index, ClassicListItem element)
        {

        }

        /// <summary>
        /// Fills the row from the animal list when it is set and otherwise from the key list.
        /// </summary>
        public void OnElementUpdate(int index, ClassicListItem element)
        {
            ClassicListItem item = element;
            if (animalItems != null)
            {
                item.updateData(animalItems[index]);
            }
            else
            {
                item.updateData(treaasureKeyItems[index]);
            }
        }
    }

    /// <summary>
    /// A single pick-list row that remembers the filter mode and keyword for its entry and sends
    /// them to the presenter when clicked.
    /// </summary>
    public class ClassicListItem : UIListElement
    {
        private Image _spriteIcon;
        private Text _labelName;

        private int _classicIndex;
        private string _keyWord;

        private IAuctionPresenter presenter;

        public ClassicListItem()
        {

        }

        public void SetPresenter(IAuctionPresenter presenter)
        {
            this.presenter = presenter;
        }

        /// <summary>
        /// Animals set mode 1 and keys set mode 2; the shown name is also the keyword used to
        /// search listings.
        /// </summary>
        public void updateData(object data)
        {
            if (data is AnimalItem)
            {
                _classicIndex = 1;
                AnimalItem i = (data as AnimalItem);
                _labelName.text = i.AnimalName;
                _keyWord = i.AnimalName;
                string iconSprite = IconUtil.GetAnimalIcon(i.AnimalNo);
                Sprite sprite = Manager<ResManager>.Instance.Load<Sprite>(iconSprite);
                _spriteIcon.sprite = sprite;
            }
            else
            {
                _classicIndex = 2;
                TreasureKeyItem p = (data as TreasureKeyItem);
                _labelName.text = p.KeyName;
                _keyWord = p.KeyName;
                string iconSprite = IconUtil.GetScissorIcon(p.KeyID);
                Sprite sprite = Manager<ResManager>.Instance.Load<Sprite>(iconSprite);
                _spriteIcon.sprite = sprite;
            }
        }

        /// <summary>
        /// Looks up the `LabelName` and `Sprite` children and the row's own `Button`; `updateData`
        /// needs the first two, so it can only run after `OnBind`.
        /// </summary>
        protected override void OnBind()
        {
            _labelName = transform.Find("LabelName").GetComponent<Text>();
            _spriteIcon = transform.Find("Sprite").GetComponent<Image>();
            Button btn = transform.GetComponent<Button>();
            btn.onClick.AddListener(() =>
            {
                onClick();
            });
        }

        private void onClick()
        {
            presenter.OnClassicClick(_classicIndex, _keyWord);
        }
    }
}
