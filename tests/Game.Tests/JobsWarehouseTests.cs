using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The market (Goods, SellItem, SellAnimal), the warehouse and its popups (J21-J34), played from the Hall.
    /// </summary>
    public class JobsWarehouseTests
    {
        const string SeedList = "GoodsView/Content/ViewRoot/ViewBuy/ScrollViewSeed/Viewport/Content";

        static readonly string[] OpenGoods =
        {
            "wait 5", "click HallView/Map/Content/BtnGoods", "wait 2",
        };

        static readonly string[] OpenGoodsFromRanch =
        {
            "wait 5", "click HallView/Map/Content/BtnPasture", "wait 3", "click RanchView/Content/BtnGoods", "wait 2",
        };

        static string[] Steps(string[] start, params string[] more)
        {
            return start.Concat(more).ToArray();
        }

        [Fact]
        public void J21BuySeeds()
        {
            using (var session = new GameSession())
            {
                string output = session.Play(Steps(OpenGoods,
                    "click " + SeedList + "/1/Content/BtnBuy", "wait 1", "type BuySeedView/Content/Count/LabelValue 3",
                    "click BuySeedView/Content/Count/BtnAdd", "show BuySeedView/Content/Cost", "click BuySeedView/Content/BtnBuy", "wait 2",
                    "show DialogView", "show HallInfoView/Content/UserInfo/Coin"));

                Assert.Contains("BuySeedView/Content/Cost/LabelValue text=\"60\"", output);
                Assert.Contains("DialogView/Content/LabelContent text=\"购买玉米成功。\"", output);
                Assert.Contains("HallInfoView/Content/UserInfo/Coin/TextValue text=\"4940\"", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(4940, me.Player.Coin);
                    Assert.Equal(10, me.Items.Single(x => x.ItemFrom == 2 && x.ItemID == 2).ItemCount);
                }
            }
        }

        [Fact]
        public void J22BuyProduceWithTheCropTax()
        {
            using (var session = new GameSession())
            {
                string output = session.Play(Steps(OpenGoodsFromRanch,
                    "click GoodsView/Content/ViewRoot/ViewBuy/ScrollViewCrop/Viewport/Content/2/Content/BtnBuy", "wait 1",
                    "type BuyCropView/Content/Count/LabelValue 3", "show BuyCropView/Content/Cost", "click BuyCropView/Content/BtnBuy", "wait 2",
                    "show DialogView", "show RanchView/Content/UserInfo/Coin"));

                Assert.Contains("BuyCropView/Content/Cost/LabelValue text=\"132\"", output);
                Assert.Contains("DialogView/Content/LabelContent text=\"购买胡萝卜成功。\"", output);
                Assert.Contains("RanchView/Content/UserInfo/Coin/TextValue text=\"4868\"", output);
                lock (session.State)
                {
                    var me = session.State.Players.Values.Single();
                    Assert.Equal(4868, me.Player.Coin);
                    Assert.Equal(3, me.Items.Single(x => x.ItemFrom == 1 && x.ItemID == 3).ItemCount);
                }
            }
        }
    }
}
