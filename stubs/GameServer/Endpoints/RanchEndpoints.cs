// Stand-in for the game server: the ranch (feed from crops, selling feed, adopting, speeding up and collecting animals).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class RanchEndpoints
    {
        // Stored feed is capped (grams), as the client says.
        const int FeedLimit = 250000;
        // Animals of one kind growing in the pen at once.
        const int PenLimit = 3;
        // Animals of one kind in the warehouse.
        const int WarehouseLimit = 15;

        public static void Map(Dictionary<string, Func<Call, object>> r)
        {
            r["/Ranch/GetRanch"] = c => new { c.Me.Stocks };
            r["/Ranch/AnimalConfig"] = c => new { c.Me.FeedStorage, JinLimit = 0 };
            r["/Ranch/SetAnimalConfig"] = SetAnimalConfig;
            r["/Ranch/SellFeedStorage"] = SellFeedStorage;
            r["/Ranch/BuyAnimal"] = BuyAnimal;
            r["/Ranch/Catalytic"] = Catalytic;
            r["/Ranch/InBag"] = InBag;
        }

        /// <summary>
        /// Turns the listed crops of the bag into feed: Coin / 10 grams a crop.
        /// </summary>
        static object SetAnimalConfig(Call c)
        {
            JsonArray crops = c.Req["Crops"] as JsonArray;
            if (crops == null || crops.Count == 0)
            {
                return Api.Error(400, "没有作物");
            }
            int feed = 0;
            var taken = new List<Item>();
            foreach (JsonNode node in crops)
            {
                int cropNo = node["CropNo"].GetValue<int>();
                int count = node["Count"].GetValue<int>();
                Item item = ShopEndpoints.FindItem(c.Me, 1, cropNo);
                JsonNode row = ShopEndpoints.Row(c, "crop.json", "CropNo", cropNo);
                if (row == null || count < 1 || item == null || item.ItemCount < count)
                {
                    return Api.Error(400, "作物数量不足");
                }
                feed += row["Coin"].GetValue<int>() / 10 * count;
                taken.Add(new Item { ItemFrom = 1, ItemID = cropNo, ItemCount = count });
            }
            if (c.Me.FeedStorage + feed > FeedLimit)
            {
                return Api.Error(400, "饲料超过上限25万");
            }
            taken.ForEach(x => ShopEndpoints.TakeItem(c.Me, 1, x.ItemID, x.ItemCount));
            c.Me.FeedStorage += feed;
            return new { c.Me.FeedStorage, JinLimit = 0, c.Me.Stocks };
        }

        /// <summary>
        /// Sells stored feed at 10 coins a gram.
        /// </summary>
        static object SellFeedStorage(Call c)
        {
            int storage = c.Int("Storage");
            if (storage < 1 || storage > c.Me.FeedStorage)
            {
                return Api.Error(400, "饲料不足");
            }
            c.Me.FeedStorage -= storage;
            c.Me.Player.Coin += storage * 10;
            return new { };
        }

        /// <summary>
        /// A new animal in the pen, grown to the chosen weight (0 = random) after the kind's Growth seconds;
        /// costs BabyCoin and CoinPerKG / 10 grams of feed for each kilogram after the first.
        /// </summary>
        static object BuyAnimal(Call c)
        {
            JsonNode row = ShopEndpoints.Row(c, "animal.json", "AnimalNo", c.Int("AnimalNo"));
            if (row == null)
            {
                return Api.Error(400, "没有这种动物");
            }
            int animalNo = row["AnimalNo"].GetValue<int>();
            int minWeight = row["MinWeight"].GetValue<int>();
            int maxWeight = row["MaxWeight"].GetValue<int>();
            int babyCoin = row["BabyCoin"].GetValue<int>();
            int weight = c.Int("Weight") == 0 ? Random.Shared.Next(minWeight, maxWeight + 1) : c.Int("Weight");
            if (weight < minWeight || weight > maxWeight)
            {
                return Api.Error(400, "体重超出范围");
            }
            int feed = row["CoinPerKG"].GetValue<int>() / 10 * (weight - 1);
            if (c.Me.Player.Coin < babyCoin)
            {
                return Api.Error(406, "阳光币不足");
            }
            if (c.Me.Stocks.Count(x => x.AnimalState == 0 && x.AnimalNo == animalNo) >= PenLimit)
            {
                return Api.Error(400, "您已经喂养3只该种类的动物了！");
            }
            if (c.Me.FeedStorage < feed)
            {
                return Api.Error(400, "饲料不足");
            }

            DateTime now = Json.Now();
            var stock = new LiveStock
            {
                PlayerID = c.Me.Player.PlayerID,
                StockNo = c.Me.Stocks.Count == 0 ? 1 : c.Me.Stocks.Max(x => x.StockNo) + 1,
                AnimalNo = animalNo,
                StartTime = now,
                EndTime = now.AddSeconds(row["Growth"].GetValue<int>()),
                MinWeight = minWeight,
                MaxWeight = maxWeight,
                Weight = weight,
                LastEatTime = now,
                NextEatTime = now,
                NowWeight = 1,
            };
            c.Me.Stocks.Add(stock);
            c.Me.Player.Coin -= babyCoin;
            c.Me.FeedStorage -= feed;
            QuestEndpoints.Progress(c, "feed", 1);
            return new { Stock = stock };
        }

        /// <summary>
        /// Ends a growing animal's time now, for one coin a second left.
        /// </summary>
        static object Catalytic(Call c)
        {
            LiveStock stock = InPen(c);
            DateTime now = Json.Now();
            if (stock == null || stock.EndTime <= now)
            {
                return Api.Error(400, "已经成长到设定体重。");
            }
            int coin = (int)(stock.EndTime - now).TotalSeconds;
            if (c.Me.Player.Coin < coin)
            {
                return Api.Error(406, "阳光币不足");
            }
            c.Me.Player.Coin -= coin;
            stock.EndTime = now;
            return new { Coin = coin };
        }

        /// <summary>
        /// Moves an animal from the pen to the warehouse. Taken early, it keeps the weight grown so far and
        /// the feed paid for the rest comes back.
        /// </summary>
        static object InBag(Call c)
        {
            LiveStock stock = InPen(c);
            if (stock == null)
            {
                return Api.Error(400, "没有这只动物");
            }
            if (c.Me.Stocks.Count(x => x.AnimalState == 1 && x.AnimalNo == stock.AnimalNo) >= WarehouseLimit)
            {
                return Api.Error(406, "已达到仓库上限");
            }
            DateTime now = Json.Now();
            if (now < stock.EndTime)
            {
                // Grown so far, as the ranch draws it: 1 kg at the start up to Weight at EndTime.
                double part = (now - stock.StartTime).TotalSeconds / (stock.EndTime - stock.StartTime).TotalSeconds;
                int weight = (int)Math.Floor(Math.Max(0, part) * (stock.Weight - 1)) + 1;
                JsonNode row = ShopEndpoints.Row(c, "animal.json", "AnimalNo", stock.AnimalNo);
                c.Me.FeedStorage += (stock.Weight - weight) * row["CoinPerKG"].GetValue<int>() / 10;
                stock.Weight = weight;
                stock.EndTime = now;
            }
            stock.NowWeight = stock.Weight;
            stock.AnimalState = 1;
            return new { Stock = stock, Drops = new List<Item>() };
        }

        static LiveStock InPen(Call c)
        {
            int stockNo = c.Int("StockNo");
            return c.Me.Stocks.Find(x => x.StockNo == stockNo && x.AnimalState == 0);
        }
    }
}
