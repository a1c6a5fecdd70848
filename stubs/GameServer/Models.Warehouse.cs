// Stand-in for the game server: the warehouse's wire shapes (red-packet records), with the client's field names.
using System;

namespace GameServer
{
    /// <summary>
    /// An opened red packet; RecordState 1 while it is being paid out, 2 once paid.
    /// </summary>
    public class PlayerTreasure
    {
        public int RecordID;
        public int PlayerID;
        public int TreasureID;
        public DateTime RecordTime;
        public int RecordState;
        public DateTime OpenDate;
        public string PayType;
        public string PayAccount;
        public int Yuan;
    }
}
