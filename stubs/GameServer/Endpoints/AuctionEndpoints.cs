// Stand-in for the game server: the auction (/Auction/*): lots on sale, buying, listing, taking back, the sales record.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public static class AuctionEndpoints
    {
        public static void Map(Dictionary<string, Func<Call, object>> r)
        {
        }
    }
}
