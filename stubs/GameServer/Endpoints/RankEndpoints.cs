// Stand-in for the game server: /GameTop/* rankings and claiming last period's rank reward (sent by mail).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public static class RankEndpoints
    {
        public static void Map(Dictionary<string, Func<Call, object>> r)
        {
            r["/GameTop/GetCoinTop"] = GetCoinTop;
            r["/GameParameter/GetTreasureSort"] = c => new { data = c.State.World.TreasureSort };
            r["/GameTop/ReceiveTopAward"] = ReceiveTopAward;
        }

        /// <summary>
        /// A ranking as the caller sees it: last period's list holds the caller's own entry too, by value.
        /// </summary>
        public static GameTopRank Top(GameTopRank top, PlayerState me, Rank mine)
        {
            List<Rank> last = top.LastRank.ToList();
            if (mine != null)
            {
                mine.PlayerID = me.Player.PlayerID;
                mine.NickName = me.Player.NickName;
                mine.Avatar = me.Player.Avatar;
                last.Add(mine);
            }
            return new GameTopRank { Ranks = top.Ranks, LastRank = last.OrderByDescending(x => x.Value).ToList(), CurPlayerFightCoin = top.CurPlayerFightCoin };
        }

        /// <summary>
        /// The seeded players and this server's players, by coins.
        /// </summary>
        static object GetCoinTop(Call c)
        {
            IEnumerable<Rank> players = c.State.Players.Values.Select(x => new Rank { PlayerID = x.Player.PlayerID, NickName = x.Player.NickName, Avatar = x.Player.Avatar, Value = x.Player.Coin });
            return new { Result = c.State.World.CoinTop.Concat(players).OrderByDescending(x => x.Value).ToList() };
        }

        /// <summary>
        /// Type 7 adventure, 3 arena: marks the caller's last-period entry received and mails its reward.
        /// </summary>
        static object ReceiveTopAward(Call c)
        {
            int type = c.Int("Type");
            Rank mine = type == 7 ? c.Me.LastAdventureRank : type == 3 ? c.Me.LastFightRank : null;
            if (mine == null || mine.Items.Count == 0)
            {
                return Api.Error(400, "没有可领取的奖励");
            }
            if (mine.IsReceive == 1)
            {
                return Api.Error(405, "奖励已领取");
            }
            mine.IsReceive = 1;
            List<PlayerMail> mails = c.Me.Mails;
            mails.Add(new PlayerMail
            {
                MailID = mails.Count > 0 ? mails.Max(x => x.MailID) + 1 : 1,
                PlayerID = c.Me.Player.PlayerID,
                MailType = 3,
                CreateTime = DateTime.Now,
                Expried = DateTime.Now.AddDays(7),
                Title = type == 7 ? "冒险排行榜奖励" : "斗兽排行榜奖励",
                Content = "恭喜你在上期排行榜中获得第" + RankOf(type == 7 ? c.State.World.AdventureTop : c.State.World.FightTop, mine) + "名。",
                MailItems = mine.Items.Select(x => new Item { ItemFrom = x.ItemFrom, ItemID = x.ItemID, ItemCount = x.ItemCount }).ToList(),
            });
            return new { };
        }

        static int RankOf(GameTopRank top, Rank mine)
        {
            return top.LastRank.Count(x => x.Value > mine.Value) + 1;
        }
    }
}
