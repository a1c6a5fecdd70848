// Stand-in for the game server: the auction (/Auction/*): lots on sale, buying, listing, taking back, the sales record.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class AuctionEndpoints
    {
        // A lot stays on sale this long.
        const int LotSeconds = 24 * 3600;

        public static void Map(Dictionary<string, Func<Call, object>> r)
        {
            r["/Auction/GetAuctioning"] = GetAuctioning;
            r["/Auction/GetMyAuctioning"] = c => new { List = c.State.World.Auctions.Where(x => x.PlayerID == c.Me.Player.PlayerID && x.RecordState == 1).OrderByDescending(x => x.RecordID).ToList() };
            r["/Auction/AddItem"] = AddItem;
            r["/Auction/AddAnimal"] = AddAnimal;
            r["/Auction/Remove"] = Remove;
            r["/Auction/Buy"] = Buy;
            r["/Auction/GetMyLastSell50"] = c => new { Result = c.State.World.AuctionSales.Where(x => x.PlayerID == c.Me.Player.PlayerID || x.BuyerID == c.Me.Player.PlayerID).Reverse().Take(50).ToList() };
        }

        /// <summary>
        /// Lots on sale now, newest first, whose name holds Word ("" = all), a page of PageSize.
        /// </summary>
        static object GetAuctioning(Call c)
        {
            string word = c.Str("Word") ?? "";
            int size = Math.Max(1, c.Int("PageSize"));
            int page = Math.Max(1, c.Int("PageNo"));
            DateTime now = Json.Now();
            List<AuctionSellItem> list = c.State.World.Auctions
                .Where(x => x.RecordState == 1 && x.EndTime > now && (x.ItemName ?? "").Contains(word))
                .OrderByDescending(x => x.RecordID).Skip((page - 1) * size).Take(size).ToList();
            return new { List = list };
        }

        static AuctionSellItem NewLot(Call c, int from, int id, int count, int coin, string name, string description)
        {
            DateTime now = Json.Now();
            AuctionSellItem lot = new AuctionSellItem
            {
                RecordID = ++c.State.World.NextRecordID,
                PlayerID = c.Me.Player.PlayerID,
                ItemID = id,
                ItemFrom = from,
                ItemCount = count,
                RecordTime = now,
                Coin = coin,
                RecordState = 1,
                ItemName = name,
                OpTime = now,
                Description = description,
                EndTime = now.AddSeconds(LotSeconds),
                NickName = c.Me.Player.NickName,
            };
            c.State.World.Auctions.Add(lot);
            return lot;
        }

        /// <summary>
        /// A VIP lists keys from the bag at no less than their TreasureKeyConfig price each.
        /// </summary>
        static object AddItem(Call c)
        {
            int from = c.Int("ItemFrom");
            int id = c.Int("ItemID");
            int count = c.Int("ItemCount");
            if (c.Me.Player.VipLevel < 1)
            {
                return Api.Error(403, "VIP等级达到1才可以上架商品。");
            }
            JsonNode key = from == 8 ? ShopEndpoints.Row(c, "treasure_key.json", "KeyID", id) : null;
            if (key == null || count < 1)
            {
                return Api.Error(400, "该物品不能拍卖");
            }
            int min = count * key["Coin"].GetValue<int>();
            if (c.Int("Coin") < min)
            {
                return Api.Error(400, "最小金额不能小于" + min + "阳光币");
            }
            if (ShopEndpoints.TakeItem(c.Me, from, id, count) == false)
            {
                return Api.Error(400, "物品数量不足");
            }
            AuctionSellItem lot = NewLot(c, from, id, count, c.Int("Coin"), key["KeyName"].GetValue<string>(), c.Str("Description"));
            return new { lot.RecordID };
        }

        /// <summary>
        /// A VIP lists an animal waiting in the warehouse (state 1, grown to MinWeight) at no less than Weight x CoinPerKG; it is auctioning (6) meanwhile.
        /// </summary>
        static object AddAnimal(Call c)
        {
            if (c.Me.Player.VipLevel < 1)
            {
                return Api.Error(403, "VIP等级达到1才可以上架商品。");
            }
            LiveStock stock = c.Me.Stocks.Find(x => x.StockNo == c.Int("StockNo"));
            if (stock == null || stock.AnimalState != 1 || stock.Weight < stock.MinWeight)
            {
                return Api.Error(400, "该动物不能拍卖");
            }
            JsonNode animal = ShopEndpoints.Row(c, "animal.json", "AnimalNo", stock.AnimalNo);
            int min = stock.Weight * animal["CoinPerKG"].GetValue<int>();
            if (c.Int("Coin") < min)
            {
                return Api.Error(400, "最小金额不能小于" + min + "阳光币");
            }
            stock.AnimalState = 6;
            AuctionSellItem lot = NewLot(c, 3, stock.AnimalNo, stock.Weight, c.Int("Coin"), animal["AnimalName"].GetValue<string>(), c.Str("Description"));
            lot.ExParam = stock.StockNo.ToString();
            return new { lot.RecordID };
        }

        /// <summary>
        /// Takes back one's own lot on sale: the animal returns to the warehouse, anything else to the bag.
        /// </summary>
        static object Remove(Call c)
        {
            AuctionSellItem lot = c.State.World.Auctions.Find(x => x.RecordID == c.Int("RecordID"));
            if (lot == null || lot.PlayerID != c.Me.Player.PlayerID)
            {
                return Api.Error(400, "没有这件商品");
            }
            if (lot.RecordState != 1)
            {
                return Api.Error(405, "商品已售出");
            }
            lot.RecordState = -1;
            lot.OpTime = Json.Now();
            if (lot.ItemFrom == 3)
            {
                LiveStock stock = c.Me.Stocks.Find(x => x.StockNo.ToString() == lot.ExParam);
                if (stock != null)
                {
                    stock.AnimalState = 1;
                }
            }
            else
            {
                ShopEndpoints.AddItem(c.Me, lot.ItemFrom, lot.ItemID, lot.ItemCount);
            }
            return new { lot.RecordID };
        }

        /// <summary>
        /// Buys another's lot: the buyer pays its price, a seller who plays here gets it less AuctionTax; 405 once it is gone.
        /// </summary>
        static object Buy(Call c)
        {
            AuctionSellItem lot = c.State.World.Auctions.Find(x => x.RecordID == c.Int("RecordID"));
            Player me = c.Me.Player;
            if (lot == null || lot.RecordState != 1 || lot.EndTime <= Json.Now())
            {
                return Api.Error(405, "商品已被人捷足先登");
            }
            if (lot.PlayerID == me.PlayerID)
            {
                return Api.Error(400, "不能购买自己的商品");
            }
            if (me.Coin < lot.Coin)
            {
                return Api.Error(406, "阳光币不足");
            }
            me.Coin -= lot.Coin;
            lot.RecordState = 2;
            lot.BuyerID = me.PlayerID;
            lot.OpTime = Json.Now();

            PlayerState seller;
            c.State.Players.TryGetValue(lot.PlayerID, out seller);
            if (seller != null)
            {
                seller.Player.Coin += lot.Coin - (int)(lot.Coin * Tax(c));
            }
            if (lot.ItemFrom == 3)
            {
                Deliver(c, lot, seller);
            }
            else if (lot.ItemFrom == 12)
            {
                // A glove card lot carries its days in ExParam.
                DateTime now = Json.Now();
                PlayerItemCard card = c.Me.Cards.Find(x => x.CardID == lot.ItemID);
                if (card == null)
                {
                    card = new PlayerItemCard { PlayerID = me.PlayerID, CardID = lot.ItemID, StartTime = now, EndTime = now };
                    c.Me.Cards.Add(card);
                }
                int days;
                card.EndTime = (card.EndTime > now ? card.EndTime : now).AddDays(int.TryParse(lot.ExParam, out days) ? days : 1);
            }
            else
            {
                ShopEndpoints.AddItem(c.Me, lot.ItemFrom, lot.ItemID, lot.ItemCount);
            }
            c.State.World.AuctionSales.Add(new AuctionSell
            {
                RecordID = lot.RecordID,
                PlayerID = lot.PlayerID,
                Coin = lot.Coin,
                BuyerID = me.PlayerID,
                OpTime = lot.OpTime,
                BuyerName = me.NickName,
                ItemID = lot.ItemID,
                ItemFrom = lot.ItemFrom,
                ItemCount = lot.ItemCount,
                ItemName = lot.ItemName,
            });
            return new { lot.Coin, Balance = me.Coin };
        }

        /// <summary>
        /// A bought animal moves into the buyer's warehouse (state 1) under a new StockNo.
        /// </summary>
        static void Deliver(Call c, AuctionSellItem lot, PlayerState seller)
        {
            LiveStock stock = seller != null ? seller.Stocks.Find(x => x.StockNo.ToString() == lot.ExParam) : null;
            if (stock != null)
            {
                seller.Stocks.Remove(stock);
            }
            else
            {
                JsonNode animal = ShopEndpoints.Row(c, "animal.json", "AnimalNo", lot.ItemID);
                DateTime now = Json.Now();
                stock = new LiveStock
                {
                    AnimalNo = lot.ItemID,
                    MinWeight = animal["MinWeight"].GetValue<int>(),
                    MaxWeight = animal["MaxWeight"].GetValue<int>(),
                    Weight = lot.ItemCount,
                    StartTime = now,
                    EndTime = now,
                    LastEatTime = now,
                    NextEatTime = now,
                };
            }
            stock.PlayerID = c.Me.Player.PlayerID;
            stock.StockNo = c.Me.Stocks.Count > 0 ? c.Me.Stocks.Max(x => x.StockNo) + 1 : 1;
            stock.AnimalState = 1;
            c.Me.Stocks.Add(stock);
        }

        static float Tax(Call c)
        {
            JsonNode param = JsonNode.Parse(File.ReadAllText(Path.Combine(c.State.FilesDir, "game_parameters.json")))["data"].AsArray()
                .FirstOrDefault(x => x["ParamName"].GetValue<string>() == "AuctionTax");
            return param != null ? float.Parse(param["ParamValue"].GetValue<string>(), CultureInfo.InvariantCulture) : 0f;
        }
    }
}
