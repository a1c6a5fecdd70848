/*
 * Config shape: AuctionConfig holds AuctionItem rows in data, each naming an item by ItemID and
 * ItemFrom.
 */
using System.Collections.Generic;

namespace Game.Common.FarmConfigData
{
    public class AuctionConfig
    {
        public List<AuctionItem> data;
    }

    public class AuctionItem
    {
        public int ItemID;
        public int ItemFrom;
        public string ItemName;
        public int MinCoin;
    }
}
