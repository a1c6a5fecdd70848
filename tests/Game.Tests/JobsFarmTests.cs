/*
 * Plays the Hall and the farm as a user would. Each test starts a GameSession, feeds the Player
 * scripted commands (wait, click, drag, show) and asserts on both the printed view lines and the
 * in-process server's PlayerState. Output is cut at the echoed "> command" markers, so a check
 * sees only what was printed after a given step. When a test must change the server mid-run, it
 * either edits the guest as soon as it logs in through SendOnLogin, or uses Send and WaitFor to
 * reach a known screen and edits state under lock(session.State). It then finishes with Play,
 * which sends quit and waits for the Player to exit.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The Hall and the farm, played from the Hall.
    /// </summary>
    public class JobsFarmTests
    {
        /// <summary>
        /// Parent path of the farm plots. Land() appends a plot's clone name, and the HandRoot
        /// steal markers and GainsAll button sit under it too.
        /// </summary>
        const string Lands = "FarmView/Content/Map/Content/FarmlandRoot/";
        const string Seed = "FarmView/Content/SeedView/Root/ScrollView/Viewport/Content/Item";
        const string StealList = "StealView/Content/ScrollView/Viewport/Content";
        /// <summary>
        /// The farm dog's node. FeedTheHungryWatchdog checks that BtnFeed shows under it while the
        /// dog is hungry and is gone once the dog is fed.
        /// </summary>
        const string Dog = "FarmView/Content/Map/Content/DogRoot/DogPath/Dog";

        /// <summary>
        /// Waits for the Hall to load, opens the farm and gives it time to load; most farm tests
        /// begin with these steps.
        /// </summary>
        static readonly string[] OpenFarm = { "wait 5", "click HallView/Map/Content/BtnFarm", "wait 2" };

        // Stealing turned on, then the first farm of the list (阿牛, whose dog is fed) visited.
        static readonly string[] VisitFirst = Steps(OpenFarm, "click FarmView/Content/Menu/BtnSteal", "wait 1", "click StealView/Content/ToggleSteal",
            "click StealView/Content/ScrollView/Viewport/Content/0/BtnSteal", "wait 1");

        /// <summary>
        /// Builds a new array with start first, so shared arrays such as OpenFarm and VisitFirst
        /// are never changed by a test that extends them.
        /// </summary>
        static string[] Steps(string[] start, params string[] more)
        {
            return start.Concat(more).ToArray();
        }

        /// <summary>
        /// Plot i (LandNo i+1): the view puts each new plot first, so plot 0 is the last sibling.
        /// </summary>
        static string Land(int i)
        {
            // Assumes nine plots, 0 to 8. Plot 8 is the first sibling, printed without an index,
            // and plot i carries index 8 - i. For example, Land(2) ends in Ground(Clone)[6],
            // Land(0) in Ground(Clone)[8] and Land(8) in plain Ground(Clone).
            return Lands + "Ground(Clone)" + (i == 8 ? "" : "[" + (8 - i) + "]");
        }

        /// <summary>
        /// A session whose guest is not new (no guides).
        /// </summary>
        static GameSession Session()
        {
            var session = new GameSession();
            // This is set after the server starts and before any Player runs, so the guest created
            // at login skips the guides. The two Guide tests use a plain GameSession to keep them.
            session.State.NewGuestIsNew = false;
            return session;
        }

        static PlayerState Me(GameSession session)
        {
            // Takes the guest the Player logged in as: the only player with an ID of 10001 or
            // more. The other players used below are 9001 to 9003. Single throws if no guest
            // exists yet, so this is called only after login.
            return session.State.Players.Values.Single(x => x.Player.PlayerID >= 10001);
        }

        /// <summary>
        /// Opening the missions from the Boat shows a RewardView for the finished daily task. The
        /// test closes it and opens the missions again, and LabelSign appearing shows that the
        /// mission screen itself opens the second time.
        /// </summary>
        [Fact]
        public void ClaimAFinishedDailyTaskFromTheHall()
        {
            using (var session = Session())
            {
                string output = session.Play("wait 5", "click HallView/Map/Content/Boat/BtnMission", "wait 2", "show RewardView", "show HallInfoView/Content/UserInfo",
                    "show HallView/Map/Content/Boat", "click RewardView/Content/BtnClose", "wait 1", "click HallView/Map/Content/Boat/BtnMission", "wait 2", "show MissionView/Content/LabelSign");

                Assert.Contains("RewardView/Content/Content/Item/Content/LabelCount text=\"5\"", output);
                Assert.Contains("RewardView/Content/Content/Item(Clone)/Content/LabelCount text=\"50\"", output);
                Assert.Contains("HallInfoView/Content/UserInfo/Coin/TextValue text=\"5050\"", output);
                Assert.Contains("HallInfoView/Content/UserInfo/RedStone/TextValue text=\"105\"", output);
                // The \r characters are removed so the trailing \n matches on any line ending.
                // This rejects the Boat's Reward node line itself while still allowing deeper
                // paths that only start with it.
                Assert.DoesNotContain("HallView/Map/Content/Boat/Reward\n", output.Replace("\r", ""));
                Assert.Contains("MissionView/Content/LabelSign", output);
                lock (session.State)
                {
                    var me = Me(session);
                    // The server must agree with the screen: quest 1003 at State 2, and Coin 5050
                    // and Gold 105, matching the coin and red stone labels checked above.
                    Assert.Equal(2, me.PlayerQuests.Single(x => x.QuestID == 1003).State);
                    Assert.Equal(5050, me.Player.Coin);
                    Assert.Equal(105, me.Player.Gold);
                }
            }
        }

        /// <summary>
        /// Starts the Player with the commands and, as soon as its guest exists on the server (before
        /// the Hall asks for anything), changes that player's server state.
        /// </summary>
        static void SendOnLogin(GameSession session, Action<PlayerState> change, params string[] commands)
        {
            session.Send(commands);
            // Polls through 60000 one-millisecond sleeps, so it waits at least a minute. If no
            // guest appears in that time, change is not run and the method returns without an
            // error.
            for (int i = 0; i < 60000; i++)
            {
                lock (session.State)
                {
                    // SingleOrDefault gives null until the Player's login request has created the
                    // guest. The lock keeps this read from overlapping the server's request
                    // handlers.
                    PlayerState me = session.State.Players.Values.SingleOrDefault(x => x.Player.PlayerID >= 10001);
                    if (me != null)
                    {
                        // change runs while the lock is still held, so the Player's next request
                        // sees the whole edit, never half of it.
                        change(me);
                        return;
                    }
                }
                Thread.Sleep(1);
            }
        }

        /// <summary>
        /// Runs a server action for the player as the client's request would.
        /// </summary>
        static object Post(GameSession session, PlayerState me, string path, string body)
        {
            // Invokes the route handler directly with the body parsed as a JSON object, as the
            // server would for the client. Every caller here holds the lock on session.State while
            // posting.
            return Api.Routes[path](new Call { State = session.State, Me = me, Req = (JsonObject)JsonNode.Parse(body) });
        }

        [Fact]
        public void ResumeAnUnfinishedSoloAdventure()
        {
            using (var session = Session())
            {
                // At login, before the Hall asks for anything, a solo adventure room is created
                // for the guest (model 2, base coin 200). The Hall therefore finds an unfinished
                // game and offers to resume it in a dialog.
                SendOnLogin(session, me => Post(session, me, "/AdventureSingle/CreateRoom", "{\"BaseCoin\":200,\"MapID\":4,\"ModelID\":2}"),
                    "wait 5", "show DialogView", "click DialogView/Content/BtnGroup/BtnOk", "wait 3", "show");
                string output = session.Play();
                // Only output after the OK click counts for the handover checks, because the Hall
                // was printed before it. The 5000 checked below is the player's coins, not the
                // room's BaseCoin of 200.
                string after = output.Substring(output.IndexOf("> click DialogView", StringComparison.Ordinal));

                Assert.Contains("DialogView/Content/LabelContent text=\"您在冒险岛中有未完成的对局，立即进入？\"", output);
                // The hall has handed over to the solo game with the room's model and the player's coins.
                Assert.DoesNotContain("\nHallView", after);
                Assert.Contains("IslandSingleGameView/Content/Player/Sprite sprite=2", after);
                Assert.Contains("IslandSingleGameView/Content/Player/LabelCoin text=\"5000\"", after);
            }
        }

        /// <summary>
        /// Opens the seed bag and drags its first seed onto two empty plots, Land(2) and Land(3),
        /// with a wait after each drag for the server's reply.
        /// </summary>
        [Fact]
        public void PlantSeedsByDraggingThemOntoEmptyPlots()
        {
            using (var session = Session())
            {
                string output = session.Play(Steps(OpenFarm, "click FarmView/Content/SeedView/Root/BtnSeed", "wait 1",
                    "drag " + Seed + "/Button " + Land(2) + "/Button", "wait 1", "drag " + Seed + "/Button " + Land(3) + "/Button", "wait 1",
                    "show " + Land(2), "show " + Land(3), "show " + Seed));

                Assert.Contains(Land(2) + "/Normal/Crop sprite=1001", output);
                Assert.Contains(Land(3) + "/Normal/Crop sprite=1001", output);
                // Two seeds planted from a bag of 10 leave 8; the refusal test waits for that same
                // starting 10.
                Assert.Contains(Seed + "/LabelCount text=\"8\"", output);
                lock (session.State)
                {
                    var me = Me(session);
                    // Plot i is LandNo i + 1, so Land(2) and Land(3) are LandNo 3 and 4. Both now
                    // hold crop 1, which the screen shows as sprite 1001.
                    Assert.Equal(new[] { 1, 1 }, me.Farmlands.Where(x => x.LandNo == 3 || x.LandNo == 4).Select(x => x.CropNo));
                    // The planted yield is only held to 4 to 6 inclusive; the +5 harvest checked
                    // in the next test falls inside it.
                    Assert.All(me.Farmlands.Where(x => x.LandNo == 3 || x.LandNo == 4), x => Assert.InRange(x.Gains, 4, 6));
                    // ItemFrom 2, ItemID 1 is the seed the bag shows, as the matching 8 on screen
                    // and on the server confirm.
                    Assert.Equal(8, me.Items.Single(x => x.ItemFrom == 2 && x.ItemID == 1).ItemCount);
                }
            }
        }
        [Fact]
        public void HarvestOneRipePlotAndLevelUp()
        {
            using (var session = Session())
            {
                // Send is used without quit, and the test waits until the ripe plot 0 shows its
                // harvest button. This way Exp is changed after the farm has loaded but before the
                // click that harvests.
                session.Send(Steps(OpenFarm, "show " + Land(0)));
                Assert.True(session.WaitFor(Land(0) + "/Normal/BtnCrop"));
                lock (session.State)
                {
                    // The Exp is set so that this one harvest's experience brings the level-up to
                    // 4 that the asserts expect.
                    Me(session).Player.Exp = 398;
                }
                string output = session.Play("click " + Land(0) + "/Button", "wait 1", "show FarmView", "show LevelUpView", "show RewardView",
                    "click LevelUpView/Content/BtnClose", "click RewardView/Content/BtnClose", "show");

                Assert.Contains("FarmView/Content/GainLog/Content/NodeLog(Clone)/LabelCrop text=\"小麦\"", output);
                Assert.Contains("FarmView/Content/GainLog/Content/NodeLog(Clone)/LabelCount text=\"+5\"", output);
                Assert.Contains("LevelUpView/Content/LabelLevel text=\"4\"", output);
                Assert.Contains("FarmView/Content/UserInfo/Head/TextLevelValue text=\"Lv4\"", output);
                Assert.Contains("RewardView/Content/Content/Item/Content/LabelCount text=\"1\"", output);
                // The last show comes after both popups were closed, so neither may appear in it,
                // while the bag already counts the reward seed.
                string closed = output.Substring(output.LastIndexOf("> show", StringComparison.Ordinal));
                Assert.DoesNotContain("LevelUpView", closed);
                Assert.DoesNotContain("RewardView", closed);
                Assert.Contains(Seed + "/LabelCount text=\"11\"", closed);
                lock (session.State)
                {
                    var me = Me(session);
                    Assert.Equal(0, me.Farmlands[0].CropNo);
                    // The 5 wheat in the gain log end as 17 crops (ItemFrom 1), so the guest held
                    // 12. The reward of 1 seed lifts the bag (ItemFrom 2) from 10 to 11.
                    Assert.Equal(17, me.Items.Single(x => x.ItemFrom == 1 && x.ItemID == 1).ItemCount);
                    Assert.Equal(11, me.Items.Single(x => x.ItemFrom == 2 && x.ItemID == 1).ItemCount);
                    Assert.Equal(4, me.Player.Level);
                    Assert.Equal(0, me.Player.Exp);
                }
            }
        }
        [Fact]
        public void HarvestAllRipePlots()
        {
            using (var session = Session())
            {
                // Plot 1's EndTime moves one second into the past at login. Together with plot 0,
                // which is already ripe, this gives GainsAll two plots to harvest.
                SendOnLogin(session, me => me.Farmlands[1].EndTime = DateTime.Now.AddSeconds(-1), OpenFarm);
                string output = session.Play("click " + Lands + "HandRoot/GainsAll", "wait 1", "show FarmView/Content/GainLog", "show RewardView", "show " + Land(1));

                Assert.Contains("NodeLog(Clone)/LabelCrop text=\"小麦\"", output);
                // The second gain-log entry is corn with +6, after wheat in the first.
                Assert.Contains("NodeLog(Clone)[1]/LabelCrop text=\"玉米\"", output);
                Assert.Contains("NodeLog(Clone)[1]/LabelCount text=\"+6\"", output);
                Assert.Contains("RewardView/Content/Content/Item/Content/Sprite sprite=200001", output);
                Assert.Contains("RewardView/Content/Content/Item(Clone)/Content/Sprite sprite=200002", output);
                // The harvested plot goes back to the empty Drop state.
                Assert.Contains(Land(1) + "/Normal/Drop", output);
                lock (session.State)
                {
                    var me = Me(session);
                    Assert.All(me.Farmlands, x => Assert.Equal(0, x.CropNo));
                    Assert.Equal(17, me.Items.Single(x => x.ItemFrom == 1 && x.ItemID == 1).ItemCount);
                    // Wheat goes 12 + 5 = 17 and corn 4 + 6 = 10; the steal test starts from the
                    // same 12 and 4.
                    Assert.Equal(10, me.Items.Single(x => x.ItemFrom == 1 && x.ItemID == 2).ItemCount);
                    Assert.Equal(126, me.Player.Exp);
                }
            }
        }
        [Fact]
        public void UnlockTheNextPlot()
        {
            using (var session = Session())
            {
                // Unlocks Land(4), then tries Land(5), which the server refuses, as the toast
                // explains, until VIP 2 or level 5.
                string output = session.Play(Steps(OpenFarm, "click " + Land(4) + "/Unlock/BtnUnlock", "wait 1", "show " + Land(4), "show " + Land(5),
                    "click " + Land(5) + "/Unlock/BtnUnlock", "show ToastView"));

                Assert.Contains(Land(4) + "/Normal/Drop", output);
                // After the refusal, Land(5) still shows its unlock button.
                Assert.Contains(Land(5) + "/Unlock/BtnUnlock [button]", output);
                Assert.Contains("ToastView/Content/Label text=\"达到VIP2级或者LV5后方可解锁更多土地。\"", output);
                lock (session.State)
                {
                    var me = Me(session);
                    // Five plots, LandNo 1 to 5, after one unlock. The new one, Farmlands[4],
                    // starts empty.
                    Assert.Equal(new[] { 1, 2, 3, 4, 5 }, me.Farmlands.Select(x => x.LandNo));
                    Assert.Equal(0, me.Farmlands[4].CropNo);
                }
            }
        }
        [Fact]
        public void ListThePlayersToStealFrom()
        {
            using (var session = Session())
            {
                string output = session.Play(Steps(OpenFarm, "click FarmView/Content/Menu/BtnSteal", "wait 1", "show " + StealList,
                    "click StealView/Content/BtnRefresh", "show StealView/Content"));
                // Everything from the refresh click on. The countdown and the hidden button are
                // checked only there.
                string refreshed = output.Substring(output.IndexOf("> click StealView/Content/BtnRefresh", StringComparison.Ordinal));

                Assert.Contains(StealList + "/0/LabelName text=\"阿牛\"", output);
                Assert.Contains(StealList + "/0/LabelLevel text=\"6\"", output);
                Assert.Contains(StealList + "/1/LabelName text=\"小芳\"", output);
                Assert.Contains(StealList + "/1/Sprite sprite=100002", output);
                // The search starts at the first list show, so 老王 appearing in any text printed
                // earlier cannot fail the check.
                Assert.DoesNotContain("老王", output.Substring(output.IndexOf("> show " + StealList, StringComparison.Ordinal)));
                // Refreshed: the button gives way to a 4 s countdown.
                Assert.Contains("StealView/Content/LabelRefreshTime text=\"剩余4秒\"", refreshed);
                Assert.DoesNotContain("StealView/Content/BtnRefresh", refreshed.Substring(refreshed.IndexOf("> show", StringComparison.Ordinal)));
                lock (session.State)
                {
                    // Listing and refreshing leave the seeded steal flags as they were: off for
                    // 9003 and on for 9002.
                    Assert.Equal(0, session.State.Players[9003].Farm.Steal);
                    Assert.Equal(1, session.State.Players[9002].Farm.Steal);
                }
            }
        }
        [Fact]
        public void TurnStealingOffThenTheCooldownHoldsIt()
        {
            using (var session = Session())
            {
                // Stealing was turned on long ago (VisitAnotherFarmThenTheNextAndComeBack turns it on).
                SendOnLogin(session, me => me.Farm.Steal = 1, Steps(OpenFarm, "click FarmView/Content/Menu/BtnSteal", "wait 1", "click StealView/Content/ToggleSteal",
                    "show StealView/Content/LabelTime", "click StealView/Content/ToggleSteal", "show ToastView"));
                string output = session.Play();

                // Only the prefix 00:29:5 is matched, so any second from 50 to 59 passes. The
                // label prints a few seconds after the 30-minute cooldown starts.
                Assert.Contains("StealView/Content/LabelTime text=\"剩余时间 00:29:5", output);
                Assert.Contains("ToastView/Content/Label text=\"CD时间未到，请耐心等待。\"", output);
                lock (session.State)
                {
                    var me = Me(session);
                    Assert.Equal(0, me.Farm.Steal);
                    // StealFixedTime holds the cooldown's end, which must lie 29 to 30 minutes
                    // ahead of now.
                    Assert.InRange((me.Farm.StealFixedTime - DateTime.Now).TotalMinutes, 29, 30);
                }
            }
        }

        [Fact]
        public void StealViewShowsTwoHoursOfCooldownAsTwoHours()
        {
            using (var session = Session())
            {
                // A cooldown ending two hours from now, less the moment before the label prints,
                // must read 01:59 and some seconds, counting the whole hours.
                SendOnLogin(session, me => me.Farm.StealFixedTime = DateTime.Now.AddHours(2), Steps(OpenFarm, "click FarmView/Content/Menu/BtnSteal", "wait 1",
                    "show StealView/Content/LabelTime"));
                string output = session.Play();

                Assert.Contains("StealView/Content/LabelTime text=\"剩余时间 01:59:", output);
            }
        }

        [Fact]
        public void VisitAnotherFarmThenTheNextAndComeBack()
        {
            using (var session = Session())
            {
                // With stealing off, visiting from the list gives a toast asking to turn it on.
                // After turning it on, the guest visits 阿牛, steps on to 小芳, is told 小芳 is the
                // last, and closes back to the own farm.
                string output = session.Play(Steps(OpenFarm, "click FarmView/Content/Menu/BtnSteal", "wait 1", "click " + StealList + "/0/BtnSteal", "show ToastView", "wait 3",
                    "click StealView/Content/ToggleSteal", "click " + StealList + "/0/BtnSteal", "wait 1", "show FarmView",
                    "click FarmView/Content/BottomMenu/BtnNext", "show FarmView/Content/UserInfo", "show " + Lands + "HandRoot",
                    "click FarmView/Content/BottomMenu/BtnNext", "show ToastView", "click FarmView/Content/BtnClose", "wait 1", "show FarmView/Content/UserInfo/Head"));
                // Each slice starts at a later marker: first from the visit's show, next from the
                // first BtnNext, back from the close. A missing marker makes IndexOf return -1 and
                // Substring throw.
                string first = output.Substring(output.IndexOf("> show FarmView\n", StringComparison.Ordinal));
                string next = first.Substring(first.IndexOf("> click FarmView/Content/BottomMenu/BtnNext", StringComparison.Ordinal));
                string back = next.Substring(next.IndexOf("> click FarmView/Content/BtnClose", StringComparison.Ordinal));

                Assert.Contains("ToastView/Content/Label text=\"请先开启偷菜功能！\"", output);
                Assert.Contains("FarmView/Content/UserInfo/Head/TextName text=\"阿牛\"", first);
                Assert.Contains("FarmView/Content/UserInfo/Head/TextId text=\"狼狗\"", first);
                Assert.Contains(Land(0) + "/Normal/Crop sprite=3004", first);
                Assert.Contains(Land(1) + "/Normal/Crop sprite=1001", first);
                Assert.Contains("FarmView/Content/BottomMenu/BtnInvestigate [button]", first);
                Assert.Contains("FarmView/Content/UserInfo/Head/TextName text=\"小芳\"", next);
                // 小芳's farm shows a second steal marker, Steal[1]. The investigate test finds two
                // ripe plots there.
                Assert.Contains(Lands + "HandRoot/Steal[1] [button]", next);
                Assert.Contains("ToastView/Content/Label text=\"已经是最后一家了！\"", next);
                Assert.Contains("FarmView/Content/UserInfo/Head/TextName text=\"农场主\"", back);
                lock (session.State)
                {
                    // Turning stealing on sets the same 30-minute StealFixedTime window that
                    // turning it off does.
                    Assert.Equal(1, Me(session).Farm.Steal);
                    Assert.InRange((Me(session).Farm.StealFixedTime - DateTime.Now).TotalMinutes, 29, 30);
                }
            }
        }
        [Fact]
        public void StealCropsAndGetBitten()
        {
            using (var session = Session())
            {
                // On 阿牛's farm, whose dog is fed, tapping plot 0 gets the thief bitten, and his
                // locked third plot is tapped too. On 小芳's farm, plots 0 and 1 are both stolen,
                // after which no steal marker is left.
                string output = session.Play(Steps(VisitFirst, "click " + Land(0) + "/Button", "show ToastView", "show FarmView/Content/UserInfo/Coin",
                    "click " + Land(3) + "/Button", "show " + Land(3), "click FarmView/Content/BottomMenu/BtnNext", "click " + Land(0) + "/Button", "show FarmView/Content/Map/Content/FarmlandEffect",
                    "click " + Land(1) + "/Button", "show " + Lands + "HandRoot"));

                Assert.Contains("ToastView/Content/Label text=\"悲剧啊！他们家竟然有狗！被狗咬损失40阳光币\"", output);
                // The 40-coin bite fine shown in the toast: 5000 - 40 = 4960.
                Assert.Contains("FarmView/Content/UserInfo/Coin/TextValue text=\"4960\"", output);
                Assert.Contains("FarmView/Content/Map/Content/FarmlandEffect/LabelExp text=\"<color=#70FF11>EXP +</color> 2\"", output);
                Assert.DoesNotContain(Lands + "HandRoot/Steal", output.Substring(output.LastIndexOf("> show", StringComparison.Ordinal)));
                // 阿牛 has two plots: tapping his third, locked one does nothing.
                Assert.Contains(Land(3) + "/Lock", output);
                Assert.DoesNotContain("Exception", output);
                lock (session.State)
                {
                    var me = Me(session);
                    Assert.Equal(4960, me.Player.Coin);
                    // The fine goes to the dog's owner, player 9001: 5000 + 40 = 5040.
                    Assert.Equal(5040, session.State.Players[9001].Player.Coin);
                    // One corn and one wheat stolen from 小芳 take the guest from 4 to 5 corn and
                    // from 12 to 13 wheat.
                    Assert.Equal(5, me.Items.Single(x => x.ItemFrom == 1 && x.ItemID == 2).ItemCount);
                    Assert.Equal(13, me.Items.Single(x => x.ItemFrom == 1 && x.ItemID == 1).ItemCount);
                    Assert.Equal(123, me.Player.Exp);
                    // Each of 小芳's two plots records one theft, and her log holds one theft entry
                    // for each.
                    Assert.Equal(new[] { 1, 1 }, session.State.Players[9002].Farmlands.Take(2).Select(x => x.Stolen));
                    Assert.Equal(new[] { "偷取", "偷取" }, session.State.Players[9002].StealLogs.Select(x => x.Description));
                    // 阿牛's log holds only the bite, since nothing was taken from him.
                    Assert.Equal("被狗咬了", session.State.Players[9001].StealLogs.Single().Description);
                }
            }
        }
        [Fact]
        public void InvestigateWhatCanBeStolen()
        {
            using (var session = Session())
            {
                // On 小芳's farm, Investigate opens FarmTopView with what each ripe plot still
                // offers. Cancelling closes it and brings the Investigate button back.
                string output = session.Play(Steps(VisitFirst, "click FarmView/Content/BottomMenu/BtnNext", "click FarmView/Content/BottomMenu/BtnInvestigate", "show FarmTopView",
                    "click FarmTopView/Content/BtnInvestigateCancel", "show", "show FarmView/Content/BottomMenu"));
                string cancelled = output.Substring(output.IndexOf("> show\n", StringComparison.Ordinal));

                // 小芳's two ripe plots: what is left, less the one the owner keeps.
                Assert.Contains("FarmTopView/Content/StealItem/LabelCount text=\"可偷：<color=#FFD600>6</color>棵\"", output);
                Assert.Contains("FarmTopView/Content/StealItem(Clone)/LabelCount text=\"可偷：<color=#FFD600>5</color>棵\"", output);
                // cancelled starts at the bare show after cancelling, so FarmTopView must be gone
                // by then.
                Assert.DoesNotContain("FarmTopView", cancelled);
                Assert.Contains("FarmView/Content/BottomMenu/BtnInvestigate [button]", cancelled);
                lock (session.State)
                {
                    // Investigating only reads: none of 9002's plots gets a Stolen mark.
                    Assert.All(session.State.Players[9002].Farmlands, x => Assert.Equal(0, x.Stolen));
                }
            }
        }
        [Fact]
        public void ReadTheStealLogFromTheBarkingDog()
        {
            using (var session = Session())
            {
                session.Send(Steps(OpenFarm, "show FarmView/Content/Menu", "click FarmView/Content/BtnClose", "wait 1", "show HallView/Map/Content/BtnFarm"));
                // Waits for the Hall to show again. The farm has been opened and closed once
                // before the server state changes.
                Assert.True(session.WaitFor("HallView/Map/Content/BtnFarm [button]"));
                lock (session.State)
                {
                    // 阿牛 steals from the player's ripe wheat and the fed dog bites him.
                    var me = Me(session);
                    me.Farm.Steal = 1;
                    Post(session, me, "/Farm/ListStealable", "{\"PageNo\":1,\"PageSize\":10}");
                    // Player 9001 steals the guest's LandNo 1, which is Land(0), under the same
                    // lock. The guest's dog is fed, so this theft produces a bite fine.
                    Post(session, session.State.Players[9001], "/Farm/Steal", "{\"PlayerID\":" + me.Player.PlayerID + ",\"LandNo\":1}");
                }
                string output = session.Play("click HallView/Map/Content/BtnFarm", "wait 2", "show FarmView/Content/Menu", "show FarmView/Content/Map/Content/DogRoot", "click FarmView/Content/Map/Content/DogRoot/DogPath/Dog/BtnNotice",
                    "wait 1", "show StealRecordView", "show FarmView/Content/Menu");
                // before covers the first farm visit, up to the close; after starts when the farm
                // is reopened; read starts at the record view.
                string before = output.Substring(0, output.IndexOf("> click FarmView/Content/BtnClose", StringComparison.Ordinal));
                string after = output.Substring(output.IndexOf("> click HallView/Map/Content/BtnFarm", StringComparison.Ordinal));
                string read = after.Substring(after.IndexOf("> show StealRecordView", StringComparison.Ordinal));
                const string Rows = "StealRecordView/Content/ScrollView/Viewport/Content/";

                // The record button's Sign marker is absent before the theft, shows once the farm
                // reopens, and is gone after the record is read, as the last check shows.
                Assert.DoesNotContain("BtnStealRecord/Sign", before);
                Assert.Contains("FarmView/Content/Menu/BtnStealRecord/Sign", after);
                // Three rows: 阿牛 fined 20 for this theft, 小芳 fined 30, and a row with a steal
                // count of 1.
                Assert.Contains(Rows + "0/LabelName text=\"阿牛\"", read);
                Assert.Contains(Rows + "0/NodeFine/LabelCount text=\"20\"", read);
                Assert.Contains(Rows + "1/LabelName text=\"小芳\"", read);
                Assert.Contains(Rows + "1/NodeFine/LabelCount text=\"30\"", read);
                Assert.Contains(Rows + "2/NodeSteal/LabelCount text=\"1\"", read);
                Assert.DoesNotContain("BtnStealRecord/Sign", read.Substring(read.IndexOf("> show FarmView/Content/Menu", StringComparison.Ordinal)));
                lock (session.State)
                {
                    // The guest's coins go 5000 + 20 = 5020, the fine in row 0.
                    Assert.Equal(5020, Me(session).Player.Coin);
                    Assert.Equal(3, Me(session).StealLogs.Count);
                }
            }
        }
        [Fact]
        public void FeedTheHungryWatchdog()
        {
            using (var session = Session())
            {
                // The dog's DogExpried is moved a minute into the past at login, so the farm opens
                // with a hungry dog asking to be fed.
                SendOnLogin(session, me => me.Farm.DogExpried = DateTime.Now.AddMinutes(-1), Steps(OpenFarm, "show " + Dog, "click " + Dog + "/BtnFeed", "show ToastView", "show " + Dog));
                string output = session.Play();
                string fed = output.Substring(output.IndexOf("> click " + Dog + "/BtnFeed", StringComparison.Ordinal));

                Assert.Contains(Dog + "/BtnFeed [button]", output);
                Assert.Contains(Dog + "/Message", output);
                Assert.Contains("ToastView/Content/Label text=\"喂养成功！消耗1份狗粮小黄狗开始工作。\"", fed);
                // The last show of the dog has no BtnFeed, so it is no longer hungry.
                Assert.DoesNotContain(Dog + "/BtnFeed", fed.Substring(fed.IndexOf("> show " + Dog, StringComparison.Ordinal)));
                lock (session.State)
                {
                    var me = Me(session);
                    // Dog food (ItemFrom 10, ItemID 3) drops by the one portion the toast names,
                    // to 4. Feeding sets DogExpried about ten days ahead.
                    Assert.Equal(4, me.Items.Single(x => x.ItemFrom == 10 && x.ItemID == 3).ItemCount);
                    Assert.InRange((me.Farm.DogExpried - DateTime.Now).TotalDays, 9.9, 10);
                }
            }
        }
        [Fact]
        public void WatchAnAdForCoinsUntilTheCardsRunOut()
        {
            using (var session = Session())
            {
                // The guest watches one ad and receives the coins, then tries again once the label
                // shows no tickets left; that second try is refused.
                string output = session.Play(Steps(OpenFarm, "click FarmView/Content/BtnVideo", "show FarmView/Content/VideoView", "click FarmView/Content/VideoView/BtnReceive", "wait 1",
                    "show FarmView/Content/VideoView", "show ToastView", "show FarmView/Content/UserInfo/Coin", "wait 3", "click FarmView/Content/VideoView/BtnReceive", "show ToastView"));

                // The ticket count reads 1 before receiving and 0 after.
                Assert.Contains("FarmView/Content/VideoView/Label text=\"（剩余视频券：1）\"", output);
                Assert.Contains("FarmView/Content/VideoView/Label text=\"（剩余视频券：0）\"", output);
                Assert.Contains("ToastView/Content/Label text=\"获得阳光币100\"", output);
                // 5000 + 100 = 5100, matching the toast.
                Assert.Contains("FarmView/Content/UserInfo/Coin/TextValue text=\"5100\"", output);
                Assert.Contains("ToastView/Content/Label text=\"视频券不足！\"", output);
                lock (session.State)
                {
                    var me = Me(session);
                    Assert.Equal(5100, me.Player.Coin);
                    // Once the last ticket is used, its item row (ItemFrom 10, ItemID 1) is
                    // removed rather than left at count 0.
                    Assert.DoesNotContain(me.Items, x => x.ItemFrom == 10 && x.ItemID == 1);
                }
            }
        }
        [Fact]
        public void GuideLeadsANewPlayerToPlantAndOnToTheIntroduction()
        {
            // This is a plain GameSession, so the guest is new and the guides run. The hand leads
            // to the farm, planting from the guide's seed list closes the guide, and after
            // returning to the Hall the hand points at the introduction.
            using (var session = new GameSession())
            {
                string output = session.Play("wait 5", "show GuideView", "click GuideView/GuideHand/BtnFarm", "wait 2", "show GuideView",
                    "drag GuideView/GuidePlant/ScrollView/Viewport/Content/Item/Button " + Land(2) + "/Button", "wait 1", "show", "click FarmView/Content/BtnClose", "wait 2",
                    "show GuideView", "click GuideView/GuideHand/BtnIntrodution", "wait 1", "show");
                // Nested slices, each searched inside the previous one, follow the guide step by
                // step. planted is the show after the drag, back starts at the farm's close, and
                // intro is the final show.
                string farm = output.Substring(output.IndexOf("> click GuideView/GuideHand/BtnFarm", StringComparison.Ordinal));
                string planted = farm.Substring(farm.IndexOf("> show\n", StringComparison.Ordinal));
                string back = planted.Substring(planted.IndexOf("> click FarmView/Content/BtnClose", StringComparison.Ordinal));
                string intro = back.Substring(back.IndexOf("> show\n", StringComparison.Ordinal));

                Assert.Contains("GuideView/GuideHand/BtnFarm [button]", output);
                Assert.Contains("GuideView/GuidePlant/ScrollView/Viewport/Content/Item/LabelName text=\"小麦\"", farm);
                // Up to the next click after the drag, no GuideView line may print, so planting
                // has closed the guide.
                Assert.DoesNotContain("GuideView", planted.Substring(0, planted.IndexOf("> click", StringComparison.Ordinal)));
                Assert.Contains(Land(2) + "/Normal/Crop sprite=1001", planted);
                // One seed planted from the bag of 10 leaves 9.
                Assert.Contains(Seed + "/LabelCount text=\"9\"", planted);
                Assert.Contains("GuideView/GuideHand/BtnIntrodution [button]", back);
                Assert.Contains("IntrodutionView", intro);
                Assert.DoesNotContain("GuideView", intro);
                Assert.Contains("HallInfoView/Content/BottomMenu/BtnIntrodution [button]", intro);
                Assert.Contains("HallView/Map/Content/BtnFarm [button]", intro);
                lock (session.State)
                {
                    // Farmlands[2] is Land(2), LandNo 3, now holding crop 1.
                    Assert.Equal(1, Me(session).Farmlands[2].CropNo);
                }
            }
        }

        [Fact]
        public void TappingThePlantGuideLeavesTheSeedListOnTheFarm()
        {
            using (var session = new GameSession())
            {
                // Tapping the plant guide itself instead of dragging must close the guide and
                // leave the farm's own seed list showing.
                string output = session.Play("wait 5", "click GuideView/GuideHand/BtnFarm", "wait 2", "click GuideView/GuidePlant/GuideNode", "wait 1", "show");
                string shown = output.Substring(output.LastIndexOf("> show", StringComparison.Ordinal));

                Assert.DoesNotContain("GuideView", shown);
                Assert.Contains(Seed + "/LabelName text=\"小麦\"", shown);
            }
        }

        [Fact]
        public void HallAndItsTopBarOpenTheirScreens()
        {
            using (var session = Session())
            {
                // Every Hall and top-bar button is clicked in a row, with no waits, and the
                // screens they open stack up for one final show.
                string output = session.Play("wait 5", "click HallView/Map/Content/BtnSign", "click HallView/Map/Content/BtnGoods", "click HallView/Map/Content/Boat/BtnShopMan",
                    "click HallView/Map/Content/BtnEmail", "click HallView/Map/Content/BtnIntrodution", "click HallView/BtnPlayerMission",
                    "click HallInfoView/Content/BottomMenu/BtnHome", "click HallInfoView/Content/BottomMenu/BtnShop", "click HallInfoView/Content/BottomMenu/BtnWareHouse",
                    "click HallInfoView/Content/BottomMenu/BtnService", "click HallInfoView/Content/BottomMenu/BtnSetting", "click HallInfoView/Content/BottomMenu/BtnMessage",
                    "click HallInfoView/Content/BottomMenu/BtnRank", "click HallInfoView/Content/UserInfo/Head/IconMask/ImgIcon", "click HallInfoView/Content/UserInfo/Head/ImgVip",
                    "wait 1", "show");
                string shown = output.Substring(output.LastIndexOf("> show", StringComparison.Ordinal));

                foreach (string view in new[] { "SignView", "GoodsView", "ItemShopView", "EmailView", "IntrodutionView", "ShopView", "WarehouseView", "ServiceView",
                    "SettingView", "NoticeView", "RankView", "UserView", "VipView", "HallView", "HallInfoView" })
                {
                    // Framing the name with \n matches only the view's own top-level line, not a
                    // child path or a longer name. Each listed view must therefore be open at the
                    // final show.
                    Assert.Contains("\n" + view + "\n", shown);
                }
            }
        }

        [Fact]
        public void HallExitsToTheFarmRanchAndIslandAndTheyComeBack()
        {
            using (var session = Session())
            {
                // The bottom menu is unfolded first. The guest then leaves through the ranch, the
                // island and the farm, closing each to come back, and finally unfolds the menu
                // again.
                string output = session.Play("wait 5", "click HallInfoView/Content/BottomMenu/BtnHome", "wait 1", "click HallView/Map/Content/BtnPasture", "wait 2", "show",
                    "click RanchView/Content/BtnClose", "wait 2", "click HallView/Map/Content/BtnIsland", "wait 2", "show", "click IslandView/Content/BtnClose", "wait 2",
                    "click HallView/Map/Content/BtnFarm", "wait 2", "show", "click FarmView/Content/BtnClose", "wait 2", "show",
                    "click HallInfoView/Content/BottomMenu/BtnHome", "wait 1", "show HallInfoView/Content/BottomMenu");
                string unfolded = output.Substring(output.LastIndexOf("> show", StringComparison.Ordinal));
                // Splits at each bare "> show" and drops the text before the first one. Each piece
                // gets a leading \n so that view names can be matched at a line start, and is cut
                // at the next "> " echo. For example, "RanchView\n...> click
                // RanchView/Content/BtnClose" becomes "\nRanchView\n...". The final show names a
                // path, so it is not one of the pieces.
                string[] shows = output.Split("> show\n").Skip(1).Select(x => "\n" + x.Substring(0, x.IndexOf("> ", StringComparison.Ordinal))).ToArray();

                // Four bare shows: the ranch, the island, the farm and the Hall again. None of the
                // first three may still show the Hall.
                Assert.Equal(4, shows.Length);
                Assert.Contains("\nRanchView\n", shows[0]);
                Assert.DoesNotContain("\nHallView", shows[0]);
                Assert.Contains("\nIslandView\n", shows[1]);
                Assert.DoesNotContain("\nHallView", shows[1]);
                Assert.Contains("\nFarmView\n", shows[2]);
                Assert.DoesNotContain("\nHallView", shows[2]);
                Assert.Contains("\nHallView\n", shows[3]);
                Assert.Contains("HallInfoView/Content/BottomMenu/BtnHome [button]", shows[3]);
                // The menu unfolded before leaving comes back folded, all of it.
                foreach (string button in new[] { "BtnRank", "BtnService", "BtnSetting", "BtnIntrodution" })
                {
                    Assert.DoesNotContain("BottomMenu/" + button, shows[3]);
                    // Clicking BtnHome again unfolds the buttons in the last show. Their absence
                    // above therefore means the menu was folded, not that the buttons no longer
                    // exist.
                    Assert.Contains("HallInfoView/Content/BottomMenu/" + button + " [button]", unfolded);
                }
            }
        }
        [Fact]
        public void ColosseumStaysShutBelowItsLevel()
        {
            using (var session = Session())
            {
                // Below the level the Colosseum opens only a dialog naming the requirement, and
                // its button stays in the Hall.
                string output = session.Play("wait 5", "click HallView/Map/Content/BtnColosseum", "wait 1", "show DialogView/Content/LabelContent", "show HallView/Map/Content/BtnColosseum");

                Assert.Contains("DialogView/Content/LabelContent text=\"等级到达5级或Vip经验到达1后开放\"", output);
                Assert.Contains("HallView/Map/Content/BtnColosseum [button]", output);
            }
        }

        [Fact]
        public void APlantingTheServerRefusesLeavesThePlotEmpty()
        {
            using (var session = Session())
            {
                session.Send(Steps(OpenFarm, "click FarmView/Content/SeedView/Root/BtnSeed", "wait 1", "show " + Seed));
                // The bag already shows 10 seeds before the server's seed rows are removed, so the
                // Player still offers the drag.
                Assert.True(session.WaitFor(Seed + "/LabelCount text=\"10\""));
                lock (session.State)
                {
                    // The seeds went elsewhere after the bag was loaded.
                    Me(session).Items.RemoveAll(x => x.ItemFrom == 2 && x.ItemID == 1);
                }
                string output = session.Play("drag " + Seed + "/Button " + Land(2) + "/Button", "wait 1", "show DialogView/Content/LabelContent", "show " + Land(2));

                // The server's refusal reaches the guest as a dialog with error code 406.
                Assert.Contains("DialogView/Content/LabelContent text=\"错误码:406,种子不足\"", output);
                // The refused planting leaves no Crop on the plot on screen, and CropNo stays 0 on
                // the server.
                Assert.DoesNotContain(Land(2) + "/Normal/Crop", output);
                lock (session.State)
                {
                    Assert.Equal(0, Me(session).Farmlands[2].CropNo);
                }
            }
        }

        [Fact]
        public void StealIsRefusedWithTooFewCoinsAndOnceTheOwnerHarvested()
        {
            using (var session = Session())
            {
                session.Send(Steps(VisitFirst, "show FarmView/Content/UserInfo/Head/TextName"));
                // Waits until 阿牛's farm is shown, so the coins are cut only after the visit has
                // been set up.
                Assert.True(session.WaitFor("TextName text=\"阿牛\""));
                lock (session.State)
                {
                    // With 65 coins, 阿牛's dog's 40-coin bite leaves 25, too few for the steal
                    // tried next at 小芳's.
                    Me(session).Player.Coin = 65;
                }
                session.Send("click " + Land(0) + "/Button", "show FarmView/Content/UserInfo/Coin", "click FarmView/Content/BottomMenu/BtnNext", "wait 3",
                    "click " + Land(0) + "/Button", "show ToastView", "wait 3", "show FarmView/Content/UserInfo/Head/TextName");
                // Waits until 小芳's farm is shown before she harvests, so the Player's view still
                // offers the steal.
                Assert.True(session.WaitFor("TextName text=\"小芳\""));
                lock (session.State)
                {
                    // 小芳 harvests her wheat before the thief gets to it.
                    Post(session, session.State.Players[9002], "/Farm/OneGain", "{\"LandNos\":\"2\"}");
                }
                string output = session.Play("click " + Land(1) + "/Button", "show ToastView", "show " + Lands + "HandRoot");
                string harvested = output.Substring(output.LastIndexOf("> click", StringComparison.Ordinal));

                // 65 - 40 = 25 after the bite; the next steal is then refused for lack of coins.
                Assert.Contains("FarmView/Content/UserInfo/Coin/TextValue text=\"25\"", output);
                Assert.Contains("ToastView/Content/Label text=\"阳光币不足！\"", output);
                Assert.Contains("ToastView/Content/Label text=\"已被农场主收获，或被其他人捷足先登了。\"", harvested);
                // One of 小芳's two steal markers remains: the harvested plot's marker is removed
                // and the other plot still offers a steal.
                Assert.Contains(Lands + "HandRoot/Steal [button]", harvested);
                Assert.DoesNotContain(Lands + "HandRoot/Steal[1]", harvested);
                lock (session.State)
                {
                    var me = Me(session);
                    Assert.Equal(25, me.Player.Coin);
                    // Neither refusal records a theft or a log entry on 小芳's side.
                    Assert.Equal(new[] { 0, 0 }, session.State.Players[9002].Farmlands.Take(2).Select(x => x.Stolen));
                    Assert.Empty(session.State.Players[9002].StealLogs);
                }
            }
        }

        [Fact]
        public void AHungryDogAsksBeforeStealingIsTurnedOnAndWantsFood()
        {
            using (var session = Session())
            {
                // The dog is hungry at login and the guest has no dog food. Turning stealing on
                // asks for confirmation first, and trying to feed the dog offers the shop instead.
                SendOnLogin(session, me =>
                {
                    me.Farm.DogExpried = DateTime.Now.AddMinutes(-1);
                    me.Items.RemoveAll(x => x.ItemFrom == 10 && x.ItemID == 3);
                }, Steps(OpenFarm, "click FarmView/Content/Menu/BtnSteal", "wait 1", "click StealView/Content/ToggleSteal", "show DialogView",
                    "click DialogView/Content/BtnGroup/BtnOk", "wait 1", "click StealView/Content/BtnClose", "click " + Dog + "/BtnFeed", "show DialogView",
                    "click DialogView/Content/BtnGroup/BtnOk", "wait 2", "show"));
                string output = session.Play();
                string feed = output.Substring(output.IndexOf("> click " + Dog + "/BtnFeed", StringComparison.Ordinal));

                // The OK button's label is changed to read as a confirmation to turn stealing on
                // anyway.
                Assert.Contains("DialogView/Content/LabelContent text=\"您的狗处于饥饿状态，是否继续开启偷菜功能？\"", output);
                Assert.Contains("DialogView/Content/BtnGroup/BtnOk/Label text=\"继续开启\"", output);
                Assert.Contains("DialogView/Content/LabelContent text=\"狗粮不足！喂养小黄狗需要消耗1份狗粮！狗粮请从商店购买。\"", feed);
                // Confirming the dog-food dialog opens the shop.
                Assert.Contains("\nShopView\n", feed);
                lock (session.State)
                {
                    var me = Me(session);
                    // Stealing is on after the confirmation, and the dog is still hungry because
                    // no food could be used.
                    Assert.Equal(1, me.Farm.Steal);
                    Assert.True(me.Farm.DogExpried < DateTime.Now);
                }
            }
        }
        [Fact]
        public void FarmOpensItsScreens()
        {
            using (var session = Session())
            {
                // Warehouse, seed toggle, avatar, VIP badge and coin are clicked in a row on the
                // farm, so all their screens should be open at the final show.
                string output = session.Play(Steps(OpenFarm, "click FarmView/Content/Menu/BtnWarehouse", "click FarmView/Content/SeedView/Root/BtnToggle",
                    "click FarmView/Content/UserInfo/Head/IconMask/ImgIcon", "click FarmView/Content/UserInfo/Head/ImgVip", "click FarmView/Content/UserInfo/Coin", "wait 1", "show"));
                string shown = output.Substring(output.LastIndexOf("> show", StringComparison.Ordinal));

                foreach (string view in new[] { "FarmView", "WarehouseView", "GoodsView", "UserView", "VipView", "ShopView" })
                {
                    // As in the Hall test, the \n framing matches only each view's own top-level
                    // line.
                    Assert.Contains("\n" + view + "\n", shown);
                }
            }
        }
    }
}
