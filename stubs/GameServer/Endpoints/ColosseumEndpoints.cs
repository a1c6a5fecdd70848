// Stand-in for the game server: the colosseum (/Fight/*, /FightMatch/*, /Contest/*); fights and brackets move on by the clock.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class ColosseumEndpoints
    {
        // The client's contest clock: 5 rounds, each 10 s of changing places and then 60 s of fighting.
        const int ReadySeconds = 10;
        const int RoundSeconds = 70;
        const int Rounds = 5;
        const int Seats = 32;
        const int MaxBets = 5;

        public static void Map(Dictionary<string, Func<Call, object>> r)
        {
            r["/Fight/GetFightList"] = c => new { Result = Page(c, Arena(c).Where(x => c.Int("AnimalNo") == 0 || x.Fighter1.AnimalNo == c.Int("AnimalNo"))) };
            r["/Fight/GetMyFights"] = c => new { Result = Page(c, Arena(c).Where(x => x.Fighter1.PlayerID == Me(c) || x.Fighter2.PlayerID == Me(c))) };
            r["/Fight/GetMyFollowFights"] = c => new { Result = Page(c, Arena(c).Where(x => x.Bets.Any(b => b.PlayerID == Me(c)))) };
            r["/Fight/GetFight"] = GetFight;
            r["/Fight/SlotCoin"] = SlotCoin;
            r["/FightMatch/JoinFight"] = JoinFight;
            r["/FightMatch/CancelFight"] = CancelFight;
            r["/Contest/GetMyContest"] = GetMyContest;
            r["/Contest/JoinContest"] = JoinContest;
            r["/Contest/CancelContest"] = CancelContest;
            r["/Contest/GetContestList"] = GetContestList;
        }

        static int Me(Call c)
        {
            return c.Me.Player.PlayerID;
        }

        /// <summary>
        /// Arena fights, newest first.
        /// </summary>
        static IEnumerable<FightRecord> Arena(Call c)
        {
            Advance(c.State);
            return c.State.World.ArenaFights.OrderByDescending(x => x.StartTime).ThenByDescending(x => x.FightID);
        }

        static List<FightInfo> Page(Call c, IEnumerable<FightRecord> fights)
        {
            int size = c.Int("PageSize") > 0 ? c.Int("PageSize") : 6;
            int page = Math.Max(1, c.Int("PageNo"));
            DateTime now = Json.Now();
            return fights.Skip((page - 1) * size).Take(size).Select(x => View(x, Me(c), now)).ToList();
        }

        /// <summary>
        /// A fight as one player sees it: his stake and side; the winner once the fight's time is up.
        /// </summary>
        static FightInfo View(FightRecord f, int me, DateTime now)
        {
            FightBet follow = f.Bets.Find(x => x.PlayerID == me);
            return new FightInfo
            {
                FightID = f.FightID,
                StartTime = f.StartTime,
                EndTime = f.EndTime,
                Fighter1 = Side(f, f.Fighter1, me),
                Fighter2 = Side(f, f.Fighter2, me),
                Winner = now >= f.EndTime ? f.Result : 0,
                MyCoin = f.Bets.Where(x => x.PlayerID == me).Sum(x => x.Coin),
                MyFollow = follow != null ? follow.Backed : 0,
            };
        }

        static Fighter Side(FightRecord f, Fighter x, int me)
        {
            return new Fighter
            {
                PlayerID = x.PlayerID, AnimalNo = x.AnimalNo, Weight = x.Weight, Odds = x.Odds, WinOdds = x.WinOdds,
                Avatar = x.Avatar, NickName = x.NickName, VipLevel = x.VipLevel, Level = x.Level, StartTime = f.StartTime, StockNo = x.StockNo,
                Backers = f.Bets.Where(b => b.Backed == x.PlayerID).Sum(b => b.Coin),
                MyCoin = f.Bets.Where(b => b.Backed == x.PlayerID && b.PlayerID == me).Sum(b => b.Coin),
            };
        }

        static FightRecord FindFight(ServerState s, int id)
        {
            return s.World.ArenaFights.Concat(s.World.Contests.SelectMany(x => x.Fights)).FirstOrDefault(x => x.FightID == id);
        }

        static object GetFight(Call c)
        {
            Advance(c.State);
            FightRecord f = FindFight(c.State, c.Int("FightID"));
            if (f == null)
            {
                return Api.Error(404, "没有这场比赛");
            }
            return new { Result = View(f, Me(c), Json.Now()) };
        }

        /// <summary>
        /// Backs a fighter until the fight's EndTime: one side only, and only his own side for a fighter.
        /// </summary>
        static object SlotCoin(Call c)
        {
            Advance(c.State);
            FightRecord f = FindFight(c.State, c.Int("FightID"));
            int backed = c.Int("PlayerID");
            int coin = c.Int("Coin");
            int me = Me(c);
            if (f == null || (backed != f.Fighter1.PlayerID && backed != f.Fighter2.PlayerID) || coin <= 0)
            {
                return Api.Error(400, "参数错误");
            }
            if (Json.Now() >= f.EndTime)
            {
                return Api.Error(407, "已停止投币");
            }
            if (((me == f.Fighter1.PlayerID || me == f.Fighter2.PlayerID) && backed != me) || f.Bets.Any(x => x.PlayerID == me && x.Backed != backed))
            {
                return Api.Error(400, "只能支持一方");
            }
            if (f.Bets.Count(x => x.PlayerID == me) >= MaxBets)
            {
                return Api.Error(407, "投币次数超出上限");
            }
            if (c.Me.Player.Coin < coin)
            {
                return Api.Error(400, "阳光币不足");
            }
            c.Me.Player.Coin -= coin;
            f.Bets.Add(new FightBet { PlayerID = me, Backed = backed, Coin = coin });
            return new { Coin = coin, Balance = c.Me.Player.Coin };
        }

        /// <summary>
        /// A warehouse animal at fighting weight waits for one of its species from another player.
        /// </summary>
        static object JoinFight(Call c)
        {
            Advance(c.State);
            WorldState w = c.State.World;
            LiveStock stock = c.Me.Stocks.Find(x => x.StockNo == c.Int("StockNo"));
            if (stock == null || stock.AnimalState != 1 || stock.Weight < stock.MinWeight)
            {
                return Api.Error(400, "该动物不能参战");
            }
            stock.AnimalState = 2;
            ArenaEntry entry = new ArenaEntry { PlayerID = Me(c), StockNo = stock.StockNo, AnimalNo = stock.AnimalNo, Weight = stock.Weight, JoinTime = Json.Now() };
            ArenaEntry other = w.ArenaEntries.Where(x => x.AnimalNo == entry.AnimalNo && x.PlayerID != entry.PlayerID).OrderBy(x => x.JoinTime).FirstOrDefault();
            if (other == null)
            {
                w.ArenaEntries.Add(entry);
            }
            else
            {
                w.ArenaEntries.Remove(other);
                Match(c.State, other, entry);
            }
            return new { Stock = stock };
        }

        static object CancelFight(Call c)
        {
            Advance(c.State);
            ArenaEntry entry = c.State.World.ArenaEntries.Find(x => x.PlayerID == Me(c) && x.StockNo == c.Int("StockNo"));
            if (entry == null)
            {
                return Api.Error(400, "该动物不在匹配中");
            }
            c.State.World.ArenaEntries.Remove(entry);
            SetStock(c.State, entry.PlayerID, entry.StockNo, 1, -1);
            return new { };
        }

        static void Match(ServerState s, ArenaEntry a, ArenaEntry b)
        {
            DateTime now = Json.Now();
            FightRecord f = new FightRecord
            {
                FightID = s.World.NextFightID++,
                StartTime = now,
                EndTime = now.AddSeconds(s.World.ArenaBetSeconds),
                Fighter1 = NewFighter(s, a.PlayerID, a.StockNo, a.AnimalNo, a.Weight),
                Fighter2 = NewFighter(s, b.PlayerID, b.StockNo, b.AnimalNo, b.Weight),
            };
            SetOdds(f);
            s.World.ArenaFights.Add(f);
            SetStock(s, a.PlayerID, a.StockNo, 4, f.FightID);
            SetStock(s, b.PlayerID, b.StockNo, 4, f.FightID);
        }

        static object GetMyContest(Call c)
        {
            Advance(c.State);
            DateTime now = Json.Now();
            int id = c.Int("ContestID");
            ContestRecord k = id == 0 ? Current(c.State, now) : c.State.World.Contests.Find(x => x.ContestID == id);
            if (k == null)
            {
                return Api.Error(409, "该时段没有比赛");
            }
            if (k.Drawn == false)
            {
                // NotJoin 0, Join 3: the sign-ups so far.
                return new { ContestState = k.Fighters.Any(x => x.PlayerID == Me(c)) ? 3 : 0, k.Fighters, Fights = new List<FightInfo>() };
            }
            // Ready 1 while the rounds run, Over 2 after.
            int state = now < k.StartTime.AddSeconds(Rounds * RoundSeconds) ? 1 : 2;
            return new { ContestState = state, k.Fighters, Fights = k.Fights.Select(x => View(x, Me(c), now)).ToList() };
        }

        /// <summary>
        /// Signs an animal of the period's species at full weight up for the current contest.
        /// </summary>
        static object JoinContest(Call c)
        {
            Advance(c.State);
            DateTime now = Json.Now();
            ContestRecord k = Current(c.State, now);
            LiveStock stock = c.Me.Stocks.Find(x => x.StockNo == c.Int("StockNo"));
            if (k == null || k.Drawn)
            {
                return Api.Error(409, "报名已截止");
            }
            if (stock == null || stock.AnimalState != 1 || stock.AnimalNo != k.AnimalNo)
            {
                return Api.Error(405, "该动物不能参赛");
            }
            if (k.Fighters.Any(x => x.PlayerID == Me(c)))
            {
                return Api.Error(403, "已经报名");
            }
            if (stock.Weight < stock.MaxWeight)
            {
                return Api.Error(400, "动物营养不良");
            }
            stock.AnimalState = 3;
            k.Fighters.Add(NewFighter(c.State, Me(c), stock.StockNo, stock.AnimalNo, stock.Weight));
            k.DrawAt = now.AddSeconds(c.State.World.ContestDrawSeconds);
            return new { Stock = stock };
        }

        static object CancelContest(Call c)
        {
            Advance(c.State);
            ContestRecord k = Current(c.State, Json.Now());
            Fighter entry = k != null && k.Drawn == false ? k.Fighters.Find(x => x.PlayerID == Me(c) && x.StockNo == c.Int("StockNo")) : null;
            if (entry == null)
            {
                return Api.Error(400, "没有报名");
            }
            k.Fighters.Remove(entry);
            SetStock(c.State, entry.PlayerID, entry.StockNo, 1, -1);
            if (k.Fighters.Any(x => c.State.Players.ContainsKey(x.PlayerID)) == false)
            {
                k.DrawAt = DateTime.MinValue;
            }
            return new { Stock = c.Me.Stocks.Find(x => x.StockNo == entry.StockNo) };
        }

        static object GetContestList(Call c)
        {
            Advance(c.State);
            List<ContestInfo> list = c.State.World.Contests.Where(x => x.Drawn).OrderByDescending(x => x.StartTime)
                .Select(x => new ContestInfo { ContestID = x.ContestID, AnimalNo = x.AnimalNo, StartTime = x.StartTime, IsJoin = x.Fighters.Any(f => f.PlayerID == Me(c)) })
                .ToList();
            return new { contesInfos = list };
        }

        /// <summary>
        /// Moves everything on to now: arena fights past EndTime are decided and paid, due brackets drawn, finished contests closed.
        /// </summary>
        static void Advance(ServerState s)
        {
            WorldState w = s.World;
            DateTime now = Json.Now();
            if (w.ColosseumReady == false)
            {
                w.ColosseumReady = true;
                foreach (FightRecord f in w.ArenaFights)
                {
                    f.Fighter1 = NewFighter(s, f.Fighter1.PlayerID, 0, f.Fighter1.AnimalNo, f.Fighter1.Weight);
                    f.Fighter2 = NewFighter(s, f.Fighter2.PlayerID, 0, f.Fighter2.AnimalNo, f.Fighter2.Weight);
                    SetOdds(f);
                    w.NextFightID = Math.Max(w.NextFightID, f.FightID + 1);
                }
                PastContests(s, now);
            }
            foreach (FightRecord f in w.ArenaFights.Where(x => x.Result == 0 && x.EndTime <= now))
            {
                Decide(f);
                Settle(s, f);
            }
            foreach (ContestRecord k in w.Contests)
            {
                if (k.Drawn == false && k.DrawAt != DateTime.MinValue && k.DrawAt <= now)
                {
                    Draw(s, k, now);
                }
                if (k.Drawn && k.Finished == false && now >= k.StartTime.AddSeconds(Rounds * RoundSeconds))
                {
                    Close(s, k);
                }
            }
        }

        /// <summary>
        /// The winner is drawn by weight: the heavier animal's chance is its share of both weights.
        /// </summary>
        static void Decide(FightRecord f)
        {
            f.Result = new Random(f.FightID).NextDouble() < f.Fighter1.WinOdds ? f.Fighter1.PlayerID : f.Fighter2.PlayerID;
        }

        static void SetOdds(FightRecord f)
        {
            float share = (float)f.Fighter1.Weight / Math.Max(1, f.Fighter1.Weight + f.Fighter2.Weight);
            f.Fighter1.WinOdds = (float)Math.Round(share, 4);
            f.Fighter2.WinOdds = (float)Math.Round(1 - share, 4);
            // Backers are paid their stake times the odds (a tenth is kept).
            f.Fighter1.Odds = (float)Math.Round(0.9 / Math.Max(0.01, f.Fighter1.WinOdds), 2);
            f.Fighter2.Odds = (float)Math.Round(0.9 / Math.Max(0.01, f.Fighter2.WinOdds), 2);
        }

        /// <summary>
        /// Backers of the winner get stake times odds by mail (type 1); the winner goes back to the warehouse, the loser dies.
        /// </summary>
        static void Settle(ServerState s, FightRecord f)
        {
            Fighter winner = f.Result == f.Fighter1.PlayerID ? f.Fighter1 : f.Fighter2;
            Fighter loser = winner == f.Fighter1 ? f.Fighter2 : f.Fighter1;
            foreach (FightBet bet in f.Bets.Where(x => x.Backed == winner.PlayerID))
            {
                Mail(s, bet.PlayerID, 1, "斗兽场支持奖励", $"您支持的{winner.NickName}获胜了！", new Item { ItemFrom = 4, ItemID = 1, ItemCount = (int)Math.Floor(winner.Odds * bet.Coin) });
            }
            SetStock(s, winner.PlayerID, winner.StockNo, 1, -1);
            SetStock(s, loser.PlayerID, loser.StockNo, 10, -1);
        }

        static void SetStock(ServerState s, int playerId, int stockNo, int animalState, int fightId)
        {
            PlayerState ps;
            LiveStock stock = s.Players.TryGetValue(playerId, out ps) ? ps.Stocks.Find(x => x.StockNo == stockNo) : null;
            if (stock != null)
            {
                stock.AnimalState = animalState;
                if (fightId >= 0)
                {
                    stock.FightID = fightId;
                }
            }
        }

        static void Mail(ServerState s, int playerId, int type, string title, string content, Item item)
        {
            PlayerState ps;
            if (s.Players.TryGetValue(playerId, out ps) == false)
            {
                return;
            }
            DateTime now = Json.Now();
            ps.Mails.Add(new PlayerMail
            {
                MailID = ps.Mails.Count == 0 ? 1 : ps.Mails.Max(x => x.MailID) + 1, PlayerID = playerId, MailType = type,
                CreateTime = now, Expried = now.AddDays(7), Title = title, Content = content, MailItems = new List<Item> { item },
            });
        }

        /// <summary>
        /// A fighter's face: the player's own, or a stand-in's (seeded Rivals, else a made-up one).
        /// </summary>
        static Fighter NewFighter(ServerState s, int playerId, int stockNo, int animalNo, int weight)
        {
            PlayerState ps;
            Fighter f = new Fighter { PlayerID = playerId, StockNo = stockNo, AnimalNo = animalNo, Weight = weight };
            if (s.Players.TryGetValue(playerId, out ps))
            {
                f.NickName = ps.Player.NickName;
                f.Avatar = ps.Player.Avatar;
                f.Level = ps.Player.Level;
                f.VipLevel = ps.Player.VipLevel;
                return f;
            }
            Fighter rival = s.World.Rivals.Find(x => x.PlayerID == playerId);
            f.NickName = rival != null ? rival.NickName : "挑战者" + (playerId % 100);
            f.Avatar = rival != null ? rival.Avatar : (playerId % 4 + 1).ToString();
            f.Level = rival != null ? rival.Level : 3 + playerId % 7;
            f.VipLevel = rival != null ? rival.VipLevel : 0;
            return f;
        }

        /// <summary>
        /// Stand-ins not yet in the contest: the seeded Rivals first, then made-up ones from 9101.
        /// </summary>
        static IEnumerable<int> StandIns(ServerState s, ContestRecord k)
        {
            IEnumerable<int> ids = s.World.Rivals.Select(x => x.PlayerID).Concat(Enumerable.Range(9101, Seats));
            return ids.Where(id => k.Fighters.Any(x => x.PlayerID == id) == false);
        }

        static JsonNode Period(ServerState s, int hour)
        {
            JsonNode table = JsonNode.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(s.FilesDir, "contest_period.json")));
            // As the client picks it: the last period with StartHour <= hour < EndHour.
            return table["data"].AsArray().LastOrDefault(x => x["StartHour"].GetValue<int>() <= hour && hour < x["EndHour"].GetValue<int>());
        }

        /// <summary>
        /// This period's contest, opened with the seeded number of stand-ins signed up; null outside the periods.
        /// </summary>
        static ContestRecord Current(ServerState s, DateTime now)
        {
            JsonNode period = Period(s, now.Hour);
            if (period == null)
            {
                return null;
            }
            int periodId = period["PeriodID"].GetValue<int>();
            ContestRecord k = s.World.Contests.Find(x => x.Day == now.Date && x.PeriodID == periodId);
            if (k == null)
            {
                k = NewContest(s, periodId, period["AnimalNo"].GetValue<int>(), now.Date);
                foreach (int id in StandIns(s, k).Take(s.World.ContestSignUps).ToList())
                {
                    k.Fighters.Add(NewFighter(s, id, 0, k.AnimalNo, FullWeight(s, k.AnimalNo)));
                }
            }
            return k;
        }

        static ContestRecord NewContest(ServerState s, int periodId, int animalNo, DateTime day)
        {
            ContestRecord k = new ContestRecord
            {
                ContestID = s.World.Contests.Count == 0 ? 1 : s.World.Contests.Max(x => x.ContestID) + 1,
                PeriodID = periodId, AnimalNo = animalNo, Day = day, DrawAt = DateTime.MinValue,
            };
            s.World.Contests.Add(k);
            return k;
        }

        static int FullWeight(ServerState s, int animalNo)
        {
            JsonNode row = ShopEndpoints.Row(new Call { State = s }, "animal.json", "AnimalNo", animalNo);
            return row != null ? row["MaxWeight"].GetValue<int>() : 1;
        }

        /// <summary>
        /// The contests of the first two periods on the two days before, for the record list.
        /// </summary>
        static void PastContests(ServerState s, DateTime now)
        {
            JsonNode table = JsonNode.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(s.FilesDir, "contest_period.json")));
            for (int days = 2; days >= 1; days--)
            {
                foreach (JsonNode period in table["data"].AsArray().Take(2))
                {
                    DateTime day = now.Date.AddDays(-days);
                    ContestRecord k = NewContest(s, period["PeriodID"].GetValue<int>(), period["AnimalNo"].GetValue<int>(), day);
                    Draw(s, k, day.AddHours(period["StartHour"].GetValue<int>()));
                }
            }
        }

        /// <summary>
        /// Stand-ins fill the free seats; the bracket is fought in sign-up order, each round's results known as its fighting starts.
        /// </summary>
        static void Draw(ServerState s, ContestRecord k, DateTime start)
        {
            int weight = FullWeight(s, k.AnimalNo);
            foreach (int id in StandIns(s, k).Take(Seats - k.Fighters.Count).ToList())
            {
                k.Fighters.Add(NewFighter(s, id, 0, k.AnimalNo, weight));
            }
            k.StartTime = start;
            foreach (Fighter f in k.Fighters)
            {
                SetStock(s, f.PlayerID, f.StockNo, 4, -1);
            }
            List<Fighter> round = k.Fighters.ToList();
            List<Fighter> losers = new List<Fighter>();
            for (int r = 0; round.Count > 1; r++)
            {
                if (round.Count == 2)
                {
                    // The third place is fought beside the final, before it in the list.
                    Fight(s, k, r, losers[0], losers[1]);
                }
                List<Fighter> next = new List<Fighter>();
                losers.Clear();
                for (int i = 0; i < round.Count; i += 2)
                {
                    FightRecord f = Fight(s, k, r, round[i], round[i + 1]);
                    next.Add(f.Result == f.Fighter1.PlayerID ? round[i] : round[i + 1]);
                    losers.Add(f.Result == f.Fighter1.PlayerID ? round[i + 1] : round[i]);
                }
                round = next;
            }
        }

        static FightRecord Fight(ServerState s, ContestRecord k, int round, Fighter a, Fighter b)
        {
            DateTime start = k.StartTime.AddSeconds(round * RoundSeconds);
            FightRecord f = new FightRecord
            {
                FightID = s.World.NextFightID++,
                ContestID = k.ContestID,
                StartTime = start,
                EndTime = start.AddSeconds(ReadySeconds),
                Fighter1 = NewFighter(s, a.PlayerID, a.StockNo, a.AnimalNo, a.Weight),
                Fighter2 = NewFighter(s, b.PlayerID, b.StockNo, b.AnimalNo, b.Weight),
            };
            SetOdds(f);
            Decide(f);
            k.Fights.Add(f);
            return f;
        }

        /// <summary>
        /// After the last round: the animals go back to the warehouse; ranks 1-3 get the period's rewards by mail (type 3).
        /// </summary>
        static void Close(ServerState s, ContestRecord k)
        {
            k.Finished = true;
            foreach (Fighter f in k.Fighters)
            {
                SetStock(s, f.PlayerID, f.StockNo, 1, -1);
            }
            FightRecord final = k.Fights[k.Fights.Count - 1];
            FightRecord third = k.Fights[k.Fights.Count - 2];
            int[] ranks = { final.Result, final.Result == final.Fighter1.PlayerID ? final.Fighter2.PlayerID : final.Fighter1.PlayerID, third.Result };
            JsonNode table = JsonNode.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(s.FilesDir, "contest_rewards.json")));
            for (int i = 0; i < ranks.Length; i++)
            {
                JsonNode row = table["data"].AsArray().FirstOrDefault(x => x["Rank"].GetValue<int>() == i + 1 && x["AnimalNo"].GetValue<int>() == k.AnimalNo);
                foreach (JsonNode item in row != null ? row["RewardItems"].AsArray() : new JsonArray())
                {
                    Mail(s, ranks[i], 3, "争霸赛奖励", $"恭喜您在争霸赛中获得第{i + 1}名！",
                        new Item { ItemFrom = item["ItemFrom"].GetValue<int>(), ItemID = item["ItemID"].GetValue<int>(), ItemCount = item["ItemCount"].GetValue<int>() });
                }
            }
        }
    }
}
