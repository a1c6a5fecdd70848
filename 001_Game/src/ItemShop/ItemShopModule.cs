/*
 * Drives the item shop: it builds the shop and buy dialogs on load and fills the shop list from a
 * businessman's GameItems when opened. A buy click turns into a priced confirmation, then a
 * purchase request. The list adapter calls back into OnItemBuy through IShopPresenter, and the buy
 * dialog's confirm callback leads to OnItemBuyConfirm. That method either offers the coin shop or
 * posts the purchase to the server, and on success updates the player's items and coins locally
 * and refreshes the list. m_businessManType records where the seller came from and goes into each
 * request.
 */
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.UI;
using System;
using UnityEngine;

namespace Game.ItemShop
{
    /// <summary>
    /// 道具杂货铺
    /// </summary>
    public class ItemShopModule : Module, IShopPresenter
    {
        private ItemShopView _shopView;
        private BuyItemView _buyItemView;
        private UIGridListView2 _listWidgetShop;
        private ItemListAdpater _itemListAdpater;
        /// <summary>
        /// Sent as Type in every buy request: OnOpen sets 1 when the businessman comes in the open
        /// bundle and 2 when it is read from the cache.
        /// </summary>
        private int m_businessManType = 2;

        public ItemShopModule()
        {
        }

        /// <summary>
        /// Both views are created once per load and reused across opens; the buy dialog's close
        /// button is routed to OnCloseClick, which closes the whole shop rather than just the
        /// dialog.
        /// </summary>
        public override void OnLoad(Bundle bundle)
        {
            RectTransform viewEntity = Manager<ViewManager>.Instance.LoadViewEntity("ItemShopView");
            _shopView = new ItemShopView(viewEntity);
            _shopView.SetPresenter(this);

            RectTransform viewEntity2 = Manager<ViewManager>.Instance.LoadViewEntity("BuyItemView");
            _buyItemView = new BuyItemView(viewEntity2);
            _buyItemView.OnCloseClick = OnCloseClick;
        }

        public override void OnUnload(Bundle bundle)
        {
            Manager<ViewManager>.Instance.UnloadViewEntity("ItemShopView");
            Manager<ViewManager>.Instance.UnloadViewEntity("BuyItemView");
        }

        public override void OnOpen(Bundle bundle)
        {
            _shopView.Show(AnimationShowType.Alpha, 0.35f, DG.Tweening.Ease.OutBack, 0f);
            if (bundle != null)
            {
                // The ShopMan entry, when present, lets the shop view animate its close toward
                // that node.
                if (bundle.objectDict.ContainsKey("ShopMan"))
                {
                    _shopView.SetShopMan(bundle.objectDict["ShopMan"]);
                }
            }
            // Init must run before SetData below, because it creates _itemListAdpater on the first
            // open.
            Init();
            // A businessman passed in ObjectValue takes priority over the cached one; with no
            // cached businessman the adapter keeps its previous data, or none on the first open.
            if (bundle != null && bundle.ObjectValue != null)
            {
                BusinessmanBase businessman = bundle.ObjectValue as BusinessmanBase;
                _itemListAdpater.SetData(businessman.GameItems);
                m_businessManType = 1;
            }
            else
            {
                BusinessmanBase businessman = CacheManager.GetData<BusinessmanBase>();
                if (businessman != null)
                {
                    _itemListAdpater.SetData(businessman.GameItems);
                }
                m_businessManType = 2;
            }
        }

        private void Init()
        {
            //初始化商店
            if (_listWidgetShop == null)
            {
                // Guarded by _listWidgetShop, so the adapter component is added to the scroll view
                // and the adapter is created only once, however many times the shop opens.
                var monoAdapter = _shopView.transform.Find("Content/ViewShop/ScrollView").gameObject.AddComponent<Framework.Core.MonoBehaviourAdapter.MonoBehaviourAdapter>();
                _listWidgetShop = new UIGridListView2();
                _listWidgetShop.InitMonoAdapter(monoAdapter);
                _itemListAdpater = new ItemListAdpater();
                _itemListAdpater.SetPresenter(this);
                _listWidgetShop.SetListAdapter(_itemListAdpater);
            }
        }

        public override void OnClose(Bundle bundle)
        {
            _shopView.Hide();
            _buyItemView.Hide();
        }

        public void OnCloseClick()
        {
            // Fades the shop out over 0.35 s and closes the module only when the fade completes,
            // so OnClose's Hide runs after the animation.
            _shopView.Hide(AnimationHideType.Alpha, 0.35f, DG.Tweening.Ease.InBack, 0f, () =>
            {
                Module.CloseModule(ModuleConfig.ItemShop);
            });
        }

