// Stand-in for the game server: the multiplayer adventure island (room list, rooms of three, models, start) and its hub pushes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;

namespace GameServer
{
    /// <summary>
    /// Rules: a room holds three players, each with its own model. A joiner pays the stake (BaseCoin) on
    /// joining and gets it back on leaving before the start; the creator pays on starting. A room the
    /// creator leaves is dissolved. Once the creator's hub connection is bound, stand-in players fill the
    /// empty seats. Pushes go to the members' bound connections.
    /// </summary>
    public static class IslandRoomEndpoints
    {
        public const int Seats = 3;
        public const int LastStep = 108;
        public const int StandInIdBase = 90000;

        public static void Map(Dictionary<string, Func<Call, object>> r)
        {
            r["/Adventure/RoomList"] = RoomList;
            r["/Adventure/RoomInfo"] = RoomInfo;
            r["/Adventure/PlayerGame"] = PlayerGame;
            r["/Adventure/CreateRoom"] = CreateRoom;
            r["/Adventure/JoinRoom"] = JoinRoom;
            r["/Adventure/ReadyPlayer"] = ReadyPlayer;
            r["/Adventure/ConnectionPlayer"] = ConnectionPlayer;
            r["/Adventure/SetModel"] = SetModel;
            r["/Adventure/ExitRoom"] = ExitRoom;
            r["/Adventure/StartGame"] = StartGame;
            r["/Adventure/LeaveGame"] = LeaveGame;
            r["/Adventure/RunStep"] = RunStep;
            r["/Adventure/NextStep"] = NextStep;
            r["/Adventure/Mining"] = Mining;
            r["/Adventure/CancelAuto"] = CancelAuto;
        }

        public static AdventureRoom Find(Call c, string roomId)
        {
            return roomId == null ? null : c.State.World.IslandRooms.Find(x => x.RoomID == roomId);
        }

        public static AdventureRoom MyRoom(Call c)
        {
            return Find(c, c.Me.IslandRoomID);
        }

        static AdventurePlayer Seat(AdventureRoom room, int playerId)
        {
            return room.Players.Find(x => x.PlayerID == playerId);
        }

        static List<int> ModelIds(Call c)
        {
            JsonNode models = JsonNode.Parse(File.ReadAllText(Path.Combine(c.State.FilesDir, "model_list.json")))["Models"];
            return models.AsArray().Select(x => x["ModelID"].GetValue<int>()).ToList();
        }

        /// <summary>
        /// Sends {"Method":method,"Data":data} to every member with a bound connection but one.
        /// </summary>
        public static void Push(Call c, AdventureRoom room, string method, object data, int exceptPlayerId = 0)
        {
            c.State.IslandHub = c.Http.RequestServices.GetRequiredService<IHubContext<ChatHub>>();
            Push(c.State, room, method, data, exceptPlayerId);
        }

        static void Push(ServerState state, AdventureRoom room, string method, object data, int exceptPlayerId = 0)
        {
            foreach (AdventurePlayer p in room.Players)
            {
                PlayerState ps;
                if (p.PlayerID != exceptPlayerId && state.Players.TryGetValue(p.PlayerID, out ps) && ps.IslandConnectionID != null)
                {
                    ChatHub.Push(state.IslandHub, ps.IslandConnectionID, method, data);
                }
            }
        }

        static AdventurePlayer NewSeat(int playerId, string nickName, string avatar, int modelId)
        {
            return new AdventurePlayer { PlayerID = playerId, NickName = nickName, Avatar = avatar, ModelID = modelId, EndTime = Json.Now() };
        }

        static object RoomList(Call c)
        {
            int pageNo = Math.Max(1, c.Int("PageNo"));
            int pageSize = c.Int("PageSize") > 0 ? c.Int("PageSize") : 4;
            int min = c.Int("MinBaseCoin");
            int max = c.Int("MaxBaseCoin");
            List<AdventureRoom> rooms = c.State.World.IslandRooms
                .Where(x => x.Status == 0 && x.IsPublic == 0 && x.BaseCoin >= min && (max <= 0 || x.BaseCoin <= max)).ToList();
            return new { Rooms = rooms.Skip((pageNo - 1) * pageSize).Take(pageSize).ToList(), RoomsCount = rooms.Count };
        }

