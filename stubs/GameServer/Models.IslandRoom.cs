// Stand-in for the game server: the multiplayer adventure island's wire shapes (client's FarmData/Adventure.cs and FarmNetData names).
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace GameServer
{
    public class AdventureRoom
    {
        public string RoomID;
        public int Status;
        public int BaseCoin;
        public DateTime CreateTime;
        public int CreatePlayerID;
        public int Round;
        public int NowRound;
        public DateTime RoundTime;
        public List<AdventurePlayer> Players = new List<AdventurePlayer>();
        public List<AdventureMap> Maps = new List<AdventureMap>();
        public int MapID;
        public int IsPublic;
        // Server side only: rolls made, the roll the turn last moved on after, when the mover's turn began.
        [JsonIgnore] public int Turn;
        [JsonIgnore] public int AdvancedTurn;
        [JsonIgnore] public DateTime MoverSince;
    }

    public class AdventurePlayer
    {
        public int PlayerID;
        public string NickName;
        public int Status;
        public bool Ready;
        public List<PlayerBuff> Buff = new List<PlayerBuff>();
        public int Step;
        public int HP;
        public int StartCoin;
        public int NowRound;
        public int Sort;
        public int Auto;
        public int End;
        public int Rank;
        public List<int> Dice = new List<int>();
        public DateTime EndTime;
        public int ModelID;
        public string Avatar;
        public int HPLimit;
        public bool IsKilledNowRound;
    }

    public class AdventureMap
    {
        public int Index;
        public int Type;
        public int TempType;
        public int TempEnum;
        public int TempCount;
        public string Content;
        public int EventDetailID;
        public EventDetails EventDetails;
    }

    public class EventDetails
    {
        public int Type;
        public int Enum;
        public string Content;
        public string Description;
    }

    public class EventLog
    {
        public int PlayerID;
        public int HP;
        public int Step;
        public int Type;
        public int Enum;
        public string Content;
        public List<Buff> Buff = new List<Buff>();
    }
}
