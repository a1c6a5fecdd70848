/*
 * Runs the shop screen as a presenter. It loads a main shop view and five purchase dialogs, fills
 * five tabbed lists from cached config the first time each tab is opened, and turns user actions
 * into HTTP requests whose responses update the cached Player and post change events. A real-money
 * red-stone purchase first creates a trade on the server and then hands it to the AliPay or WeChat
 * SDK. For the AliPay and in-app WeChat paths, the SDK callback then asks the server for the
 * trade's state before balances and VIP rewards are applied. _currentTradeNo and _platform carry
 * the pending trade between those steps, so only the latest trade is tracked. OnLoad must run
 * before OnOpen and the handlers, since they use the views it builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.UI;
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using Framework.Native.AliPay;
using Framework.Native.WeChat;
using LitJson;
using UnityEngine;
using Item = Game.Common.FarmConfigData.Item;

namespace Game.Shop
{
  /// <summary>
  /// The module lifecycle hooks build and tear down the views. The IShopPresenter handlers below
  /// serve the views and list adapters, which are given this instance as their presenter.
  /// </summary>
  public class ShopModule : Module, IShopPresenter
  {
    private ShopView _shopView;
    private BuyDogView _buyDogView;
    private BuyDogFoodView _buyDogFoodView;
    private BuyExchangeView _buyExchangeView;
    private BuyRedStoneView _buyRedStoneView;
    private BuyGloveView _buyGloveView;
    /// <summary>
    /// One flag per tab index. InitTab sets a flag the first time it builds that tab, so later
    /// visits only repaint. InitTab maps indices 0 to 3 explicitly and sends any other index to the
    /// exchange tab.
    /// </summary>
    private bool[] _initFlag = new bool[6];

    /// <summary>
    /// Each list is created by InitTab and stays null until its tab is first opened. Code that
    /// calls Refresh on _listWidgetDog assumes the dog tab has already been built.
    /// </summary>
    private UIGridListView<DogListItem> _listWidgetDog;
    private UIGridListView<CoinListItem> _listWidgetCoin;
    private UIGridListView<RedStoneListItem> _listWidgetRedStone;
    private UIGridListView<EquipListItem> _listWidgetEquip;
    private UIGridListView<ExchangeListItem> _listWidgetExchange;

    /// <summary>
    /// OnProxyItemBuy indexes into this list to pick the event whose URL it opens.
    /// </summary>
    private List<GameEvent> _proxyEvents = new List<GameEvent>();

    /// <summary>
    /// Trade number from the last successful CreateGoldTrade response, read by the payment
    /// callbacks to query the server. Starting another purchase before the first callback arrives
    /// overwrites it.
    /// </summary>
    private string _currentTradeNo;
    /// <summary>
    /// Which payment SDK the pending trade was sent to, defaulting to AliPay. Each confirmation
    /// path returns early when this does not match its own platform, so an AliPay result cannot
    /// confirm a WeChat trade and the reverse.
    /// </summary>
    private Platform _platform = Platform.AliPay;

    private enum Platform
    {
      AliPay,
      WeChat
    }

    public override void OnLoad(Bundle bundle)
    {
      // Each view entity is loaded by name and wrapped in its view class. OnUnload releases the
      // same six names.
      RectTransform uiTransform = Manager<ViewManager>.Instance.LoadViewEntity("ShopView");
      _shopView = new ShopView(uiTransform);
      _shopView.BindPresenter(this);

      uiTransform = Manager<ViewManager>.Instance.LoadViewEntity("BuyDogFoodView");
      _buyDogFoodView = new BuyDogFoodView(uiTransform);
      _buyDogFoodView.BindPresenter(this);

      uiTransform = Manager<ViewManager>.Instance.LoadViewEntity("BuyDogView");
      _buyDogView = new BuyDogView(uiTransform);
      _buyDogView.BindPresenter(this);

      uiTransform = Manager<ViewManager>.Instance.LoadViewEntity("BuyExchangeView");
      _buyExchangeView = new BuyExchangeView(uiTransform);
      _buyExchangeView.BindPresenter(this);

      uiTransform = Manager<ViewManager>.Instance.LoadViewEntity("BuyRedStoneView");
      _buyRedStoneView = new BuyRedStoneView(uiTransform);
      _buyRedStoneView.SetPresenter(this);

      uiTransform = Manager<ViewManager>.Instance.LoadViewEntity("BuyGloveView");
      _buyGloveView = new BuyGloveView(uiTransform);
      _buyGloveView.BindPresenter(this);

      // The SDK callbacks are subscribed here and removed in OnUnload, so after unloading, payment
      // results no longer reach this module.
      AliPayMgr.Instance.OnAliPayPayCallback += OnAliPayCallback;
      WeChatMgr.Instance.OnWeChatPayCallback += OnWeChatPayCallback;
      WeChatMgr.Instance.OnWeChatMiniCallback += OnWeChatMiniCallback;
    }

    public override void OnUnload(Bundle bundle)
    {
      Manager<ViewManager>.Instance.UnloadViewEntity("ShopView");
      Manager<ViewManager>.Instance.UnloadViewEntity("BuyDogFoodView");
      Manager<ViewManager>.Instance.UnloadViewEntity("BuyDogView");
      Manager<ViewManager>.Instance.UnloadViewEntity("BuyExchangeView");
      Manager<ViewManager>.Instance.UnloadViewEntity("BuyRedStoneView");
      Manager<ViewManager>.Instance.UnloadViewEntity("BuyGloveView");

      // Removing the same method groups that OnLoad added means a later reload does not subscribe
      // twice.
      AliPayMgr.Instance.OnAliPayPayCallback -= OnAliPayCallback;
      WeChatMgr.Instance.OnWeChatPayCallback -= OnWeChatPayCallback;
      WeChatMgr.Instance.OnWeChatMiniCallback -= OnWeChatMiniCallback;
    }

    public override void OnOpen(Bundle bundle)
    {
      _shopView.Show(AnimationShowType.RightToLeft, 0.35f, DG.Tweening.Ease.OutBack);

      // The bundle's StringValue picks the starting tab: "coin" gives 1, "redStone" gives 2,
      // "equip" gives 3 and "exchange" gives 4. Anything else, including a null bundle, gives 0,
      // the dog tab. The toggle is set first, then InitTab builds or repaints that tab's list.
      if (bundle != null && bundle.StringValue == "redStone")
      {
        _shopView.SetToggleGroup(2);
        InitTab(2);
      }
      else if (bundle != null && bundle.StringValue == "coin")
      {
        _shopView.SetToggleGroup(1);
        InitTab(1);
      }
      else if (bundle != null && bundle.StringValue == "equip")
      {
        _shopView.SetToggleGroup(3);
        InitTab(3);
      }
      else if (bundle != null && bundle.StringValue == "exchange")
      {
        _shopView.SetToggleGroup(4);
        InitTab(4);
      }
      else
      {
        _shopView.SetToggleGroup(0);
        InitTab(0);
      }

      // Game events are cached under "GameEvents". On a cache miss they are fetched and stored, so
      // later opens skip the request. An error code calls InitProxy(null), while a transport error
      // returns without calling it.
      var gameEvents = CacheManager.GetData<List<GameEvent>>("GameEvents");
      if (gameEvents == null)
      {
        FarmHttp.PostData<GetEventsResp>(FarmUrl.GetEvents, new GetEventsReq(), (err, getEventResp) =>
        {
          if (err != null)
          {
            return;
          }

          if (getEventResp.ErrorCode == (int) ErrorCode.Ok)
          {
            CacheManager.SetData("GameEvents", getEventResp.Result);
            InitProxy(getEventResp.Result);
          }
          else
          {
            InitProxy(null);
          }
        }, _shopView);
      }
      else
      {
        InitProxy(gameEvents);
      }

      // gameParamConfig is used without a null check, so it must already be cached when the shop
      // opens. Each payment method is enabled when its ParamValue is "0". For WeChat,
      // WxPayPlatform "1" shows the mini-program button in place of in-app pay. Any other value,
      // or a missing entry, shows in-app pay. Example: Wxpay "0" with WxPayPlatform "1" leaves
      // only mini-program WeChat visible.
      var gameParamConfig = CacheManager.GetData<GameParamConfig>();
      var aliPayParams = gameParamConfig.data.Find(x => x.ParamName == "Alipay");
      _buyRedStoneView.SetAliPayActive(aliPayParams != null && aliPayParams.ParamValue == "0");

      var wechatPayParams = gameParamConfig.data.Find(x => x.ParamName == "Wxpay");
      if (wechatPayParams != null && wechatPayParams.ParamValue == "0")
      {
        var wechatPlatformParams = gameParamConfig.data.Find(x => x.ParamName == "WxPayPlatform");
        if (wechatPlatformParams != null && wechatPlatformParams.ParamValue == "1")
        {
          _buyRedStoneView.SetWechatPayActive(false);
          _buyRedStoneView.SetWechatMiniPayActive(true);
        }
        else
        {
          _buyRedStoneView.SetWechatPayActive(true);
          _buyRedStoneView.SetWechatMiniPayActive(false);
        }
      }
      else
      {
        _buyRedStoneView.SetWechatPayActive(false);
        _buyRedStoneView.SetWechatMiniPayActive(false);
      }
    }

    private void InitProxy(List<GameEvent> gameEvents)
    {
    }

    /// <summary>
    /// Builds a tab's list on first use and only repaints it afterwards. To build, it finds the
    /// tab's ScrollView under the shop view, attaches a MonoBehaviourAdapter to it, creates the
    /// grid list and an adapter with this module as presenter, then feeds the adapter its cached
    /// config. A missing config leaves the list empty. Example: index 3 uses ViewEquip and
    /// ItemCardConfig.
    /// </summary>
    private void InitTab(int index)
    {
      // Already built: repainting here avoids adding a second MonoBehaviourAdapter to the same
      // ScrollView.
      if (_initFlag[index])
      {
        if (index == 0)
        {
          _listWidgetDog.Repaint();
        }
        else if (index == 1)
        {
          _listWidgetCoin.Repaint();
        }
        else if (index == 2)
        {
          _listWidgetRedStone.Repaint();
        }
        else if (index == 3)
        {
          _listWidgetEquip.Repaint();
        }
        else
        {
          _listWidgetExchange.Repaint();
        }

        return;
      }

      // The flag is set before construction. The final else branch handles index 4 and any index
      // outside 0 to 3.
      _initFlag[index] = true;

      if (index == 0)
      {
        var monoAdapter = _shopView.transform.Find("Content/ViewRoot/ViewDog/ScrollView").gameObject.AddComponent<MonoBehaviourAdapter>();
        _listWidgetDog = new UIGridListView<DogListItem>();
        _listWidgetDog.InitMonoAdapter(monoAdapter);
        var adapter = new DogListAdpater();
        adapter.SetPresenter(this);
        _listWidgetDog.SetListAdapter(adapter);

        // Dogs come from DogConfig. The other tabs read CoinExchangeConfig, RechargeConfig,
        // ItemCardConfig and RealProductExchangeConfig, in tab order.
        var dogConfig = CacheManager.GetData<DogConfig>();
        if (dogConfig != null)
        {
          adapter.SetData(dogConfig.data);
        }
      }
      else if (index == 1)
      {
        var monoAdapter = _shopView.transform.Find("Content/ViewRoot/ViewCoin/ScrollView").gameObject.AddComponent<MonoBehaviourAdapter>();
        _listWidgetCoin = new UIGridListView<CoinListItem>();
        _listWidgetCoin.InitMonoAdapter(monoAdapter);
        var adapter = new CoinListAdpater();
        adapter.SetPresenter(this);
        _listWidgetCoin.SetListAdapter(adapter);

        var coinExchangeConfig = CacheManager.GetData<CoinExchangeConfig>();
        if (coinExchangeConfig != null)
        {
          adapter.SetData(coinExchangeConfig.data);
        }
      }
      else if (index == 2)
      {
        var monoAdapter = _shopView.transform.Find("Content/ViewRoot/ViewRedStone/ScrollView").gameObject.AddComponent<MonoBehaviourAdapter>();
        _listWidgetRedStone = new UIGridListView<RedStoneListItem>();
        _listWidgetRedStone.InitMonoAdapter(monoAdapter);
        var adapter = new RedStoneListAdpater();
        adapter.SetPresenter(this);
        _listWidgetRedStone.SetListAdapter(adapter);

        var rechargeConfig = CacheManager.GetData<RechargeConfig>();
        if (rechargeConfig != null)
        {
          adapter.SetData(rechargeConfig.data);
        }
      }
      else if (index == 3)
      {
        var monoAdapter = _shopView.transform.Find("Content/ViewRoot/ViewEquip/ScrollView").gameObject.AddComponent<MonoBehaviourAdapter>();
        _listWidgetEquip = new UIGridListView<EquipListItem>();
        _listWidgetEquip.InitMonoAdapter(monoAdapter);
        var adapter = new EquipListAdpater();
        adapter.SetPresenter(this);
        _listWidgetEquip.SetListAdapter(adapter);

        var itemCardConfig = CacheManager.GetData<ItemCardConfig>();
        if (itemCardConfig != null)
        {
          adapter.SetData(itemCardConfig.data);
        }
      }
      else
      {
        var monoAdapter = _shopView.transform.Find("Content/ViewRoot/ViewExchange/ScrollView").gameObject.AddComponent<MonoBehaviourAdapter>();
        _listWidgetExchange = new UIGridListView<ExchangeListItem>();
        _listWidgetExchange.InitMonoAdapter(monoAdapter);
        var adapter = new ExchangeListAdpater();
        adapter.SetPresenter(this);
        _listWidgetExchange.SetListAdapter(adapter);

        var realProductExchangeConfig = CacheManager.GetData<RealProductExchangeConfig>();
        if (realProductExchangeConfig != null)
        {
          adapter.SetData(realProductExchangeConfig.data);
        }
      }
    }

    public override void OnClose(Bundle bundle)
    {
      // Framework-driven close hides the view without an animation.
      _shopView.Hide();
    }

    public void OnCloseClick()
    {
      // The close button plays the hide tween and calls CloseModule("Shop") only from its
      // completion callback, so the module closes after the animation ends.
      _shopView.Hide(AnimationHideType.RightToLeft, 0.35f, DG.Tweening.Ease.InBack, 0f, () => { CloseModule("Shop"); });
    }

    /// <summary>
    /// Starts an AliPay red-stone purchase. productId is parsed with int.Parse, so non-numeric text
    /// throws before any request is sent. On success the server's Trade string goes to the AliPay
    /// SDK, and the trade number and platform are stored for OnAliPayCallback.
    /// </summary>
    public void OnAliPay(string productId)
    {
      var req = new CreateGoldTradeReq() {ChargeID = int.Parse(productId), Platform = "ali"};
      FarmHttp.PostData<CreateGoldTradeResp>(FarmUrl.CreateGoldTrade, req, (err, createGoldTradeResp) =>
      {
        if (err != null)
        {
          return;
        }

        if (createGoldTradeResp.ErrorCode == (int) ErrorCode.Ok)
        {
          AliPayMgr.Instance.Pay(createGoldTradeResp.Trade);
          _currentTradeNo = createGoldTradeResp.TradeNo;
          _platform = Platform.AliPay;
        }
        else
        {
          FarmHttp.ShowError(createGoldTradeResp);
        }
      }, null);
    }

    /// <summary>
    /// Handles the AliPay SDK result. Only code 1 with an AliPay trade pending goes on; anything
    /// else is logged as a failure. It then asks the server for the trade's state rather than
    /// relying on the SDK result, and applies balances only when TradeState is 1.
    /// </summary>
    public void OnAliPayCallback(int code, string result)
    {
      if (code != 1 || _platform != Platform.AliPay)
      {
        Debug.Log("支付失败");
        return;
      }

      // Read before the request, so the query targets the trade that was pending when the callback
      // arrived.
      var tradeNo = _currentTradeNo;
      var req = new GetGoldTradeReq() {TradeNo = tradeNo};
      Debug.Log("支付宝回调");

      FarmHttp.PostData<GetGoldTradeResp>(FarmUrl.GetGoldTrade, req, (err, getGoldTradeResp) =>
      {
        if (err != null)
        {
          return;
        }

        if (getGoldTradeResp.ErrorCode == (int) ErrorCode.Ok)
        {
          // Any state other than 1 ends quietly, with no toast and no balance change.
          if (getGoldTradeResp.TradeState != 1)
          {
            return;
          }

          // The cached balance is replaced by the server's GoldBalance rather than having Gold
          // added locally, so it matches the server.
          var player = CacheManager.GetData<Player>();
          player.Gold = getGoldTradeResp.GoldBalance;

          var vipRewards = new List<Item>();
          var goldReward = new Item();
          goldReward.ItemFrom = (int) ItemType.RedStone;
          goldReward.ItemID = 2;
          goldReward.ItemCount = getGoldTradeResp.Gold;

          // A VIP reward applies only when the server reports a nonzero level that differs from
          // the cached one. The reward item id is level + 1. Example: server VipLevel 2 against a
          // cached 1 looks up Vip item 3. If the player doesn't own it, a one-count item is
          // created, added to the inventory and queued for the reward popup.
          if (getGoldTradeResp.VipLevel != 0 && getGoldTradeResp.VipLevel != player.VipLevel)
          {
            player.VipLevel = getGoldTradeResp.VipLevel;
            var vipReward = PlayerInfo.GetItem((int) ItemType.Vip, getGoldTradeResp.VipLevel + 1);
            if (vipReward == null)
            {
              vipReward = new Item();
              vipReward.ItemFrom = (int) ItemType.Vip;
              vipReward.ItemID = getGoldTradeResp.VipLevel + 1;
              vipReward.ItemCount = 1;
              vipRewards.Add(vipReward);
              // 添加vip礼品到背包
              PlayerInfo.AddItem(vipReward);
            }
          }

          player.Gold = getGoldTradeResp.GoldBalance;
          // Other UI listening for change.redStone can refresh from the cached Player, which is
          // already updated at this point.
          EventManager.Post("change.redStone");

          // The reward module opens only when a new VIP item was created. The toast always reports
          // the red stones gained from this trade.
          if (vipRewards.Count > 0)
          {
            var rewardBundle = new Bundle();
            rewardBundle.ObjectValue = vipRewards;
            OpenModule("Reward", rewardBundle);
          }

          var toastBundle = new Bundle();
          toastBundle.StringValue = string.Format("支付成功, 获得{0}红宝石！", getGoldTradeResp.Gold);
          EventManager.Post("Toast", toastBundle);
        }
        else
        {
          FarmHttp.ShowError(getGoldTradeResp);
        }
      }, _shopView);
    }

    /// <summary>
    /// Starts in-app WeChat pay. Trade creation works as in OnAliPay but with platform "wx". Here
    /// the Trade string is JSON, parsed into WxTrade, and its fields are passed to the SDK, with
    /// the timestamp converted to text. The trade number is stored before Pay is invoked.
    /// </summary>
    public void OnWechatPay(string productId)
    {
      var req = new CreateGoldTradeReq() {ChargeID = int.Parse(productId), Platform = "wx"};
      FarmHttp.PostData<CreateGoldTradeResp>(FarmUrl.CreateGoldTrade, req, (err, createGoldTradeResp) =>
      {
        if (err != null)
        {
          return;
        }

        if (createGoldTradeResp.ErrorCode == (int) ErrorCode.Ok)
        {
          _currentTradeNo = createGoldTradeResp.TradeNo;
          var wxTrade = JsonMapper.ToObject<WxTrade>(createGoldTradeResp.Trade);
          var appId = wxTrade.AppId;
          var partnerId = wxTrade.PartnerId;
          var prepayId = wxTrade.PrepayId;
          var nonce = wxTrade.NonceStr;
          var timeStamp = wxTrade.TimeStamp.ToString();
          var package = wxTrade.Package;
          var sign = wxTrade.Sign;
          WeChatMgr.Instance.Pay(appId, partnerId, prepayId, nonce, timeStamp, package, sign);
          _platform = Platform.WeChat;
        }
        else
        {
          FarmHttp.ShowError(createGoldTradeResp);
        }
      }, _shopView);
    }

    /// <summary>
    /// Only WXSuccess forwards the stored trade number to OnPayCallback. Other codes are just
    /// logged with their value.
    /// </summary>
    public void OnWeChatPayCallback(int code, string orderId)
    {
      if (code == (int) WXErrCode.WXSuccess)
      {
        var tradeNo = _currentTradeNo;
        Debug.Log(code);
        OnPayCallback(tradeNo);
      }
      else
      {
        Debug.Log($"微信支付失败 code : {code}");
      }
    }

    /// <summary>
    /// Server-side confirmation of a WeChat trade, following the AliPay path step for step. It
    /// returns when the pending platform is not WeChat. It stops only for TradeState 2 and applies
    /// the result for every other state.
    /// </summary>
    private void OnPayCallback(string tradeNo)
    {
      if (_platform != Platform.WeChat)
      {
        return;
      }

      Debug.Log("微信支付回调");

      var req = new GetGoldTradeReq() {TradeNo = tradeNo};
      FarmHttp.PostData<GetGoldTradeResp>(FarmUrl.GetGoldTrade, req, (err, getGoldTradeResp) =>
      {
        if (err != null)
        {
          return;
        }

        if (getGoldTradeResp.ErrorCode == (int) ErrorCode.Ok)
        {
          if (getGoldTradeResp.TradeState == 2)
          {
            return;
          }

          var player = CacheManager.GetData<Player>();
          player.Gold = getGoldTradeResp.GoldBalance;

          var vipRewards = new List<Item>();
          var goldReward = new Item();
          goldReward.ItemFrom = (int) ItemType.RedStone;
          goldReward.ItemID = 2;
          goldReward.ItemCount = getGoldTradeResp.Gold;

          if (getGoldTradeResp.VipLevel != 0 && getGoldTradeResp.VipLevel != player.VipLevel)
          {
            player.VipLevel = getGoldTradeResp.VipLevel;
            var vipReward = PlayerInfo.GetItem((int) ItemType.Vip, getGoldTradeResp.VipLevel + 1);
            if (vipReward == null)
            {
              vipReward = new Item();
              vipReward.ItemFrom = (int) ItemType.Vip;
              vipReward.ItemID = getGoldTradeResp.VipLevel + 1;
              vipReward.ItemCount = 1;
              vipRewards.Add(vipReward);
              // 添加vip礼品到背包
              PlayerInfo.AddItem(vipReward);
            }
          }

          player.Gold = getGoldTradeResp.GoldBalance;
          EventManager.Post("change.redStone");

          if (vipRewards.Count > 0)
          {
            var rewardBundle = new Bundle();
            rewardBundle.ObjectValue = vipRewards;
            OpenModule("Reward", rewardBundle);
          }

          var toastBundle = new Bundle();
          toastBundle.StringValue = string.Format("支付成功, 获得{0}红宝石！", getGoldTradeResp.Gold);
          EventManager.Post("Toast", toastBundle);
        }
        else
        {
          FarmHttp.ShowError(getGoldTradeResp);
        }
      }, _shopView);
    }

    /// <summary>
    /// Mini-program WeChat pay. It creates the trade with platform "OtherWX", reads the Path field
    /// from the Trade JSON and launches the mini program at that path, then marks WeChat as the
    /// pending platform.
    /// </summary>
    public void OnWechatMiniPay(string productId)
    {
      var req = new CreateGoldTradeReq() {ChargeID = int.Parse(productId), Platform = "OtherWX"};
      FarmHttp.PostData<CreateGoldTradeResp>(FarmUrl.CreateGoldTrade, req, (err, createGoldTradeResp) =>
      {
        if (err != null)
        {
          return;
        }

        if (createGoldTradeResp.ErrorCode == (int) ErrorCode.Ok)
        {
          var miniProgramId = "YOUR_MINI_PROGRAM_ID";

          var data = JsonMapper.ToObject(createGoldTradeResp.Trade);
          // The cast expects the Trade JSON to have a Path field holding a string.
          var path = (string) data["Path"];
          WeChatMgr.Instance.LaunchMiniProgram(miniProgramId, path);
          _platform = Platform.WeChat;
        }
        else
        {
          FarmHttp.ShowError(createGoldTradeResp);
        }
      }, _shopView);
    }

    private void OnWeChatMiniCallback(string extraData)
    {
    }

    /// <summary>
    /// Redeems a recharge card. An empty or null card number shows a toast and sends nothing. The
    /// request carries an MD5 Sign built from player id, card number and a fixed suffix, joined in
    /// that order, so reordering the parts changes the digest.
    /// </summary>
    public void OnExchangeCardClick(string cardNo)
    {
      if (string.IsNullOrEmpty(cardNo))
      {
        var bundle = new Bundle();
        bundle.StringValue = "请输入正确的卡号！";
        EventManager.Post("Toast", bundle);
        return;
      }

      var player = CacheManager.GetData<Player>();
      var md5File = player.PlayerID + cardNo+"YOUR_SIGN_SALT";
      var md5Str = FarmTool.MD5(md5File);
      var req = new UseRechargeReq {Sign = md5Str,CardID = cardNo};

      FarmHttp.PostData<UseRechargeResp>(FarmUrl.UseRecharge, req, (err, useRechargeResp) =>
      {
        if (err != null)
        {
          return;
        }

        if (useRechargeResp.ErrorCode == (int) ErrorCode.Ok)
        {
          var vipRewards = new List<Item>();
          var goldReward = new Item();
          goldReward.ItemFrom = (int) ItemType.RedStone;
          goldReward.ItemID = 2;
          goldReward.ItemCount = useRechargeResp.Gold - player.Gold;

          // Same VIP rule as the payment callbacks: a nonzero level that differs from the cached
          // one grants Vip item level + 1 if the player doesn't already own it.
          if (useRechargeResp.VipLevel != 0 && useRechargeResp.VipLevel != player.VipLevel)
          {
            player.VipLevel = useRechargeResp.VipLevel;
            var vipReward = PlayerInfo.GetItem((int) ItemType.Vip, useRechargeResp.VipLevel + 1);
            if (vipReward == null)
            {
              vipReward = new Item();
              vipReward.ItemFrom = (int) ItemType.Vip;
              vipReward.ItemID = useRechargeResp.VipLevel + 1;
              vipReward.ItemCount = 1;
              vipRewards.Add(vipReward);
              // 添加vip礼品到背包
              PlayerInfo.AddItem(vipReward);
            }
          }

          // The response's Gold is treated as the new total: it replaces the cached balance
          // directly, and the earlier difference from the old balance is the amount gained.
          player.Gold = useRechargeResp.Gold;
          
          var redStoneBundle = new Bundle();
          EventManager.Post("change.redStone");

          // The reward module opens here even when vipRewards is empty.
          var rewardBundle = new Bundle();
          rewardBundle.ObjectValue = vipRewards;
          OpenModule("Reward", rewardBundle);
        }
        else
        {
          FarmHttp.ShowError(useRechargeResp);
        }
      });
    }

    /// <summary>
    /// Opens the chosen event's EventUrl with Application.OpenURL. index must lie within
    /// _proxyEvents, or the indexer throws.
    /// </summary>
    public void OnProxyItemBuy(int index)
    {
      var gameEvent = _proxyEvents[index];
      Application.OpenURL(gameEvent.EventUrl);
    }

    /// <summary>
    /// Row 0 of the dog tab opens the dog food dialog. Every other row opens the dog dialog for its
    /// DogItem. Each open sets a fresh confirm callback, so confirming uses the row that opened the
    /// dialog.
    /// </summary>
    public void OnDogBuy(int index, DogItem data)
    {
      if (index == 0)
      {
        _buyDogFoodView.Show(AnimationShowType.RightToLeft, 0.35f, DG.Tweening.Ease.OutBack);
        _buyDogFoodView.SetConfirmCallback((count, cost) => { OnBuyDogFoodConfirm(count, cost); });
      }
      else
      {
        _buyDogView.Show(AnimationShowType.RightToLeft, 0.35f, DG.Tweening.Ease.OutBack);
        _buyDogView.SetData(data);
        _buyDogView.SetConfirmCallback(() => { OnDogBuyConfirm(index, data); });
      }
    }

    /// <summary>
    /// Checks cached coins before any request. If coins are short, a dialog's ok button hides the
    /// dog dialog and switches to the coin tab (1). Otherwise it posts BuyDog, and on success adds
    /// the dog to the inventory, refreshes the dog list and offers to switch to it through
    /// OnDogUseConfirm.
    /// </summary>
    public void OnDogBuyConfirm(int index, DogItem data)
    {
      var player = CacheManager.GetData<Player>();
      if (player.Coin < data.Coin)
      {
        var bundle = new Bundle();
        bundle.StringValue = "阳光币不足！是否前往商城购买？";
        bundle.stringDict["ok"] = "前往";
        bundle.callbackDict["ok"] = () =>
        {
          _buyDogView.Hide();
          _shopView.SetToggleGroup(1);
        };
        bundle.stringDict["cancel"] = "取消";
        EventManager.Post("Dialog", bundle);
        return;
      }

      var req = new BuyDogReq() {Dog = data.Dog};
      FarmHttp.PostData<BuyDogResp>(FarmUrl.BuyDog, req, (err, buyDogResp) =>
      {
        if (err != null)
        {
          return;
        }

        if (buyDogResp.ErrorCode == (int) ErrorCode.Ok)
        {
          Debug.Log("购买成功");

          var dogItem = new Item();
          dogItem.ItemCount = 1;
          dogItem.ItemFrom = (int) ItemType.Dog;
          dogItem.ItemID = data.Dog;
          PlayerInfo.AddItem(dogItem);
          _listWidgetDog.Refresh();

          var bundle = new Bundle();
          bundle.StringValue = string.Format("购买{0}成功,是否立即使用。", data.Description);
          bundle.stringDict["ok"] = "使用";
          bundle.callbackDict["ok"] = () => { OnDogUseConfirm(dogItem); };
          bundle.stringDict["cancel"] = "取消";
          bundle.callbackDict["cancel"] = () => { };
          EventManager.Post("Dialog", bundle);
          // Coins are reduced by the config price here rather than read back from the response,
          // unlike the other purchases.
          player.Coin -= data.Coin;
          var rewardBundle = new Bundle();
          EventManager.Post("change.coin");

          _buyDogView.Hide();
        }
        else
        {
          Debug.Log("购买失败");
          FarmHttp.ShowError(buyDogResp);
        }
      }, _shopView);
    }

    /// <summary>
    /// count and cost come from the dog food dialog, and cost is checked against cached coins
    /// first. On success, count dog food is added as a Cost-type item whose id is the DogFood type
    /// value, and the server's Balance replaces the cached coins.
    /// </summary>
    public void OnBuyDogFoodConfirm(int count, int cost)
    {
      var player = CacheManager.GetData<Player>();
      if (player.Coin < cost)
      {
        var bundle = new Bundle();
        bundle.StringValue = "阳光币不足！是否前往商城购买？";
        bundle.stringDict["ok"] = "前往";
        bundle.callbackDict["ok"] = () =>
        {
          _buyDogFoodView.Hide();
          _shopView.SetToggleGroup(1);
        };
        bundle.stringDict["cancel"] = "取消";
        EventManager.Post("Dialog", bundle);
        return;
      }

      var req = new BuyDogFoodReq() {ItemCount = count};
      FarmHttp.PostData<BuyDogFoodResp>(FarmUrl.BuyDogFood, req, (err, buyDogFoodResp) =>
      {
        if (err != null)
        {
          return;
        }

        if (buyDogFoodResp.ErrorCode == (int) ErrorCode.Ok)
        {
          _buyDogFoodView.Hide();
          Debug.Log("购买成功");

          var foodItem = new Item();
          foodItem.ItemCount = count;
          foodItem.ItemFrom = (int) ItemType.Cost;
          foodItem.ItemID = (int) ItemType.DogFood;
          PlayerInfo.AddItem(foodItem);

          _listWidgetDog.Refresh();

          var bundle = new Bundle();
          bundle.StringValue = string.Format("成功购买{0}份狗粮", count);
          EventManager.Post("Dialog", bundle);
          player.Coin = buyDogFoodResp.Balance;
          var goldBundle = new Bundle();
          EventManager.Post("change.coin");

          _buyDogView.Hide();
        }
        else
        {
          Debug.Log("购买失败");
          FarmHttp.ShowError(buyDogFoodResp);
        }
      });
    }

    /// <summary>
    /// Red stones (player.Gold) are checked against the price, then a confirm dialog asks the
    /// player. Only its ok button goes on to OnCoinBuyConfirm.
    /// </summary>
    public void OnCoinBuy(int index, CoinExchangeItem data)
    {
      var player = CacheManager.GetData<Player>();
      if (player.Gold < data.Gold)
      {
        var bundle = new Bundle();
        bundle.StringValue = "元宝不足";
        EventManager.Post("Toast", bundle);
        return;
      }

      var confirmBundle = new Bundle();
      confirmBundle.StringValue = $"是否花费{data.Gold}红宝石来购买{data.Coin}阳光币？";
      confirmBundle.stringDict["ok"] = "确定";
      confirmBundle.callbackDict["ok"] = () => { OnCoinBuyConfirm(index, data); };
      confirmBundle.stringDict["cancel"] = "取消";
      EventManager.Post("Dialog", confirmBundle);
    }

    /// <summary>
    /// Both balances come from the response, so coins and red stones update together and both
    /// change events are posted.
    /// </summary>
    public void OnCoinBuyConfirm(int index, CoinExchangeItem data)
    {
      var req = new BuyCoinReq() {ProductID = data.ProductID};
      FarmHttp.PostData<BuyCoinResp>(FarmUrl.BuyCoin, req, (err, buyCoinResp) =>
      {
        if (err != null)
        {
          return;
        }

        if (buyCoinResp.ErrorCode == (int) ErrorCode.Ok)
        {
          var player = CacheManager.GetData<Player>();
          player.Coin = buyCoinResp.Balance;
          player.Gold = buyCoinResp.GoldBalance;

          var bundle = new Bundle();
          bundle.StringValue = string.Format("成功购买{0}阳光币。", data.Coin);
          EventManager.Post("Dialog", bundle);
          EventManager.Post("change.coin");
          EventManager.Post("change.redStone");
        }
        else
        {
          Debug.Log("购买失败");
          FarmHttp.ShowError(buyCoinResp);
        }
      });
    }

    public void OnRedStoneBuy(int index, RechargeItem data)
    {
      // The recharge item is loaded into the dialog before it is shown.
      _buyRedStoneView.ShowRechargeMoneyView(data);
      _buyRedStoneView.Show(AnimationShowType.RightToLeft, 0.35f, DG.Tweening.Ease.OutBack);
    }

    public void OnEquipBuy(int index, ItemCardItem data)
    {
      _buyGloveView.Show(AnimationShowType.RightToLeft, 0.35f, DG.Tweening.Ease.OutBack);
      _buyGloveView.SetData(data);
      // The glove dialog's confirm callback supplies the chosen price tier as gloveIndex.
      _buyGloveView.SetConfirmCallback(gloveIndex => { OnGloveBuyConfirm(index, data, gloveIndex); });
    }

    /// <summary>
    /// data.Coin is a comma-separated price list indexed by gloveIndex. Example: Coin "100,250,600"
    /// with gloveIndex 1 checks 250 against cached coins. The server is sent the tier index, not
    /// the price. gloveIndex must be within the list and each entry numeric, or the lookup or parse
    /// throws.
    /// </summary>
    public void OnGloveBuyConfirm(int index, ItemCardItem data, int gloveIndex)
    {
      var player = CacheManager.GetData<Player>();

      var leftCoin = data.Coin.Split(',');

      if (player.Coin < int.Parse(leftCoin[gloveIndex]))
      {
        var bundle = new Bundle();
        bundle.StringValue = "阳光币不足！是否前往商城购买？";
        bundle.stringDict["ok"] = "前往";
        bundle.callbackDict["ok"] = () => { _shopView.SetToggleGroup(1); };
        bundle.stringDict["cancel"] = "取消";
        EventManager.Post("Dialog", bundle);
        return;
      }

      var req = new BuyItemCardReq() {Index = gloveIndex, CardID = data.CardID};
      FarmHttp.PostData<BuyItemCardResp>(FarmUrl.BuyItemCard, req, (err, buyItemCardResp) =>
      {
        if (err != null)
        {
          return;
        }

        if (buyItemCardResp.ErrorCode == (int) ErrorCode.Ok)
        {
          Debug.Log("购买成功");
          // After a successful purchase the player's cards are fetched again and cached under
          // "PlayerItemCards". The success dialog and coin update below run without waiting for
          // that request.
          GetMyCardsReq getMyCardsReq = new GetMyCardsReq();
          FarmHttp.PostData<GetMyCardsResp>(FarmUrl.GetMyCards, getMyCardsReq, (e, getMyCardResp) =>
          {
            if (e != null)
            {
              return;
            }

            if (getMyCardResp.ErrorCode == (int) ErrorCode.Ok)
            {
              CacheManager.SetData("PlayerItemCards", getMyCardResp.Result);
            }
          });

          var bundle = new Bundle();
          bundle.StringValue = string.Format("购买{0}成功。", data.CardName);
          EventManager.Post("Dialog", bundle);
          player.Coin = buyItemCardResp.Balance;
          EventManager.Post("change.coin");
        }
        else
        {
          Debug.Log("购买失败");
          FarmHttp.ShowError(buyItemCardResp);
        }
      }, _shopView);
    }

    /// <summary>
    /// A real-product exchange needs VIP level 1 or higher and enough cached coins before the
    /// dialog opens. The dialog is then filled with the saved QQ and mobile histories.
    /// </summary>
    public void OnExchangeBuy(int index, RealProductExchangeItem data)
    {
      var player = CacheManager.GetData<Player>();
      if (player.VipLevel <= 0)
      {
        var bundle = new Bundle();
        bundle.StringValue = "VIP等级达到1以上才可以兑换实物奖励！";
        EventManager.Post("Toast", bundle);
        return;
      }

      if (player.Coin < data.Coin)
      {
        var bundle = new Bundle();
        bundle.StringValue = "阳光币不足！";
        EventManager.Post("Toast", bundle);
        return;
      }

      _buyExchangeView.Show(AnimationShowType.RightToLeft,
        0.35f, DG.Tweening.Ease.OutBack);

      List<string> qqs = GetQQHistorys();
      List<string> mobiles = GetMobileHistorys();
      _buyExchangeView.SetQQHistory(qqs);
      _buyExchangeView.SetMobileHistory(mobiles);
      _buyExchangeView.SetConfirmCallback((qq, mobile) => { OnExchangeBuyConfirm(qq, mobile, index, data); });
    }

    /// <summary>
    /// The history is stored in PlayerPrefs as a JSON string array. A missing or empty key yields
    /// an empty list. A new List is returned each time, so callers can change it and save it with
    /// SetQQHistorys.
    /// </summary>
    public List<string> GetQQHistorys()
    {
      var qqHistoryStr = PlayerPrefs.GetString("history_qq");
      string[] qqHistorys;
      if (!String.IsNullOrEmpty(qqHistoryStr))
      {
        qqHistorys = JsonMapper.ToObject<string[]>(qqHistoryStr);
      }
      else
      {
        qqHistorys = new string[] { };
      }

      return new List<string>(qqHistorys);
    }

    public void SetQQHistorys(List<string> qqs)
    {
      var qqHistorys = JsonMapper.ToJson(qqs);
      PlayerPrefs.SetString("history_qq", qqHistorys);
    }

    /// <summary>
    /// Same as the QQ history, stored under "history_mobile".
    /// </summary>
    public List<string> GetMobileHistorys()
    {
      var mobileHistoryStr = PlayerPrefs.GetString("history_mobile");
      string[] mobileHistorys;
      if (!String.IsNullOrEmpty(mobileHistoryStr))
      {
        mobileHistorys = JsonMapper.ToObject<string[]>(mobileHistoryStr);
      }
      else
      {
        mobileHistorys = new string[] { };
      }

      return new List<string>(mobileHistorys);
    }

    public void SetMobileHistorys(List<string> mobiles)
    {
      var mobileHistorys = JsonMapper.ToJson(mobiles);
      PlayerPrefs.SetString("history_mobile", mobileHistorys);
    }

    /// <summary>
    /// Switches the farm's active dog on the server. On success the cached Farm, if present, gets
    /// the new dog id and DogExpried set to the current local time, and the dog list is refreshed.
    /// </summary>
    public void OnDogUseConfirm(Item data)
    {
      var self = this;

      var req = new ChangeDogReq() {Dog = data.ItemID};
      FarmHttp.PostData<ChangeDogResp>(FarmUrl.ChangeDog, req, (err, changeDogResp) =>
      {
        if (err != null)
        {
          return;
        }

        if (changeDogResp.ErrorCode == (int) ErrorCode.Ok)
        {
          Debug.Log("切换狗成功");
          var farm = CacheManager.GetData<Farm>();
          if (farm != null)
          {
            farm.Dog = data.ItemID;
            farm.DogExpried = DateTime.Now;
          }

          self._listWidgetDog.Refresh();

          var bundle = new Bundle();
          bundle.StringValue = "切换成功！";
          EventManager.Post("Toast", bundle);
        }
        else
        {
          FarmHttp.ShowError(changeDogResp);
        }
      });
    }

    /// <summary>
    /// QQ needs at least 5 characters and mobile exactly 11; only length is checked. A new value is
    /// appended to its history, which holds at most 10 entries, dropping the oldest: an 11th
    /// distinct QQ removes entry 0. Histories are saved before the request, so they are kept even
    /// if the exchange fails.
    /// </summary>
    public void OnExchangeBuyConfirm(string qq, string mobile, int index, RealProductExchangeItem data)
    {
      if (qq == null || qq.Length < 5)
      {
        var bundle = new Bundle();
        bundle.StringValue = "请正确填写QQ号码！";
        EventManager.Post("Toast", bundle);
        return;
      }

      if (mobile == null || mobile.Length != 11)
      {
        var bundle = new Bundle();
        bundle.StringValue = "请正确填写手机号码！";
        EventManager.Post("Toast", bundle);
        return;
      }

      List<string> qqs = GetQQHistorys();
      List<string> mobiles = GetMobileHistorys();
      if (!qqs.Contains(qq))
      {
        qqs.Add(qq);
        if (qqs.Count > 10)
        {
          qqs.RemoveAt(0);
        }

        SetQQHistorys(qqs);
        _buyExchangeView.SetQQHistory(qqs);
      }

      if (!mobiles.Contains(mobile))
      {
        mobiles.Add(mobile);
        if (mobiles.Count > 10)
        {
          mobiles.RemoveAt(0);
        }

        SetMobileHistorys(mobiles);
        _buyExchangeView.SetMobileHistory(mobiles);
      }

      var req = new RealProductBuyReq() {ProductID = data.ProductID, QQ = qq, Mobile = mobile};
      FarmHttp.PostData<RealProductBuyResp>(FarmUrl.RealProductBuy, req, (err, realProductBuyResp) =>
      {
        if (err != null)
        {
          return;
        }

        if (realProductBuyResp.ErrorCode == (int) ErrorCode.Ok)
        {
          _buyExchangeView.Hide();
          var bundle = new Bundle();
          bundle.StringValue = "兑换物品成功，请在“兑换记录”中查看进度!";
          EventManager.Post("Toast", bundle);
        }
        else
        {
          FarmHttp.ShowError(realProductBuyResp);
        }
      }, _shopView);
    }

    public void OnExchangeRealRecordClick()
    {
      OpenModule("RealExchangeRecord");
    }

    /// <summary>
    /// A tab change updates the view first, then builds or repaints that tab's list.
    /// </summary>
    public void OnToggleGroupChange(int index)
    {
      _shopView.OnViewIndexChange(index);
      InitTab(index);
    }

    public void OnToggleGroupRechargeChange(int index)
    {
    }
  }
}