        /// <summary>
        /// RoomID "" asks for the caller's own room.
        /// </summary>
        static object RoomInfo(Call c)
        {
            string id = c.Str("RoomID");
            return new { Room = string.IsNullOrEmpty(id) ? MyRoom(c) : Find(c, id.Trim()) };
        }

        /// <summary>
        /// The room the caller sits in, waiting or playing, for a restarted client to rejoin; "" when none.
        /// </summary>
        static object PlayerGame(Call c)
        {
            return new { RoomID = c.Me.IslandRoomID ?? "" };
        }

        static object CreateRoom(Call c)
        {
            int baseCoin = c.Int("BaseCoin");
            int mapId = c.Int("MapID");
            int modelId = c.Int("ModelID");
            Player p = c.Me.Player;
            if (baseCoin < 1000 || baseCoin % 1000 != 0)
            {
                return Api.Error(400, "下注金额不正确");
            }
            if (mapId < 1 || mapId > 3)
            {
                return Api.Error(400, "地图不存在");
            }
            if (ModelIds(c).Contains(modelId) == false)
            {
                return Api.Error(400, "模型不存在");
            }
            if (MyRoom(c) != null)
            {
                return Api.Error(400, "已在房间中");
            }
            if (p.Coin < baseCoin)
            {
                return Api.Error(403, "阳光币不足！");
            }
            DateTime now = Json.Now();
            AdventureRoom room = new AdventureRoom
            {
                RoomID = (c.State.NextIslandRoomId++).ToString(),
                BaseCoin = baseCoin,
                CreateTime = now,
                CreatePlayerID = p.PlayerID,
                RoundTime = now,
                MapID = mapId,
                IsPublic = c.Int("IsPublic") == 1 ? 1 : 0,
            };
            AdventurePlayer seat = NewSeat(p.PlayerID, p.NickName, p.Avatar, modelId);
            seat.Ready = true;
            room.Players.Add(seat);
            c.State.World.IslandRooms.Add(room);
            c.Me.IslandRoomID = room.RoomID;
            return new { Room = room };
        }

        static object JoinRoom(Call c)
        {
            AdventureRoom room = Find(c, c.Str("RoomID"));
            int modelId = c.Int("ModelID");
            Player p = c.Me.Player;
            if (room == null)
            {
                return Api.Error(407, "房间不存在");
            }
            if (room.Status != 0)
            {
                return Api.Error(400, "该房间已开始游戏");
            }
            if (room.Players.Count >= Seats)
            {
                return Api.Error(400, "房间人数已满");
            }
            if (MyRoom(c) != null)
            {
                return Api.Error(400, "已在房间中");
            }
            if (ModelIds(c).Contains(modelId) == false)
            {
                return Api.Error(400, "模型不存在");
            }
            if (room.Players.Any(x => x.ModelID == modelId))
            {
                return Api.Error(406, string.Join(",", room.Players.Select(x => x.ModelID)));
            }
            if (p.Coin < room.BaseCoin)
            {
                return Api.Error(403, "阳光币不足！");
            }
            p.Coin -= room.BaseCoin;
            room.Players.Add(NewSeat(p.PlayerID, p.NickName, p.Avatar, modelId));
            c.Me.IslandRoomID = room.RoomID;
            Push(c, room, "ConnectionPlayer", new { AdventureRoom = room }, p.PlayerID);
            return new { Room = room };
        }

        static object ReadyPlayer(Call c)
        {
            AdventureRoom room = MyRoom(c);
            if (room == null || room.Status != 0)
            {
                return Api.Error(407, "房间不存在");
            }
            Seat(room, c.Me.Player.PlayerID).Ready = true;
            Push(c, room, "ConnectionPlayer", new { AdventureRoom = room });
            return new { };
        }