        /// <summary>
        /// Looks up the unit price and display name in the config that matches the item's source,
        /// then opens the buy dialog; if ItemFrom is neither Goods nor TreasureKey, the price stays
        /// 0 and the name stays empty.
        /// </summary>
        public void OnItemBuy(int index, Item data)
        {
            int unitCost = 0;
            string itemName = string.Empty;
            if (data.ItemFrom == (int)ItemType.Goods)
            {
                GoodsConfig gc = CacheManager.GetData<GoodsConfig>();
                GoodsItem gi = gc.data.Find(x => x.ItemID == data.ItemID);
                unitCost = gi.Coin;
                itemName = gi.ItemName;
            }
            else if (data.ItemFrom == (int)ItemType.TreasureKey)
            {
                TreasureKeyConfig tc = CacheManager.GetData<TreasureKeyConfig>();
                TreasureKeyItem ti = tc.data.Find(x => x.KeyID == data.ItemID);
                unitCost = ti.Coin;
                itemName = ti.KeyName;
            }
            _buyItemView.SetData(data, unitCost, string.Empty, itemName);
            _buyItemView.Show(AnimationShowType.Alpha, 0.35f, DG.Tweening.Ease.OutBack, 0f);
            // The total is worked out when the player confirms: unit cost 30 and count 3 give cost
            // 90, while a count of 0 does nothing.
            _buyItemView.SetConfirmCallback(count =>
            {
                if (count == 0) return;
                int cost = unitCost * count;
                OnItemBuyConfirm(index, data, count, cost, itemName);
            });
        }

        public void OnItemBuyConfirm(int index, Item data, int count, int cost, string itemName)
        {
            // The coin check below is local, against the cached Player, and happens before any
            // request is sent.
            Player player = CacheManager.GetData<Player>();
            if (count == 0)
            {
                return;
            }
            if (player.Coin < cost)//金币不足
            {
                // Not enough coins: the dialog's ok button closes the buy dialog and opens the
                // Shop module, passing "coin" as its StringValue.
                Bundle bundle = new Bundle();
                bundle.StringValue = "阳光币不足！是否前往商城购买？";
                bundle.stringDict["ok"] = "前往";
                bundle.callbackDict["ok"] = () =>
                {
                    _buyItemView.Hide();
                    Bundle param = new Bundle();
                    param.StringValue = "coin";
                    Module.OpenModule(ModuleConfig.Shop, param);
                };
                bundle.stringDict["cancel"] = "取消";
                EventManager.Post(ModuleConfig.Dialog, bundle);
            }
            else
            {
                BusinessmanBuyReq req = new BusinessmanBuyReq()
                {
                    ItemID = data.ItemID,
                    ItemCount = count,
                    Type = m_businessManType,
                };
                FarmHttp.PostData<BusinessmanBuyResp>(FarmUrl.BusinessmanBuy, req, (err, businessmanBuyResp) =>
                {
                    // A transport error ends here with no message; server-side errors are shown in
                    // the else branch.
                    if (err != null) return;
                    if (businessmanBuyResp.ErrorCode == ErrorCode.Success)
                    {
                        _buyItemView.Hide();
                        Debug.Log("购买成功");
                        // After the server accepts, local state is brought in line: the item is
                        // added to the player, the shop's own Item, the one the list displays,
                        // loses count units, and the cost is taken from the cached coins.
                        PlayerInfo.AddItem(new Item{ItemCount = count, ItemFrom = data.ItemFrom, ItemID = data.ItemID});

                        data.ItemCount -= count;
                        Bundle bundle = new Bundle();
                        bundle.StringValue = string.Format("购买{0}成功。", itemName);
                        EventManager.Post(ModuleConfig.Dialog, bundle);
                        //移除阳光币
                        player.Coin -= cost;
                        Bundle b = new Bundle();
                        // The change.coin event lets other views show the new coin total.
                        EventManager.Post("change.coin", b);
                        if (_listWidgetShop != null)
                        {
                            // Redraws the rows after the stock change.
                            _listWidgetShop.Refresh();
                        }
                    }
                    else
                    {
                        Debug.Log("购买失败");
                        FarmHttp.ShowError(businessmanBuyResp);
                    }
                }, _shopView, true);
            }
        }
    
        /// <summary>
        /// Closes without the fade; ItemShopView calls this after its own shrink animation.
        /// </summary>
        public void CloseModule()
        {
            Module.CloseModule(ModuleConfig.ItemShop);
        }
    }
}
