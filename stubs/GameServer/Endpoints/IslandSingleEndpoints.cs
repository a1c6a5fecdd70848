// Stand-in for the game server: the solo adventure island (rooms, 108-square maps, dice, events, buffs, coins, the merchant).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>
    /// Rules: the stake (BaseCoin) is what the player may lose; NowCoin starts at the player's coins and
    /// StartCoin = coins - stake. Each roll walks 1..6 squares (two dice under buff 3, none under buff 1),
    /// capped at square 108, then runs the square's event; coins won or lost go to the player at once.
    /// The game is lost when NowCoin &lt; StartCoin and won at square 108 (reward and the merchant).
    /// </summary>
    public static class IslandSingleEndpoints
    {
        public const int LastStep = 108;
        public static readonly TimeSpan RoomTimeout = TimeSpan.FromMinutes(5);

        public static void Map(Dictionary<string, Func<Call, object>> r)
        {
            r["/AdventureSingle/MapList"] = c => new { MapIDs = Rows(c).Select(x => x.MapID).Distinct().ToList() };
            r["/AdventureSingle/CreateRoom"] = CreateRoom;
            r["/AdventureSingle/RoomInfo"] = RoomInfo;
            r["/AdventureSingle/RunStep"] = RunStep;
            r["/AdventureSingle/Heartbeat"] = Heartbeat;
            r["/AdventureSingle/LeaveGame"] = LeaveGame;
        }

        static List<SingleMapRow> Rows(Call c)
        {
            string text = File.ReadAllText(Path.Combine(c.State.FilesDir, "adventure_single_map.json"));
            return JsonNode.Parse(text)["data"].Deserialize<List<SingleMapRow>>(Json.Options);
        }

        /// <summary>
        /// The caller's unfinished room; one left without a roll or heartbeat for RoomTimeout is dissolved.
        /// </summary>
        static AdventureSingleRoom Open(Call c)
        {
            AdventureSingleRoom room = c.Me.SingleRoom;
            if (room != null && room.Status == 1 && room.RoundTime < Json.Now() - RoomTimeout)
            {
                End(room);
            }
            return room != null && room.Status == 1 ? room : null;
        }

        static object CreateRoom(Call c)
        {
            int baseCoin = c.Int("BaseCoin");
            int mapId = c.Int("MapID");
            int modelId = c.Int("ModelID");
            List<SingleMapRow> rows = Rows(c).Where(x => x.MapID == mapId).ToList();
            if (baseCoin < 100 || baseCoin % 100 != 0)
            {
                return Api.Error(400, "下注金额不正确");
            }
            if (rows.Count == 0)
            {
                return Api.Error(400, "地图不存在");
            }
            JsonNode models = JsonNode.Parse(File.ReadAllText(Path.Combine(c.State.FilesDir, "model_list.json")))["Models"];
            if (models.AsArray().Any(x => x["ModelID"].GetValue<int>() == modelId) == false)
            {
                return Api.Error(400, "模型不存在");
            }
            Player p = c.Me.Player;
            if (p.Coin < baseCoin)
            {
                return Api.Error(403, "阳光币不足！");
            }

            DateTime now = Json.Now();
            AdventureSingleRoom room = new AdventureSingleRoom
            {
                RoomID = "S" + c.State.NextSingleRoomId++,
                Status = 1,
                BaseCoin = baseCoin,
                CreateTime = now,
                CreatePlayerID = p.PlayerID,
                RoundTime = now,
                RoundEndTime = now,
                MapID = mapId,
                Player = new AdventureSinglePlayer
                {
                    PlayerID = p.PlayerID,
                    NickName = p.NickName,
                    Avatar = p.Avatar,
                    Status = 1,
                    Coin = p.Coin,
                    NowCoin = p.Coin,
                    StartCoin = p.Coin - baseCoin,
                    ModelID = modelId,
                    EndTime = now,
                },
            };
            for (int i = 0; i < LastStep; i++)
            {
                SingleMapRow row = rows.Find(x => x.Index == i);
                AdventureSingleMap map = new AdventureSingleMap { Index = i, Type = row != null ? 2 : 1 };
                if (row != null)
                {
                    map.Map.Add(new MapSingleEvent { Name = row.Name, Rate = row.Rate, Step = row.Step, Round = row.Round });
                }
                room.Maps.Add(map);
            }
            c.Me.SingleRoom = room;
            return new { Room = room };
        }

        /// <summary>
        /// RoomID "" asks for the caller's unfinished room (null when there is none).
        /// </summary>
        static object RoomInfo(Call c)
        {
            AdventureSingleRoom room = Open(c);
            string id = c.Str("RoomID");
            if (room != null && string.IsNullOrEmpty(id) == false && id != room.RoomID)
            {
                room = null;
            }
            return new { Room = room };
        }

        static object Heartbeat(Call c)
        {
            AdventureSingleRoom room = Open(c);
            if (room == null)
            {
                return Api.Error(407, "房间不存在");
            }
            room.RoundTime = Json.Now();
            return new { };
        }

        static object LeaveGame(Call c)
        {
            AdventureSingleRoom room = Open(c);
            if (room == null)
            {
                return Api.Error(407, "房间不存在");
            }
            if (room.Player.Buff.Count > 0)
            {
                return Api.Error(408, "玩家身上存在Buff，禁止退出冒险岛。");
            }
            room.Status = 2;
            room.Player.Status = 2;
            return new { };
        }

        static object RunStep(Call c)
        {
            AdventureSingleRoom room = Open(c);
            if (room == null)
            {
                return Api.Error(407, "房间不存在");
            }
            Random rnd = c.State.IslandRandom;
            AdventureSinglePlayer me = room.Player;
            List<PlayerBuff> held = me.Buff.ToList();

            me.Dice = new List<int>();
            if (Has(held, 1))
            {
                me.Dice.Add(0);
            }
            else
            {
                me.Dice.Add(rnd.Next(1, 7));
                if (Has(held, 3))
                {
                    me.Dice.Add(rnd.Next(1, 7));
                }
            }
            me.Step = Math.Min(LastStep, me.Step + me.Dice.Sum());
            me.NowRound++;
            room.NowRound = me.NowRound;
            room.RoundTime = Json.Now();

            List<EventSingleLog> logs = new List<EventSingleLog>();
            List<Item> items = new List<Item>();
            Buff gained = null;
            SingleMapRow row = me.Dice.Sum() > 0 ? Rows(c).Find(x => x.MapID == room.MapID && x.Index == me.Step - 1) : null;
            if (row != null)
            {
                EventSingleLog log = new EventSingleLog { PlayerID = me.PlayerID, Type = 1, Content = row.Name, Round = 1 };
                int unit = room.BaseCoin / 10;
                if (row.Kind == "monster" || row.Kind == "coin")
                {
                    log.Round = rnd.Next(row.Round[0], row.Round[1] + 1);
                    bool win = rnd.Next(100) < row.Rate;
                    log.Coin = (win ? 1 : -1) * unit * log.Round;
                    if (win == false && row.Kind == "monster" && Has(held, 100))
                    {
                        log.Coin = 0;
                    }
                    else if (win == false && row.Kind == "monster" && held.Any(x => x.Buff.Enum == 2 && x.Buff.Value > 1))
                    {
                        log.Coin *= 2;
                    }
                    log.CoinType = win ? 0 : 1;
                    if (win)
                    {
                        items.Add(new Item { ItemFrom = 4, ItemID = 1, ItemCount = log.Coin });
                        items.Add(new Item { ItemFrom = 4, ItemID = 4, ItemCount = log.Coin / 2 });
                        if (row.Kind == "monster")
                        {
                            items.Add(new Item { ItemFrom = 10, ItemID = 4 + rnd.Next(3), ItemCount = 1 });
                        }
                    }
                }
                else if (row.Kind == "move")
                {
                    log.Step = Math.Max(0, Math.Min(LastStep, me.Step + row.Step[0])) - me.Step;
                    me.Step += log.Step;
                }
                else if (row.Kind == "buff")
                {
                    gained = row.Buff;
                    log.Enum = gained.Enum;
                    log.Buff.Add(gained);
                }
                logs.Add(log);
                ChangeCoin(c, me, log.Coin);
                if (log.Coin < 0)
                {
                    MailEndpoints.Gain(c, new Item { ItemFrom = 4, ItemID = 4, ItemCount = -log.Coin / 4 });
                }
            }

            // Buffs held count this roll; a buff met on this square starts with the next one.
            foreach (PlayerBuff buff in held)
            {
                buff.NowRound++;
                buff.Buff.Round--;
            }
            me.Buff.RemoveAll(x => x.Buff.Round <= 0);
            if (gained != null)
            {
                me.Buff.RemoveAll(x => x.Buff.Enum == gained.Enum);
                me.Buff.Add(new PlayerBuff { Buff = new Buff { Enum = gained.Enum, Name = gained.Name, Round = gained.Round, Type = gained.Type, Value = gained.Value } });
            }

            BusinessmanBase businessman = null;
            if (me.Step == LastStep)
            {
                // Reaching the end: the stake back as coins, exp and one copper and one silver ore; the merchant comes.
                items.Add(new Item { ItemFrom = 4, ItemID = 1, ItemCount = room.BaseCoin });
                items.Add(new Item { ItemFrom = 4, ItemID = 4, ItemCount = room.BaseCoin / 2 });
                items.Add(new Item { ItemFrom = 10, ItemID = 4, ItemCount = 1 });
                items.Add(new Item { ItemFrom = 10, ItemID = 5, ItemCount = 1 });
                ChangeCoin(c, me, room.BaseCoin);
                End(room);
                if (c.Me.IslandBusinessmanStock != null)
                {
                    businessman = new BusinessmanBase { GameItems = c.Me.IslandBusinessmanStock.GameItems.Select(x => new Item { ItemFrom = x.ItemFrom, ItemID = x.ItemID, ItemCount = x.ItemCount }).ToList() };
                    c.Me.IslandBusinessman = businessman;
                }
            }
            else if (me.NowCoin < me.StartCoin)
            {
                End(room);
            }
            foreach (Item item in items.Where(x => x.ItemFrom != 4 || x.ItemID != 1))
            {
                MailEndpoints.Gain(c, item);
            }
            return new { Player = me, Logs = logs, Items = items, Businessman = businessman };
        }

        static bool Has(List<PlayerBuff> buffs, int buffEnum)
        {
            return buffs.Any(x => x.Buff.Enum == buffEnum);
        }

        /// <summary>
        /// Coins won or lost go to the player at once (never below 0), as the client keeps them.
        /// </summary>
        static void ChangeCoin(Call c, AdventureSinglePlayer me, int coin)
        {
            me.NowCoin = Math.Max(0, me.NowCoin + coin);
            me.Coin = me.NowCoin;
            c.Me.Player.Coin = me.NowCoin;
        }

        static void End(AdventureSingleRoom room)
        {
            room.Status = 2;
            room.Player.Status = 2;
            room.Player.Buff.Clear();
            room.RoundEndTime = Json.Now();
        }
    }
}
