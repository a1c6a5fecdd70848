// Stand-in for the game server: the solo adventure island's state (one room a player, the merchant at the end).
using System;

namespace GameServer
{
    public partial class PlayerState
    {
        // The player's solo room; Status 1 while unfinished, 2 once won, lost or left.
        public AdventureSingleRoom SingleRoom;
        // The merchant met at square 108: a fresh copy of the seed's stock after each win.
        public BusinessmanBase IslandBusinessman;
        public BusinessmanBase IslandBusinessmanStock;
    }

    public partial class ServerState
    {
        // Dice, fights and drops; a test may replace it with a seeded one.
        public Random IslandRandom = new Random();
        public int NextSingleRoomId = 1;
    }
}
