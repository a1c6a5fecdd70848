// Stand-in for the game server: the rankings' state (the player's own last-period entries, the wealth and red-packet lists).
using System.Collections.Generic;

namespace GameServer
{
    public partial class PlayerState
    {
        // The player's place in last period's arena and adventure rankings, with its reward (null: not ranked).
        public Rank LastFightRank;
        public Rank LastAdventureRank;
    }

    public partial class WorldState
    {
        // Other players on the wealth ranking; the server's own players join it with their coins.
        public List<Rank> CoinTop = new List<Rank>();
        public List<PlayerTreasureSort> TreasureSort = new List<PlayerTreasureSort>();
    }
}
