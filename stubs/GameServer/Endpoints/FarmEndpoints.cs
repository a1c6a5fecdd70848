// Stand-in for the game server: bag and farm (planting, harvest, plots, stealing, watchdog, ad reward).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class FarmEndpoints
    {
        public static void Map(Dictionary<string, Func<Call, object>> r)
        {
            r["/PlayerBag/ShowMyBag"] = c => new { c.Me.Items };
            r["/Farm/GetFarm"] = GetFarm;
            r["/Farm/OnePlant"] = OnePlant;
            r["/Farm/OneGain"] = OneGain;
            r["/Farm/UnlockFarmland"] = UnlockFarmland;
            r["/Farm/SetFarmSteal"] = SetFarmSteal;
            r["/Farm/ListStealable"] = ListStealable;
            r["/Farm/NextStealable"] = NextStealable;
            r["/Farm/Steal"] = Steal;
            r["/Farm/ListStealLog"] = c => new { List = Page(c, c.Me.StealLogs.AsEnumerable().Reverse()) };
            r["/WatchDog/FeedDog"] = FeedDog;
            r["/Shop/GetAdvertising"] = GetAdvertising;
        }

        /// <summary>
        /// Own or another player's farm: unlocked lands in LandNo order from 1.
        /// </summary>
        static object GetFarm(Call c)
        {
            int id = c.Int("PlayerID");
            PlayerState ps;
            if (id != 0 && id != c.Me.Player.PlayerID)
            {
                if (c.State.Players.TryGetValue(id, out ps) == false)
                {
                    return Api.Error(400, "no such player");
                }
            }
            else
            {
                ps = c.Me;
            }
            return new { ps.Farm, Farmlands = Lands(ps, c.Me), ps.Player };
        }

        /// <summary>
        /// The lands as the viewer sees them: Stole says whether the viewer stole from the crop.
        /// </summary>
        static List<FarmLand> Lands(PlayerState owner, PlayerState viewer)
        {
            if (owner == viewer)
            {
                return owner.Farmlands.OrderBy(x => x.LandNo).ToList();
            }
            return owner.Farmlands.OrderBy(x => x.LandNo).Select(x => new FarmLand
            {
                PlayerID = x.PlayerID,
                LandNo = x.LandNo,
                CropNo = x.CropNo,
                StartTime = x.StartTime,
                EndTime = x.EndTime,
                Rate = x.Rate,
                Gains = x.Gains,
                Stolen = x.Stolen,
                Stole = Thieves(owner, x.LandNo).Contains(viewer.Player.PlayerID),
            }).ToList();
        }

        static List<int> Thieves(PlayerState owner, int landNo)
        {
            List<int> thieves;
            if (owner.LandThieves.TryGetValue(landNo, out thieves) == false)
            {
                thieves = new List<int>();
                owner.LandThieves[landNo] = thieves;
            }
            return thieves;
        }

        static List<int> LandNos(Call c)
        {
            return (c.Str("LandNos") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(x => int.TryParse(x, out int n) ? n : 0).ToList();
        }

        static bool Ripe(FarmLand land)
        {
            return land.CropNo > 0 && DateTime.Now > land.EndTime;
        }

        /// <summary>
        /// One seed a land; every land must be the player's and empty.
        /// </summary>
        static object OnePlant(Call c)
        {
            int cropNo = c.Int("CropNo");
            JsonNode crop = ShopEndpoints.Row(c, "crop.json", "CropNo", cropNo);
            List<int> landNos = LandNos(c);
            List<FarmLand> lands = landNos.Select(n => c.Me.Farmlands.Find(x => x.LandNo == n)).ToList();
            if (crop == null || lands.Count == 0 || lands.Any(x => x == null || x.CropNo != 0) || landNos.Distinct().Count() != landNos.Count)
            {
                return Api.Error(400, "土地不可种植");
            }
            if (ShopEndpoints.TakeItem(c.Me, 2, cropNo, lands.Count) == false)
            {
                return Api.Error(406, "种子不足");
            }
            DateTime now = Json.Now();
            foreach (FarmLand land in lands)
            {
                land.CropNo = cropNo;
                land.StartTime = now;
                land.EndTime = now.AddSeconds(crop["Growth"].GetValue<int>());
                land.Gains = Random.Shared.Next(crop["MinGains"].GetValue<int>(), crop["MaxGains"].GetValue<int>() + 1);
                land.Stolen = 0;
                land.Stole = false;
                c.Me.LandThieves.Remove(land.LandNo);
            }
            QuestEndpoints.Progress(c, "plant", lands.Count, cropNo);
            return new { Farmlands = lands };
        }

        /// <summary>
        /// Harvests the ripe lands named: what thieves left goes to the bag, the crop's exp to the
        /// player (levels by level.json), and each kind of crop harvested drops one of its seeds.
        /// 405 when none is ripe.
        /// </summary>
        static object OneGain(Call c)
        {
            List<FarmLand> lands = LandNos(c).Distinct().Select(n => c.Me.Farmlands.Find(x => x.LandNo == n)).Where(x => x != null && Ripe(x)).ToList();
            if (lands.Count == 0)
            {
                return Api.Error(405, "没有可收获的土地");
            }
            List<OneGain> gains = new List<OneGain>();
            List<Item> drops = new List<Item>();
            foreach (FarmLand land in lands)
            {
                JsonNode crop = ShopEndpoints.Row(c, "crop.json", "CropNo", land.CropNo);
                OneGain gain = new OneGain { LandNo = land.LandNo, CropNo = land.CropNo, Gains = land.Gains - land.Stolen, Exp = crop["Exp"].GetValue<int>() };
                gains.Add(gain);
                ShopEndpoints.AddItem(c.Me, 1, gain.CropNo, gain.Gains);
                MailEndpoints.Gain(c, new Item { ItemFrom = 4, ItemID = 4, ItemCount = gain.Exp });
                if (drops.Any(x => x.ItemID == land.CropNo) == false)
                {
                    drops.Add(new Item { ItemFrom = 2, ItemID = land.CropNo, ItemCount = 1 });
                }
                land.CropNo = 0;
                land.Gains = 0;
                land.Stolen = 0;
                c.Me.LandThieves.Remove(land.LandNo);
            }
            drops.ForEach(x => ShopEndpoints.AddItem(c.Me, x.ItemFrom, x.ItemID, x.ItemCount));
            QuestEndpoints.Progress(c, "harvest", lands.Count);
            Player p = c.Me.Player;
            return new { OneGains = gains, Gains = gains.Sum(x => x.Gains), Stolen = 0, p.Exp, p.WinGains, p.Level, Drops = drops };
        }

        /// <summary>
        /// Only the next land in order, at the level or VIP level farmland_unlock.json asks.
        /// </summary>
        static object UnlockFarmland(Call c)
        {
            int landNo = c.Int("LandNo");
            JsonNode row = ShopEndpoints.Row(c, "farmland_unlock.json", "LandNo", landNo);
            if (row == null || landNo != c.Me.Farmlands.Count + 1)
            {
                return Api.Error(400, "土地不可解锁");
            }
            Player p = c.Me.Player;
            if (p.Level < row["Level"].GetValue<int>() && p.VipLevel < row["VIPLevel"].GetValue<int>())
            {
                return Api.Error(406, "等级不足");
            }
            DateTime now = Json.Now();
            c.Me.Farmlands.Add(new FarmLand { PlayerID = p.PlayerID, LandNo = landNo, StartTime = now, EndTime = now });
            return new { };
        }

        /// <summary>
        /// Steal 1 opens stealing (from others, and by others from this farm), 0 closes it; either
        /// starts a cooldown of StealCD seconds before the next change.
        /// </summary>
        static object SetFarmSteal(Call c)
        {
            Farm farm = c.Me.Farm;
            if (DateTime.Now < farm.StealFixedTime)
            {
                return Api.Error(400, "CD时间未到");
            }
            farm.Steal = c.Int("Steal") == 1 ? 1 : 0;
            farm.StealFixedTime = Json.Now().AddSeconds(StealCD);
            return new { Farm = farm };
        }

        const int StealCD = 1800;

        /// <summary>
        /// Makes the seed's neighbours players (once), so their farms can be listed and visited.
        /// </summary>
        static void AddNeighbours(Call c)
        {
            foreach (Neighbour n in c.State.World.Neighbours.Where(x => c.State.Players.ContainsKey(x.PlayerID) == false))
            {
                PlayerState ps = c.State.CreatePlayer(n.PlayerID);
                ps.Player.NickName = n.NickName;
                ps.Player.Avatar = n.Avatar;
                ps.Player.Level = n.Level;
                ps.Player.VipLevel = n.VipLevel;
                ps.Farm = n.Farm;
                ps.Farm.PlayerID = n.PlayerID;
                ps.Farmlands = n.Farmlands;
                ps.Farmlands.ForEach(x => x.PlayerID = n.PlayerID);
                ps.StealLogs.Clear();
            }
        }

        /// <summary>
        /// Other players with stealing open and a ripe crop the caller may still steal, by id.
        /// </summary>
        static List<StealableItem> Stealable(Call c)
        {
            AddNeighbours(c);
            List<StealableItem> list = new List<StealableItem>();
            foreach (PlayerState ps in c.State.Players.Values.Where(x => x != c.Me && x.Farm.Steal == 1).OrderBy(x => x.Player.PlayerID))
            {
                FarmLand land = Lands(ps, c.Me).Find(x => Ripe(x) && x.Stole == false && x.Gains - x.Stolen >= 2);
                if (land != null)
                {
                    list.Add(new StealableItem { PlayerID = ps.Player.PlayerID, CropNo = land.CropNo, NickName = ps.Player.NickName, Level = ps.Player.Level });
                }
            }
            return list;
        }

        static object ListStealable(Call c)
        {
            return new { List = Page(c, Stealable(c)) };
        }

        static List<T> Page<T>(Call c, IEnumerable<T> all)
        {
            int size = Math.Max(1, c.Int("PageSize"));
            int page = Math.Max(1, c.Int("PageNo"));
            return all.Skip((page - 1) * size).Take(size).ToList();
        }

        /// <summary>
        /// The stealable player after PlayerID; an empty FarmLands when there is none.
        /// </summary>
        static object NextStealable(Call c)
        {
            List<StealableItem> list = Stealable(c);
            StealableItem next = list.Find(x => x.PlayerID > c.Int("PlayerID"));
            if (next == null)
            {
                return new { List = list, FarmLands = new List<FarmLand>() };
            }
            PlayerState ps = c.State.Players[next.PlayerID];
            return new { List = list, ps.Farm, FarmLands = Lands(ps, c.Me), ps.Player };
        }

        /// <summary>
        /// Steals from another player's ripe crop: a fed watchdog bites (the thief pays the crop's
        /// price to the owner); else a quarter of what is left (at least 1, leaving at least 1)
        /// and the crop's steal exp. 401 not ripe or too little left, 407 stolen by the caller
        /// before. Each theft is logged for the owner.
        /// </summary>
        static object Steal(Call c)
        {
            PlayerState owner;
            if (c.Me.Farm.Steal != 1 || c.State.Players.TryGetValue(c.Int("PlayerID"), out owner) == false || owner == c.Me || owner.Farm.Steal != 1)
            {
                return Api.Error(400, "不能偷取");
            }
            FarmLand land = owner.Farmlands.Find(x => x.LandNo == c.Int("LandNo"));
            if (land == null || Ripe(land) == false || land.Gains - land.Stolen < 2)
            {
                return Api.Error(401, "已被收获");
            }
            List<int> thieves = Thieves(owner, land.LandNo);
            if (thieves.Contains(c.Me.Player.PlayerID))
            {
                return Api.Error(407, "已经偷取过");
            }
            JsonNode crop = ShopEndpoints.Row(c, "crop.json", "CropNo", land.CropNo);
            Player thief = c.Me.Player;
            int price = crop["Coin"].GetValue<int>();
            if (thief.Coin < price)
            {
                return Api.Error(406, "阳光币不足");
            }
            thieves.Add(thief.PlayerID);
            DateTime now = Json.Now();
            LogStealCrop log = new LogStealCrop { LogID = c.State.World.NextLogID++, ThiefID = thief.PlayerID, PlayerID = owner.Player.PlayerID, CropNo = land.CropNo, ThiefName = thief.NickName, LogTime = now, LogDate = now.Date, PlantID = land.LandNo, CropSum = land.Gains };
            owner.StealLogs.Add(log);
            if (owner.Farm.Dog > 0 && DateTime.Now < owner.Farm.DogExpried)
            {
                thief.Coin -= price;
                owner.Player.Coin += price;
                log.Description = "被狗咬了";
                log.Remain = price;
                return new { Fines = price, Balance = thief.Coin, land.CropNo, Stolen = 0, Player = thief };
            }
            int stolen = Math.Max(1, (land.Gains - land.Stolen) / 4);
            land.Stolen += stolen;
            ShopEndpoints.AddItem(c.Me, 1, land.CropNo, stolen);
            MailEndpoints.Gain(c, new Item { ItemFrom = 4, ItemID = 4, ItemCount = crop["StealExp"].GetValue<int>() });
            log.Description = "偷取";
            log.CropCount = stolen;
            log.Remain = land.Gains - land.Stolen;
            QuestEndpoints.Progress(c, "steal", 1);
            return new { Fines = 0, Balance = thief.Coin, land.CropNo, Stolen = stolen, Player = thief };
        }

        /// <summary>
        /// A hungry dog eats its dog.json Food of dog food (goods 3) and is fed for 10 days.
        /// </summary>
        static object FeedDog(Call c)
        {
            Farm farm = c.Me.Farm;
            JsonNode row = ShopEndpoints.Row(c, "dog.json", "Dog", farm.Dog);
            if (row == null || c.Int("Dog") != farm.Dog)
            {
                return Api.Error(400, "没有这只狗");
            }
            if (DateTime.Now < farm.DogExpried)
            {
                return Api.Error(400, "您的狗已经吃饱了");
            }
            if (ShopEndpoints.TakeItem(c.Me, 10, 3, row["Food"].GetValue<int>()) == false)
            {
                return Api.Error(406, "狗粮不足");
            }
            farm.DogExpried = Json.Now().AddDays(10);
            return new { };
        }

        /// <summary>
        /// A watched reward video: Sign must be MD5(PlayerID + Time + salt) as the client makes it;
        /// takes a video card (goods 1) and gives 100 coins.
        /// </summary>
        static object GetAdvertising(Call c)
        {
            Player p = c.Me.Player;
            string sign = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(p.PlayerID + c.Str("Time") + "<SIGN_SALT>"))).ToLowerInvariant();
            if (c.Str("Sign") != sign)
            {
                return Api.Error(400, "签名错误");
            }
            if (ShopEndpoints.TakeItem(c.Me, 10, 1, 1) == false)
            {
                return Api.Error(406, "视频券不足");
            }
            p.Coin += 100;
            return new { };
        }
    }
}