        /// <summary>
        /// Binds the hub connection to the caller, fills a waiting room of the caller's with stand-in
        /// players, and pushes the room (the full snapshot after a reconnect) to the caller.
        /// </summary>
        static object ConnectionPlayer(Call c)
        {
            AdventureRoom room = MyRoom(c);
            if (room == null || room.Status > 1)
            {
                return Api.Error(407, "房间不存在");
            }
            c.Me.IslandConnectionID = c.Str("ConnectionID");
            if (room.Status == 0 && room.CreatePlayerID == c.Me.Player.PlayerID)
            {
                List<int> models = ModelIds(c);
                while (room.Players.Count < Seats)
                {
                    int id = StandInIdBase + c.State.NextIslandRoomId++;
                    AdventurePlayer seat = NewSeat(id, "冒险者" + id % 1000, "", models.First(m => room.Players.Any(x => x.ModelID == m) == false));
                    seat.Ready = true;
                    room.Players.Add(seat);
                }
            }
            Push(c, room, "ConnectionPlayer", new { AdventureRoom = room });
            // The snapshot shows a running game's last turn, also one made while the caller's game was closed.
            NextStep(c);
            return new { };
        }

        static object SetModel(Call c)
        {
            AdventureRoom room = MyRoom(c);
            int modelId = c.Int("ModelID");
            if (room == null || room.Status != 0)
            {
                return Api.Error(407, "房间不存在");
            }
            if (ModelIds(c).Contains(modelId) == false)
            {
                return Api.Error(400, "模型不存在");
            }
            AdventurePlayer me = Seat(room, c.Me.Player.PlayerID);
            if (room.Players.Any(x => x != me && x.ModelID == modelId))
            {
                return Api.Error(406, "模型已被选择");
            }
            me.ModelID = modelId;
            Push(c, room, "SetModel", new { AdventureRoom = room });
            return new { };
        }

        static object ExitRoom(Call c)
        {
            AdventureRoom room = MyRoom(c);
            Player p = c.Me.Player;
            if (room == null || room.Status != 0)
            {
                return Api.Error(407, "房间不存在");
            }
            room.Players.RemoveAll(x => x.PlayerID == p.PlayerID);
            c.Me.IslandRoomID = null;
            if (room.CreatePlayerID == p.PlayerID)
            {
                // The creator's leaving dissolves the room; a joiner's stake goes back.
                c.State.World.IslandRooms.Remove(room);
                foreach (AdventurePlayer seat in room.Players)
                {
                    PlayerState ps;
                    if (c.State.Players.TryGetValue(seat.PlayerID, out ps))
                    {
                        ps.Player.Coin += room.BaseCoin;
                        ps.IslandRoomID = null;
                    }
                }
            }
            else
            {
                p.Coin += room.BaseCoin;
            }
            Push(c, room, "ExitRoom", new { PlayerID = p.PlayerID, Type = 0 });
            return new { Room = room };
        }

        static object StartGame(Call c)
        {
            AdventureRoom room = MyRoom(c);
            Player p = c.Me.Player;
            if (room == null || room.Status != 0)
            {
                return Api.Error(407, "房间不存在");
            }
            if (room.CreatePlayerID != p.PlayerID)
            {
                return Api.Error(400, "只有房主可以开始游戏");
            }
            if (room.Players.Count != Seats)
            {
                return Api.Error(400, "房间人数不足");
            }
            if (p.Coin < room.BaseCoin)
            {
                return Api.Error(403, "阳光币不足！");
            }
            p.Coin -= room.BaseCoin;
            room.Status = 1;
            room.Round = 1;
            room.NowRound = 1;
            room.RoundTime = Json.Now();
            for (int i = 0; i < room.Players.Count; i++)
            {
                AdventurePlayer seat = room.Players[i];
                seat.Sort = i + 1;
                seat.Status = 1;
                seat.HP = 3;
                seat.HPLimit = 3;
                seat.NowRound = 1;
                seat.StartCoin = room.BaseCoin;
            }
            for (int i = 0; i < LastStep; i++)
            {
                // Every fifth square from the third holds two copper ores (goods 4); every seventh from the
                // sixth is a trap that takes all 3 HP.
                bool ore = i % 5 == 2;
                AdventureMap map = new AdventureMap { Index = i, Type = 1, TempType = ore ? 2 : 0, TempEnum = ore ? 4 : 0, TempCount = ore ? 2 : 0 };
                if (ore == false && i % 7 == 5)
                {
                    map.Type = 2;
                    map.EventDetails = new EventDetails { Type = 2, Content = "踩中陷阱", Description = "陷阱：失去3点生命" };
                }
                room.Maps.Add(map);
            }
            room.MoverSince = DateTime.Now;
            Push(c, room, "StartGame", new { AdventureRoom = room });
            if (c.State.IslandClock == null)
            {
                ServerState state = c.State;
                c.State.IslandClock = new System.Threading.Timer(_ => Tick(state), null, 1000, 1000);
            }
            return new { };
        }

