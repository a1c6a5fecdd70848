/*
 * Drives the game client through scripted UI steps against a running server, then checks both the
 * printed UI text and the server's own records for the shops, red-stone recharges, recharge cards,
 * real-product exchanges and the auction. Each test opens a GameSession and sends a script of
 * wait, click, type and show steps through Play, sometimes after a Send and WaitFor that capture a
 * baseline first. The assertions then search the printed text. Each test also locks session.State
 * and reads the single player and the world tables, so the server's records must agree with what
 * the UI showed. PlayAs lets a test change the seeded player or the server's data files before the
 * session exists, and Count reads item stacks for before-and-after comparisons.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The shops and the auction, played from the Hall.
    /// </summary>
    public class JobsShopTests
    {
        /// <summary>
        /// Path to the rows of the shop's dog tab, addressed by appending a row index. The tests
        /// use row 0 for dog food and row 1 for a dog.
        /// </summary>
        const string DogList = "ShopView/Content/ViewRoot/ViewDog/ScrollView/Viewport/Content";

        /// <summary>
        /// Shared opening script. It waits for the hall to load, then clicks home and shop in the
        /// bottom menu, so a test that starts with it begins in the shop with the dog list
        /// reachable.
        /// </summary>
        static readonly string[] OpenShop =
        {
            "wait 5", "click HallInfoView/Content/BottomMenu/BtnHome", "wait 1", "click HallInfoView/Content/BottomMenu/BtnShop", "wait 2",
        };

        /// <summary>
        /// Puts the test's own steps after a shared opening such as OpenShop, start first. Concat
        /// builds a new array, so the shared opening is not altered between tests.
        /// </summary>
        static string[] Steps(string[] start, params string[] more)
        {
            return start.Concat(more).ToArray();
        }

        /// <summary>
        /// Runs test against a server whose new players start as change makes the seed's player (VIP, coins);
        /// files may change the other tables in the server's files folder.
        /// </summary>
        static void PlayAs(Action<JsonObject> change, Action<GameSession> test, Action<string> files = null)
        {
            // The seed callback gets the whole seed document but passes only its Player object to
            // change, so edits such as VipLevel or Coin are in place before play begins. The using
            // block disposes the session even when test throws.
            using (var session = new GameSession(seed => change((JsonObject)seed["Player"]), files))
            {
                test(session);
            }
        }

        /// <summary>
        /// Buys the dog in row 1 starting from the default 5000 coins. The balance ends at 2000, so
        /// the dog costs 3000. Accepting the dialog's offer to use the dog at once shows the switch
        /// toast, turns the row's buy button into its disabled form and sets Farm.Dog to 2. The dog
        /// is also added to the bag as item 2 from source 6.
        /// </summary>
        [Fact]
        public void BuyADogAndUseItAtOnce()
        {
            using (var session = new GameSession())
            {
                string output = session.Play(Steps(OpenShop,
                    "click " + DogList + "/1/Content/BtnBuy", "wait 1", "click BuyDogView/Content/BtnBuy", "wait 2", "show DialogView",
                    "click DialogView/Content/BtnGroup/BtnOk", "wait 2", "show ToastView", "show " + DogList + "/1", "show HallInfoView/Content/UserInfo/Coin"));

                Assert.Contains("DialogView/Content/LabelContent text=\"购买狼狗成功,是否立即使用。\"", output);
                Assert.Contains("ToastView/Content/Label text=\"切换成功！\"", output);
                Assert.Contains(DogList + "/1/Content/BtnBuyDisable", output);
                Assert.Contains("HallInfoView/Content/UserInfo/Coin/TextValue text=\"2000\"", output);
                // Reads the server's records under the lock on State while the session is still
                // running, so they can be compared with what the UI printed.
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(2000, me.Player.Coin);
                    Assert.Contains(me.Items, x => x.ItemFrom == 6 && x.ItemID == 2 && x.ItemCount == 1);
                    Assert.Equal(2, me.Farm.Dog);
                }
            }
        }

        /// <summary>
        /// Typing 3 into the count and then pressing add makes 4 portions. The price label reads
        /// 200 for all four, and the balance falls from 5000 to 4800.
        /// </summary>
        [Fact]
        public void BuyDogFood()
        {
            using (var session = new GameSession())
            {
                string output = session.Play(Steps(OpenShop,
                    "click " + DogList + "/0/Content/BtnBuy", "wait 1", "type BuyDogFoodView/Content/Count/LabelValue 3",
                    "click BuyDogFoodView/Content/Count/BtnAdd", "show BuyDogFoodView/Content/Price", "click BuyDogFoodView/Content/BtnBuy", "wait 2",
                    "show DialogView", "show HallInfoView/Content/UserInfo/Coin"));

                Assert.Contains("BuyDogFoodView/Content/Price/LabelValue text=\"200\"", output);
                Assert.Contains("DialogView/Content/LabelContent text=\"成功购买4份狗粮\"", output);
                Assert.Contains("HallInfoView/Content/UserInfo/Coin/TextValue text=\"4800\"", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(4800, me.Player.Coin);
                    // Source 10, id 3 is the dog-food stack. The expected 9 is the seed's own
                    // stack plus the 4 just bought.
                    Assert.Contains(me.Items, x => x.ItemFrom == 10 && x.ItemID == 3 && x.ItemCount == 9);
                }
            }
        }

        /// <summary>
        /// Clicking the coin counter opens the shop on its coin tab. Red stones are kept in
        /// Player.Gold. Row 1 trades 50 red stones for 5500 coins, taking the default 5000 coins
        /// and 100 stones to 10500 and 50. Row 2 is then tried with only 50 stones left; the client
        /// refuses it with a toast, and both balances stay as the first exchange left them.
        /// </summary>
        [Fact]
        public void ExchangeRedStonesForCoins()
        {
            const string coinList = "ShopView/Content/ViewRoot/ViewCoin/ScrollView/Viewport/Content";
            using (var session = new GameSession())
            {
                string output = session.Play("wait 5", "click HallInfoView/Content/UserInfo/Coin", "wait 2",
                    "click " + coinList + "/1/Content/BtnBuy", "wait 1", "show DialogView", "click DialogView/Content/BtnGroup/BtnOk", "wait 2",
                    "show DialogView", "show HallInfoView/Content/UserInfo", "click DialogView/Content/BtnGroup/BtnOk", "wait 1",
                    "click " + coinList + "/2/Content/BtnBuy", "wait 1", "show ToastView");

                Assert.Contains("DialogView/Content/LabelContent text=\"是否花费50红宝石来购买5500阳光币？\"", output);
                Assert.Contains("DialogView/Content/LabelContent text=\"成功购买5500阳光币。\"", output);
                Assert.Contains("HallInfoView/Content/UserInfo/Coin/TextValue text=\"10500\"", output);
                Assert.Contains("HallInfoView/Content/UserInfo/RedStone/TextValue text=\"50\"", output);
                Assert.Contains("ToastView/Content/Label text=\"元宝不足\"", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(10500, me.Player.Coin);
                    Assert.Equal(50, me.Player.Gold);
                }
            }
        }

        /// <summary>
        /// Row 1 of the red-stone tab costs ¥30 and is charge 2. Each payment button creates a
        /// trade on the server, first on platform "ali" and then "wx". Both payments answer as
        /// failed, so both trades stay in state 2 and the red stones stay at 100.
        /// </summary>
        [Fact]
        public void RechargeRedStonesCreatesTheOrderAndThePaymentAnswersUnpaid()
        {
            using (var session = new GameSession())
            {
                string output = session.Play("wait 5", "click HallInfoView/Content/UserInfo/RedStone", "wait 2",
                    "click ShopView/Content/ViewRoot/ViewRedStone/ScrollView/Viewport/Content/1/Content/BtnBuy", "wait 1", "show BuyRedStoneView/Content/Item",
                    "click BuyRedStoneView/Content/BtnGroup/BtnAliPay", "wait 2", "click BuyRedStoneView/Content/BtnGroup/BtnWechatPay", "wait 2",
                    "show HallInfoView/Content/UserInfo/RedStone");

                Assert.Contains("BuyRedStoneView/Content/Item/LabelCost text=\"￥30\"", output);
                Assert.Contains("AliPay pay: out_trade_no=", output);
                Assert.Contains("支付失败", output);
                Assert.Contains("微信支付失败", output);
                // Nothing printing GetGoldTrade may appear, so the failed payments lead to no such
                // call.
                Assert.DoesNotContain("GetGoldTrade", output);
                Assert.Contains("HallInfoView/Content/UserInfo/RedStone/TextValue text=\"100\"", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    // Trades are kept in the order they were created, so the ali trade comes
                    // before the wx one.
                    Assert.Equal(new[] { "ali", "wx" }, me.GoldTrades.Select(x => x.Platform));
                    Assert.All(me.GoldTrades, x => Assert.True(x.ChargeID == 2 && x.State == 2));
                    Assert.Equal(100, me.Player.Gold);
                }
            }
        }

        /// <summary>
        /// Pressing exchange while the number field is empty is refused by a toast before any card
        /// is used. The typed card then adds 60 red stones (100 to 160), raises VipLevel to 2 and
        /// marks that card Used in World.RechargeCards. Redeeming the same number a second time is
        /// covered by ServerRefusalsShowTheirAnswerAndChangeNothing.
        /// </summary>
        [Fact]
        public void RedeemARechargeCard()
        {
            const string card = "ShopView/Content/ViewRoot/ViewRedStone/ViewRechargeCard/NodeNormal/EditBg";
            using (var session = new GameSession())
            {
                string output = session.Play("wait 5", "click HallInfoView/Content/UserInfo/RedStone", "wait 2",
                    "click " + card + "/BtnExchange", "wait 1", "show ToastView",
                    "type " + card + "/EditNumber 6029115033", "click " + card + "/BtnExchange", "wait 2",
                    "show RewardView", "show HallInfoView/Content/UserInfo/RedStone");

                Assert.Contains("ToastView/Content/Label text=\"请输入正确的卡号！\"", output);
                Assert.Contains("RewardView/Content/BtnClose [button]", output);
                Assert.Contains("HallInfoView/Content/UserInfo/RedStone/TextValue text=\"160\"", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(160, me.Player.Gold);
                    Assert.Equal(2, me.Player.VipLevel);
                    Assert.True(session.State.World.RechargeCards.Single(x => x.CardID == "6029115033").Used);
                }
            }
        }

        /// <summary>
        /// The seed holds two real-product orders for the player. The record view shows order
        /// number 2 in row 0 and the other order in row 1. Row 1 shows its LabelCardNo value, and
        /// its copy button answers with a toast.
        /// </summary>
        [Fact]
        public void ViewRealProductOrders()
        {
            const string rows = "RealExchangeRecordView/Content/ScrollView/Viewport/Content";
            using (var session = new GameSession())
            {
                string output = session.Play(Steps(OpenShop,
                    "click ShopView/Content/ViewRoot/ViewExchange/BtnRecord", "wait 2", "show RealExchangeRecordView",
                    "click " + rows + "/1/Content/BtnCopy", "wait 1", "show ToastView"));

                Assert.Contains(rows + "/0/Content/LabelId text=\"订单号: 2\"", output);
                Assert.Contains(rows + "/0/Content/LabelName text=\"农场抱枕\"", output);
                Assert.Contains(rows + "/1/Content/LabelCardNo text=\"SF1234567890\"", output);
                Assert.Contains(rows + "/1/Content/LabelName text=\"农场水杯\"", output);
                Assert.Contains("ToastView/Content/Label text=\"复制成功\"", output);
                lock (session.State)
                {
                    Assert.Equal(2, session.State.Players.Values.Single().RealProducts.Count);
                }
            }
        }

        /// <summary>
        /// Returns the count of the first stack matching source from and id, or 0 when the player
        /// has none. That lets a before-and-after comparison work even when a purchase creates the
        /// first stack.
        /// </summary>
        static int Count(GameServer.PlayerState me, int from, int id)
        {
            var item = me.Items.Find(x => x.ItemFrom == from && x.ItemID == id);
            return item != null ? item.ItemCount : 0;
        }

        /// <summary>
        /// Buys two silver ores and one copper key from the merchant on the hall's boat. The bag
        /// counts are compared against a baseline, and the merchant's own stock is checked after
        /// the sale.
        /// </summary>
        [Fact]
        public void BuyGoodsAndAKeyFromTheMerchantOnTheHallBoat()
        {
            const string rows = "ItemShopView/Content/ViewShop/ScrollView/Viewport/Content";
            using (var session = new GameSession())
            {
                // Send starts the script, and WaitFor returns true once the merchant's button
                // appears in the output. The ore and key counts are therefore read after the
                // player is loaded but before anything is bought.
                session.Send("wait 5", "show HallView/Map/Content/Boat");
                Assert.True(session.WaitFor("HallView/Map/Content/Boat/BtnShopMan [button]"));
                int ores, keys;
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    ores = Count(me, 10, 5);
                    keys = Count(me, 8, 1);
                }
                // Row 1 is silver ore: add raises the count to 2 and the cost label reads 600. Row
                // 2 is one copper key. Coins go 5000 - 600 - 100 = 4300, so the key costs 100.
                string output = session.Play("click HallView/Map/Content/Boat/BtnShopMan", "wait 2", "show " + rows,
                    "click " + rows + "/1/Content/BtnBuy", "wait 1", "click BuyItemView/Content/Count/BtnAdd", "show BuyItemView/Content/Cost",
                    "click BuyItemView/Content/BtnBuy", "wait 2", "show DialogView", "click DialogView/Content/BtnGroup/BtnOk", "wait 1",
                    "click " + rows + "/2/Content/BtnBuy", "wait 1", "click BuyItemView/Content/BtnBuy", "wait 2", "show DialogView",
                    "show HallInfoView/Content/UserInfo/Coin");

                Assert.Contains(rows + "/1/Content/LabelName text=\"银矿石\"", output);
                Assert.Contains(rows + "/2/Content/LabelName text=\"铜钥匙\"", output);
                Assert.Contains("BuyItemView/Content/Cost/LabelValue text=\"600\"", output);
                Assert.Contains("DialogView/Content/LabelContent text=\"购买银矿成功。\"", output);
                Assert.Contains("DialogView/Content/LabelContent text=\"购买铜钥匙成功。\"", output);
                Assert.Contains("HallInfoView/Content/UserInfo/Coin/TextValue text=\"4300\"", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(4300, me.Player.Coin);
                    Assert.Equal(ores + 2, Count(me, 10, 5));
                    Assert.Equal(keys + 1, Count(me, 8, 1));
                    // These are the merchant's remaining counts for its three goods after both
                    // purchases, in row order.
                    Assert.Equal(new[] { 3, 0, 1 }, me.Businessman.GameItems.Select(x => x.ItemCount));
                }
            }
        }

        /// <summary>
        /// Row 1 of the equip tab is the gold glove card, card 2. Option 1 costs 1500 and option 2
        /// costs 3000 (5000 - 1500 - 3000 = 500). A third buy of option 2 with 500 left brings up
        /// the not-enough-coins dialog instead. Both successful buys extend the same card, by 37
        /// days in total.
        /// </summary>
        [Fact]
        public void BuyAGloveCardOnTheEquipTab()
        {
            const string rows = "ShopView/Content/ViewRoot/ViewEquip/ScrollView/Viewport/Content";
            using (var session = new GameSession())
            {
                // The baseline is read only once the shop's close button has printed, so the
                // player's cards are loaded.
                session.Send(Steps(OpenShop, "show ShopView/Content/BtnClose"));
                Assert.True(session.WaitFor("ShopView/Content/BtnClose [button]"));
                DateTime end;
                lock (session.State)
                {
                    var card = session.State.Players.Values.Single().Cards.Find(x => x.CardID == 2);
                    // The card's current end is the baseline if it has not yet passed; otherwise
                    // the baseline is Json.Now(). The exact comparison at the end adds the 37
                    // bought days to this value.
                    end = card != null && card.EndTime > System.DateTime.Now ? card.EndTime : GameServer.Json.Now();
                }
                string output = session.Play("click ShopView/Content/ToggleGroup/Toggle3", "wait 2", "show " + rows,
                    "click " + rows + "/1/Content/BtnBuy", "wait 1", "click BuyGloveView/Content/ToggleGroup/Toggle1", "show BuyGloveView/Content/Cost",
                    "click BuyGloveView/Content/BtnBuy", "wait 2", "show DialogView", "click DialogView/Content/BtnGroup/BtnOk", "wait 1",
                    "click BuyGloveView/Content/ToggleGroup/Toggle2", "click BuyGloveView/Content/BtnBuy", "wait 2", "click DialogView/Content/BtnGroup/BtnOk", "wait 1",
                    "click BuyGloveView/Content/BtnBuy", "wait 1", "show DialogView", "show HallInfoView/Content/UserInfo/Coin");

                Assert.Contains(rows + "/0/Content/LabelName text=\"铁手套\"", output);
                Assert.Contains(rows + "/1/Content/LabelName text=\"金手套\"", output);
                Assert.Contains("BuyGloveView/Content/Cost/LabelValue text=\"1500\"", output);
                Assert.Contains("DialogView/Content/LabelContent text=\"购买金手套成功。\"", output);
                Assert.Contains("DialogView/Content/LabelContent text=\"阳光币不足！是否前往商城购买？\"", output);
                Assert.Contains("HallInfoView/Content/UserInfo/Coin/TextValue text=\"500\"", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(500, me.Player.Coin);
                    Assert.Equal(end.AddDays(37), me.Cards.Single(x => x.CardID == 2).EndTime);
                }
            }
        }

        /// <summary>
        /// VipLevel 1 and 60000 coins go into the seed so the exchange is allowed and affordable.
        /// The form is confirmed three times. A 4-digit QQ number is refused, then a 10-digit
        /// mobile number, and finally the 9-digit QQ with the 11-digit mobile succeeds. Product 1
        /// costs 50000, leaving 10000.
        /// </summary>
        [Fact]
        public void ExchangeCoinsForARealProductChecksQQAndMobile()
        {
            PlayAs(player => { player["VipLevel"] = 1; player["Coin"] = 60000; }, session =>
            {
                const string view = "BuyExchangeView/Content";
                string output = session.Play(Steps(OpenShop,
                    "click ShopView/Content/ToggleGroup/Toggle4", "wait 2", "show ShopView/Content/ViewRoot/ViewExchange",
                    "click ShopView/Content/ViewRoot/ViewExchange/ScrollView/Viewport/Content/0/Content/BtnBuy", "wait 1",
                    "type " + view + "/EditQQ 1234", "type " + view + "/EditPhone 13800138000", "click " + view + "/BtnConfirm", "wait 1", "show ToastView",
                    "type " + view + "/EditQQ 123456789", "type " + view + "/EditPhone 1380013800", "click " + view + "/BtnConfirm", "wait 1", "show ToastView",
                    "type " + view + "/EditPhone 13800138000", "click " + view + "/BtnConfirm", "wait 2", "show ToastView",
                    "click ShopView/Content/ViewRoot/ViewExchange/BtnRecord", "wait 2", "show RealExchangeRecordView/Content/ScrollView/Viewport/Content/0"));

                Assert.Contains("ShopView/Content/ViewRoot/ViewExchange/ScrollView/Viewport/Content/0/Content/LabelName text=\"农场抱枕\"", output);
                Assert.Contains("ShopView/Content/ViewRoot/ViewExchange/ScrollView/Viewport/Content/1/Content/LabelName text=\"农场水杯\"", output);
                Assert.Contains("ToastView/Content/Label text=\"请正确填写QQ号码！\"", output);
                Assert.Contains("ToastView/Content/Label text=\"请正确填写手机号码！\"", output);
                Assert.Contains("ToastView/Content/Label text=\"兑换物品成功，请在“兑换记录”中查看进度!\"", output);
                Assert.Contains("RealExchangeRecordView/Content/ScrollView/Viewport/Content/0/Content/LabelName text=\"农场抱枕\"", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(10000, me.Player.Coin);
                    // The seed already holds other orders, so the order with the highest RecordID
                    // must be the one just placed.
                    var order = me.RealProducts.OrderBy(x => x.RecordID).Last();
                    Assert.Equal(1, order.ProductID);
                    Assert.Equal("123456789", order.QQ);
                    Assert.Equal("13800138000", order.Mobile);
                }
            });
        }

        /// <summary>
        /// Rows of the auction's lot list. The first tab shows lots on sale; the second tab shows
        /// the player's own lots, with a list button in row 0.
        /// </summary>
        const string Lots = "AuctionView/Content/ViewSell/ScrollView/Viewport/Content";
        /// <summary>
        /// Rows of the classic item picker that the auction's first toggle opens to search lots by
        /// item.
        /// </summary>
        const string Keys = "AuctionClassicView/Content/ScrollView/Viewport/Content";

        /// <summary>
        /// The first page shows five lots, rows 0 to 4, and paging down from it gives the last-page
        /// toast. Searching with picker row 1 leaves only the silver key lot in row 0, and picker
        /// row 2 finds nothing. Closing and reopening the auction after visiting the second tab
        /// brings back the browse view with its page-down button. Five lots are open in state 1 at
        /// the end.
        /// </summary>
        [Fact]
        public void BrowsePageAndSearchAuctionLots()
        {
            using (var session = new GameSession())
            {
                session.Send("wait 5", "click HallView/Map/Content/BtnAuction", "wait 2", "show " + Lots);
                Assert.True(session.WaitFor(Lots + "/4/RootBuy/LabelName"));
                // Output is everything printed so far. It is kept as the first page before Play
                // adds the later steps.
                string browse = session.Output;
                string output = session.Play("click AuctionView/Content/BtnDown", "wait 1", "show ToastView",
                    "click AuctionView/Content/ToggleGroup/Toggle1/BtnToggle", "wait 1", "click " + Keys + "/1", "wait 2", "show " + Lots,
                    "click AuctionView/Content/ToggleGroup/Toggle1/BtnToggle", "wait 1", "click " + Keys + "/2", "wait 2", "show ToastView",
                    "click AuctionView/Content/ToggleGroup/Toggle2/BtnToggle", "wait 2", "click AuctionView/Content/BtnClose", "wait 1",
                    "click HallView/Map/Content/BtnAuction", "wait 2", "show AuctionView/Content/BtnDown");

                Assert.Contains(Lots + "/0/RootBuy/LabelName text=\"羊\"", browse);
                Assert.Contains(Lots + "/0/RootBuy/LabelCount text=\"30斤\"", browse);
                Assert.Contains(Lots + "/4/RootBuy/LabelName text=\"铜钥匙\"", browse);
                Assert.Contains(Lots + "/4/RootBuy/LabelId text=\"卖家: 阿牛\"", browse);
                Assert.Contains("ToastView/Content/Label text=\"已经是最后一页了。\"", output);
                // Only the text after the last listing is searched, so rows printed by the first
                // page cannot satisfy the search assertions.
                string search = output.Substring(output.LastIndexOf("> show " + Lots));
                Assert.Contains(Lots + "/0/RootBuy/LabelName text=\"银钥匙\"", search);
                Assert.DoesNotContain(Lots + "/1/RootBuy", search);
                Assert.Contains("ToastView/Content/Label text=\"查无此物！\"", output);
                Assert.Contains("AuctionView/Content/BtnDown [button]", output);
                lock (session.State)
                {
                    Assert.Equal(5, session.State.World.Auctions.Count(x => x.RecordState == 1));
                }
            }
        }

        /// <summary>
        /// Lot 0 costs more than the player's coins and is refused with a toast. Lot 1, the iron
        /// glove, is then bought. With it gone the goose moves up into row 1 and is bought the same
        /// way. Together they cost 1020 (5000 to 3980). The glove extends card 1 by 7 days, the
        /// goose becomes a new stock of animal 2, weight 6, state 1, and records 903 and 904 both
        /// end with the player as buyer.
        /// </summary>
        [Fact]
        public void BuyAGloveAndAnAnimalAtTheAuction()
        {
            using (var session = new GameSession())
            {
                session.Send("wait 5", "click HallView/Map/Content/BtnAuction", "wait 2", "show " + Lots);
                Assert.True(session.WaitFor(Lots + "/4/RootBuy/LabelName"));
                int stocks;
                DateTime cardEnd;
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    stocks = me.Stocks.Count;
                    var card = me.Cards.Find(x => x.CardID == 1);
                    // The baseline is the card's end if it has not passed, otherwise Json.Now(),
                    // as in the glove-card test.
                    cardEnd = card != null && card.EndTime > DateTime.Now ? card.EndTime : Json.Now();
                }
                string output = session.Play("click " + Lots + "/0/RootBuy/BtnBuy", "wait 1", "show ToastView",
                    "click " + Lots + "/1/RootBuy/BtnBuy", "wait 1", "show DialogView", "click DialogView/Content/BtnGroup/BtnOk", "wait 2", "show ToastView",
                    "click " + Lots + "/1/RootBuy/BtnBuy", "wait 1", "click DialogView/Content/BtnGroup/BtnOk", "wait 2",
                    "show " + Lots, "show HallInfoView/Content/UserInfo/Coin");

                Assert.Contains("ToastView/Content/Label text=\"阳光币不足！\"", output);
                Assert.Contains("DialogView/Content/LabelContent text=\"是否购买该物品？\"", output);
                Assert.Contains("ToastView/Content/Label text=\"购买物品成功，物品已经添加到您的背包中！\"", output);
                // In the final listing the glove and the goose are gone, and the copper key has
                // moved from row 4 to row 2 as the two rows above it left.
                string after = output.Substring(output.LastIndexOf("> show " + Lots));
                Assert.DoesNotContain("text=\"铁手套\"", after);
                Assert.DoesNotContain("text=\"鹅\"", after);
                Assert.Contains(Lots + "/2/RootBuy/LabelName text=\"铜钥匙\"", after);
                Assert.Contains("HallInfoView/Content/UserInfo/Coin/TextValue text=\"3980\"", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(3980, me.Player.Coin);
                    Assert.Equal(stocks + 1, me.Stocks.Count);
                    Assert.Contains(me.Stocks, x => x.AnimalNo == 2 && x.Weight == 6 && x.AnimalState == 1 && x.PlayerID == me.Player.PlayerID);
                    Assert.Equal(cardEnd.AddDays(7), me.Cards.Single(x => x.CardID == 1).EndTime);
                    Assert.All(session.State.World.Auctions.Where(x => x.RecordID == 903 || x.RecordID == 904), x => Assert.Equal(me.Player.PlayerID, x.BuyerID));
                }
            }
        }

        /// <summary>
        /// On the player's own tab, row 0's list button opens the goods picker, with the goose in
        /// row 0 and the copper key in row 1. The key is listed with count raised to 2 and price
        /// raised to 220. The goose follows at its unchanged price of 360. The lot list then shows
        /// both below the list button, with the key on close to 24 hours left.
        /// </summary>
        [Fact]
        public void ListAKeyAndAnAnimalAtTheAuction()
        {
            PlayAs(player => player["VipLevel"] = 1, session =>
            {
                const string goods = "AuctionListView/Content/ScrollView/Viewport/Content";
                string output = session.Play("wait 5", "click HallView/Map/Content/BtnAuction", "wait 2",
                    "click AuctionView/Content/ToggleGroup/Toggle2/BtnToggle", "wait 2", "click " + Lots + "/0/BtnList", "wait 1", "show " + goods,
                    "click " + goods + "/1", "click AuctionListView/Content/Info/Count/BtnAdd", "click AuctionListView/Content/Info/Price/BtnAdd",
                    "show AuctionListView/Content/Info", "click AuctionListView/Content/BtnList", "wait 2",
                    "click " + Lots + "/0/BtnList", "wait 1", "click " + goods + "/0", "show AuctionListView/Content/Info/Price",
                    "click AuctionListView/Content/BtnList", "wait 2", "show " + Lots);

                Assert.Contains(goods + "/0/LabelName text=\"鹅\"", output);
                Assert.Contains(goods + "/1/LabelName text=\"铜钥匙\"", output);
                Assert.Contains("AuctionListView/Content/Info/Count/LabelValue text=\"2\"", output);
                Assert.Contains("AuctionListView/Content/Info/Price/LabelValue text=\"220\"", output);
                Assert.Contains("AuctionListView/Content/Info/Price/LabelValue text=\"360\"", output);
                string mine = output.Substring(output.LastIndexOf("> show " + Lots));
                Assert.Contains(Lots + "/0/BtnList [button]", mine);
                Assert.Contains(Lots + "/1/RootBuy/LabelName text=\"鹅\"", mine);
                Assert.Contains(Lots + "/2/RootBuy/LabelName text=\"铜钥匙\"", mine);
                Assert.Contains(Lots + "/2/RootBuy/LabelId text=\"剩余时间：23:59:", mine);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    var lots = session.State.World.Auctions.Where(x => x.PlayerID == me.Player.PlayerID).OrderBy(x => x.RecordID).ToList();
                    // Ordered by RecordID, the key lot (source 8) comes before the goose (source
                    // 3), the order in which they were listed.
                    Assert.Equal(new[] { 8, 3 }, lots.Select(x => x.ItemFrom));
                    Assert.Equal(new[] { 220, 360 }, lots.Select(x => x.Coin));
                    Assert.Equal(2, lots[0].ItemCount);
                    // Listing 2 keys leaves 1 in the bag, so listed keys are taken out of the bag.
                    Assert.Equal(1, Count(me, 8, 1));
                    // The goose lot's ExParam holds the stock number, and that stock is in state 6
                    // while listed.
                    Assert.Equal(6, me.Stocks.Single(x => x.StockNo.ToString() == lots[1].ExParam).AnimalState);
                }
            });
        }

        /// <summary>
        /// Lists one key, then the goose, then takes back row 1 twice and returns to the browse
        /// view. Every lot the player listed ends at RecordState -1, the key returns to the bag and
        /// no stock is left in state 6.
        /// </summary>
        [Fact]
        public void MyLotsAndTakingThemBack()
        {
            PlayAs(player => player["VipLevel"] = 1, session =>
            {
                const string goods = "AuctionListView/Content/ScrollView/Viewport/Content";
                session.Send("wait 5", "click HallView/Map/Content/BtnAuction", "wait 2",
                    "click AuctionView/Content/ToggleGroup/Toggle2/BtnToggle", "wait 2",
                    "click " + Lots + "/0/BtnList", "wait 1", "click " + goods + "/1", "click AuctionListView/Content/BtnList", "wait 2",
                    "click " + Lots + "/0/BtnList", "wait 1", "click " + goods + "/0", "click AuctionListView/Content/BtnList", "wait 2",
                    "show " + Lots);
                // Waiting for row 2's take-back button confirms both lots are listed before the
                // key count is read.
                Assert.True(session.WaitFor(Lots + "/2/RootBuy/BtnUnlist"));
                int keys;
                lock (session.State)
                {
                    keys = Count(session.State.Players.Values.Single(), 8, 1);
                }
                string output = session.Play("click " + Lots + "/1/RootBuy/BtnUnlist", "wait 2", "show " + Lots,
                    "click " + Lots + "/1/RootBuy/BtnUnlist", "wait 2", "show " + Lots,
                    "click AuctionView/Content/NodeMyShop/BtnBack", "wait 2", "show " + Lots);

                // Play's output also holds the listing printed during Send. After splitting,
                // shows[1] is that list before any take-back, shows[2] follows the first
                // take-back, shows[3] the second, and shows[4] is the browse view.
                string[] shows = output.Split("> show " + Lots);
                Assert.Contains(Lots + "/1/RootBuy/LabelName text=\"鹅\"", shows[1]);
                Assert.Contains(Lots + "/2/RootBuy/LabelName text=\"铜钥匙\"", shows[1]);
                Assert.Contains(Lots + "/1/RootBuy/LabelName text=\"铜钥匙\"", shows[2]);
                Assert.DoesNotContain(Lots + "/2/RootBuy", shows[2]);
                Assert.Contains(Lots + "/0/BtnList [button]", shows[3]);
                Assert.DoesNotContain(Lots + "/1/RootBuy", shows[3]);
                // The browse view must not hold the seller label checked here, and the seeded
                // copper key lot is still in row 4.
                Assert.DoesNotContain("卖家: 农场主", shows[4]);
                Assert.Contains(Lots + "/4/RootBuy/LabelName text=\"铜钥匙\"", shows[4]);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.All(session.State.World.Auctions.Where(x => x.PlayerID == me.Player.PlayerID), x => Assert.Equal(-1, x.RecordState));
                    Assert.Equal(keys + 1, Count(me, 8, 1));
                    Assert.DoesNotContain(me.Stocks, x => x.AnimalState == 6);
                }
            });
        }

        /// <summary>
        /// Buys lot 4 (record 901) and lot 3 (record 902, 450 coins), then opens the sales record
        /// from the player's own tab. Row 0 is 902 and row 1 is 901, which shows a count of 2.
        /// Coins end at 5000 - 250 - 450 = 4300, so lot 901 cost 250. World.AuctionSales holds both
        /// records with the player as buyer.
        /// </summary>
        [Fact]
        public void TheSalesRecordShowsWhatThePlayerBought()
        {
            const string rows = "AuctionRecordView/Content/ScrollView/Viewport/Content";
            using (var session = new GameSession())
            {
                string output = session.Play("wait 5", "click HallView/Map/Content/BtnAuction", "wait 2",
                    "click " + Lots + "/4/RootBuy/BtnBuy", "wait 1", "click DialogView/Content/BtnGroup/BtnOk", "wait 2",
                    "click " + Lots + "/3/RootBuy/BtnBuy", "wait 1", "click DialogView/Content/BtnGroup/BtnOk", "wait 2",
                    "click AuctionView/Content/ToggleGroup/Toggle2/BtnToggle", "wait 2", "click AuctionView/Content/NodeMyShop/BtnRecord", "wait 2",
                    "show " + rows);

                Assert.Contains(rows + "/0/RootBuy/LabelOrderId text=\"902\"", output);
                Assert.Contains(rows + "/0/RootBuy/LabelCost text=\"450\"", output);
                Assert.Contains(rows + "/0/RootBuy/LabelSellState text=\"已买入\"", output);
                Assert.Contains(rows + "/0/RootBuy/LabelBuyPlayer text=\"农场主\"", output);
                Assert.Contains(rows + "/1/RootBuy/LabelOrderId text=\"901\"", output);
                Assert.Contains(rows + "/1/RootBuy/LabelCount text=\"2\"", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(5000 - 250 - 450, me.Player.Coin);
                    Assert.Equal(new[] { 901, 902 }, session.State.World.AuctionSales.Where(x => x.BuyerID == me.Player.PlayerID).Select(x => x.RecordID).OrderBy(x => x));
                }
            }
        }

        /// <summary>
        /// With only 250 coins the script meets four refusals: the dog, the real-product exchange,
        /// the merchant's silver ore and listing at the auction. OK on a coin dialog opens the
        /// shop's coin tab, which is shown each time. The VIP checks answer with toasts, and the
        /// listing view never opens, so showing it prints an error. None of the request paths for
        /// the dog, the real product or the merchant appears, and coins and auctions stay
        /// unchanged.
        /// </summary>
        [Fact]
        public void ShopsRefuseWhatThePlayerMayNotOrCannotPayFor()
        {
            PlayAs(player => player["Coin"] = 250, session =>
            {
                string output = session.Play(Steps(OpenShop,
                    "click " + DogList + "/1/Content/BtnBuy", "wait 1", "click BuyDogView/Content/BtnBuy", "wait 1", "show DialogView",
                    "click DialogView/Content/BtnGroup/BtnOk", "wait 1", "show ShopView/Content/ViewRoot/ViewCoin/ScrollView/Viewport/Content/0",
                    "click ShopView/Content/ToggleGroup/Toggle4", "wait 2", "click ShopView/Content/ViewRoot/ViewExchange/ScrollView/Viewport/Content/0/Content/BtnBuy", "wait 1",
                    "show ToastView", "click ShopView/Content/BtnClose", "wait 2",
                    "click HallView/Map/Content/Boat/BtnShopMan", "wait 2", "click ItemShopView/Content/ViewShop/ScrollView/Viewport/Content/1/Content/BtnBuy", "wait 1",
                    "click BuyItemView/Content/BtnBuy", "wait 1", "show DialogView", "click DialogView/Content/BtnGroup/BtnOk", "wait 2",
                    "show ShopView/Content/ViewRoot/ViewCoin/ScrollView/Viewport/Content/1", "click ShopView/Content/BtnClose", "wait 2",
                    "click ItemShopView/Content/BtnClose", "wait 2",
                    "click HallView/Map/Content/BtnAuction", "wait 2", "click AuctionView/Content/ToggleGroup/Toggle2/BtnToggle", "wait 2",
                    "click " + Lots + "/0/BtnList", "wait 1", "show ToastView", "show AuctionListView"));

                // Splitting at each show of DialogView puts the dog's refusal in dialogs[1] and
                // the merchant's in dialogs[2], which ties each assertion to one purchase.
                string[] dialogs = output.Split("> show DialogView");
                Assert.Contains("DialogView/Content/LabelContent text=\"阳光币不足！是否前往商城购买？\"", dialogs[1]);
                Assert.Contains("ShopView/Content/ViewRoot/ViewCoin/ScrollView/Viewport/Content/0/Content/LabelName text=\"1000阳光币\"", output);
                Assert.Contains("ShopView/Content/ViewRoot/ViewCoin/ScrollView/Viewport/Content/1/Content/LabelName text=\"5500阳光币\"", output);
                Assert.Contains("ToastView/Content/Label text=\"VIP等级达到1以上才可以兑换实物奖励！\"", output);
                Assert.Contains("DialogView/Content/LabelContent text=\"阳光币不足！是否前往商城购买？\"", dialogs[2]);
                Assert.Contains("ToastView/Content/Label text=\"VIP等级达到1才可以上架商品。\"", output);
                Assert.Contains("error: FrameworkEngine/UIRoot/AuctionListView is not active", output);
                Assert.DoesNotContain("/WatchDog/BuyDog", output);
                Assert.DoesNotContain("/RealProduct/Buy", output);
                Assert.DoesNotContain("/Shop/BusinessmanBuy", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(250, me.Player.Coin);
                    Assert.DoesNotContain(session.State.World.Auctions, x => x.PlayerID == me.Player.PlayerID);
                }
            });
        }

        /// <summary>
        /// The client lists lot 901 as on sale, but the server's record has changed underneath it,
        /// so the server is what refuses the purchase. The card is then redeemed once, the reward
        /// closed, and the same number exchanged again, which the server refuses with error 400.
        /// Coins stay at 5000, red stones stay at the 160 from the first redemption, and the lot's
        /// buyer stays 9002.
        /// </summary>
        [Fact]
        public void ServerRefusalsShowTheirAnswerAndChangeNothing()
        {
            const string card = "ShopView/Content/ViewRoot/ViewRedStone/ViewRechargeCard/NodeNormal/EditBg";
            using (var session = new GameSession())
            {
                session.Send("wait 5", "click HallView/Map/Content/BtnAuction", "wait 2", "show " + Lots);
                Assert.True(session.WaitFor(Lots + "/4/RootBuy/LabelName"));
                lock (session.State)
                {
                    // Another player buys the copper keys meanwhile.
                    var lot = session.State.World.Auctions.Single(x => x.RecordID == 901);
                    // The listing was printed before this change, so the client still offers the
                    // lot in row 4.
                    lot.RecordState = 2;
                    lot.BuyerID = 9002;
                }
                string output = session.Play("click " + Lots + "/4/RootBuy/BtnBuy", "wait 1", "click DialogView/Content/BtnGroup/BtnOk", "wait 2", "show ToastView",
                    "click AuctionView/Content/BtnClose", "wait 1", "click HallInfoView/Content/UserInfo/RedStone", "wait 2",
                    "type " + card + "/EditNumber 6029115033", "click " + card + "/BtnExchange", "wait 2", "click RewardView/Content/BtnClose", "wait 1",
                    "click " + card + "/BtnExchange", "wait 2", "show DialogView", "show HallInfoView/Content/UserInfo/RedStone");

                Assert.Contains("ToastView/Content/Label text=\"购买失败，商品已被人捷足先登。\"", output);
                Assert.Contains("DialogView/Content/LabelContent text=\"错误码:400,卡号无效或已使用\"", output);
                Assert.Contains("HallInfoView/Content/UserInfo/RedStone/TextValue text=\"160\"", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(5000, me.Player.Coin);
                    Assert.Equal(160, me.Player.Gold);
                    Assert.Equal(9002, session.State.World.Auctions.Single(x => x.RecordID == 901).BuyerID);
                }
            }
        }

        /// <summary>
        /// The files callback sets WxPayPlatform to 1 in game_parameters.json. With that value the
        /// red-stone view offers the mini-program button in place of the plain WeChat one. Paying
        /// creates one trade on platform OtherWX, and the output names the mini-program page with
        /// that trade's number. The trade stays in state 2 and the red stones stay at 100.
        /// </summary>
        [Fact]
        public void RechargeThroughTheWeChatMiniProgramOpensItWithTheOrder()
        {
            // An empty change leaves the seed's player as it is; PlayAs is used here only to reach
            // its files parameter.
            PlayAs(player => { }, session =>
            {
                string output = session.Play("wait 5", "click HallInfoView/Content/UserInfo/RedStone", "wait 2",
                    "click ShopView/Content/ViewRoot/ViewRedStone/ScrollView/Viewport/Content/0/Content/BtnBuy", "wait 1", "show BuyRedStoneView/Content/BtnGroup",
                    "click BuyRedStoneView/Content/BtnGroup/BtnWechatMiniPay", "wait 2", "show HallInfoView/Content/UserInfo/RedStone");

                Assert.Contains("BuyRedStoneView/Content/BtnGroup/BtnWechatMiniPay [button]", output);
                Assert.DoesNotContain("BuyRedStoneView/Content/BtnGroup/BtnWechatPay [button]", output);
                Assert.Contains("HallInfoView/Content/UserInfo/RedStone/TextValue text=\"100\"", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    var trade = me.GoldTrades.Single();
                    Assert.Equal("OtherWX", trade.Platform);
                    Assert.Equal(2, trade.State);
                    Assert.Contains("WeChat would open mini program YOUR_MINI_PROGRAM_ID at pages/pay?trade=" + trade.TradeNo, output);
                    Assert.Equal(100, me.Player.Gold);
                }
            }, dir =>
            {
                string file = Path.Combine(dir, "game_parameters.json");
                // The match is on the exact text of the pair, with no spaces. If the file's text
                // differs in any way, it is written back unchanged.
                File.WriteAllText(file, File.ReadAllText(file).Replace("\"ParamName\":\"WxPayPlatform\",\"ParamValue\":\"0\"", "\"ParamName\":\"WxPayPlatform\",\"ParamValue\":\"1\""));
            });
        }
    }
}
