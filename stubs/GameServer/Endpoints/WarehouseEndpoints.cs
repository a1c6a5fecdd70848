// Stand-in for the game server: the warehouse: red packets (opening, the open count, the exchange record), selling keys, equipping a glove.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class WarehouseEndpoints
    {
        // ErrorCode.KYZ_NOPASS_IDENTIFY_USER: the player has not given a real name yet.
        const int NoRealName = 414;

        public static void Map(Dictionary<string, Func<Call, object>> r)
        {
            r["/Treasure/GetOpenedCount"] = c => new { OpenCount = OpenedToday(c.Me) };
            r["/Treasure/OpenTreasure"] = OpenTreasure;
            r["/Treasure/SellKey"] = SellKey;
            r["/Treasure/GetMyList"] = c => new { Result = c.Me.Treasures.OrderByDescending(x => x.RecordID).Skip((c.Int("PageNo") - 1) * c.Int("PageSize")).Take(c.Int("PageSize")).ToList() };
            r["/ItemCard/Used"] = UseItemCard;
        }

        /// <summary>
        /// Red packets opened today (the count starts again each day).
        /// </summary>
        static int OpenedToday(PlayerState ps)
        {
            if (ps.RedpacketOpenDay != DateTime.Today)
            {
                ps.RedpacketOpenDay = DateTime.Today;
                ps.Player.RedpacketOpenCount = 0;
            }
            return ps.Player.RedpacketOpenCount;
        }

        /// <summary>
        /// Needs the real name (bound with the phone), the VIP level's UnlockMax of today's opens not reached and KeyCount keys of KeyID;
        /// takes the packet and the keys and records a payout of TreasureID yuan, being paid (state 1).
        /// </summary>
        static object OpenTreasure(Call c)
        {
            Player player = c.Me.Player;
            int id = c.Int("ItemID");
            JsonNode treasure = ShopEndpoints.Row(c, "treasure.json", "TreasureID", id);
            if (treasure == null || ShopEndpoints.FindItem(c.Me, 9, id) == null)
            {
                return Api.Error(400, "没有这个红包");
            }
            if (string.IsNullOrEmpty(player.PlayerName) || string.IsNullOrEmpty(player.AlipayAccount))
            {
                return Api.Error(NoRealName, "请先完善实名认证");
            }
            if (OpenedToday(c.Me) >= ShopEndpoints.Row(c, "treasure_unlock.json", "VipLevel", player.VipLevel)["UnlockMax"].GetValue<int>())
            {
                return Api.Error(407, "已达到开启数量上限");
            }
            if (ShopEndpoints.TakeItem(c.Me, 8, treasure["KeyID"].GetValue<int>(), treasure["KeyCount"].GetValue<int>()) == false)
            {
                return Api.Error(405, "钥匙数量不足");
            }
            ShopEndpoints.TakeItem(c.Me, 9, id, 1);
            player.RedpacketOpenCount++;
            DateTime now = Json.Now();
            c.Me.Treasures.Add(new PlayerTreasure
            {
                RecordID = ++c.State.NextTreasureRecordID,
                PlayerID = player.PlayerID,
                TreasureID = id,
                RecordTime = now,
                RecordState = 1,
                OpenDate = now,
                PayType = "Alipay",
                PayAccount = player.AlipayAccount,
                Yuan = id,
            });
            return new { OpenCount = player.RedpacketOpenCount };
        }

        /// <summary>
        /// Keys at TreasureKeyItem.Coin each.
        /// </summary>
        static object SellKey(Call c)
        {
            JsonNode key = ShopEndpoints.Row(c, "treasure_key.json", "KeyID", c.Int("ItemID"));
            int count = c.Int("ItemCount");
            if (key == null)
            {
                return Api.Error(400, "参数错误");
            }
            if (ShopEndpoints.TakeItem(c.Me, 8, c.Int("ItemID"), count) == false)
            {
                return Api.Error(405, "钥匙数量不足");
            }
            int coin = count * key["Coin"].GetValue<int>();
            c.Me.Player.Coin += coin;
            return new { Coin = coin, Balance = c.Me.Player.Coin };
        }

        /// <summary>
        /// Equips one of the player's unexpired cards: it becomes Used 1 and all others 0.
        /// </summary>
        static object UseItemCard(Call c)
        {
            PlayerItemCard card = c.Me.Cards.Find(x => x.CardID == c.Int("CardID"));
            if (card == null || card.EndTime < DateTime.Now)
            {
                return Api.Error(400, "没有这个手套");
            }
            c.Me.Cards.ForEach(x => x.Used = x == card ? 1 : 0);
            return new { };
        }
    }
}