        /// <summary>
        /// Quitting a running game gives it up (the stake stays lost); a game with no real player left ends.
        /// </summary>
        static object LeaveGame(Call c)
        {
            AdventureRoom room = MyRoom(c);
            Player p = c.Me.Player;
            if (room == null || room.Status != 1)
            {
                return Api.Error(407, "游戏不存在");
            }
            AdventurePlayer seat = Seat(room, p.PlayerID);
            seat.HP = 0;
            seat.End = 1;
            seat.Auto = 0;
            c.Me.IslandRoomID = null;
            Push(c, room, "LeaveGame", new { }, p.PlayerID);
            c.Me.IslandConnectionID = null;
            if (room.Players.All(x => x.End == 1 || c.State.Players.ContainsKey(x.PlayerID) == false))
            {
                room.Status = 2;
            }
            return new { };
        }

        static bool Real(ServerState state, AdventurePlayer p)
        {
            return state.Players.ContainsKey(p.PlayerID);
        }

        /// <summary>
        /// The player to move: alive, not at the last square, not gone, lowest Sort.
        /// </summary>
        public static AdventurePlayer Mover(AdventureRoom room)
        {
            return room.Players.Where(x => x.HP > 0 && x.Step < LastStep && x.End == 0).OrderBy(x => x.Sort).FirstOrDefault();
        }

        /// <summary>
        /// One turn: a die of 1..6 moves the player (up to the last square), who then queues behind the others.
        /// The game ends when someone reaches the last square or one player is left.
        /// </summary>
        static void Roll(ServerState state, AdventureRoom room, AdventurePlayer p)
        {
            int die = state.IslandRandom.Next(1, 7);
            p.Dice = new List<int> { die };
            p.Step = Math.Min(LastStep, p.Step + die);
            p.NowRound++;
            p.Sort += Seats;
            room.Turn++;
            room.MoverSince = DateTime.Now;
            List<EventLog> logs = new List<EventLog>();
            AdventureMap map = room.Maps[p.Step - 1];
            if (map.Type == 2)
            {
                p.HP = Math.Max(0, p.HP - 3);
                logs.Add(new EventLog { PlayerID = p.PlayerID, HP = -3, Step = 0, Type = 1, Content = map.EventDetails.Content });
            }
            Push(state, room, "ReceivePlayer", new { ReceivePlayer = new { Player = p, Logs = logs } });
            if (p.Step == LastStep || room.Players.Count(x => x.HP > 0 && x.End == 0) < 2)
            {
                Settle(state, room);
            }
        }

        /// <summary>
        /// The winner (alive, furthest, then most HP) takes the three stakes less the recycled share, and exp.
        /// </summary>
        static void Settle(ServerState state, AdventureRoom room)
        {
            room.Status = 2;
            AdventurePlayer winner = room.Players.Where(x => x.HP > 0).OrderByDescending(x => x.Step).ThenByDescending(x => x.HP).First();
            PlayerState ps;
            if (state.Players.TryGetValue(winner.PlayerID, out ps))
            {
                JsonNode param = JsonNode.Parse(File.ReadAllText(Path.Combine(state.FilesDir, "game_parameters.json")))["data"].AsArray()
                    .First(x => x["ParamName"].GetValue<string>() == "AdventureSunRecyle");
                double recycle = double.Parse(param["ParamValue"].GetValue<string>(), System.Globalization.CultureInfo.InvariantCulture);
                ps.Player.Coin += (int)Math.Floor(winner.StartCoin * 3 * (1 - recycle));
                ps.Player.Exp += (int)(room.BaseCoin * 4.5);
            }
            winner.Rank = 1;
            Push(state, room, "Settlement", new { });
            foreach (AdventurePlayer p in room.Players)
            {
                if (state.Players.TryGetValue(p.PlayerID, out ps) && ps.IslandRoomID == room.RoomID)
                {
                    ps.IslandRoomID = null;
                }
            }
        }

