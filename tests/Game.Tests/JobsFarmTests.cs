using System.Linq;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The Hall and the farm (J1-J14), played from the Hall.
    /// </summary>
    public class JobsFarmTests
    {
        const string Lands = "FarmView/Content/Map/Content/FarmlandRoot/";
        const string Seed = "FarmView/Content/SeedView/Root/ScrollView/Viewport/Content/Item";

        static readonly string[] OpenFarm = { "wait 5", "click HallView/Map/Content/BtnFarm", "wait 2" };

        static string[] Steps(string[] start, params string[] more)
        {
            return start.Concat(more).ToArray();
        }

        /// <summary>
        /// Plot i (LandNo i+1): the view puts each new plot first, so plot 0 is the last sibling.
        /// </summary>
        static string Land(int i)
        {
            return Lands + "Ground(Clone)" + (i == 8 ? "" : "[" + (8 - i) + "]");
        }

        /// <summary>
        /// A session whose guest is not new (no guides).
        /// </summary>
        static GameSession Session()
        {
            var session = new GameSession();
            session.State.NewGuestIsNew = false;
            return session;
        }

        static PlayerState Me(GameSession session)
        {
            return session.State.Players.Values.Single(x => x.Player.PlayerID >= 10001);
        }

        [Fact]
        public void J1ClaimAFinishedDailyTaskFromTheHall()
        {
            using (var session = Session())
            {
                string output = session.Play("wait 5", "click HallView/Map/Content/Boat/BtnMission", "wait 2", "show RewardView", "show HallInfoView/Content/UserInfo",
                    "show HallView/Map/Content/Boat", "click RewardView/Content/BtnClose", "wait 1", "click HallView/Map/Content/Boat/BtnMission", "wait 2", "show MissionView/Content/LabelSign");

                Assert.Contains("RewardView/Content/Content/Item/Content/LabelCount text=\"5\"", output);
                Assert.Contains("RewardView/Content/Content/Item(Clone)/Content/LabelCount text=\"50\"", output);
                Assert.Contains("HallInfoView/Content/UserInfo/Coin/TextValue text=\"5050\"", output);
                Assert.Contains("HallInfoView/Content/UserInfo/RedStone/TextValue text=\"105\"", output);
                Assert.DoesNotContain("HallView/Map/Content/Boat/Reward\n", output.Replace("\r", ""));
                Assert.Contains("MissionView/Content/LabelSign", output);
                lock (session.State)
                {
                    var me = Me(session);
                    Assert.Equal(2, me.PlayerQuests.Single(x => x.QuestID == 1003).State);
                    Assert.Equal(5050, me.Player.Coin);
                    Assert.Equal(105, me.Player.Gold);
                }
            }
        }

        [Fact]
        public void J3PlantSeedsByDraggingThemOntoEmptyPlots()
        {
            using (var session = Session())
            {
                string output = session.Play(Steps(OpenFarm, "click FarmView/Content/SeedView/Root/BtnSeed", "wait 1",
                    "drag " + Seed + "/Button " + Land(2) + "/Button", "wait 1", "drag " + Seed + "/Button " + Land(3) + "/Button", "wait 1",
                    "show " + Land(2), "show " + Land(3), "show " + Seed));

                Assert.Contains(Land(2) + "/Normal/Crop sprite=1001", output);
                Assert.Contains(Land(3) + "/Normal/Crop sprite=1001", output);
                Assert.Contains(Seed + "/LabelCount text=\"8\"", output);
                lock (session.State)
                {
                    var me = Me(session);
                    Assert.Equal(new[] { 1, 1 }, me.Farmlands.Where(x => x.LandNo == 3 || x.LandNo == 4).Select(x => x.CropNo));
                    Assert.All(me.Farmlands.Where(x => x.LandNo == 3 || x.LandNo == 4), x => Assert.InRange(x.Gains, 4, 6));
                    Assert.Equal(8, me.Items.Single(x => x.ItemFrom == 2 && x.ItemID == 1).ItemCount);
                }
            }
        }
    }
}
