// Stand-in for the game server: the shops' and the auction's state.
using System.Collections.Generic;

namespace GameServer
{
    public partial class PlayerState
    {
        public List<PlayerItemCard> Cards = new List<PlayerItemCard>();
        public List<PlayerRealProduct> RealProducts = new List<PlayerRealProduct>();
        public List<GoldTrade> GoldTrades = new List<GoldTrade>();
    }

    public partial class WorldState
    {
        public List<RechargeCard> RechargeCards = new List<RechargeCard>();
        // Lots on sale, sold (RecordState 2) or taken back (-1); sales are kept for both sides' records.
        public List<AuctionSellItem> Auctions = new List<AuctionSellItem>();
        public List<AuctionSell> AuctionSales = new List<AuctionSell>();
        public int NextRecordID = 1000;
    }
}
