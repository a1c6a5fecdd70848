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
    }
}
