// Stand-in for the game server: the market (Goods): buying seeds and produce, selling crops and animals, smelting keys and ore.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class MarketEndpoints
    {
        public static void Map(Dictionary<string, Func<Call, object>> r)
        {
            r["/Farm/BuyCrop"] = BuyCrop;
            r["/Farm/BuyGains"] = BuyGains;
            r["/Farm/SellGains"] = SellGains;
            r["/Ranch/SellAnimal"] = SellAnimal;
            r["/Treasure/SwapKeys"] = SwapKeys;
            r["/Treasure/SwapOreKeys"] = SwapOreKeys;
        }

        /// <summary>
        /// A GameParameter's value as a float ("0.1"), or fallback when the table has no such row.
        /// </summary>
        public static float Param(Call c, string name, float fallback)
        {
            JsonNode table = JsonNode.Parse(File.ReadAllText(Path.Combine(c.State.FilesDir, "game_parameters.json")));
            JsonNode row = table["data"].AsArray().FirstOrDefault(x => x["ParamName"].GetValue<string>() == name);
            return row != null ? float.Parse(row["ParamValue"].GetValue<string>(), CultureInfo.InvariantCulture) : fallback;
        }

        static object NoCoin()
        {
            return Api.Error(406, "阳光币不足");
        }

        /// <summary>
        /// Seeds at CropItem.SeedCoin each.
        /// </summary>
        static object BuyCrop(Call c)
        {
            JsonNode crop = ShopEndpoints.Row(c, "crop.json", "CropNo", c.Int("CropNo"));
            int count = c.Int("Count");
            if (crop == null || count < 1)
            {
                return Api.Error(400, "参数错误");
            }
            int cost = count * crop["SeedCoin"].GetValue<int>();
            if (c.Me.Player.Coin < cost)
            {
                return NoCoin();
            }
            c.Me.Player.Coin -= cost;
            ShopEndpoints.AddItem(c.Me, 2, c.Int("CropNo"), count);
            return new { Balance = c.Me.Player.Coin };
        }

        /// <summary>
        /// Produce at CropItem.Coin each plus the CropTax, the total rounded down (as BuyCropView shows it).
        /// </summary>
        static object BuyGains(Call c)
        {
            JsonNode crop = ShopEndpoints.Row(c, "crop.json", "CropNo", c.Int("ItemID"));
            int count = c.Int("ItemCount");
            if (crop == null || count < 1)
            {
                return Api.Error(400, "参数错误");
            }
            int cost = (int)Math.Floor(count * crop["Coin"].GetValue<int>() * (1 + Param(c, "CropTax", 0)));
            if (c.Me.Player.Coin < cost)
            {
                return NoCoin();
            }
            c.Me.Player.Coin -= cost;
            ShopEndpoints.AddItem(c.Me, 1, c.Int("ItemID"), count);
            return new { Coin = cost, Balance = c.Me.Player.Coin };
        }

        /// <summary>
        /// Crops at CropItem.Coin each, at most 10000 at a time.
        /// </summary>
        static object SellGains(Call c)
        {
            JsonNode crop = ShopEndpoints.Row(c, "crop.json", "CropNo", c.Int("ItemID"));
            int count = c.Int("ItemCount");
            if (crop == null || count > 10000)
            {
                return Api.Error(400, "参数错误");
            }
            if (ShopEndpoints.TakeItem(c.Me, 1, c.Int("ItemID"), count) == false)
            {
                return Api.Error(405, "作物数量不足");
            }
            int coin = count * crop["Coin"].GetValue<int>();
            c.Me.Player.Coin += coin;
            return new { Coin = coin, Balance = c.Me.Player.Coin };
        }

        /// <summary>
        /// An animal in the warehouse (state 1) at Weight x CoinPerKG; one under MinWeight at HalfAnimalRepo of that (as SellAnimalView shows it).
        /// </summary>
        static object SellAnimal(Call c)
        {
            LiveStock stock = c.Me.Stocks.Find(x => x.StockNo == c.Int("StockNo"));
            if (stock == null || stock.AnimalState != 1)
            {
                return Api.Error(400, "没有这只动物");
            }
            int perKg = ShopEndpoints.Row(c, "animal.json", "AnimalNo", stock.AnimalNo)["CoinPerKG"].GetValue<int>();
            float percent = stock.Weight < stock.MinWeight ? Param(c, "HalfAnimalRepo", 0.95f) : 1;
            int coin = (int)Math.Floor(percent * stock.Weight * perKg);
            c.Me.Stocks.Remove(stock);
            c.Me.Player.Coin += coin;
            return new { Coin = coin, Balance = c.Me.Player.Coin };
        }

        /// <summary>
        /// Three keys of the grade below ItemID make one key of ItemID (2 or 3), ItemCount times.
        /// </summary>
        static object SwapKeys(Call c)
        {
            int id = c.Int("ItemID");
            int count = c.Int("ItemCount");
            if (id < 2 || id > 3 || count < 1)
            {
                return Api.Error(400, "参数错误");
            }
            if (ShopEndpoints.TakeItem(c.Me, 8, id - 1, 3 * count) == false)
            {
                return Api.Error(405, "钥匙数量不足");
            }
            ShopEndpoints.AddItem(c.Me, 8, id, count);
            return new { ItemID = id, ItemRemain = ShopEndpoints.FindItem(c.Me, 8, id).ItemCount };
        }

        /// <summary>
        /// One or two ores (goods 4/5/6) for one key of grade ore-3; the ore is used up either way,
        /// and the key comes with SmeltOrePercent per ore (405 when it doesn't).
        /// </summary>
        static object SwapOreKeys(Call c)
        {
            int ore = c.Int("ItemID");
            int count = c.Int("ItemCount");
            if (ore < 4 || ore > 6 || count < 1 || count > 2)
            {
                return Api.Error(400, "参数错误");
            }
            if (ShopEndpoints.TakeItem(c.Me, 10, ore, count) == false)
            {
                return Api.Error(406, "矿石数量不足");
            }
            if (Random.Shared.Next(100) >= count * c.State.SmeltOrePercent)
            {
                return Api.Error(405, "熔炼失败");
            }
            ShopEndpoints.AddItem(c.Me, 8, ore - 3, 1);
            return new { ItemID = ore - 3, ItemRemain = ShopEndpoints.FindItem(c.Me, 8, ore - 3).ItemCount };
        }
    }
}
