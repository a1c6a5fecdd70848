using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The ranch's jobs (J15-J20) as a player does them from the Hall.
    /// </summary>
    public class JobsRanchTests
    {
        const string Ranch = "click HallView/Map/Content/BtnPasture";
        const string Ok = "click DialogView/Content/BtnGroup/BtnOk";

        [Fact]
        public void J16AllCropsBecomeFeed()
        {
            using (var session = new GameSession())
            {
                string output = session.Play("wait 5", Ranch, "wait 2", "click RanchView/Content/Map/Content/Food", "wait 1",
                    "click RanchCropAddView/Content/BtnMake", "wait 1", "show DialogView", Ok, "wait 2", "show RanchCropAddView",
                    "show RanchView/Content/Map/Content/Food");

                // Seed bag: 12 wheat (Coin 20 -> 2 g) and 4 corn (Coin 30 -> 3 g) on 2000 g.
                Assert.Contains("DialogView/Content/LabelContent text=\"加工全部作物可以获得36克饲料。\"", output);
                Assert.Contains("RanchCropAddView/Content/FoodCount/LabelValue text=\"2036\"", output);
                Assert.Contains("RanchCropAddView/Content/LabelNoCrops", output);
                Assert.Contains("RanchView/Content/Map/Content/Food/TextCount text=\"2036\"", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(2036, me.FeedStorage);
                    Assert.DoesNotContain(me.Items, x => x.ItemFrom == 1);
                }
            }
        }

        [Fact]
        public void J17SomeOfOneCropBecomesFeed()
        {
            using (var session = new GameSession())
            {
                string output = session.Play("wait 5", Ranch, "wait 2", "click RanchView/Content/Map/Content/Food", "wait 1",
                    "click RanchCropAddView/Content/ScrollView/Viewport/Content/0/Content/Btn", "wait 1",
                    "click RanchCropChooseView/Content/BtnDel", "click RanchCropChooseView/Content/BtnDel", "show RanchCropChooseView",
                    "click RanchCropChooseView/Content/BtnOk", "wait 2", "show RanchCropAddView");

                // 10 of the 12 wheat at 2 g each.
                Assert.Contains("RanchCropChooseView/Content/Item/LabelCount text=\"10/12\"", output);
                Assert.Contains("RanchCropChooseView/Content/FoodCount/LabelValue text=\"20\"", output);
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
        public void J18StoredFeedSellsForTenCoinsAGram()
        {
            using (var session = new GameSession())
            {
                string output = session.Play("wait 5", Ranch, "wait 2", "click RanchView/Content/Map/Content/Food", "wait 1",
                    "click RanchCropAddView/Content/BtnSell", "wait 1", "slide RanchFoodSellView/Content/Slider 150",
                    "click RanchFoodSellView/Content/BtnDel", "show RanchFoodSellView", "click RanchFoodSellView/Content/BtnOk", "wait 2",
                    "show RanchView/Content/UserInfo/Coin", "show RanchView/Content/Map/Content/Food", "show RanchCropAddView/Content/FoodCount");

                Assert.Contains("RanchFoodSellView/Content/Item/LabelCount text=\"149\"", output);
                Assert.Contains("RanchFoodSellView/Content/Cost/LabelValue text=\"1490\"", output);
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
        public void J19CatalystEndsGrowthForACoinASecondLeft()
        {
            using (var session = new GameSession())
            {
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
                    Assert.InRange(cost, 2900, 3000);
                    Assert.Contains("DialogView/Content/LabelContent text=\"催化成功，消耗" + cost + "阳光币\"", output);
                    Assert.Contains("RanchView/Content/UserInfo/Coin/TextValue text=\"" + me.Player.Coin + "\"", output);
                    Assert.True(me.Stocks.Single(x => x.StockNo == 1).EndTime <= System.DateTime.Now);
                }
            }
        }

        [Fact]
        public void J20GrownAnimalGoesToTheWarehouse()
        {
            using (var session = new GameSession())
            {
                string output = session.Play("wait 5", Ranch, "wait 2", "show RanchView/Content/Map/Content/Animal2",
                    "click RanchView/Content/Map/Content/Animal2/BtnGain", "wait 2", "show RanchView/Content/Map/Content");

                Assert.Contains("RanchView/Content/Map/Content/Animal2/Growth/Time/LabelValue text=\"可出栏\"", output);
                int after = output.LastIndexOf("> show RanchView/Content/Map/Content");
                Assert.DoesNotContain("Animal2", output.Substring(after + 10));
                Assert.Contains("RanchView/Content/Map/Content/Animal1", output.Substring(after + 10));
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(1, me.Stocks.Single(x => x.StockNo == 2).AnimalState);
                    Assert.Equal(6, me.Stocks.Single(x => x.StockNo == 2).Weight);
                    Assert.Equal(0, me.Stocks.Single(x => x.StockNo == 1).AnimalState);
                }
            }
        }
    }
}
