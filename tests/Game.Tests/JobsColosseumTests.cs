/*
 * Runs end-to-end checks of the colosseum's arena fights, betting and period contests against a
 * live game session. Each test builds a Colosseum fixture, a GameSession seeded with one player,
 * four warehouse animals and a contest-period table written into its file copy. It then drives the
 * client with scripted UI commands prefixed by ToColosseum and checks both the printed UI output
 * and the server state. Fights and draws are decided on wall-clock times, so tests read those
 * times from state and block in WaitUntil. Before each pause they use Send plus WaitFor on the
 * echoed command, and Play for the output they assert on. Server state is read only under a lock
 * on Session.State.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using GameServer;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The colosseum. The player has reached the gate's level (FightVipLimit 5) and keeps four animals in the
    /// warehouse, in this order: chickens 101 and 102 at full weight (5), goose 103 (6), chicken 104 (3). Contest periods
    /// for chickens run all day unless a test says otherwise.
    /// </summary>
    public class JobsColosseumTests
    {
        /// <summary>
        /// Arena and Competition are complete click commands; the other constants are UI paths used
        /// with "show " or "click " in front. Those ending in '/' take a row index, so Choose + "3"
        /// is the fourth animal row of the arena's choose view.
        /// </summary>
        const string Arena = "click ColosseumView/Content/BtnFight";
        const string Choose = "ArenaChooseView/Content/ScrollView/Viewport/Content/";
        const string Competition = "click ColosseumView/Content/BtnCompetition";
        const string ContestChoose = "CompetitionChooseView/Content/ScrollView/Viewport/Content/";
        /// <summary>
        /// Status and Bracket are node paths that tests extend with child names, such as Status +
        /// "/ImgMatch/Text" or Bracket + "/NodeFighters/Head32-20".
        /// </summary>
        const string Status = "CompetitionView/Content/ViewRoot/StatuBar";
        const string Player = "CompetitionView/Content/ViewRoot/ViewPlayer/ScrollView/Viewport/Content/";
        const string Bracket = "CompetitionView/Content/ViewRoot/ViewRecord/NodeFight";
        const string Record = "CompetitionView/Content/RecordView/ScrollView/Viewport/Content/";

        /// <summary>
        /// The server stand-in on a copy of its files with the player and the periods as above.
        /// </summary>
        sealed class Colosseum : IDisposable
        {
            /// <summary>
            /// Owned by the fixture and disposed with it; tests reach the server state through
            /// Session.State and lock on that object before reading or changing it.
            /// </summary>
            public readonly GameSession Session;

            /// <summary>
            /// level 5 meets the gate by default. With period true the table holds two chicken
            /// periods, 0–3 and 3–24, which together cover the whole day. With period false it
            /// holds one hour starting at the next hour: at 14:30, next is 15, giving 15–16, and at
            /// 23:xx the modulo makes it 0–1. A non-null periods string replaces both tables.
            /// </summary>
            public Colosseum(int level = 5, bool period = true, int vipExp = 0, string periods = null)
            {
                // Two periods for chickens round the clock, or outside the periods: one starting the next hour (or the periods given).
                int next = (DateTime.Now.Hour + 1) % 24;
                // The first callback edits the seed JSON; the second writes contest_period.json
                // into the session's directory. Both run before the game starts, so the periods
                // and the four stocks are in place for the first command.
                Session = new GameSession(seed =>
                {
                    seed["Player"]["Level"] = level;
                    seed["Player"]["VIPExp"] = vipExp;
                    // The array order fixes the choose-view rows: 101, 102, 103, 104 are rows 0–3
                    // in the arena. Chickens use AnimalNo 1 with weights 2–5, so 101 and 102 sit
                    // at MaxWeight and 104 is below it. The goose uses AnimalNo 2 with weights
                    // 4–8.
                    seed["Stocks"] = new JsonArray(Stock(101, 1, 2, 5, 5), Stock(102, 1, 2, 5, 5), Stock(103, 2, 4, 8, 6), Stock(104, 1, 2, 5, 3));
                }, dir => File.WriteAllText(Path.Combine(dir, "contest_period.json"), periods ?? (period
                    ? "{\"data\":[{\"PeriodID\":1,\"StartHour\":0,\"EndHour\":3,\"AnimalNo\":1},{\"PeriodID\":2,\"StartHour\":3,\"EndHour\":24,\"AnimalNo\":1}]}"
                    : $"{{\"data\":[{{\"PeriodID\":1,\"StartHour\":{next},\"EndHour\":{next + 1},\"AnimalNo\":1}}]}}")));
            }

            /// <summary>
            /// FeedWeight and NowWeight are set to the same value as Weight, and AnimalState starts
            /// at 1. The tests expect state 1 again once an animal is withdrawn or has won a fight.
            /// </summary>
            static JsonNode Stock(int stockNo, int animalNo, int minWeight, int maxWeight, int weight)
            {
                return JsonNode.Parse($"{{\"StockNo\":{stockNo},\"AnimalNo\":{animalNo},\"StartTime\":\"now-3600\",\"EndTime\":\"now-60\",\"MinWeight\":{minWeight}," +
                    $"\"MaxWeight\":{maxWeight},\"Weight\":{weight},\"LastEatTime\":\"now-3600\",\"AnimalState\":1,\"NextEatTime\":\"now-60\",\"FeedWeight\":{weight},\"NowWeight\":{weight}}}");
            }

            /// <summary>
            /// Single() throws unless the state holds exactly one player, so this is only used on
            /// the seeded player. It takes no lock itself; callers read it inside their own lock on
            /// Session.State.
            /// </summary>
            public PlayerState Me
            {
                get { return Session.State.Players.Values.Single(); }
            }

            /// <summary>
            /// The arena fight the player's animal was matched into (as the second fighter, the waiting one is the first).
            /// </summary>
            public FightRecord MyFight()
            {
                // C# locks are re-entrant on the same thread, so tests can call MyFight from
                // inside their own lock on Session.State.
                lock (Session.State)
                {
                    // Single() throws if the player's animal has no matched fight yet. That is why
                    // tests call it only after WaitFor has seen the match commands finish.
                    return Session.State.World.ArenaFights.Single(x => x.Fighter2.PlayerID == Me.Player.PlayerID);
                }
            }

            /// <summary>
            /// Server times are wall-clock times (the game's waits are game time): sleeps until a second past the given time.
            /// </summary>
            public void WaitUntil(DateTime time)
            {
                // Adds a one-second margin. If the target is 12:00:00 and it is now 11:59:57.5,
                // this sleeps 3.5 s; if the time has already passed, it returns at once.
                TimeSpan left = time.AddSeconds(1) - DateTime.Now;
                if (left > TimeSpan.Zero)
                {
                    Thread.Sleep(left);
                }
            }

            public void Dispose()
            {
                // Ends the session the fixture built in its constructor; the using blocks in each
                // test run this even when an assertion fails.
                Session.Dispose();
            }
        }

        /// <summary>
        /// Prepends the walk from the hall: wait 5, click the hall's colosseum button, wait 2. So
        /// ToColosseum(Arena) becomes those three commands followed by the arena click.
        /// </summary>
        static string[] ToColosseum(params string[] commands)
        {
            return new[] { "wait 5", "click HallView/Map/Content/BtnColosseum", "wait 2" }.Concat(commands).ToArray();
        }

        /// <summary>
        /// Enters goose 103 and chicken 104 as rows 2 and 3. Only the chicken finds an opponent of
        /// its species; the goose stays in the match list.
        /// </summary>
        [Fact]
        public void EnteredAnimalsWaitOrAreMatchedWithOneOfTheirSpeciesAndTheFightEnds()
        {
            using (var colosseum = new Colosseum())
            {
                // Goose 103 and chicken 104; a stand-in's chicken (小芳, 4) is waiting, no goose is.
                colosseum.Session.Send(ToColosseum(Arena, "wait 2", "click ArenaView/Content/BtnFight",
                    "click " + Choose + "2", "click " + Choose + "3", "click ArenaChooseView/Content/BtnOk", "wait 4",
                    "show ArenaMatchView", "show ArenaView/Content/Fight0"));
                // Blocks until the last command is echoed, so the match exists in server state
                // before MyFight reads its EndTime.
                Assert.True(colosseum.Session.WaitFor("> show ArenaView/Content/Fight0"));
                // The fight runs on the clock: past its end the list shows it over.
                colosseum.WaitUntil(colosseum.MyFight().EndTime);
                // Waits 4 more seconds of game time after the server's end time, so the client has
                // refreshed the list before Fight0 is shown again.
                string output = colosseum.Session.Play("wait 4", "show ArenaView/Content/Fight0");

                // The match view lists only the waiting goose, not a second row. The label is
                // checked against the Chinese species name the game prints.
                Assert.Contains("ArenaMatchView/Content/ScrollView/Viewport/Content/0/LabelName text=\"鹅\"", output);
                Assert.DoesNotContain("ArenaMatchView/Content/ScrollView/Viewport/Content/1/", output);
                Assert.Contains("ArenaView/Content/Fight0/State/LabelFighting text=\"已参加：\"", output);
                Assert.Contains("ArenaView/Content/Fight0/State/LabelOver", output);
                lock (colosseum.Session.State)
                {
                    PlayerState me = colosseum.Me;
                    FightRecord fight = colosseum.MyFight();
                    // The opponent that was already waiting becomes Fighter1 (player 9002), and
                    // the player's chicken 104 is Fighter2.
                    Assert.Equal((9002, 104), (fight.Fighter1.PlayerID, fight.Fighter2.StockNo));
                    // State 2 marks an animal entered in the arena and waiting; it stays listed in
                    // ArenaEntries under the player's ID.
                    Assert.Equal(2, me.Stocks.Single(x => x.StockNo == 103).AnimalState);
                    Assert.Contains(colosseum.Session.State.World.ArenaEntries, x => x.StockNo == 103 && x.PlayerID == me.Player.PlayerID);
                    // Decided at its end: the winner back in the warehouse, the loser dead.
                    Assert.Equal(fight.Result == me.Player.PlayerID ? 1 : 10, me.Stocks.Single(x => x.StockNo == 104).AnimalState);
                    // The stock keeps the ID of the fight it fought, whether it won or lost.
                    Assert.Equal(fight.FightID, me.Stocks.Single(x => x.StockNo == 104).FightID);
                }
            }
        }

        /// <summary>
        /// Picks rows 0, 1 and 2 (101, 102, 103). The match view is closed and reopened with
        /// BtnMatch, then its first row (chicken 102) is cancelled.
        /// </summary>
        [Fact]
        public void AWaitingEntryIsWithdrawnFromTheMatchView()
        {
            using (var colosseum = new Colosseum())
            {
                // Chickens 101, 102 and goose 103: the stand-in's chicken takes 101; 102 and 103 wait.
                string output = colosseum.Session.Play(ToColosseum(Arena, "wait 2", "click ArenaView/Content/BtnFight",
                    "click " + Choose + "0", "click " + Choose + "1", "click " + Choose + "2", "click ArenaChooseView/Content/BtnOk", "wait 2",
                    "click ArenaMatchView/Content/BtnClose", "click ArenaView/Content/BtnMatch", "show ArenaMatchView",
                    "click ArenaMatchView/Content/ScrollView/Viewport/Content/0/BtnCancel", "wait 1", "show ArenaMatchView"));

                // Splitting on the echoed command makes shows[0] everything before the first show.
                // shows[1] is the view before the cancel and shows[2] the view after it.
                string[] shows = output.Split("> show ArenaMatchView");
                Assert.Contains("Content/0/LabelName text=\"鸡\"", shows[1]);
                Assert.Contains("Content/1/LabelName text=\"鹅\"", shows[1]);
                Assert.Contains("Content/0/LabelName text=\"鹅\"", shows[2]);
                Assert.DoesNotContain("Content/1/", shows[2]);
                lock (colosseum.Session.State)
                {
                    PlayerState me = colosseum.Me;
                    // The withdrawn chicken returns to state 1, while goose 103 stays in state 2
                    // as the player's only arena entry.
                    Assert.Equal(1, me.Stocks.Single(x => x.StockNo == 102).AnimalState);
                    Assert.Equal(2, me.Stocks.Single(x => x.StockNo == 103).AnimalState);
                    Assert.Equal(new[] { 103 }, colosseum.Session.State.World.ArenaEntries.Where(x => x.PlayerID == me.Player.PlayerID).Select(x => x.StockNo));
                }
            }
        }

        /// <summary>
        /// Player1 is the right-hand fighter, which is the player's own chicken as Fighter2. Bet0
        /// is the 500 stake.
        /// </summary>
        [Fact]
        public void ThePlayersOwnFightIsWatchedToItsWinner()
        {
            using (var colosseum = new Colosseum())
            {
                // Chicken 104 (3) meets the stand-in's chicken (小芳, 4); the player backs himself with 500.
                colosseum.Session.Send(ToColosseum(Arena, "wait 2", "click ArenaView/Content/BtnFight", "click " + Choose + "3",
                    "click ArenaChooseView/Content/BtnOk", "wait 2", "click ArenaMatchView/Content/BtnClose", "wait 3",
                    "click ArenaView/Content/Fight0/State", "wait 1", "click FightView/Content/Player1/BtnSupport",
                    "click FightView/Content/NodeBet1/Bet0", "wait 1", "show FightView/Content/Player1/LabelName"));
                // The fight must be matched and the stake placed before MyFight reads the fight
                // and its EndTime.
                Assert.True(colosseum.Session.WaitFor("> show FightView/Content/Player1/LabelName"));
                // Betting runs to the fight's end, then a 6 s countdown (from when the game sees the end), then the rounds.
                FightRecord fight = colosseum.MyFight();
                colosseum.WaitUntil(fight.EndTime);
                // Showing the fight effect after the end time makes the client notice the end; the
                // 6 s countdown is timed from that point.
                colosseum.Session.Send("wait 1", "show FightView/Content/FightEffect");
                Assert.True(colosseum.Session.WaitFor("> show FightView/Content/FightEffect"));
                colosseum.WaitUntil(DateTime.Now.AddSeconds(6));
                // 60 s of game time covers the rounds. Clicking the win view then closes
                // FightView, which the not-active error later confirms.
                string output = colosseum.Session.Play("wait 60", "show FightView/Content/WinView", "click FightView/Content/WinView", "wait 1", "show FightView");

                Assert.Contains("FightView/Content/Player1/LabelName text=\"农场主\"", output);
                // The winner's face: the player's (TX_0001) or 小芳's (TX_0003).
                bool won = fight.Result == fight.Fighter2.PlayerID;
                // The win view's face is TX_0001 when the player won and TX_0003 when the other
                // fighter did.
                Assert.Contains("FightView/Content/WinView/Head/Image sprite=TX_000" + (won ? 1 : 3), output);
                Assert.Contains("error: FrameworkEngine/UIRoot/FightView is not active", output);
                lock (colosseum.Session.State)
                {
                    Assert.Equal(won ? 1 : 10, colosseum.Me.Stocks.Single(x => x.StockNo == 104).AnimalState);
                    // A won stake comes back times the odds by mail.
                    PlayerMail mail = colosseum.Me.Mails.SingleOrDefault(x => x.MailType == 1);
                    // Both sides fall back to -1 when there is no win, so the test also fails if a
                    // losing bet still gets a type-1 mail. With odds of 2.0, a won 500 stake mails
                    // 1000.
                    Assert.Equal(won ? (int)Math.Floor(fight.Fighter2.Odds * 500) : -1, mail != null ? mail.MailItems.Single().ItemCount : -1);
                    // The coin stays at 4500 either way: the 500 stake is taken and any payout
                    // arrives by mail rather than being added to Coin.
                    Assert.Equal(4500, colosseum.Me.Player.Coin);
                }
            }
        }

        /// <summary>
        /// Works on the first listed fight, which the state check identifies as FightID 3. No
        /// animal of the player is entered here.
        /// </summary>
        [Fact]
        public void BackingAFighterTakesTheStakeAndRaisesItsBackersAndPayout()
        {
            using (var colosseum = new Colosseum())
            {
                // The open fight of 阿牛 (goose, 7) and 大壮 (goose, 6); 阿牛's odds are 1.67. The second stake (5000) is more than is left.
                string output = colosseum.Session.Play(ToColosseum(Arena, "wait 2", "click ArenaView/Content/Fight0/State", "wait 1",
                    "click FightView/Content/Player0/BtnSupport", "click FightView/Content/NodeBet0/Bet0", "wait 2", "show FightView",
                    "click FightView/Content/NodeBet0/Bet1", "show ToastView"));

                // Keeps everything from the first FightView show to the end of the output, so the
                // later ToastView output is searched in the same string.
                string fight = output.Substring(output.IndexOf("> show FightView", StringComparison.Ordinal));
                // Coins drop from 5000 to 4500 after one 500 stake. The payout label shows 500 ×
                // 1.67 = 835.
                Assert.Contains("FightView/Content/Info/BgCoin/LabelCoin text=\"4500\"", fight);
                Assert.Contains("FightView/Content/Player0/RewardInfo/SupportAll/LabelSupportAll text=\"500\"", fight);
                Assert.Contains("FightView/Content/Player0/RewardInfo/Reward/LabelReward text=\"835\"", fight);
                Assert.Contains("FightView/Content/Info/BgCoinBet0/LabelBet text=\"500\"", fight);
                // After backing Player0, the other side's button is replaced by a disabled one: a
                // player backs only one side of a fight.
                Assert.Contains("FightView/Content/Player1/BtnSupportDisable", fight);
                Assert.DoesNotContain("FightView/Content/Player1/BtnSupport [button]", fight);
                // Bet1 asks for 5000 with 4500 left, so it is refused with a toast and neither the
                // coin nor the bet list changes.
                Assert.Contains("ToastView/Content/Label text=\"阳光币不足!\"", fight);
                lock (colosseum.Session.State)
                {
                    Assert.Equal(4500, colosseum.Me.Player.Coin);
                    FightBet bet = colosseum.Session.State.World.ArenaFights.Single(x => x.FightID == 3).Bets.Single();
                    // Exactly one bet is recorded: the player backed fighter 9001 with 500.
                    Assert.Equal((colosseum.Me.Player.PlayerID, 9001, 500), (bet.PlayerID, bet.Backed, bet.Coin));
                }
            }
        }

        /// <summary>
        /// The contest choose view lists only 101 and 102, so row 1 is chicken 102.
        /// </summary>
        [Fact]
        public void AChickenAtFullWeightIsSignedUpForThePeriodsContest()
        {
            using (var colosseum = new Colosseum())
            {
                // The choose view lists the chickens at full weight (101, 102), not goose 103 or chicken 104 (3).
                string output = colosseum.Session.Play(ToColosseum(Competition, "wait 2", "show " + Status,
                    "click CompetitionView/Content/ViewRoot/BtnFight", "wait 1", "show CompetitionChooseView/Content/ScrollView",
                    "click " + ContestChoose + "1", "click CompetitionChooseView/Content/BtnOk", "wait 1",
                    "show " + Status, "show CompetitionView/Content/ViewRoot/BtnFight", "show " + Player + "20"));

                // The indexes follow the show commands in order: [1] status before, [2] choose
                // list, [3] status after, [4] fight button, [5] player row 20.
                string[] shows = output.Split("> show ");
                // Twenty seeded entrants are already signed up for the current period's contest,
                // which holds 32.
                Assert.Contains(Status + "/ImgMatch/Text text=\"20/32\"", shows[1]);
                Assert.Contains(ContestChoose + "1/LabelWeight text=\"5斤\"", shows[2]);
                Assert.DoesNotContain(ContestChoose + "2", shows[2]);
                Assert.Contains(Status + "/ImgMatch/Text text=\"21/32\"", shows[3]);
                // After signing up the button is hidden, so one animal per player is entered. The
                // new entry appears as row 20, the 21st.
                Assert.Contains("error: FrameworkEngine/UIRoot/CompetitionView/Content/ViewRoot/BtnFight is not active", shows[4]);
                Assert.Contains(Player + "20/Content/LabelName text=\"农场主\"", shows[5]);
                lock (colosseum.Session.State)
                {
                    PlayerState me = colosseum.Me;
                    // State 3 marks an animal signed up for a contest.
                    Assert.Equal(3, me.Stocks.Single(x => x.StockNo == 102).AnimalState);
                    // The current contest is the single undrawn one, and the new entry is appended
                    // last with the stock's weight of 5.
                    Fighter entry = colosseum.Session.State.World.Contests.Single(x => x.Drawn == false).Fighters.Last();
                    Assert.Equal((me.Player.PlayerID, 102, 5), (entry.PlayerID, entry.StockNo, entry.Weight));
                }
            }
        }

        [Fact]
        public void ASignUpIsWithdrawnFromTheSignUpList()
        {
            using (var colosseum = new Colosseum())
            {
                // Signs up chicken 101 (row 0), then cancels it from the player's own row 20 in
                // the entrant list.
                string output = colosseum.Session.Play(ToColosseum(Competition, "wait 2", "click CompetitionView/Content/ViewRoot/BtnFight",
                    "wait 1", "click " + ContestChoose + "0", "click CompetitionChooseView/Content/BtnOk", "wait 1", "show " + Player + "19",
                    "click " + Player + "20/Content/BtnCancel", "wait 1", "show " + Status, "show " + Player + "20",
                    "show CompetitionView/Content/ViewRoot/BtnFight"));

                string[] shows = output.Split("> show ");
                // Only the player's own row has the button.
                Assert.DoesNotContain(Player + "19/Content/BtnCancel", shows[1]);
                Assert.Contains(Status + "/ImgMatch/Text text=\"20/32\"", shows[2]);
                // Row 20 no longer exists, so nothing under it prints a name.
                Assert.DoesNotContain("Content/LabelName", shows[3]);
                Assert.Contains("CompetitionView/Content/ViewRoot/BtnFight [button]", shows[4]);
                lock (colosseum.Session.State)
                {
                    PlayerState me = colosseum.Me;
                    Assert.Equal(1, me.Stocks.Single(x => x.StockNo == 101).AnimalState);
                    ContestRecord contest = colosseum.Session.State.World.Contests.Single(x => x.Drawn == false);
                    Assert.Equal(20, contest.Fighters.Count);
                    // After the withdrawal no draw is pending: DrawAt is back at MinValue. In the
                    // sign-up tests further down, a set DrawAt is waited on instead.
                    Assert.Equal(DateTime.MinValue, contest.DrawAt);
                }
            }
        }

        [Fact]
        public void PastContestsAreListedAndOneIsReplayed()
        {
            using (var colosseum = new Colosseum())
            {
                // Opens the record list, then views its second row, past[1] in the newest-first
                // order below.
                string output = colosseum.Session.Play(ToColosseum(Competition, "wait 2", "click CompetitionView/Content/ViewRoot/BtnRecord", "wait 2",
                    "show CompetitionView/Content/RecordView", "click " + Record + "1/BtnView", "wait 3", "show " + Bracket));

                string[] shows = output.Split("> show ");
                lock (colosseum.Session.State)
                {
                    // Newest first: the two periods of the day before, then of the day before that.
                    ContestRecord[] past = colosseum.Session.State.World.Contests.Where(x => x.Drawn).OrderByDescending(x => x.StartTime).ToArray();
                    // The seeded history holds four drawn contests, two periods on each of two
                    // days.
                    Assert.Equal(4, past.Length);
                    Assert.Contains(Record + "0/LabelID text=\"" + past[0].ContestID + "\"", shows[1]);
                    Assert.Contains(Record + "1/LabelID text=\"" + past[1].ContestID + "\"", shows[1]);
                    // The start time of day on a 24-hour clock: the periods start at 03:00 and at midnight (not "12:00:00").
                    Assert.Contains(Record + "0/LabelTime text=\"03:00:00\"", shows[1]);
                    Assert.Contains(Record + "1/LabelTime text=\"00:00:00\"", shows[1]);
                    ContestRecord contest = past[1];
                    FightRecord final = contest.Fights.Last();
                    // Index 0 when the final's first fighter won, 1 otherwise. It picks which
                    // Head2 node carries the line and which face becomes the champion's.
                    int won = final.Result == final.Fighter1.PlayerID ? 0 : 1;
                    Assert.Contains(Bracket + "/NodeFighters/Head32-0/LabelName text=\"" + contest.Fighters[0].NickName + "\"", shows[2]);
                    // The final: both names, the line on the winner's side, the winner's face in the champion's place.
                    Assert.Contains(Bracket + "/NodeFighters/Head2-0/LabelName text=\"" + final.Fighter1.NickName + "\"", shows[2]);
                    Assert.Contains(Bracket + "/NodeFighters/Head2-1/LabelName text=\"" + final.Fighter2.NickName + "\"", shows[2]);
                    // The trailing newline makes the match end at the Line node itself, so only a
                    // node printed exactly at that path counts.
                    Assert.Contains(Bracket + "/NodeFighters/Head2-" + won + "/Line\n", shows[2]);
                    Assert.DoesNotContain(Bracket + "/NodeFighters/Head2-" + (1 - won) + "/Line\n", shows[2]);
                    // The champion's image is TX_000 followed by the winner's Avatar; an Avatar of
                    // 3 gives TX_0003.
                    Assert.Contains(Bracket + "/NodeFighters/Head1-0/Mask/Sprite sprite=TX_000" + (won == 0 ? final.Fighter1 : final.Fighter2).Avatar, shows[2]);
                    Assert.Contains(Bracket + "/LabelTitle text=\"已结束\"", shows[2]);
                }
            }
        }

        [Fact]
        public void ABracketFightIsWatchedToItsWinner()
        {
            using (var colosseum = new Colosseum())
            {
                // Views the second record row, then clicks the light of the first round-of-16
                // fight node, which opens Fights[0] of that contest.
                colosseum.Session.Send(ToColosseum(Competition, "wait 2", "click CompetitionView/Content/ViewRoot/BtnRecord", "wait 2",
                    "click " + Record + "1/BtnView", "wait 3", "click " + Bracket + "/NodeFighters/Record16-0/BtnLight", "wait 1",
                    "show FightView/Content/Player0/LabelName"));
                Assert.True(colosseum.Session.WaitFor("> show FightView/Content/Player0/LabelName"));
                // The fight is over: the 6 s countdown, then the rounds; the result closes itself 2 s after it shows.
                colosseum.WaitUntil(DateTime.Now.AddSeconds(6));
                // Forty one-second polls of the win view give the rounds up to 40 s to finish. The
                // final wait of 3 s outlasts the 2 s after which the result closes itself.
                string output = colosseum.Session.Play(Enumerable.Repeat(new[] { "wait 1", "show FightView/Content/WinView/Head" }, 40).SelectMany(x => x)
                    .Concat(new[] { "wait 3", "show FightView" }).ToArray());

                lock (colosseum.Session.State)
                {
                    // ElementAt(1) in newest-first order is the same contest as record row 1
                    // clicked above.
                    FightRecord fight = colosseum.Session.State.World.Contests.Where(x => x.Drawn).OrderByDescending(x => x.StartTime).ElementAt(1).Fights[0];
                    Fighter winner = fight.Result == fight.Fighter1.PlayerID ? fight.Fighter1 : fight.Fighter2;
                    Assert.Contains("FightView/Content/Player0/LabelName text=\"" + fight.Fighter1.NickName + "\"", output);
                    Assert.Contains("FightView/Content/WinView/Head/Image sprite=TX_000" + winner.Avatar, output);
                }
                Assert.Contains("error: FrameworkEngine/UIRoot/FightView is not active", output);
            }
        }

        [Fact]
        public void VipExperienceOpensTheColosseumBelowTheLevelLimit()
        {
            // The Hall's gate: level 5 (FightVipLimit) or any VIP experience; below the level (ColosseumStaysShutBelowItsLevel) it stays shut.
            using (var colosseum = new Colosseum(level: 3, vipExp: 1))
            {
                // Only shows views; nothing is clicked inside the colosseum.
                string output = colosseum.Session.Play(ToColosseum("show ColosseumView", "show DialogView"));

                Assert.Contains("ColosseumView/Content/BtnFight [button]", output);
                Assert.DoesNotContain("DialogView/Content/LabelContent text=\"等级到达", output);
            }
        }

        [Fact]
        public void AnArenaChoiceOfNoAnimalEntersNothing()
        {
            using (var colosseum = new Colosseum())
            {
                // Row 0 is clicked twice, so it is picked and then unpicked, and OK is pressed
                // with no animal chosen.
                string output = colosseum.Session.Play(ToColosseum(Arena, "wait 2", "click ArenaView/Content/BtnFight",
                    "click " + Choose + "0", "click " + Choose + "0", "click ArenaChooseView/Content/BtnOk", "wait 2", "show ArenaMatchView"));

                Assert.Contains("error: FrameworkEngine/UIRoot/ArenaMatchView is not active", output);
                lock (colosseum.Session.State)
                {
                    // No stock leaves state 1 and no arena entry is made for the player.
                    Assert.All(colosseum.Me.Stocks, x => Assert.Equal(1, x.AnimalState));
                    Assert.DoesNotContain(colosseum.Session.State.World.ArenaEntries, x => x.PlayerID == colosseum.Me.Player.PlayerID);
                }
            }
        }

        [Fact]
        public void TheArenaListShowsThePlayersOwnFightsBySettingAndStopsAtTheLastPage()
        {
            using (var colosseum = new Colosseum())
            {
                // Chicken 104 is matched; the three seeded fights are not the player's. All four fit on page 1.
                string output = colosseum.Session.Play(ToColosseum(Arena, "wait 2", "click ArenaView/Content/BtnRight", "show ToastView",
                    "click ArenaView/Content/BtnFight", "click " + Choose + "3", "click ArenaChooseView/Content/BtnOk", "wait 2",
                    "click ArenaMatchView/Content/BtnClose", "wait 3", "show ArenaView/Content/Fight3",
                    "click ArenaView/Content/BtnSetting", "click ArenaSettingView/Content/ToggleGroup/Toggle1", "click ArenaSettingView/Content/BtnOk",
                    "wait 2", "show ArenaView/Content"));

                // [1] is the toast after BtnRight, [2] the fourth row before filtering, [3] the
                // whole list after the setting is changed.
                string[] shows = output.Split("> show ");
                // With four fights on one page, BtnRight only shows the last-page toast.
                Assert.Contains("ToastView/Content/Label text=\"已经是最后一页了!\"", shows[1]);
                Assert.Contains("ArenaView/Content/Fight3/State/LabelOver", shows[2]);
                // With Toggle1 applied, only the player's fight is listed: row 0 shows it as
                // joined, row 1 has no fighter, and there is no left-page button.
                Assert.Contains("ArenaView/Content/Fight0/State/LabelFighting text=\"已参加：\"", shows[3]);
                Assert.DoesNotContain("ArenaView/Content/Fight1/Player0/HeadIcon", shows[3]);
                Assert.DoesNotContain("ArenaView/Content/BtnLeft", shows[3]);
            }
        }

        [Fact]
        public void AFightTakesFiveStakesFromAPlayerAtMost()
        {
            using (var colosseum = new Colosseum())
            {
                // Six stake clicks of 500 each, with a wait after each so every request is
                // answered before the next.
                string[] stakes = Enumerable.Repeat(new[] { "click FightView/Content/NodeBet0/Bet0", "wait 1" }, 6).SelectMany(x => x).ToArray();
                string output = colosseum.Session.Play(ToColosseum(new[] { Arena, "wait 2", "click ArenaView/Content/Fight0/State", "wait 1",
                    "click FightView/Content/Player0/BtnSupport" }.Concat(stakes).Concat(new[] { "show ToastView", "show FightView/Content/Info/BgCoin" }).ToArray()));

                Assert.Contains("ToastView/Content/Label text=\"您本场支持的次数已经达到上限\"", output);
                // Only five stakes are accepted: 5000 − 5 × 500 = 2500. The sixth gets the limit
                // toast and takes no coin.
                Assert.Contains("FightView/Content/Info/BgCoin/LabelCoin text=\"2500\"", output);
                lock (colosseum.Session.State)
                {
                    Assert.Equal(2500, colosseum.Me.Player.Coin);
                    Assert.Equal(5, colosseum.Session.State.World.ArenaFights.Single(x => x.FightID == 3).Bets.Count);
                }
            }
        }

        [Fact]
        public void TheHandbookPeriodsAndRankRewardsComeFromTheTables()
        {
            using (var colosseum = new Colosseum())
            {
                // Visits three table-driven views in turn: the arena handbook, the contest period
                // list and the second rank's reward.
                string output = colosseum.Session.Play(ToColosseum(Arena, "wait 2", "click ArenaView/Content/BtnHandBook", "wait 1",
                    "show ArenaView/HandBook", "click ArenaView/HandBook/BtnClose", "click ArenaView/Content/BtnClose", "wait 1",
                    Competition, "wait 2", "click CompetitionView/Content/ViewRoot/BtnPeriod", "wait 1",
                    "show CompetitionView/PeriodView", "click CompetitionView/PeriodView/BtnClose",
                    "click " + Bracket + "/RewardRoot/BtnReward1", "wait 1", "show CompetitionView/RewardView"));

                Assert.Contains("ArenaView/HandBook/Content/ScrollView/Viewport/Content/0/Sprite0 sprite=300001", output);
                Assert.Contains("ArenaView/HandBook/Content/ScrollView/Viewport/Content/1/Sprite0 sprite=300002", output);
                // Period labels come from StartHour and EndHour of the table the fixture writes by
                // default, 0–3 and 3–24.
                Assert.Contains("CompetitionView/PeriodView/Content/ScrollView/Viewport/Content/0/LabelTime text=\"0点-3点\"", output);
                Assert.Contains("CompetitionView/PeriodView/Content/ScrollView/Viewport/Content/1/LabelTime text=\"3点-24点\"", output);
                Assert.Contains("CompetitionView/RewardView/Text text=\"亚军\"", output);
                // The second rank's reward is shown as an item count of 3000.
                Assert.Contains("CompetitionView/RewardView/Content/Item/LabelCount text=\"3000\"", output);
            }
        }

        [Fact]
        public void AContestEntryBelowFullWeightIsRefusedAsMalnourished()
        {
            using (var colosseum = new Colosseum())
            {
                colosseum.Session.Send(ToColosseum(Competition, "wait 2", "click CompetitionView/Content/ViewRoot/BtnFight", "wait 1",
                    "show CompetitionChooseView/Content/ScrollView"));
                // Matches the echo of the ScrollView show by its prefix, so the list is built with
                // 101 at full weight before the weight is changed.
                Assert.True(colosseum.Session.WaitFor("> show CompetitionChooseView"));
                // Listed at full weight, the chicken has lost weight since.
                lock (colosseum.Session.State)
                {
                    // Lowered under the lock after the list was drawn, so the refusal must come
                    // from the server checking weight at sign-up.
                    colosseum.Me.Stocks.Single(x => x.StockNo == 101).Weight = 4;
                }
                string output = colosseum.Session.Play("click " + ContestChoose + "0", "click CompetitionChooseView/Content/BtnOk", "wait 1",
                    "show ToastView", "show " + Status);

                Assert.Contains("ToastView/Content/Label text=\"动物营养不良\"", output);
                // The refused sign-up leaves the count at 20/32, chicken 101 in state 1 and the
                // entrant list at 20.
                Assert.Contains(Status + "/ImgMatch/Text text=\"20/32\"", output);
                lock (colosseum.Session.State)
                {
                    Assert.Equal(1, colosseum.Me.Stocks.Single(x => x.StockNo == 101).AnimalState);
                    Assert.Equal(20, colosseum.Session.State.World.Contests.Single(x => x.Drawn == false).Fighters.Count);
                }
            }
        }

        [Fact]
        public void OutsideThePeriodsTheContestCountsDownToTheNextAndHasNoRewards()
        {
            using (var colosseum = new Colosseum(period: false))
            {
                // Clicks the first reward button while no period is running.
                string output = colosseum.Session.Play(ToColosseum(Competition, "wait 2", "show " + Status,
                    "show CompetitionView/Content/ViewRoot/BtnFight", "click CompetitionView/Content/ViewRoot/ViewRecord/NodeFight/RewardRoot/BtnReward0",
                    "show ToastView"));

                // The only period starts at the next full hour, so the countdown is under one hour
                // and its hours field is 00.
                Assert.Matches(Status + "/LabelInfo text=\"距离下一场比赛 00:[0-5][0-9]:[0-5][0-9]\"", output);
                Assert.Contains("error: FrameworkEngine/UIRoot/CompetitionView/Content/ViewRoot/BtnFight is not active", output);
                Assert.Contains("ToastView/Content/Label text=\"该时段没有比赛\"", output);
                lock (colosseum.Session.State)
                {
                    // Outside every period, no undrawn contest exists.
                    Assert.DoesNotContain(colosseum.Session.State.World.Contests, x => x.Drawn == false);
                }
            }
        }

        [Fact]
        public void AfterTheDaysLastPeriodTheContestCountsDownToTomorrowsFirst()
        {
            // The one period ran from midnight to the start of this hour.
            int hour = DateTime.Now.Hour;
            // At 14:20 the period is 0–14. The next start is 00:00 tomorrow, 9 h 40 min away, so
            // the hours field is 23 − 14 = 9, written as "09".
            using (var colosseum = new Colosseum(periods: $"{{\"data\":[{{\"PeriodID\":1,\"StartHour\":0,\"EndHour\":{hour},\"AnimalNo\":1}}]}}"))
            {
                string output = colosseum.Session.Play(ToColosseum(Competition, "wait 2", "show " + Status));

                Assert.Matches(Status + "/LabelInfo text=\"距离下一场比赛 " + (23 - hour).ToString("00") + ":[0-5][0-9]:[0-5][0-9]\"", output);
            }
        }

        [Fact]
        public void ASpectatorWatchesTheBracketAnotherPlayersSignUpStarted()
        {
            using (var colosseum = new Colosseum())
            {
                // Waits until the client shows the contest status, so the current contest exists
                // before the sign-up arrives.
                colosseum.Session.Send(ToColosseum(Competition, "wait 2", "show " + Status));
                Assert.True(colosseum.Session.WaitFor("> show " + Status));
                // Another player signs a chicken up; the stand-ins fill the bracket after ContestDrawSeconds.
                DateTime drawAt;
                using (var http = new HttpClient())
                {
                    // Logs in with PlayerID 0 and uses the returned SessionID as the session
                    // header for the join request.
                    string login = Put(http, colosseum.Session.Url + "/Player/Login", "{\"PlayerID\":0}", null);
                    string session = JsonNode.Parse(login)["SessionID"].GetValue<string>();
                    // ErrorCode 0 in the reply shows the sign-up of chicken 101 was accepted.
                    Assert.Contains("\"ErrorCode\":0", Put(http, colosseum.Session.Url + "/Contest/JoinContest", "{\"StockNo\":101}", session));
                }
                lock (colosseum.Session.State)
                {
                    // Read after the join: the sign-up has set the time at which the bracket is
                    // drawn.
                    drawAt = colosseum.Session.State.World.Contests.Single(x => x.Drawn == false).DrawAt;
                }
                colosseum.WaitUntil(drawAt);
                // After the draw, 8 s of game time let the client load the bracket before it and
                // the status are shown.
                string output = colosseum.Session.Play("wait 8", "show " + Bracket, "show " + Status);

                Assert.Contains(Status + "/ImgMatch/Text text=\"20/32\"", output);
                Assert.DoesNotContain("Exception", output);
                // The drawn bracket shows the first round and lists the sign-up at slot 20 under
                // the name 农场主.
                Assert.Contains(Bracket + "/LabelMessage text=\"32进16\"", output);
                Assert.Contains(Bracket + "/NodeFighters/Head32-20/LabelName text=\"农场主\"", output);
                Assert.Contains(Status + "/LabelMessage text=\"\"", output);
            }
        }

        [Fact]
        public void ThePlayersBracketFightOpensWhenHisRoundStarts()
        {
            using (var colosseum = new Colosseum())
            {
                // Signs the player's chicken 101 up through the UI; the player's entry takes
                // bracket slot 20.
                colosseum.Session.Send(ToColosseum(Competition, "wait 2", "click CompetitionView/Content/ViewRoot/BtnFight", "wait 1",
                    "click " + ContestChoose + "0", "click CompetitionChooseView/Content/BtnOk", "wait 1", "show " + Status));
                Assert.True(colosseum.Session.WaitFor("> show " + Status));
                ContestRecord contest;
                lock (colosseum.Session.State)
                {
                    // The reference is kept outside the lock so DrawAt, Fights and StartTime can
                    // be read after the draw fills them in.
                    contest = colosseum.Session.State.World.Contests.Single(x => x.Drawn == false);
                }
                // Drawn after ContestDrawSeconds; the round's 10 s of changing places run on the game's clock from when it sees the bracket.
                colosseum.WaitUntil(contest.DrawAt);
                colosseum.Session.Send("wait 8", "show " + Bracket + "/NodeFighters/Head32-20");
                Assert.True(colosseum.Session.WaitFor("> show " + Bracket + "/NodeFighters/Head32-20"));
                // The 10 s of changing places are timed from when the client first showed the
                // bracket, which WaitFor just confirmed.
                colosseum.WaitUntil(DateTime.Now.AddSeconds(10));
                colosseum.Session.Send("wait 2", "show FightView/Content/Player0/LabelName");
                Assert.True(colosseum.Session.WaitFor("> show FightView/Content/Player0/LabelName"));
                colosseum.WaitUntil(DateTime.Now.AddSeconds(6));
                string output = colosseum.Session.Play(Enumerable.Repeat(new[] { "wait 1", "show FightView/Content/WinView/Head" }, 40).SelectMany(x => x).ToArray());

                // The player's own name in the bracket is wrapped in a yellow color tag.
                Assert.Contains(Bracket + "/NodeFighters/Head32-20/LabelName text=\"<color=yellow>农场主</color>\"", output);
                Assert.Contains("FightView/Content/Player0/LabelName text=\"农场主\"", output);
                lock (colosseum.Session.State)
                {
                    // The player's first-round fight is the one with the player as Fighter1 and
                    // the same StartTime as the contest.
                    FightRecord fight = contest.Fights.Single(x => x.Fighter1.PlayerID == colosseum.Me.Player.PlayerID && x.StartTime == contest.StartTime);
                    Fighter winner = fight.Result == fight.Fighter1.PlayerID ? fight.Fighter1 : fight.Fighter2;
                    Assert.Contains("FightView/Content/WinView/Head/Image sprite=TX_000" + winner.Avatar, output);
                    // After that fight, chicken 101 is in state 4.
                    Assert.Equal(4, colosseum.Me.Stocks.Single(x => x.StockNo == 101).AnimalState);
                }
            }
        }

        /// <summary>
        /// Sends a PUT with a UTF-8 JSON body and blocks on HttpClient.Send and on reading the
        /// reply. The body is returned whatever the status code, so callers check the JSON
        /// themselves.
        /// </summary>
        static string Put(HttpClient http, string url, string body, string session)
        {
            var request = new HttpRequestMessage(HttpMethod.Put, url) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
            // The login call passes null and sends no session header; later calls pass the
            // SessionID from the login.
            if (session != null)
            {
                request.Headers.Add("X-Session", session);
            }
            return http.Send(request).Content.ReadAsStringAsync().GetAwaiter().GetResult();
        }
    }
}
