/*
 * Plays the ranch's adoption, crop-to-feed, feed sale, speed-up, collection and navigation flows
 * through GameSession, and checks the printed screens against the server's stock, feed and coin
 * state. The default seed's figures follow from the asserts: 5000 coins, 2000 g of feed, 12 wheat
 * and 4 corn, a growing chicken in slot 1 and a grown goose in slot 2. Seeded edits that seed
 * first for the limit cases, Count tallies repeated messages, and state is read under a lock on
 * session.State.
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
    /// The ranch's jobs as a player does them from the Hall.
    /// </summary>
    public class JobsRanchTests
    {
        /// <summary>
        /// The ranch is entered from the Hall map's pasture button, which every test here plays
        /// after its first wait.
        /// </summary>
        const string Ranch = "click HallView/Map/Content/BtnPasture";
        /// <summary>
        /// Ok confirms whichever DialogView is open; it is used after the make-feed, feed-shortage
        /// and coin-shortage dialogs.
        /// </summary>
        const string Ok = "click DialogView/Content/BtnGroup/BtnOk";
        /// <summary>
        /// AdoptList opens the adopt list; Chicken and Goose are its rows 0 and 1, whose names the
        /// first test checks.
        /// </summary>
        const string AdoptList = "click RanchView/Content/AdoptView/Root/BtnToggle";
        const string Chicken = "click RanchView/Content/AdoptView/Root/ScrollView/Viewport/Content/0/Button";
        const string Goose = "click RanchView/Content/AdoptView/Root/ScrollView/Viewport/Content/1/Button";

        [Fact]
        public void AdoptAnimalAtChosenWeight()
        {
            using (var session = new GameSession())
            {
                // Two BtnDel clicks lower the goose's weight from 8 to 6 kg before BtnAdopt.
                string output = session.Play("wait 5", Ranch, "wait 2", AdoptList, "wait 2", "show RanchView/Content/AdoptView/Root/ScrollView",
                    Goose, "wait 1", "click AnimalAdoptView/Content/BtnDel", "click AnimalAdoptView/Content/BtnDel", "show AnimalAdoptView",
                    "click AnimalAdoptView/Content/BtnAdopt", "wait 2", "show RanchView/Content/UserInfo/Coin", "show RanchView/Content/Map/Content");

                Assert.Contains("RanchView/Content/AdoptView/Root/ScrollView/Viewport/Content/0/LabelName text=\"鸡\"", output);
                Assert.Contains("RanchView/Content/AdoptView/Root/ScrollView/Viewport/Content/1/LabelName text=\"鹅\"", output);
                // Goose: 200 coins, 60 coins/kg -> 6 g of feed for each kg after the first; 8 kg down to 6.
                Assert.Contains("AnimalAdoptView/Content/Cost/LabelValue text=\"200\"", output);
                Assert.Contains("AnimalAdoptView/Content/LimitWeight/LabelValue text=\"6\"", output);
                Assert.Contains("AnimalAdoptView/Content/LabelWeath text=\"30克\"", output);
                // Worked numbers: 5000 coins minus the 200 price is 4800, and 2000 g minus the 30
                // g the screen names is 1970 g of feed.
                Assert.Contains("RanchView/Content/UserInfo/Coin/TextValue text=\"4800\"", output);
                Assert.Contains("RanchView/Content/Map/Content/Food/TextCount text=\"1970\"", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    // The stock with the highest StockNo is the new one: goose AnimalNo 2 at the
                    // chosen 6 kg, growing with AnimalState 0 for 1200 seconds.
                    var stock = me.Stocks.OrderBy(x => x.StockNo).Last();
                    Assert.Equal(2, stock.AnimalNo);
                    Assert.Equal(6, stock.Weight);
                    Assert.Equal(0, stock.AnimalState);
                    Assert.Equal(1200, (stock.EndTime - stock.StartTime).TotalSeconds);
                    Assert.Equal(4800, me.Player.Coin);
                    Assert.Equal(1970, me.FeedStorage);
                    // The new stock gets its own Animal slot on the map, named by its StockNo,
                    // with a feed button.
                    Assert.Contains("RanchView/Content/Map/Content/Animal" + stock.StockNo + "/Growth/BtnFeed [button]", output);
                }
            }
        }

        [Fact]
        public void AllCropsBecomeFeed()
        {
            using (var session = new GameSession())
            {
                // BtnMake asks for confirmation in a DialogView first; Ok then turns all crops
                // into feed.
                string output = session.Play("wait 5", Ranch, "wait 2", "click RanchView/Content/Map/Content/Food", "wait 1",
                    "click RanchCropAddView/Content/BtnMake", "wait 1", "show DialogView", Ok, "wait 2", "show RanchCropAddView",
                    "show RanchView/Content/Map/Content/Food");

                // Seed bag: 12 wheat (Coin 20 -> 2 g) and 4 corn (Coin 30 -> 3 g) on 2000 g.
                Assert.Contains("DialogView/Content/LabelContent text=\"加工全部作物可以获得36克饲料。\"", output);
                // 2000 + 36 = 2036, shown both in the crop screen and on the map's food counter.
                Assert.Contains("RanchCropAddView/Content/FoodCount/LabelValue text=\"2036\"", output);
                Assert.Contains("RanchCropAddView/Content/LabelNoCrops", output);
                Assert.Contains("RanchView/Content/Map/Content/Food/TextCount text=\"2036\"", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(2036, me.FeedStorage);
                    // Items with ItemFrom 1 are the crops counted above, and none are left.
                    Assert.DoesNotContain(me.Items, x => x.ItemFrom == 1);
                }
            }
        }

        [Fact]
        public void SomeOfOneCropBecomesFeed()
        {
            using (var session = new GameSession())
            {
                // Row 0 of the crop list is the wheat; the chooser starts at all 12, and two
                // BtnDel clicks lower it to 10.
                string output = session.Play("wait 5", Ranch, "wait 2", "click RanchView/Content/Map/Content/Food", "wait 1",
                    "click RanchCropAddView/Content/ScrollView/Viewport/Content/0/Content/Btn", "wait 1",
                    "click RanchCropChooseView/Content/BtnDel", "click RanchCropChooseView/Content/BtnDel", "show RanchCropChooseView",
                    "click RanchCropChooseView/Content/BtnOk", "wait 2", "show RanchCropAddView");

                // 10 of the 12 wheat at 2 g each.
                Assert.Contains("RanchCropChooseView/Content/Item/LabelCount text=\"10/12\"", output);
                Assert.Contains("RanchCropChooseView/Content/FoodCount/LabelValue text=\"20\"", output);
                // 2000 + 20 = 2020 g. Wheat drops from 12 to 2 while corn keeps its 4, so only the
                // chosen crop was used.
                Assert.Contains("RanchCropAddView/Content/FoodCount/LabelValue text=\"2020\"", output);
                Assert.Contains("RanchCropAddView/Content/ScrollView/Viewport/Content/0/Content/LabelCount text=\"2\"", output);
                Assert.Contains("RanchCropAddView/Content/ScrollView/Viewport/Content/1/Content/LabelCount text=\"4\"", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(2020, me.FeedStorage);
                    Assert.Equal(2, me.Items.Single(x => x.ItemFrom == 1 && x.ItemID == 1).ItemCount);
                    Assert.Equal(4, me.Items.Single(x => x.ItemFrom == 1 && x.ItemID == 2).ItemCount);
                }
            }
        }
        [Fact]
        public void StoredFeedSellsForTenCoinsAGram()
        {
            using (var session = new GameSession())
            {
                // The slider is set to 150 and BtnDel takes one off, so 149 g are sold.
                string output = session.Play("wait 5", Ranch, "wait 2", "click RanchView/Content/Map/Content/Food", "wait 1",
                    "click RanchCropAddView/Content/BtnSell", "wait 1", "slide RanchFoodSellView/Content/Slider 150",
                    "click RanchFoodSellView/Content/BtnDel", "show RanchFoodSellView", "click RanchFoodSellView/Content/BtnOk", "wait 2",
                    "show RanchView/Content/UserInfo/Coin", "show RanchView/Content/Map/Content/Food", "show RanchCropAddView/Content/FoodCount");

                Assert.Contains("RanchFoodSellView/Content/Item/LabelCount text=\"149\"", output);
                Assert.Contains("RanchFoodSellView/Content/Cost/LabelValue text=\"1490\"", output);
                // 149 g at 10 coins a gram is 1490: 5000 + 1490 = 6490 coins, and 2000 − 149 =
                // 1851 g of feed left in both counters.
                Assert.Contains("RanchView/Content/UserInfo/Coin/TextValue text=\"6490\"", output);
                Assert.Contains("RanchView/Content/Map/Content/Food/TextCount text=\"1851\"", output);
                Assert.Contains("RanchCropAddView/Content/FoodCount/LabelValue text=\"1851\"", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(1851, me.FeedStorage);
                    Assert.Equal(6490, me.Player.Coin);
                }
            }
        }
        [Fact]
        public void CatalystEndsGrowthForACoinASecondLeft()
        {
            using (var session = new GameSession())
            {
                // Animal1 starts with a feed button; its speed-up dialog is FeedQuickView,
                // confirmed with BtnOk.
                string output = session.Play("wait 5", Ranch, "wait 2", "show RanchView/Content/Map/Content/Animal1",
                    "click RanchView/Content/Map/Content/Animal1/Growth/BtnFeed", "wait 1", "show RanchView/Content/FeedQuickView",
                    "click RanchView/Content/FeedQuickView/Content/BtnGroup/BtnOk", "wait 2", "show DialogView",
                    "show RanchView/Content/UserInfo/Coin", "show RanchView/Content/Map/Content/Animal1");

                Assert.Contains("RanchView/Content/Map/Content/Animal1/Growth/BtnFeed [button]", output);
                Assert.Contains("RanchView/Content/FeedQuickView/Content/LabelContent text=\"催化需要消耗", output);
                Assert.Contains("RanchView/Content/Map/Content/Animal1/Growth/Time/LabelValue text=\"可出栏\"", output);
                Assert.Contains("RanchView/Content/Map/Content/Animal1/BtnGain [button]", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    // The chicken had about 3000 s to go.
                    int cost = 5000 - me.Player.Coin;
                    // The cost is read back from the coins spent, because the seconds left shrink
                    // while the session runs; the range allows for that.
                    Assert.InRange(cost, 2900, 3000);
                    Assert.Contains("DialogView/Content/LabelContent text=\"催化成功，消耗" + cost + "阳光币\"", output);
                    Assert.Contains("RanchView/Content/UserInfo/Coin/TextValue text=\"" + me.Player.Coin + "\"", output);
                    // EndTime has been moved to now or earlier, which is why the map shows the
                    // animal ready with a BtnGain.
                    Assert.True(me.Stocks.Single(x => x.StockNo == 1).EndTime <= System.DateTime.Now);
                }
            }
        }

        [Fact]
        public void GrownAnimalGoesToTheWarehouse()
        {
            using (var session = new GameSession())
            {
                // Animal2 is already grown and shows BtnGain; collecting it removes it from the
                // map while Animal1 stays.
                string output = session.Play("wait 5", Ranch, "wait 2", "show RanchView/Content/Map/Content/Animal2",
                    "click RanchView/Content/Map/Content/Animal2/BtnGain", "wait 2", "show RanchView/Content/Map/Content");

                Assert.Contains("RanchView/Content/Map/Content/Animal2/Growth/Time/LabelValue text=\"可出栏\"", output);
                int after = output.LastIndexOf("> show RanchView/Content/Map/Content");
                // The search starts 10 characters into the last show command, so only the map
                // printed by it and anything later are checked.
                Assert.DoesNotContain("Animal2", output.Substring(after + 10));
                Assert.Contains("RanchView/Content/Map/Content/Animal1", output.Substring(after + 10));
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    // Stock 2 now has AnimalState 1 and keeps its 6 kg weight, while stock 1 is
                    // still growing with state 0.
                    Assert.Equal(1, me.Stocks.Single(x => x.StockNo == 2).AnimalState);
                    Assert.Equal(6, me.Stocks.Single(x => x.StockNo == 2).Weight);
                    Assert.Equal(0, me.Stocks.Single(x => x.StockNo == 1).AnimalState);
                }
            }
        }
        [Fact]
        public void RanchLinksOpenTheirScreensAndCloseGoesBackToTheHall()
        {
            using (var session = new GameSession())
            {
                // Each side screen is opened, shown and closed in turn; closing the ranch then
                // returns to the Hall before the ranch is opened again.
                string output = session.Play("wait 5", Ranch, "wait 2",
                    "click RanchView/Content/BtnRule", "wait 1", "show RanchView/Content/RuleView", "click RanchView/Content/RuleView/BtnClose",
                    "click RanchView/Content/BtnWarehouse", "wait 2", "show WarehouseView/Content/BtnClose", "click WarehouseView/Content/BtnClose",
                    "click RanchView/Content/BtnGoods", "wait 2", "show GoodsView/Content/BtnClose", "click GoodsView/Content/BtnClose",
                    "click RanchView/Content/UserInfo/Coin", "wait 2", "show ShopView/Content/BtnClose", "click ShopView/Content/BtnClose",
                    "click RanchView/Content/BtnClose", "wait 2", "show RanchView", "show HallView/Map/Content/BtnPasture",
                    Ranch, "wait 2", "show RanchView/Content/Map/Content");

                Assert.Contains("RanchView/Content/RuleView/BtnClose [button]", output);
                Assert.Contains("WarehouseView/Content/BtnClose [button]", output);
                Assert.Contains("GoodsView/Content/BtnClose [button]", output);
                Assert.Contains("ShopView/Content/BtnClose [button]", output);
                // The show of RanchView after closing fails because the view is inactive; that is
                // the only error the last check allows.
                Assert.Contains("error: FrameworkEngine/UIRoot/RanchView is not active", output);
                Assert.Contains("HallView/Map/Content/BtnPasture [button]", output);
                // Back in the ranch, the map holds each pen animal once again.
                string map = output.Substring(output.LastIndexOf("> show RanchView/Content/Map/Content"));
                Assert.Contains("RanchView/Content/Map/Content/Animal1/Growth/BtnFeed [button]", map);
                // The check against Animal1[1] guards against a second copy of Animal1 on the map
                // after the ranch is reopened.
                Assert.DoesNotContain("Animal1[1]", map);
                Assert.Contains("RanchView/Content/Map/Content/Animal2/BtnGain [button]", map);
                // Removing the one expected message leaves no other error line anywhere in the
                // transcript.
                Assert.DoesNotContain("error:", output.Replace("error: FrameworkEngine/UIRoot/RanchView is not active", ""));
            }
        }

        [Fact]
        public void AdoptingChecksFeedThenKindLimitThenCoins()
        {
            // The seed gives 250 coins, 10 g of feed and an extra growing chicken, StockNo 200,
            // beside the seeded one.
            using (var session = Seeded(seed =>
            {
                seed["Player"]["Coin"] = 250;
                seed["FeedStorage"] = 10;
                seed["Stocks"].AsArray().Add(new JsonObject { ["StockNo"] = 200, ["AnimalNo"] = 1, ["StartTime"] = "now", ["EndTime"] = "now+600",
                    ["MinWeight"] = 2, ["MaxWeight"] = 5, ["Weight"] = 5, ["LastEatTime"] = "now", ["NextEatTime"] = "now", ["AnimalState"] = 0 });
            }))
            {
                string output = session.Play("wait 5", Ranch, "wait 2", AdoptList, "wait 2",
                    // Two chickens in the pen; a 5 kg chicken needs 20 g of feed, 10 g stored.
                    Chicken, "wait 1", "click AnimalAdoptView/Content/BtnAdopt", "wait 1", "show DialogView/Content/LabelContent", Ok,
                    // At 2 kg it needs 5 g: adopted (the third chicken).
                    "click AnimalAdoptView/Content/BtnDel", "click AnimalAdoptView/Content/BtnDel", "click AnimalAdoptView/Content/BtnDel",
                    "click AnimalAdoptView/Content/BtnAdopt", "wait 2",
                    // A fourth chicken is refused.
                    Chicken, "wait 1", "click AnimalAdoptView/Content/BtnAdopt", "wait 1", "show ToastView", "click AnimalAdoptView/Content/BtnClose",
                    // A goose costs 200 coins, 150 left: the dialog leads to the shop.
                    Goose, "wait 1", "click AnimalAdoptView/Content/BtnAdopt", "wait 1", "show DialogView/Content/LabelContent", Ok, "wait 2",
                    "show ShopView/Content/BtnClose");

                // A 5 kg chicken needs 20 g and 10 g are stored, so the dialog asks for 20 − 10 =
                // 10 g more.
                Assert.Contains("DialogView/Content/LabelContent text=\"当前饲料已经不满足领养此动物的数量,需要继续添加10克饲料\"", output);
                // The third chicken reaches the limit of 3 per kind, so the fourth is refused with
                // a toast.
                Assert.Contains("ToastView/Content/Label text=\"您已经喂养3只该种类的动物了！\"", output);
                Assert.Contains("DialogView/Content/LabelContent text=\"阳光币不足！是否前往商城购买？\"", output);
                Assert.Contains("ShopView/Content/BtnClose [button]", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(3, me.Stocks.Count(x => x.AnimalNo == 1 && x.AnimalState == 0));
                    Assert.Equal(2, me.Stocks.OrderBy(x => x.StockNo).Last().Weight);
                    Assert.DoesNotContain(me.Stocks, x => x.AnimalNo == 2 && x.AnimalState == 0 && x.StockNo != 2);
                    // The adopted chicken cost 250 − 150 = 100 coins, leaving less than the
                    // goose's 200, and feed is 10 − 5 = 5 g.
                    Assert.Equal(150, me.Player.Coin);
                    Assert.Equal(5, me.FeedStorage);
                }
            }
        }

        [Fact]
        public void FeedOverTheCapIsRefusedForAllCropsAndForOne()
        {
            // The seed starts 10 g under the 250000 cap, so any feed over 10 g is refused.
            using (var session = Seeded(seed => seed["FeedStorage"] = 249990))
            {
                string output = session.Play("wait 5", Ranch, "wait 2", "click RanchView/Content/Map/Content/Food", "wait 1",
                    "click RanchCropAddView/Content/BtnMake", "wait 1", Ok, "wait 1", "show ToastView",
                    "click RanchCropAddView/Content/ScrollView/Viewport/Content/0/Content/Btn", "wait 1",
                    "click RanchCropChooseView/Content/BtnOk", "wait 1", "show ToastView", "show RanchCropAddView");

                // 36 g from all crops, 24 g from the 12 wheat: both go over 250000.
                Assert.Equal(2, Count(output, "ToastView/Content/Label text=\"饲料超过上限25万\""));
                // Both refusals leave the stock at 249990 g, the wheat row at 12 and all 16 crops
                // (12 + 4) in the bag.
                Assert.Contains("RanchCropAddView/Content/FoodCount/LabelValue text=\"249990\"", output);
                Assert.Contains("RanchCropAddView/Content/ScrollView/Viewport/Content/0/Content/LabelCount text=\"12\"", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(249990, me.FeedStorage);
                    Assert.Equal(16, me.Items.Where(x => x.ItemFrom == 1).Sum(x => x.ItemCount));
                }
            }
        }

        [Fact]
        public void FullWarehouseKeepsTheAnimalInThePen()
        {
            // Adds stored geese (AnimalState 1), counting any the seed already has, until there
            // are 15, so the warehouse is full when the goose in slot 2 is collected.
            using (var session = Seeded(seed =>
            {
                var stocks = seed["Stocks"].AsArray();
                int stored = stocks.Count(x => (int)x["AnimalNo"] == 2 && (int)x["AnimalState"] == 1);
                for (int i = stored; i < 15; i++)
                {
                    stocks.Add(new JsonObject { ["StockNo"] = 100 + i, ["AnimalNo"] = 2, ["StartTime"] = "now-2000", ["EndTime"] = "now-1000",
                        ["MinWeight"] = 4, ["MaxWeight"] = 8, ["Weight"] = 6, ["LastEatTime"] = "now", ["NextEatTime"] = "now", ["AnimalState"] = 1 });
                }
            }))
            {
                string output = session.Play("wait 5", Ranch, "wait 2", "click RanchView/Content/Map/Content/Animal2/BtnGain", "wait 1",
                    "show ToastView", "show RanchView/Content/Map/Content/Animal2");

                Assert.Contains("ToastView/Content/Label text=\"已达到仓库上限，每种动物仓库存放数量最大为15只。\"", output);
                Assert.Contains("RanchView/Content/Map/Content/Animal2/BtnGain [button]", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    // The refused collection leaves stock 2 in the pen with state 0 and the stored
                    // geese at exactly 15.
                    Assert.Equal(0, me.Stocks.Single(x => x.StockNo == 2).AnimalState);
                    Assert.Equal(15, me.Stocks.Count(x => x.AnimalNo == 2 && x.AnimalState == 1));
                }
            }
        }

        [Fact]
        public void SpeedUpWithTooFewCoinsLeavesTheAnimalGrowing()
        {
            // 100 coins is far below the roughly 3000 that speeding up Animal1 costs.
            using (var session = Seeded(seed => seed["Player"]["Coin"] = 100))
            {
                string output = session.Play("wait 5", Ranch, "wait 2", "click RanchView/Content/Map/Content/Animal1/Growth/BtnFeed", "wait 1",
                    "click RanchView/Content/FeedQuickView/Content/BtnGroup/BtnOk", "wait 2", "show DialogView/Content/LabelContent",
                    "show RanchView/Content/UserInfo/Coin", "show RanchView/Content/Map/Content/Animal1");

                // The server answers with error 406; coins stay at 100 and the animal keeps its
                // feed button, with no collect button.
                Assert.Contains("DialogView/Content/LabelContent text=\"错误码:406,阳光币不足\"", output);
                Assert.Contains("RanchView/Content/UserInfo/Coin/TextValue text=\"100\"", output);
                Assert.Contains("RanchView/Content/Map/Content/Animal1/Growth/BtnFeed [button]", output);
                Assert.DoesNotContain("RanchView/Content/Map/Content/Animal1/BtnGain", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(100, me.Player.Coin);
                    // More than 2900 seconds of growth remain, so EndTime was not moved.
                    Assert.True(me.Stocks.Single(x => x.StockNo == 1).EndTime > DateTime.Now.AddSeconds(2900));
                }
            }
        }

        /// <summary>
        /// A session whose server starts from a changed copy of the seed.
        /// </summary>
        static GameSession Seeded(Action<JsonNode> edit)
        {
            // The delegate receives the whole seed as a JsonNode; tests index it as
            // seed["Player"]["Coin"] and add stocks to seed["Stocks"].
            return new GameSession(edit);
        }

        /// <summary>
        /// Counts the matches of part in text, overlapping ones included, because each search
        /// restarts one character after the last match; for example "aa" in "aaa" gives 2, and no
        /// match gives 0.
        /// </summary>
        static int Count(string text, string part)
        {
            int count = 0;
            for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + 1))
            {
                count++;
            }
            return count;
        }
    }
}
