// Stand-in for the game server: the shop (dogs, dog food, coins, red-stone orders, glove cards, real products, recharge cards) and the merchant.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class ShopEndpoints
    {
        public static void Map(Dictionary<string, Func<Call, object>> r)
        {
            r["/WatchDog/BuyDog"] = BuyDog;
            r["/WatchDog/BuyDogFood"] = BuyDogFood;
            r["/Farm/ChangeDog"] = ChangeDog;
            r["/Shop/BuyCoin"] = BuyCoin;
            r["/Shop/CreateGoldTrade"] = CreateGoldTrade;
            r["/Shop/GetGoldTrade"] = GetGoldTrade;
            r["/Shop/UseRecharge"] = UseRecharge;
            r["/ItemCard/Buy"] = BuyItemCard;
            r["/ItemCard/GetMyCards"] = c => new { Result = c.Me.Cards };
            r["/RealProduct/Buy"] = RealProductBuy;
            r["/RealProduct/GetMyList"] = c => new { Result = c.Me.RealProducts.OrderByDescending(x => x.RecordID).ToList() };
            r["/Shop/BusinessmanBuy"] = BusinessmanBuy;
        }

        /// <summary>
        /// The row of a config table (files/NAME) whose field KEY is VALUE, or null.
        /// </summary>
        public static JsonNode Row(Call c, string name, string key, int value)
        {
            JsonNode table = JsonNode.Parse(File.ReadAllText(Path.Combine(c.State.FilesDir, name)));
            return table["data"].AsArray().FirstOrDefault(x => x[key].GetValue<int>() == value);
        }

        public static Item FindItem(PlayerState ps, int from, int id)
        {
            return ps.Items.Find(x => x.ItemFrom == from && x.ItemID == id);
        }

        public static void AddItem(PlayerState ps, int from, int id, int count)
        {
            Item item = FindItem(ps, from, id);
            if (item == null)
            {
                ps.Items.Add(new Item { ItemFrom = from, ItemID = id, ItemCount = count });
            }
            else
            {
                item.ItemCount += count;
            }
        }

        /// <summary>
        /// Takes count of an item; false (and nothing taken) when the bag holds fewer.
        /// </summary>
        public static bool TakeItem(PlayerState ps, int from, int id, int count)
        {
            Item item = FindItem(ps, from, id);
            if (count < 1 || item == null || item.ItemCount < count)
            {
                return false;
            }
            item.ItemCount -= count;
            if (item.ItemCount == 0)
            {
                ps.Items.Remove(item);
            }
            return true;
        }

        static object NoCoin()
        {
            return Api.Error(406, "阳光币不足");
        }

        static object BuyDog(Call c)
        {
            JsonNode row = Row(c, "dog.json", "Dog", c.Int("Dog"));
            if (row == null)
            {
                return Api.Error(400, "no such dog");
            }
            if (FindItem(c.Me, 6, c.Int("Dog")) != null)
            {
                return Api.Error(405, "已拥有该狗");
            }
            int cost = row["Coin"].GetValue<int>();
            if (c.Me.Player.Coin < cost)
            {
                return NoCoin();
            }
            c.Me.Player.Coin -= cost;
            AddItem(c.Me, 6, c.Int("Dog"), 1);
            return new { };
        }

        /// <summary>
        /// Dog food is goods item 3 at its GoodsConfig price.
        /// </summary>
        static object BuyDogFood(Call c)
        {
            int count = c.Int("ItemCount");
            if (count < 1)
            {
                return Api.Error(400, "数量错误");
            }
            int cost = count * Row(c, "junk.json", "ItemID", 3)["Coin"].GetValue<int>();
            if (c.Me.Player.Coin < cost)
            {
                return NoCoin();
            }
            c.Me.Player.Coin -= cost;
            AddItem(c.Me, 10, 3, count);
            return new { Coin = cost, Balance = c.Me.Player.Coin };
        }

        /// <summary>
        /// Only a dog the player owns; a new dog starts hungry.
        /// </summary>
        static object ChangeDog(Call c)
        {
            int dog = c.Int("Dog");
            if (FindItem(c.Me, 6, dog) == null)
            {
                return Api.Error(400, "没有这只狗");
            }
            c.Me.Farm.Dog = dog;
            c.Me.Farm.DogExpried = Json.Now();
            return new { };
        }

        static object BuyCoin(Call c)
        {
            JsonNode row = Row(c, "coin_bag.json", "ProductID", c.Int("ProductID"));
            if (row == null)
            {
                return Api.Error(400, "no such product");
            }
            int gold = row["Gold"].GetValue<int>();
            if (c.Me.Player.Gold < gold)
            {
                return Api.Error(406, "元宝不足");
            }
            c.Me.Player.Gold -= gold;
            c.Me.Player.Coin += row["Coin"].GetValue<int>();
            return new { Balance = c.Me.Player.Coin, GoldBalance = c.Me.Player.Gold };
        }

        /// <summary>
        /// Records an unpaid order and hands the client what its payment SDK takes.
        /// </summary>
        static object CreateGoldTrade(Call c)
        {
            JsonNode row = Row(c, "charge.json", "ChargeID", c.Int("ChargeID"));
            string platform = c.Str("Platform");
            if (row == null || (platform != "ali" && platform != "wx" && platform != "OtherWX"))
            {
                return Api.Error(400, "no such charge");
            }
            GoldTrade trade = new GoldTrade
            {
                TradeNo = DateTime.Now.ToString("yyyyMMddHHmmss") + (c.Me.GoldTrades.Count + 1).ToString("D4"),
                ChargeID = c.Int("ChargeID"),
                Platform = platform,
                Gold = row["Gold"].GetValue<int>(),
            };
            c.Me.GoldTrades.Add(trade);
            string text;
            if (platform == "ali")
            {
                text = "out_trade_no=" + trade.TradeNo + "&total_amount=" + row["Yuan"] + "&subject=" + row["ChargeName"];
            }
            else if (platform == "wx")
            {
                text = JsonSerializer.Serialize(new { AppId = "wx-stand-in", PartnerId = "stand-in", PrepayId = trade.TradeNo, Package = "Sign=WXPay", NonceStr = trade.TradeNo, TimeStamp = (int)DateTimeOffset.Now.ToUnixTimeSeconds(), Sign = "" });
            }
            else
            {
                text = JsonSerializer.Serialize(new { Path = "pages/pay?trade=" + trade.TradeNo });
            }
            return new { Trade = text, trade.TradeNo };
        }

        /// <summary>
        /// An order's state; no payment passes here, so red stones never change.
        /// </summary>
        static object GetGoldTrade(Call c)
        {
            GoldTrade trade = c.Me.GoldTrades.Find(x => x.TradeNo == c.Str("TradeNo"));
            if (trade == null)
            {
                return Api.Error(400, "no such trade");
            }
            return new { TradeState = trade.State, Gold = 0, GoldBalance = c.Me.Player.Gold, VipExp = c.Me.Player.VIPExp, c.Me.Player.VipLevel };
        }

        /// <summary>
        /// A recharge card the server knows, unused, signed as the client signs it: its red stones count as VIP exp too; a new VIP level brings its gift.
        /// </summary>
        static object UseRecharge(Call c)
        {
            string cardId = c.Str("CardID");
            string sign = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(c.Me.Player.PlayerID + cardId + "YOUR_SIGN_SALT")));
            if (string.Equals(sign, c.Str("Sign"), StringComparison.OrdinalIgnoreCase) == false)
            {
                return Api.Error(401, "签名错误");
            }
            RechargeCard card = c.State.World.RechargeCards.Find(x => x.CardID == cardId);
            if (card == null || card.Used)
            {
                return Api.Error(400, "卡号无效或已使用");
            }
            card.Used = true;
            Player me = c.Me.Player;
            me.Gold += card.Gold;
            me.VIPExp += card.Gold;
            // A tier's row holds the exp that leads past it to the next tier.
            int level = me.VipLevel;
            while (Row(c, "vip_level.json", "VIPLevel", level) is JsonNode row && me.VIPExp >= row["VIPExp"].GetValue<int>() && Row(c, "vip_level.json", "VIPLevel", level + 1) != null)
            {
                level++;
            }
            if (level != me.VipLevel && FindItem(c.Me, 6, level + 1) == null)
            {
                // The new level's gift, as the client adds it (ItemFrom 6, ItemID level + 1).
                AddItem(c.Me, 6, level + 1, 1);
            }
            me.VipLevel = level;
            return new { CardID = cardId, me.Gold, me.VipLevel };
        }

        /// <summary>
        /// Index is the price tier of the card's comma lists (Coin, Day); buying again adds the days.
        /// </summary>
        static object BuyItemCard(Call c)
        {
            JsonNode row = Row(c, "item_card.json", "CardID", c.Int("CardID"));
            int index = c.Int("Index");
            string[] prices = row != null ? row["Coin"].GetValue<string>().Split(',') : new string[0];
            if (index < 0 || index >= prices.Length)
            {
                return Api.Error(400, "no such card");
            }
            int cost = int.Parse(prices[index]);
            int days = int.Parse(row["Day"].GetValue<string>().Split(',')[index]);
            if (c.Me.Player.Coin < cost)
            {
                return NoCoin();
            }
            c.Me.Player.Coin -= cost;
            PlayerItemCard card = c.Me.Cards.Find(x => x.CardID == c.Int("CardID"));
            DateTime now = Json.Now();
            if (card == null)
            {
                card = new PlayerItemCard { PlayerID = c.Me.Player.PlayerID, CardID = c.Int("CardID"), StartTime = now, EndTime = now };
                c.Me.Cards.Add(card);
            }
            card.EndTime = (card.EndTime > now ? card.EndTime : now).AddDays(days);
            return new { Coin = cost, Balance = c.Me.Player.Coin };
        }

        /// <summary>
        /// A VIP player trades coins for a real product: an order to be sent to the given QQ and mobile.
        /// </summary>
        static object RealProductBuy(Call c)
        {
            JsonNode row = Row(c, "real_product.json", "ProductID", c.Int("ProductID"));
            string qq = c.Str("QQ");
            string mobile = c.Str("Mobile");
            if (row == null || qq == null || qq.Length < 5 || mobile == null || mobile.Length != 11)
            {
                return Api.Error(400, "参数错误");
            }
            if (c.Me.Player.VipLevel < 1)
            {
                return Api.Error(403, "VIP等级不足");
            }
            int cost = row["Coin"].GetValue<int>();
            if (c.Me.Player.Coin < cost)
            {
                return NoCoin();
            }
            c.Me.Player.Coin -= cost;
            DateTime now = Json.Now();
            c.Me.RealProducts.Add(new PlayerRealProduct
            {
                RecordID = ++c.State.World.NextRecordID,
                PlayerID = c.Me.Player.PlayerID,
                ProductID = c.Int("ProductID"),
                RecordTime = now,
                RecordState = 0,
                RecordDate = now,
                Note = "",
                Mobile = mobile,
                QQ = qq,
                ProductName = row["ProductName"].GetValue<string>(),
            });
            return new { Balance = c.Me.Player.Coin, Coin = cost };
        }

        /// <summary>
        /// Buys from the merchant's stock: goods (ItemFrom 10) at GoodsConfig price, keys (ItemFrom 8) at TreasureKeyConfig price.
        /// </summary>
        static object BusinessmanBuy(Call c)
        {
            int id = c.Int("ItemID");
            int count = c.Int("ItemCount");
            // Type 1: the merchant met on the solo island; 2: the one the daily tasks bring to the Hall.
            BusinessmanBase merchant = c.Int("Type") == 1 ? c.Me.IslandBusinessman : c.Me.Businessman;
            Item stock = merchant != null ? merchant.GameItems.Find(x => x.ItemID == id) : null;
            if (stock == null || count < 1 || count > stock.ItemCount)
            {
                return Api.Error(400, "商品不足");
            }
            JsonNode row = stock.ItemFrom == 8 ? Row(c, "treasure_key.json", "KeyID", id) : Row(c, "junk.json", "ItemID", id);
            int cost = count * row["Coin"].GetValue<int>();
            if (c.Me.Player.Coin < cost)
            {
                return NoCoin();
            }
            c.Me.Player.Coin -= cost;
            stock.ItemCount -= count;
            AddItem(c.Me, stock.ItemFrom, id, count);
            return new { };
        }
    }
}
