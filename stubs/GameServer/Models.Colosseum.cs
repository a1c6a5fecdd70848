// Stand-in for the game server: the arena and contest wire shapes (client's field names) and their records.
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace GameServer
{
    public class Fighter
    {
        public int PlayerID;
        public int AnimalNo;
        public int Weight;
        public float Odds;
        // Coins staked on this fighter (the client adds its own stakes to it).
        public int Backers;
        public string Avatar;
        public string NickName;
        public float WinOdds;
        public int VipLevel;
        public int Level;
        public DateTime StartTime;
        public int StockNo;
        public int MyCoin;
    }

    /// <summary>
    /// One fight as one player sees it: Winner is the winning fighter's PlayerID (the client compares it so).
    /// </summary>
    public class FightInfo
    {
        public int FightID;
        public DateTime StartTime;
        public DateTime EndTime;
        public Fighter Fighter1;
        public Fighter Fighter2;
        public int Winner;
        public int MyCoin;
        public int MyFollow;
        public string LeftState;
        public string RightState;
    }

    public class ContestInfo
    {
        public int ContestID;
        public int AnimalNo;
        public DateTime StartTime;
        public bool IsJoin;
    }

    public class FightBet
    {
        public int PlayerID;
        public int Backed;
        public int Coin;
    }

    /// <summary>
    /// A fight on the server: its betting closes and its winner is drawn at EndTime.
    /// </summary>
    public class FightRecord
    {
        public int FightID;
        public int ContestID;
        public DateTime StartTime;
        public DateTime EndTime;
        public Fighter Fighter1;
        public Fighter Fighter2;
        // The winner's PlayerID, 0 until EndTime.
        public int Result;
        public List<FightBet> Bets = new List<FightBet>();
    }

    /// <summary>
    /// An animal waiting in the arena for an opponent of its species.
    /// </summary>
    public class ArenaEntry
    {
        public int PlayerID;
        public int StockNo;
        public int AnimalNo;
        public int Weight;
        public DateTime JoinTime;
    }

    /// <summary>
    /// One period's 32-animal bracket: sign-ups, then 31 fights (and the third place) once drawn.
    /// </summary>
    public class ContestRecord
    {
        public int ContestID;
        public int PeriodID;
        public int AnimalNo;
        public DateTime Day;
        public List<Fighter> Fighters = new List<Fighter>();
        // 16, 8, 4, 2, third place, final.
        public List<FightRecord> Fights = new List<FightRecord>();
        public DateTime StartTime;
        // When the bracket is drawn (a player's sign-up waits this long for others); MinValue = not yet due.
        public DateTime DrawAt;
        public bool Finished;

        [JsonIgnore]
        public bool Drawn
        {
            get { return Fights.Count > 0; }
        }
    }
}
