using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The multiplayer adventure island, played from the Hall. The seed holds rooms of stand-in
    /// players: 1001 (1000 coins, models 1 and 3), 1002 (2000 coins, model 2), 1003 (full), 1004 (started),
    /// 1005 (private). The room screen's hub connection takes real time, hence the long waits.
    /// </summary>
    public class JobsIslandRoomTests
    {
        /// <summary>
        /// UI paths are written without the FrameworkEngine/UIRoot prefix, but the error lines
        /// asserted below show that prefix in full. List, Rows, Create and Room are joined with
        /// child names, so each must keep its trailing slash.
        /// </summary>
        const string List = "IslandRoomListView/Content/";
        /// <summary>
        /// Rows are addressed by zero-based index under this content node. Each row has a Normal
        /// child holding its labels and join button, or an Empty child when no room fills it.
        /// </summary>
        const string Rows = List + "ScrollView/Viewport/Content/";
        const string Create = "IslandCreateView/Content/";
        const string Room = "IslandRoomView/Content/";

        /// <summary>
        /// Each script begins with these steps: wait for the Hall, open the island, then close its
        /// help dialog. Without the close click, the help view would still be open when the next
        /// click arrives.
        /// </summary>
        static readonly string[] OpenIsland =
        {
            "wait 5", "click HallView/Map/Content/BtnIsland", "wait 2", "click IslandHelpView/Content/BtnClose",
        };

        /// <summary>
        /// Appends a test's own commands to OpenIsland and returns one flat script array. Both
        /// parts keep their order, so the opening always runs first.
        /// </summary>
        static string[] Steps(params string[] more)
        {
            // Concat leaves the shared static OpenIsland untouched, so one test can never change
            // another test's script.
            return OpenIsland.Concat(more).ToArray();
        }

        // Picks room 1002 from the list with the third model (ModelID 3) and joins it.
        static readonly string[] JoinRoom1002 =
        {
            "click IslandView/Content/BtnJoin", "wait 2", "click " + Rows + "1/Normal/BtnJoin", "wait 1",
            "click " + Create + "ToggleGroupHead/Toggle2", "click " + Create + "NodeMultiple/BtnCreate", "wait 90",
        };

        // Creates a room (1000 coins, first map, first model) in the create screen's group mode.
        static readonly string[] CreateRoom =
        {
            "click IslandView/Content/BtnCreate", "wait 2", "click " + Create + "BtnMode",
            "click " + Create + "NodeMultiple/BtnCreate", "wait 90",
        };

        /// <summary>
        /// Single throws unless the state holds exactly one player, so each test assumes one
        /// logged-in player per session. Callers hold the state lock while using the result.
        /// </summary>
        static GameServer.PlayerState Me(GameSession session)
        {
            return session.State.Players.Values.Single();
        }

        /// <summary>
        /// List.Find returns null when no room has that ID, and a later member access then fails
        /// the test with a null reference rather than a clear assert.
        /// </summary>
        static GameServer.AdventureRoom RoomOf(GameSession session, string id)
        {
            return session.State.World.IslandRooms.Find(x => x.RoomID == id);
        }

        [Fact]
        public void SearchARoomByItsId()
        {
            // Disposing the session after each test gives every test a fresh seed of rooms and a
            // fresh player with 5000 coins, the value the refusal tests check is unchanged.
            using (var session = new GameSession())
            {
                // The first BtnFind runs with an empty field and must raise the prompt toast. The
                // second, with 1002 typed in, opens the create screen already set to that room's
                // 2000 fee.
                string output = session.Play(Steps("click IslandView/Content/BtnJoin", "wait 2",
                    "click " + List + "BtnFind", "wait 1", "show ToastView",
                    "type " + List + "LabelValue 1002", "click " + List + "BtnFind", "wait 2", "show IslandCreateView"));

                Assert.Contains("ToastView/Content/Label text=\"请输入房间号\"", output);
                Assert.Contains(Create + "LabelValue input=\"2000\"", output);
                Assert.Contains(Create + "NodeMultiple/BtnCreate [button]", output);
                // BtnMode is disabled because a search only joins an existing room, so it cannot
                // be switched to solo or creation.
                Assert.Contains(Create + "BtnMode [button](disabled)", output);
                // Reads server state under a lock on the same object the session locks, so the
                // checks don't interleave with other code holding that lock.
                lock (session.State)
                {
                    // Opening the create screen from a search doesn't join yet. The player has no
                    // room ID, and room 1002 still holds only its one seeded player.
                    Assert.Null(Me(session).IslandRoomID);
                    Assert.Single(RoomOf(session, "1002").Players);
                }
            }
        }

        [Fact]
        public void PickARoomFromTheList()
        {
            using (var session = new GameSession())
            {
                // The show of Rows captures every list row before row 0, room 1001, is clicked.
                // That click opens the create screen at the 1000-coin fee.
                string output = session.Play(Steps("click IslandView/Content/BtnJoin", "wait 2", "show " + Rows,
                    "click " + Rows + "0/Normal/BtnJoin", "wait 2", "show IslandCreateView"));

                Assert.Contains(Rows + "0/Normal/LabelRoom text=\"房间号：1001\"", output);
                Assert.Contains(Rows + "0/Normal/LabelCount text=\"2/3\"", output);
                Assert.Contains(Rows + "1/Normal/LabelCost text=\"门票：2000\"", output);
                Assert.Contains(Rows + "2/Normal/LabelCount text=\"3/3\"", output);
                // Only three rooms are listed, so the fourth row shows its Empty form. The started
                // room 1004 is left out, which the next assert checks from the show onward.
                Assert.Contains(Rows + "3/Empty", output);
                // The search starts at the list dump so earlier log lines, which could mention
                // 1004 for other reasons, are not counted.
                Assert.DoesNotContain("1004", output.Substring(output.IndexOf("> show " + Rows)));
                Assert.Contains(Create + "LabelValue input=\"1000\"", output);
                Assert.Contains(Create + "NodeMultiple/BtnCreate [button]", output);
                lock (session.State)
                {
                    Assert.Null(Me(session).IslandRoomID);
                }
            }
        }

        [Fact]
        public void LettersInTheFeeFieldFallBackToItsStartingValueOnTheRefresh()
        {
            using (var session = new GameSession())
            {
                // Letters typed into the minimum-fee field are not a number. The six-second wait
                // covers the list's refresh, after which the field must read 1000 again.
                string output = session.Play(Steps("click IslandView/Content/BtnJoin", "wait 2", "type " + List + "LabelMin abc",
                    "wait 6", "show " + List + "LabelMin", "show " + Rows + "1/Normal/LabelRoom"));

                Assert.Contains(List + "LabelMin input=\"1000\"", output);
                Assert.Contains(Rows + "1/Normal/LabelRoom text=\"房间号：1002\"", output);
                // Guards that the non-numeric input is handled when parsing instead of being
                // thrown and logged.
                Assert.DoesNotContain("Exception", output);
            }
        }

        [Fact]
        public void JoinARoomWithAModel()
        {
            using (var session = new GameSession())
            {
                // JoinRoom1002 picks Toggle2. The asserts below show that the toggle index plus
                // one gives the ModelID, here 3.
                string output = session.Play(Steps(JoinRoom1002.Concat(new[] { "show IslandRoomView" }).ToArray()));

                Assert.Contains(Room + "Title/LabelRoom text=\"房间号： 1002\"", output);
                Assert.Contains(Room + "Player0/LabelName text=\"老王\"", output);
                Assert.Contains(Room + "Player1/LabelName text=\"农场主\"", output);
                // The model preview is named Player{ModelID-1}(Clone), so Player2(Clone) stands
                // for ModelID 3. The ChangeTheModel test relies on the same rule, with Player3 for
                // model 4.
                Assert.Contains(Room + "Player1/Player2(Clone)", output);
                Assert.Contains(Room + "Player2/LabelName text=\"等待加入\"", output);
                // The reward is 5400 for three seats at a 2000 fee. A created room at 1000 shows
                // 2700, so the shown reward scales with the fee.
                Assert.Contains(Room + "Reward/LabelValue text=\"5400\"", output);
                // Only the creator gets a start button, so a joining player must not see one.
                Assert.DoesNotContain(Room + "BtnStart", output);
                lock (session.State)
                {
                    var me = Me(session);
                    var seat = RoomOf(session, "1002").Players.Single(x => x.PlayerID == me.Player.PlayerID);
                    Assert.Equal(3, seat.ModelID);
                    // A joiner is ready as soon as it is seated. That is why the seeded creator,
                    // not this player, decides when the game starts.
                    Assert.True(seat.Ready);
                    Assert.Equal("1002", me.IslandRoomID);
                    Assert.NotNull(me.IslandConnectionID);
                    // The 2000 fee is taken when the player joins: 5000 − 2000 = 3000.
                    Assert.Equal(3000, me.Player.Coin);
                }
            }
        }

        [Fact]
        public void CreateARoomThatStandInPlayersFill()
        {
            using (var session = new GameSession())
            {
                // The fixed wait of 90 in CreateRoom gives the hub time to connect and for the two
                // empty seats to be filled by the room's other players.
                string output = session.Play(Steps(CreateRoom.Concat(new[] { "show IslandRoomView" }).ToArray()));

                Assert.Contains(Room + "Player0/LabelName text=\"农场主\"", output);
                Assert.Contains(Room + "Player0/NodeOwner", output);
                // Only the name prefix is matched, since the names of the two filled seats are not
                // fixed.
                Assert.Contains(Room + "Player1/LabelName text=\"冒险者", output);
                Assert.Contains(Room + "Player2/LabelName text=\"冒险者", output);
                Assert.Contains(Room + "BtnStart [button]", output);
                Assert.Contains(Room + "Reward/LabelValue text=\"2700\"", output);
                lock (session.State)
                {
                    var me = Me(session);
                    var room = RoomOf(session, me.IslandRoomID);
                    Assert.Contains(Room + "Title/LabelRoom text=\"房间号： " + room.RoomID + "\"", output);
                    Assert.Equal(me.Player.PlayerID, room.CreatePlayerID);
                    Assert.Equal(1000, room.BaseCoin);
                    Assert.Equal(1, room.MapID);
                    // With this player on model 1, the two filled seats take models 2 and 3 in
                    // seat order.
                    Assert.Equal(new[] { 1, 2, 3 }, room.Players.Select(x => x.ModelID));
                    // Status 0 means not started; the start test expects 1 and the ending tests
                    // expect 2.
                    Assert.Equal(0, room.Status);
                    // A creator's coins are untouched until the game starts: 5000 here, and 4000
                    // after starting at a 1000 fee.
                    Assert.Equal(5000, me.Player.Coin);
                }
            }
        }

        [Fact]
        public void StartSoloFromTheCreateScreen()
        {
            using (var session = new GameSession())
            {
                // This stays in solo mode (BtnMode is not clicked) and raises the fee with one
                // BtnAdd. Toggle1 is chosen, so ModelID 2, and the game starts at once with no
                // room screen.
                string output = session.Play(Steps("click IslandView/Content/BtnCreate", "wait 2",
                    "click " + Create + "LabelValue/BtnAdd", "click " + Create + "ToggleGroupHead/Toggle1",
                    "click " + Create + "NodeSingle/BtnStart", "wait 3", "show IslandSingleGameView/Content/Player", "show IslandCreateView"));

                // LabelCoin shows 5000 in the game view while the solo StartCoin is 4800, so the
                // label and the stored start coin are checked separately.
                Assert.Contains("IslandSingleGameView/Content/Player/LabelCoin text=\"5000\"", output);
                Assert.Contains("IslandSingleGameView/Content/Player/Sprite sprite=2", output);
                // An 'is not active' error from show means the create view still exists but was
                // hidden when the solo game opened.
                Assert.Contains("error: FrameworkEngine/UIRoot/IslandCreateView is not active", output);
                lock (session.State)
                {
                    var room = Me(session).SingleRoom;
                    Assert.Equal(200, room.BaseCoin);
                    Assert.Equal(2, room.Player.ModelID);
                    // StartCoin is the player's coins minus the solo BaseCoin: 5000 − 200 = 4800.
                    Assert.Equal(4800, room.Player.StartCoin);
                }
            }
        }

        [Fact]
        public void StartTheGameAsTheCreator()
        {
            using (var session = new GameSession())
            {
                // After CreateRoom the creator presses start. The final show of IslandRoomView is
                // expected to fail, because the room screen hides once the game view opens.
                string output = session.Play(Steps(CreateRoom.Concat(new[]
                {
                    "click " + Room + "BtnStart", "wait 90", "show IslandGameView/Content/Player0", "show IslandGameView/Content/Player2", "show IslandRoomView",
                }).ToArray()));

                // The StartGame hub message must show up in the session output, so the start
                // reached the client through the hub and not only through the view change.
                Assert.Contains("\"Method\":\"StartGame\"", output);
                Assert.Contains("IslandGameView/Content/Player0/LabelName text=\"农场主\"", output);
                Assert.Contains("IslandGameView/Content/Player0/LabelHp text=\"3/3\"", output);
                Assert.Contains("IslandGameView/Content/Player2/LabelName text=\"冒险者", output);
                Assert.Contains("error: FrameworkEngine/UIRoot/IslandRoomView is not active", output);
                lock (session.State)
                {
                    var me = Me(session);
                    var room = RoomOf(session, me.IslandRoomID);
                    Assert.Equal(1, room.Status);
                    // Starting gives Sort 1, 2 and 3 in seat order to the three seats.
                    Assert.Equal(new[] { 1, 2, 3 }, room.Players.Select(x => x.Sort));
                    // The board gets 108 squares, one per point of the map's ground form, as the
                    // comment on Game notes.
                    Assert.Equal(108, room.Maps.Count);
                    // The 1000 stake is taken at start: 5000 − 1000 = 4000.
                    Assert.Equal(4000, me.Player.Coin);
                }
            }
        }

        [Fact]
        public void ADroppedConnectionReconnectsAndTheGameGoesOn()
        {
            using (var session = new GameSession())
            {
                // Send starts the script without waiting, so the test can block on a marker and
                // then read the connection ID while the game runs.
                session.Send(Steps(CreateRoom.Concat(new[] { "click " + Room + "BtnStart", "wait 90", "show IslandGameView/Content/Player0" }).ToArray()));
                // Waits up to 120 for the first player label in the game view, a little longer
                // than the script's own 90 wait.
                Assert.True(session.WaitFor("IslandGameView/Content/Player0/LabelName", 120));
                // Splitting on the marker gives one more piece than the number of times it
                // appears. Only the difference is compared, so that offset cancels out.
                int before = session.Output.Split("/Adventure/ConnectionPlayer, data:").Length;
                string first;
                lock (session.State)
                {
                    first = Me(session).IslandConnectionID;
                }

                // Drop cuts the hub connection with this ID on the server side, forcing the client
                // to reconnect.
                GameServer.ChatHub.Drop(first);
                string output = session.Play("wait 5", "show IslandGameView/Content/Player0", "show IslandGameView/Content/Player2");

                // Exactly one more ConnectionPlayer call must appear in the output after the drop,
                // meaning the client sent its new connection once.
                Assert.Equal(before + 1, output.Split("/Adventure/ConnectionPlayer, data:").Length);
                // Reading from the last show of Player0 checks the game view as it is after the
                // reconnect, not the copy shown before the drop.
                Assert.Contains("IslandGameView/Content/Player0/LabelName text=\"农场主\"", output.Substring(output.LastIndexOf("> show IslandGameView/Content/Player0")));
                Assert.Contains("IslandGameView/Content/Player2/LabelName text=\"冒险者", output.Substring(output.LastIndexOf("> show")));
                lock (session.State)
                {
                    // The reconnect must bring a new non-null connection ID, which shows the
                    // server swapped it in.
                    Assert.NotEqual(first, Me(session).IslandConnectionID);
                    Assert.NotNull(Me(session).IslandConnectionID);
                }
            }
        }

        [Fact]
        public void ARestartedGameGoesBackIntoTheRoomAndItsGame()
        {
            // Seed 5 fixes the dice, so the roll later in this test follows the same path as in
            // RollTheDiceAndTheStandInsFollow.
            using (var session = Seeded(5))
            {
                // The script runs as three separate Play calls on one session. Each call goes on
                // from the state the last one left.
                session.Play(Steps(CreateRoom));
                string output = session.Play("wait 90", "show IslandRoomView", "click " + Room + "BtnStart", "wait 90");
                // Keeps only the output from the room-screen dump, so the room asserts below can't
                // match text from the first call.
                string room = output.Substring(output.LastIndexOf("> show IslandRoomView"));
                // After the start and a further wait, one roll is made and the first seat is shown
                // from the game view.
                output = session.Play("wait 90", "click " + Game + "DiceRoot/Dice/BtnDice", "wait 60", "show " + Game + "Player0");

                Assert.Contains(Room + "Player0/LabelName text=\"农场主\"", room);
                Assert.Contains(Room + "Player2/LabelName text=\"冒险者", room);
                Assert.Contains(Room + "BtnStart [button]", room);
                Assert.Contains(Game + "Player0/LabelName text=\"农场主\"", output.Substring(output.LastIndexOf("> show")));
                lock (session.State)
                {
                    // Finds the room by creator instead of the player's room ID, so the lookup
                    // still works if that ID has been cleared.
                    var game = session.State.World.IslandRooms.Single(x => x.CreatePlayerID == Me(session).Player.PlayerID);
                    Assert.Contains(Room + "Title/LabelRoom text=\"房间号： " + game.RoomID + "\"", room);
                    // A single roll moves all three seats, which takes Turn to at least 3.
                    Assert.True(game.Turn >= 3);
                }
            }
        }

        [Fact]
        public void ChangeTheModelThenLeaveTheRoom()
        {
            using (var session = new GameSession())
            {
                // BtnRight steps the model from 3 to the next free one. The waits let the SetModel
                // call go through the hub.
                session.Send(Steps(JoinRoom1002.Concat(new[] { "click " + Room + "BtnRight", "wait 30" }).ToArray()));
                // Blocks until the SetModel hub message is seen, so the model check below doesn't
                // race the server.
                Assert.True(session.WaitFor("\"Method\":\"SetModel\""));
                lock (session.State)
                {
                    Assert.Equal(4, RoomOf(session, "1002").Players.Single(x => x.PlayerID == Me(session).Player.PlayerID).ModelID);
                }
                // Player3(Clone) confirms the view moved to ModelID 4. BtnClose then leaves the
                // room and returns to the island screen.
                string output = session.Play("show " + Room + "Player1",
                    "click " + Room + "BtnClose", "wait 5", "show IslandView/Content/BtnJoin", "show IslandRoomView");

                Assert.Contains(Room + "Player1/Player3(Clone)", output);
                Assert.Contains("IslandView/Content/BtnJoin [button]", output);
                Assert.Contains("error: FrameworkEngine/UIRoot/IslandRoomView is not active", output);
                lock (session.State)
                {
                    var me = Me(session);
                    Assert.Null(me.IslandRoomID);
                    // After leaving, only the seeded player 9003 is still in room 1002.
                    Assert.Equal(new[] { 9003 }, RoomOf(session, "1002").Players.Select(x => x.PlayerID));
                    // Leaving before the start gives back the 2000 fee paid on joining, bringing
                    // coins back to 5000.
                    Assert.Equal(5000, me.Player.Coin);
                }
            }
        }

        [Fact]
        public void SearchAndListRefuseFullStartedAndMissingRooms()
        {
            using (var session = new GameSession())
            {
                // Three searches, one for the full room 1003, one for the started room 1004 and
                // one for a missing ID. Each gets its own toast, with five-second waits so each
                // toast can clear before the next. Last, row 2 of the list, the full room, is
                // clicked.
                string output = session.Play(Steps("click IslandView/Content/BtnJoin", "wait 2",
                    "type " + List + "LabelValue 1003", "click " + List + "BtnFind", "wait 1", "show ToastView", "wait 5",
                    "type " + List + "LabelValue 1004", "click " + List + "BtnFind", "wait 1", "show ToastView", "wait 5",
                    "type " + List + "LabelValue 9999", "click " + List + "BtnFind", "wait 1", "show ToastView", "wait 5",
                    "click " + Rows + "2/Normal/BtnJoin", "wait 1", "show ToastView", "show IslandCreateView"));

                Assert.Contains("ToastView/Content/Label text=\"房间人数已满\"", output);
                Assert.Contains("ToastView/Content/Label text=\"该房间已开始游戏\"", output);
                Assert.Contains("ToastView/Content/Label text=\"房间不存在\"", output);
                // A 'No object at' error means the create view was never built, so no refusal here
                // opened it.
                Assert.Contains("error: No object at FrameworkEngine/UIRoot/IslandCreateView", output);
                lock (session.State)
                {
                    Assert.Null(Me(session).IslandRoomID);
                    // Room 1003 keeps its three seats, since the refused join added nobody.
                    Assert.Equal(3, RoomOf(session, "1003").Players.Count);
                }
            }
        }

        [Fact]
        public void JoiningWithAModelTakenMeanwhileIsRefusedAndCostsNothing()
        {
            using (var session = new GameSession())
            {
                // Opens the create screen for room 1002 on model 3, then waits until its preview,
                // Player2(Clone), shows the choice before the server state is changed.
                session.Send(Steps("click IslandView/Content/BtnJoin", "wait 2", "click " + Rows + "1/Normal/BtnJoin", "wait 1",
                    "click " + Create + "ToggleGroupHead/Toggle2", "show " + Create + "ModelRoot"));
                Assert.True(session.WaitFor(Create + "ModelRoot/Player2(Clone)"));
                lock (session.State)
                {
                    // Gives model 3 to the seeded player in room 1002 under the lock, so the join
                    // below is checked against a model now taken.
                    RoomOf(session, "1002").Players[0].ModelID = 3;
                }
                string output = session.Play("click " + Create + "NodeMultiple/BtnCreate", "wait 2", "show DialogView/Content/LabelContent");

                // A taken model is refused with a dialog rather than a toast, so the dialog's
                // content label is checked.
                Assert.Contains("DialogView/Content/LabelContent text=\"模型已被选择，请重新选择。\"", output);
                lock (session.State)
                {
                    var me = Me(session);
                    Assert.Null(me.IslandRoomID);
                    Assert.Single(RoomOf(session, "1002").Players);
                    // The refusal comes before any fee is charged, so coins stay at 5000 and the
                    // room keeps its one player.
                    Assert.Equal(5000, me.Player.Coin);
                }
            }
        }

        [Fact]
        public void CreatingARoomNeedsTheStakeInCoins()
        {
            using (var session = new GameSession())
            {
                // In group mode each of the five BtnAdd clicks adds 1000 to the 1000 start, giving
                // 6000. That is more than the player's 5000 coins.
                string output = session.Play(Steps("click IslandView/Content/BtnCreate", "wait 2", "click " + Create + "BtnMode",
                    "click " + Create + "LabelValue/BtnAdd", "click " + Create + "LabelValue/BtnAdd", "click " + Create + "LabelValue/BtnAdd",
                    "click " + Create + "LabelValue/BtnAdd", "click " + Create + "LabelValue/BtnAdd", "show " + Create + "LabelValue",
                    "click " + Create + "NodeMultiple/BtnCreate", "wait 1", "show ToastView", "show IslandRoomView"));

                Assert.Contains(Create + "LabelValue input=\"6000\"", output);
                Assert.Contains("ToastView/Content/Label text=\"阳光币不足！\"", output);
                // The room view was never opened, and the world still holds only the five seeded
                // rooms, so no room was created.
                Assert.Contains("error: No object at FrameworkEngine/UIRoot/IslandRoomView", output);
                lock (session.State)
                {
                    Assert.Null(Me(session).IslandRoomID);
                    Assert.Equal(5, session.State.World.IslandRooms.Count);
                }
            }
        }

        [Fact]
        public void AModelChangeTheServerRefusesMovesOnToTheNextModel()
        {
            using (var session = new GameSession())
            {
                // Toggle0 joins room 1002 on ModelID 1. BtnLeft then asks for ModelID 0, and when
                // that is refused the client moves on to 4.
                string output = session.Play(Steps("click IslandView/Content/BtnJoin", "wait 2", "click " + Rows + "1/Normal/BtnJoin", "wait 1",
                    "click " + Create + "ToggleGroupHead/Toggle0", "click " + Create + "NodeMultiple/BtnCreate", "wait 90",
                    "click " + Room + "BtnLeft", "wait 30", "show " + Room + "Player1"));

                Assert.Contains("/Adventure/SetModel, data: {\"ModelID\":0}", output);
                Assert.Contains("/Adventure/SetModel, data: {\"ModelID\":4}", output);
                // The view ends on Player3(Clone), that is ModelID 4, matching the server's stored
                // model.
                Assert.Contains(Room + "Player1/Player3(Clone)", output);
                lock (session.State)
                {
                    Assert.Equal(4, RoomOf(session, "1002").Players.Single(x => x.PlayerID == Me(session).Player.PlayerID).ModelID);
                }
            }
        }

        // The board's 108 square points come from the map's plainest form (001_Game/Assets/PrefabsMap/Ground{MapID}).
        const string Game = "IslandGameView/Content/";

        [Fact]
        public void AutoOreIsToggledInTheGamesSettingAndKept()
        {
            using (var session = new GameSession())
            {
                // Starts a game, then opens the in-game settings, switches ToggleAutoOre on and
                // closes. Opening the settings again must show the switch still on.
                string output = session.Play(Steps(CreateRoom.Concat(new[]
                {
                    "click " + Room + "BtnStart", "wait 90", "click " + Game + "BtnSetting", "wait 1", "show SettingView/Content",
                    "toggle SettingView/Content/ToggleAutoOre", "click SettingView/Content/BtnClose", "wait 1",
                    "click " + Game + "BtnSetting", "wait 1", "show SettingView/Content/ToggleAutoOre",
                }).ToArray()));

                string first = output.Substring(output.IndexOf("> show SettingView/Content"));
                // The first dump must show auto-ore off, with no auto-dice switch and no quit
                // button in this game's settings.
                Assert.Contains("SettingView/Content/ToggleAutoOre isOn=false", first);
                Assert.DoesNotContain("SettingView/Content/ToggleAutoDice", first);
                Assert.DoesNotContain("SettingView/Content/BtnQuit", first);
                // Only the last settings dump is read, so the asserted value is the one set before
                // the settings were reopened.
                Assert.Contains("SettingView/Content/ToggleAutoOre isOn=true", output.Substring(output.LastIndexOf("> show SettingView")));
            }
        }

        /// <summary>
        /// Puts a seeded Random in the state before any script runs, so dice rolls repeat from run
        /// to run. Callers dispose the returned session.
        /// </summary>
        static GameSession Seeded(int seed)
        {
            var session = new GameSession();
            lock (session.State)
            {
                // Set under the state lock because the session reads this field when it rolls.
                session.State.IslandRandom = new System.Random(seed);
            }
            return session;
        }

        // Seed 5 rolls 3 for the player (onto the ore of square 3), then 2 and 2 for the stand-ins.
        static readonly string[] StartAndRoll =
        {
            "click " + Room + "BtnStart", "wait 90", "click " + Game + "DiceRoot/Dice/BtnDice", "wait 60",
        };

        [Fact]
        public void RollTheDiceAndTheStandInsFollow()
        {
            using (var session = Seeded(5))
            {
                // After one roll each for all three seats, the step labels, the event log and the
                // dice are dumped for checking.
                string output = session.Play(Steps(CreateRoom.Concat(StartAndRoll).Concat(new[]
                {
                    "show " + Game + "Player0/LabelStep", "show " + Game + "Player1/LabelStep", "show " + Game + "Player2/LabelStep",
                    "show " + Game + "EventLogView/ScrollView/Viewport/Content", "show " + Game + "DiceRoot/Dice",
                }).ToArray()));

                Assert.Contains(Game + "Player0/LabelStep text=\"3\"", output);
                Assert.Contains(Game + "Player1/LabelStep text=\"2\"", output);
                Assert.Contains(Game + "Player2/LabelStep text=\"2\"", output);
                Assert.Contains("<color=#FFAD00>农场主</color><color=white>:移动至3</color>", output);
                // The dice button is a button again, so the turn has come back round to this
                // player.
                Assert.Contains(Game + "DiceRoot/Dice/BtnDice [button]", output);
                lock (session.State)
                {
                    var me = Me(session);
                    var room = RoomOf(session, me.IslandRoomID);
                    Assert.Equal(new[] { 3, 2, 2 }, room.Players.Select(x => x.Step));
                    Assert.Equal(3, room.Turn);
                    // Mover must return this player as the one to move after the three rolls.
                    Assert.Equal(me.Player.PlayerID, GameServer.IslandRoomEndpoints.Mover(room).PlayerID);
                }
            }
        }

        [Fact]
        public void MineTheOreUnderThePiece()
        {
            using (var session = Seeded(5))
            {
                // Landing on square 3 opens the ore prompt. Confirming pays the mining cost and
                // closes the prompt.
                string output = session.Play(Steps(CreateRoom.Concat(StartAndRoll).Concat(new[]
                {
                    "show " + Game + "OreView/Content/LabelContent", "click " + Game + "OreView/Content/BtnOk", "wait 10",
                    "show " + Game + "Coin", "show " + Game + "OreView",
                }).ToArray()));

                Assert.Contains(Game + "OreView/Content/LabelContent text=\"需消耗200阳光币雇佣劳工开采\"", output);
                Assert.Contains("\"Method\":\"Mining\"", output);
                // Mining takes 200 from the 4000 left after the stake: 4000 − 200 = 3800.
                Assert.Contains(Game + "Coin/LabelValue text=\"3800\"", output);
                Assert.Contains("error: FrameworkEngine/UIRoot/" + Game + "OreView is not active", output);
                lock (session.State)
                {
                    var me = Me(session);
                    Assert.Equal(3800, me.Player.Coin);
                    // The mined ore is stored as ItemID 4 with ItemFrom 10, with a count of 4.
                    Assert.Equal(4, me.Items.Single(x => x.ItemFrom == 10 && x.ItemID == 4).ItemCount);
                    // Maps is zero-based, so index 2 is square 3. Its TempType goes to 0 once the
                    // ore is mined.
                    Assert.Equal(0, RoomOf(session, me.IslandRoomID).Maps[2].TempType);
                }
            }
        }

        [Fact]
        public void CancelAutoPlayAfterTheDiceTimerRanOut()
        {
            using (var session = Seeded(5))
            {
                // After the start, the player never rolls, so the dice timer runs out.
                session.Send(Steps(CreateRoom.Concat(new[] { "click " + Room + "BtnStart", "wait 90" }).ToArray()));
                // The server marks the seat Auto 1 when the timer expires, and that is what this
                // waits for, for up to 90.
                Assert.True(session.WaitFor("\"Auto\":1", 90));
                string output = session.Play("wait 5", "show " + Game + "CancelRoot", "click " + Game + "CancelRoot/BtnCancelAuto", "wait 5",
                    "show " + Game + "CancelRoot");

                Assert.Contains(Game + "CancelRoot/BtnCancelAuto [button]", output);
                Assert.Contains("/Adventure/CancelAuto", output);
                // Once the cancel goes through, the cancel panel hides, and the seat's Auto goes
                // back to 0.
                Assert.Contains("error: FrameworkEngine/UIRoot/" + Game + "CancelRoot is not active", output);
                lock (session.State)
                {
                    var me = Me(session);
                    var room = RoomOf(session, me.IslandRoomID);
                    Assert.Equal(0, room.Players.Single(x => x.PlayerID == me.Player.PlayerID).Auto);
                    Assert.True(room.Turn >= 1);
                }
            }
        }

        [Fact]
        public void LeaveTheGameAfterFallingIntoATrap()
        {
            // Seed 10 rolls 6 for the player: the trap on square 6 takes all 3 HP; the stand-ins play on.
            using (var session = Seeded(10))
            {
                // After the roll, the first seat and the lose view are dumped. BtnClose then
                // leaves the game and returns to the island screen.
                string output = session.Play(Steps(CreateRoom.Concat(new[]
                {
                    "click " + Room + "BtnStart", "wait 90", "click " + Game + "DiceRoot/Dice/BtnDice", "wait 15",
                    "show " + Game + "Player0", "show " + Game + "LoseView", "click " + Game + "BtnClose", "wait 5", "show IslandView/Content/BtnJoin",
                }).ToArray()));

                Assert.Contains(Game + "Player0/LabelHp text=\"0/3\"", output);
                Assert.Contains("/Adventure/LeaveGame", output);
                Assert.Contains("IslandView/Content/BtnJoin [button]", output);
                lock (session.State)
                {
                    var me = Me(session);
                    var room = session.State.World.IslandRooms.Single(x => x.CreatePlayerID == me.Player.PlayerID);
                    Assert.Null(me.IslandRoomID);
                    // Status 2 is the finished state, the same one checked when the game is won.
                    // End 1 marks this player's seat as out.
                    Assert.Equal(2, room.Status);
                    Assert.Equal(1, room.Players.Single(x => x.PlayerID == me.Player.PlayerID).End);
                    // The 1000 stake is not returned on a loss: 5000 − 1000 = 4000.
                    Assert.Equal(4000, me.Player.Coin);
                }
            }
        }

        [Fact]
        public void TheLastPlayerStandingWinsTheStakes()
        {
            // Seed 89 rolls 2 for the player, then 6 and 6: both stand-ins fall into the trap on square 6.
            using (var session = Seeded(89))
            {
                // After the roll, the win view is dumped and its quit button returns to the island
                // screen.
                string output = session.Play(Steps(CreateRoom.Concat(new[]
                {
                    "click " + Room + "BtnStart", "wait 90", "click " + Game + "DiceRoot/Dice/BtnDice", "wait 30",
                    "show " + Game + "WinView", "click " + Game + "WinView/BtnQuit", "wait 5", "show IslandView/Content/BtnJoin",
                }).ToArray()));

                Assert.Contains("\"Method\":\"Settlement\"", output);
                // The prize equals the room reward shown before the start, 2700 for three seats at
                // 1000, and the win also grants 4500 experience.
                Assert.Contains(Game + "WinView/LabelCoin text=\"2700\"", output);
                Assert.Contains(Game + "WinView/LabelExp text=\"4500\"", output);
                Assert.Contains("IslandView/Content/BtnJoin [button]", output);
                lock (session.State)
                {
                    var me = Me(session);
                    var room = session.State.World.IslandRooms.Single(x => x.CreatePlayerID == me.Player.PlayerID);
                    Assert.Equal(2, room.Status);
                    // Seats keep their join order: this player with full HP, then the two that
                    // fell into the trap with 0.
                    Assert.Equal(new[] { 3, 0, 0 }, room.Players.Select(x => x.HP));
                    Assert.Null(me.IslandRoomID);
                    // Coins are the 4000 left after the stake plus the 2700 prize, 6700.
                    // Experience rises by 4500 from 120 to 4620.
                    Assert.Equal(6700, me.Player.Coin);
                    Assert.Equal(4620, me.Player.Exp);
                }
            }
        }
    }
}
