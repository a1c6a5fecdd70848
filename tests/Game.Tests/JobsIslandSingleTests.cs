/*
 * Drives the solo island adventure end to end through scripted UI steps and then checks the shared
 * server state. Each test builds a step list from OpenIsland, through Steps or Start, and runs it
 * on a GameSession, optionally with a seeded IslandRandom so the rolls repeat. Play returns the
 * printed output, which the tests search for widget text. Every read or write of session.State
 * happens under a lock on State. Tests that need a baseline first Send part of the script, WaitFor
 * a marker line, read state, and only then Play the rest.
 */
using System;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The solo adventure island, played from the Hall. The server's dice are seeded,
    /// so each game walks the same squares.
    /// </summary>
    public class JobsIslandSingleTests
    {
        const string Game = "IslandSingleGameView/Content/";
        /// <summary>
        /// Built from Game, so every log entry path starts under the game view.
        /// </summary>
        const string Logs = Game + "EventLogView/ScrollView/Viewport/Content";

        /// <summary>
        /// Shared prefix of every scenario: from the Hall into the island view with its help dialog
        /// dismissed.
        /// </summary>
        static readonly string[] OpenIsland =
        {
            "wait 5", "click HallView/Map/Content/BtnIsland", "wait 2", "click IslandHelpView/Content/BtnClose",
        };

        /// <summary>
        /// Appends the extra steps after start, keeping order; the four OpenIsland steps plus two
        /// more give a six-step script.
        /// </summary>
        static string[] Steps(string[] start, params string[] more)
        {
            return start.Concat(more).ToArray();
        }

        /// <summary>
        /// Opens the island, starts a game at whatever stake the view shows and waits, then runs
        /// the extra steps, so callers begin inside a running game.
        /// </summary>
        static string[] Start(params string[] more)
        {
            return Steps(OpenIsland, new[] { "click IslandView/Content/BtnStart", "wait 3" }.Concat(more).ToArray());
        }

        /// <summary>
        /// Replaces IslandRandom before any step is sent, so the first roll already uses the seed.
        /// The swap is made under the same lock on State that every state read here takes.
        /// </summary>
        static GameSession Seeded(int seed)
        {
            var session = new GameSession();
            lock (session.State)
            {
                session.State.IslandRandom = new Random(seed);
            }
            return session;
        }

        /// <summary>
        /// Single throws unless exactly one player exists, so each test assumes its session holds
        /// one player.
        /// </summary>
        static GameServer.PlayerState Me(GameSession session)
        {
            return session.State.Players.Values.Single();
        }

        /// <summary>
        /// Returns 0 when no item matches both keys, so a before/after difference works even if the
        /// player had none of that item.
        /// </summary>
        static int Count(GameServer.PlayerState me, int from, int id)
        {
            var item = me.Items.Find(x => x.ItemFrom == from && x.ItemID == id);
            return item != null ? item.ItemCount : 0;
        }

        [Fact]
        public void StartASoloAdventureWithAStakeAndAModel()
        {
            using (var session = new GameSession())
            {
                // One BtnAdd before starting, then model row [2] is picked. The last show confirms
                // the island view closed once the game began.
                string output = session.Play(Steps(OpenIsland,
                    "click IslandView/Content/LabelValue/BtnAdd", "click IslandView/Content/ModelRoot/Item(Clone)[2]/Btn", "wait 1",
                    "show IslandView/Content/LabelValue", "click IslandView/Content/BtnStart", "wait 3", "show " + Game + "Player", "show " + Logs,
                    "show IslandView"));

                Assert.Contains("IslandView/Content/LabelValue input=\"200\"", output);
                Assert.Contains(Game + "Player/LabelCoin text=\"5000\"", output);
                Assert.Contains(Game + "Player/LabelStep text=\"0\"", output);
                Assert.Contains(Game + "Player/Sprite sprite=2", output);
                Assert.Contains(Logs + "/0 text=\"<color=white>游戏开始,</color>\"", output);
                // Printed by show when the widget is inactive, which is how these tests check that
                // a view was hidden.
                Assert.Contains("error: FrameworkEngine/UIRoot/IslandView is not active", output);
                lock (session.State)
                {
                    var room = Me(session).SingleRoom;
                    Assert.Equal(1, room.Status);
                    Assert.Equal(200, room.BaseCoin);
                    Assert.Equal(4, room.MapID);
                    Assert.Equal(2, room.Player.ModelID);
                    Assert.Equal(5000, room.Player.NowCoin);
                    // 4800 is the 5000 coins minus the 200 stake, while NowCoin still shows 5000.
                    Assert.Equal(4800, room.Player.StartCoin);
                    // The map has 108 squares, the same step count the auto-play test ends on.
                    Assert.Equal(108, room.Maps.Count);
                }
            }
        }

        [Fact]
        public void RollTheDiceWinAFightAndLoseOne()
        {
            using (var session = Seeded(47))
            {
                session.Send(OpenIsland);
                // Waiting for the echoed close step makes the baseline below come from before the
                // game starts.
                Assert.True(session.WaitFor("> click IslandHelpView/Content/BtnClose"));
                int ores, exp;
                lock (session.State)
                {
                    ores = Count(Me(session), 10, 5);
                    exp = Me(session).Player.Exp;
                }
                // Two manual rolls with a show after each, so both intermediate states appear in
                // one output.
                string output = session.Play("click IslandView/Content/BtnStart", "wait 3",
                    "click " + Game + "DiceRoot/Dice/BtnDice", "wait 8", "show " + Game + "Player",
                    "click " + Game + "DiceRoot/Dice/BtnDice", "wait 8", "show " + Game + "Player", "show " + Logs);

                Assert.Contains(Game + "Player/LabelStep text=\"2\"", output);
                // Seed 47: the first roll reaches step 2 and wins 20 (5000 to 5020). The second
                // reaches step 5 and loses 20, back to 5000.
                Assert.Contains(Game + "Player/LabelCoin text=\"5020\"", output);
                Assert.Contains(Game + "Player/LabelStep text=\"5\"", output);
                Assert.Contains(Game + "Player/LabelCoin text=\"5000\"", output);
                Assert.Contains("<color=white>:移动至2</color>", output);
                Assert.Contains(":攻击木乃伊丧尸2次，获得阳光币+20、经验x10、银矿石x1</color>", output);
                Assert.Contains(":被尖角长臂猿攻击2次</color>", output);
                Assert.Contains("损失阳光币-20，经验x5</color>", output);
                lock (session.State)
                {
                    var me = Me(session);
                    Assert.Equal(5, me.SingleRoom.Player.Step);
                    Assert.Equal(2, me.SingleRoom.Player.NowRound);
                    // The player's own coin matches the room's final 5000, so the room result is
                    // carried to the player.
                    Assert.Equal(5000, me.Player.Coin);
                    Assert.Equal(ores + 1, Count(me, 10, 5));
                    // Both fights add experience: 10 from the win and 5 from the loss.
                    Assert.Equal(exp + 10 + 5, me.Player.Exp);
                }
            }
        }

        [Fact]
        public void AutoPlayThreeRounds()
        {
            using (var session = Seeded(1))
            {
                // Auto-play with the first hang-up option, then a long wait so the run can finish.
                string output = session.Play(Start(
                    "click " + Game + "DiceRoot/AutoDice", "wait 1", "click " + Game + "HangUpView/Content/ToggleGroup/Toggle1",
                    "click " + Game + "HangUpView/BtnConfirm", "wait 2", "show " + Game + "CancelRoot", "wait 900",
                    "show " + Game + "WinView", "show " + Game + "Player"));

                Assert.Contains(Game + "CancelRoot/BtnCancelAuto [button]", output);
                // Counts occurrences by splitting: three CreateRoom requests split the text into
                // four pieces, hence the minus one.
                Assert.Equal(3, output.Split("/AdventureSingle/CreateRoom, data：").Length - 1);
                Assert.Contains(Game + "Player/LabelStep text=\"108\"", output);
                Assert.Contains(Game + "WinView/LabelCount text=\"100\"", output);
                Assert.Contains(Game + "WinView/BgBoard/GainBoard/SliverStone/Text text=\"1\"", output);
                Assert.Contains("s后自动退出\"", output);
                lock (session.State)
                {
                    var me = Me(session);
                    // The third room is the one still attached to the player, and it ended at the
                    // last square.
                    Assert.Equal("S3", me.SingleRoom.RoomID);
                    Assert.Equal(2, me.SingleRoom.Status);
                    Assert.Equal(108, me.SingleRoom.Player.Step);
                    // The final coin depends on the seeded run, so the label is compared against
                    // live state, not a constant.
                    Assert.Contains(Game + "Player/LabelCoin text=\"" + me.Player.Coin + "\"", output);
                }
            }
        }

        [Fact]
        public void LeaveTheAdventure()
        {
            using (var session = Seeded(47))
            {
                // One roll with seed 47, which wins 20, then close and confirm leaving.
                string output = session.Play(Start(
                    "click " + Game + "DiceRoot/Dice/BtnDice", "wait 8", "click " + Game + "BtnClose", "wait 1", "show DialogView",
                    "click DialogView/Content/BtnGroup/BtnOk", "wait 2", "show IslandView/Content/BtnStart", "click IslandView/Content/BtnClose",
                    "wait 2", "show HallInfoView/Content/UserInfo/Coin"));

                Assert.Contains("DialogView/Content/LabelContent text=\"是否退出冒险岛？\"", output);
                Assert.Contains("IslandView/Content/BtnStart [button]", output);
                // The 20 won shows in the Hall as 5020 after leaving.
                Assert.Contains("HallInfoView/Content/UserInfo/Coin/TextValue text=\"5020\"", output);
                lock (session.State)
                {
                    var me = Me(session);
                    Assert.Equal(2, me.SingleRoom.Status);
                    Assert.Equal(5020, me.Player.Coin);
                }
            }
        }

        [Fact]
        public void BuyFromTheMerchantAfterAWin()
        {
            // Row paths inside the merchant list, indexed from 0.
            const string rows = "ItemShopView/Content/ViewShop/ScrollView/Viewport/Content";
            using (var session = Seeded(1))
            {
                // Auto-play with the stop toggle changed, then close the shop that appears and
                // reopen the merchant from the win view.
                session.Send(Start(
                    "click " + Game + "DiceRoot/AutoDice", "wait 1", "toggle " + Game + "HangUpView/Content/ToggleStop",
                    "click " + Game + "HangUpView/BtnConfirm", "wait 300", "show ItemShopView/Content/BtnClose", "click ItemShopView/Content/BtnClose",
                    "wait 1", "show " + Game + "WinView/BtnShopMan", "click " + Game + "WinView/BtnShopMan", "wait 1", "show " + rows));
                // A name label on row 2 means at least three rows are filled before the baseline
                // is read.
                Assert.True(session.WaitFor(rows + "/2/Content/LabelName", 150));
                int gold, coin;
                lock (session.State)
                {
                    gold = Count(Me(session), 10, 6);
                    coin = Me(session).Player.Coin;
                }
                // Buys one of row 0 and confirms in the buy dialog.
                string output = session.Play("click " + rows + "/0/Content/BtnBuy", "wait 1", "click BuyItemView/Content/BtnBuy", "wait 2",
                    "show DialogView");

                Assert.Contains("ItemShopView/Content/BtnClose [button]", output);
                Assert.Contains(Game + "WinView/BtnShopMan [button]", output);
                Assert.Contains(rows + "/0/Content/LabelName text=\"金矿石\"", output);
                Assert.Contains(rows + "/1/Content/LabelName text=\"银钥匙\"", output);
                Assert.Contains("DialogView/Content/LabelContent text=\"购买金矿成功。\"", output);
                lock (session.State)
                {
                    var me = Me(session);
                    // Merchant stock per row after the purchase, read in list order.
                    Assert.Equal(new[] { 1, 3, 4 }, me.IslandBusinessman.GameItems.Select(x => x.ItemCount));
                    Assert.Equal(gold + 1, Count(me, 10, 6));
                    // One row-0 purchase costs 800 coins.
                    Assert.Equal(coin - 800, me.Player.Coin);
                }
            }
        }

        [Fact]
        public void TheStakeIsRoundedToHundredsAndMustBeCovered()
        {
            using (var session = new GameSession())
            {
                // Typing 250 shows 200. Two deletes from 200 end at 100. A 5100 stake is more than
                // the 5000 coins, so the start is refused.
                string output = session.Play(Steps(OpenIsland,
                    "type IslandView/Content/LabelValue 250", "show IslandView/Content/LabelValue", "click IslandView/Content/LabelValue/BtnDel",
                    "click IslandView/Content/LabelValue/BtnDel", "show IslandView/Content/LabelValue", "type IslandView/Content/LabelValue 5100",
                    "click IslandView/Content/BtnStart", "wait 1", "show ToastView", "show IslandView/Content/BtnStart"));

                Assert.Contains("IslandView/Content/LabelValue input=\"200\"", output);
                Assert.Contains("IslandView/Content/LabelValue input=\"100\"", output);
                Assert.Contains("ToastView/Content/Label text=\"阳光币不足！\"", output);
                Assert.Contains("IslandView/Content/BtnStart [button]", output);
                lock (session.State)
                {
                    // No room is created when the start fails.
                    Assert.Null(Me(session).SingleRoom);
                }
            }
        }

        [Fact]
        public void LeavingIsRefusedWhileABuffIsOn()
        {
            using (var session = Seeded(77))
            {
                // Three manual rolls with seed 77 reach step 13 and leave a buff. The later leave
                // attempt is refused.
                string output = session.Play(Start(
                    "click " + Game + "DiceRoot/Dice/BtnDice", "wait 8", "click " + Game + "DiceRoot/Dice/BtnDice", "wait 8",
                    "click " + Game + "DiceRoot/Dice/BtnDice", "wait 8", "show " + Logs + "/0", "click " + Game + "BtnClose", "wait 1",
                    "show DialogView", "click DialogView/Content/BtnGroup/BtnOk", "wait 1", "show " + Game + "Player/LabelStep"));

                // Entry 0 holds the buff line here, written after three rolls, so new entries take
                // index 0.
                Assert.Contains(Logs + "/0 text=\"<color=#FFAD00>农场主</color><color=white>:力量强化</color>\"", output);
                Assert.Contains("DialogView/Content/LabelContent text=\"玩家身上存在Buff，禁止退出冒险岛。\"", output);
                // Still 13 after the refused leave, so the game carried on unchanged.
                Assert.Contains(Game + "Player/LabelStep text=\"13\"", output);
                lock (session.State)
                {
                    var room = Me(session).SingleRoom;
                    Assert.Equal(1, room.Status);
                    // Exactly one buff is active, and its enum value is 2.
                    Assert.Equal(2, room.Player.Buff.Single().Buff.Enum);
                }
            }
        }

        [Fact]
        public void LosingMoreThanTheStakeEndsTheGame()
        {
            using (var session = Seeded(2004))
            {
                // Auto-play with default options and seed 2004 runs until the coins fall too low.
                // Confirming the dialog returns to the island view.
                string output = session.Play(Start(
                    "click " + Game + "DiceRoot/AutoDice", "wait 1", "click " + Game + "HangUpView/BtnConfirm", "wait 60", "show DialogView",
                    "show " + Logs + "/0", "click DialogView/Content/BtnGroup/BtnOk", "wait 2", "show IslandView/Content/BtnStart"));

                Assert.Contains("DialogView/Content/LabelContent text=\"阳光币不足，游戏结束，请退出游戏。\"", output);
                Assert.Contains(Logs + "/0 text=\"<color=white>玩家阳光币不足基数，游戏结束。</color>\"", output);
                Assert.Contains("IslandView/Content/BtnStart [button]", output);
                lock (session.State)
                {
                    var me = Me(session);
                    Assert.Equal(2, me.SingleRoom.Status);
                    // Ending below 4900 means more than 100 of the 5000 starting coins was lost.
                    Assert.True(me.SingleRoom.Player.NowCoin < 4900);
                    // The room's remaining coin is written back to the player.
                    Assert.Equal(me.SingleRoom.Player.NowCoin, me.Player.Coin);
                }
            }
        }

        [Fact]
        public void ARoomLeftAloneTooLongIsDissolved()
        {
            using (var session = new GameSession())
            {
                session.Send(Start("show " + Game + "Player/LabelStep"));
                // Waiting for step 0 ensures the room exists before it is changed.
                Assert.True(session.WaitFor(Game + "Player/LabelStep text=\"0\""));
                lock (session.State)
                {
                    // Five minutes and more without a roll or a heartbeat.
                    Me(session).SingleRoom.RoundTime = DateTime.Now.AddMinutes(-6);
                }
                // The roll after the backdating gets the dissolved-room dialog instead of a move.
                string output = session.Play("click " + Game + "DiceRoot/Dice/BtnDice", "wait 1", "show DialogView",
                    "click DialogView/Content/BtnGroup/BtnOk", "wait 2", "show IslandView/Content/BtnStart");

                Assert.Contains("DialogView/Content/LabelContent text=\"房间已被解散或结束，立即退出？\"", output);
                Assert.Contains("IslandView/Content/BtnStart [button]", output);
                lock (session.State)
                {
                    // Confirming leaves the room ended, not deleted.
                    Assert.Equal(2, Me(session).SingleRoom.Status);
                }
            }
        }

        [Fact]
        public void ARollNotMadeInFifteenSecondsIsMadeForThePlayerUntilCancelled()
        {
            using (var session = Seeded(47))
            {
                session.Send(Start("show " + Game + "DiceRoot/Dice/BtnDice"));
                // The dice button appearing marks the start of the roll countdown.
                Assert.True(session.WaitFor(Game + "DiceRoot/Dice/BtnDice [button]"));
                // The roll's countdown runs on the wall clock.
                System.Threading.Thread.Sleep(16000);
                // Shows the auto-roll cancel button, cancels it, and gives the made roll time to
                // finish.
                string output = session.Play("wait 1", "show " + Game + "CancelRoot", "click " + Game + "CancelRoot/BtnCancelAuto", "wait 8",
                    "show " + Game + "Player/LabelStep", "show " + Game + "DiceRoot", "show " + Game + "CancelRoot");

                Assert.Contains(Game + "CancelRoot/BtnCancelAuto [button]", output);
                // Seed 47's first roll reaches step 2, the same as the manual roll in the fight
                // test.
                Assert.Contains(Game + "Player/LabelStep text=\"2\"", output);
                Assert.Contains(Game + "DiceRoot/Dice/BtnDice [button]", output);
                Assert.Contains("error: FrameworkEngine/UIRoot/" + Game + "CancelRoot is not active", output);
                lock (session.State)
                {
                    // Only one round was played, so nothing was rolled again after the cancel.
                    Assert.Equal(1, Me(session).SingleRoom.Player.NowRound);
                    Assert.Equal(2, Me(session).SingleRoom.Player.Step);
                }
            }
        }
    }
}