        static AdventureRoom MyGame(Call c)
        {
            AdventureRoom room = MyRoom(c);
            return room != null && room.Status == 1 ? room : null;
        }

        static object RunStep(Call c)
        {
            AdventureRoom room = MyGame(c);
            if (room == null)
            {
                return Api.Error(407, "游戏不存在");
            }
            AdventurePlayer mover = Mover(room);
            if (mover == null || mover.PlayerID != c.Me.Player.PlayerID)
            {
                return Api.Error(405, "还没轮到你");
            }
            c.State.IslandHub = c.Http.RequestServices.GetRequiredService<IHubContext<ChatHub>>();
            Roll(c.State, room, mover);
            return new { };
        }

        /// <summary>
        /// A client has shown the last turn: the first such call moves the turn on; a stand-in or auto-playing
        /// mover rolls at once.
        /// </summary>
        static object NextStep(Call c)
        {
            AdventureRoom room = MyGame(c);
            if (room == null || room.AdvancedTurn == room.Turn)
            {
                return new { };
            }
            room.AdvancedTurn = room.Turn;
            room.MoverSince = DateTime.Now;
            AdventurePlayer mover = Mover(room);
            if (mover != null && (Real(c.State, mover) == false || mover.Auto == 1))
            {
                c.State.IslandHub = c.Http.RequestServices.GetRequiredService<IHubContext<ChatHub>>();
                Roll(c.State, room, mover);
            }
            return new { };
        }

        /// <summary>
        /// A real mover who lets the 15 s dice timer run out is rolled for and set to auto-play.
        /// </summary>
        static void Tick(ServerState state)
        {
            lock (state)
            {
                foreach (AdventureRoom room in state.World.IslandRooms.Where(x => x.Status == 1 && x.AdvancedTurn == x.Turn).ToList())
                {
                    AdventurePlayer mover = Mover(room);
                    if (mover != null && Real(state, mover) && state.IslandHub != null && (DateTime.Now - room.MoverSince).TotalSeconds > 15)
                    {
                        mover.Auto = 1;
                        Roll(state, room, mover);
                    }
                }
            }
        }

        static object CancelAuto(Call c)
        {
            AdventureRoom room = MyGame(c);
            if (room == null)
            {
                return Api.Error(407, "游戏不存在");
            }
            Seat(room, c.Me.Player.PlayerID).Auto = 0;
            Push(c, room, "CancelAuto", new { AdventurePlayer = new { PlayerID = c.Me.Player.PlayerID } });
            return new { };
        }

        /// <summary>
        /// Mines the ore on the caller's square for goods price x count coins; the ore goes to the bag.
        /// </summary>
        static object Mining(Call c)
        {
            AdventureRoom room = MyGame(c);
            if (room == null)
            {
                return Api.Error(407, "游戏不存在");
            }
            AdventurePlayer me = Seat(room, c.Me.Player.PlayerID);
            AdventureMap map = me.Step > 0 ? room.Maps[me.Step - 1] : null;
            if (map == null || map.TempType != 2)
            {
                return Api.Error(407, "这里没有矿");
            }
            JsonNode goods = JsonNode.Parse(File.ReadAllText(Path.Combine(c.State.FilesDir, "junk.json")))["data"];
            int cost = goods.AsArray().First(x => x["ItemID"].GetValue<int>() == map.TempEnum)["Coin"].GetValue<int>() * map.TempCount;
            if (c.Me.Player.Coin < cost)
            {
                return Api.Error(403, "金币不足，无法挖矿");
            }
            c.Me.Player.Coin -= cost;
            Item drop = new Item { ItemFrom = 10, ItemID = map.TempEnum, ItemCount = map.TempCount };
            Item held = c.Me.Items.Find(x => x.ItemFrom == drop.ItemFrom && x.ItemID == drop.ItemID);
            if (held != null)
            {
                held.ItemCount += drop.ItemCount;
            }
            else
            {
                c.Me.Items.Add(new Item { ItemFrom = drop.ItemFrom, ItemID = drop.ItemID, ItemCount = drop.ItemCount });
            }
            map.TempType = 0;
            Push(c, room, "Mining", new { EventLog = new EventLog { PlayerID = me.PlayerID, HP = me.HP, Step = me.Step, Type = 3 } });
            return new { Drops = new List<Item> { drop } };
        }
    }
}
