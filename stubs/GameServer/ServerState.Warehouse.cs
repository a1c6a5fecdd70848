// Stand-in for the game server: the market's and the warehouse's state (red-packet records, the smelting odds).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class PlayerState
    {
        public List<PlayerTreasure> Treasures = new List<PlayerTreasure>();
        // The day Player.RedpacketOpenCount counts the opens of; it starts again from 0 on a new day.
        public DateTime RedpacketOpenDay;
    }

    public partial class ServerState
    {
        // Chance in percent that one ore smelts into a key; two ores double it.
        public int SmeltOrePercent = 50;
        public int NextTreasureRecordID = 5000;
    }
}
