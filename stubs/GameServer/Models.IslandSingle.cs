// Stand-in for the game server: the solo adventure island's wire shapes (client's FarmData/Adventure.cs names).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public class AdventureSingleRoom
    {
        public string RoomID;
        public int Status;
        public int BaseCoin;
        public DateTime CreateTime;
        public int CreatePlayerID;
        public int NowRound;
        public DateTime RoundTime;
        public DateTime RoundEndTime;
        public AdventureSinglePlayer Player;
        public List<AdventureSingleMap> Maps = new List<AdventureSingleMap>();
        public int MapID;
    }

    public class AdventureSinglePlayer
    {
        public int PlayerID;
        public string NickName;
        public string Avatar;
        public int Status;
        public List<PlayerBuff> Buff = new List<PlayerBuff>();
        public int Step;
        public int Coin;
        public int StartCoin;
        public int NowCoin;
        public int NowRound;
        public List<int> Dice = new List<int>();
        public int ModelID;
        public DateTime EndTime;
    }

    public class AdventureSingleMap
    {
        public int Index;
        public List<MapSingleEvent> Map = new List<MapSingleEvent>();
        public int Type;
    }

    public class MapSingleEvent
    {
        public string Name;
        public int Rate;
        public List<int> Step = new List<int>();
        public List<int> Round = new List<int>();
    }

    public class PlayerBuff
    {
        public Buff Buff;
        public int NowRound;
    }

    public class Buff
    {
        public int Enum;
        public string Name;
        public int Round;
        public int Type;
        public int Value;
    }

    public class EventSingleLog
    {
        public int PlayerID;
        public int Coin;
        public int Step;
        public int Type;
        public List<Buff> Buff = new List<Buff>();
        public int Enum;
        public string Content;
        public int Round;
        public int CoinType;
    }

    /// <summary>
    /// One row of files/adventure_single_map.json: the event on square Index+1 of a map.
    /// Kind: monster (won with Rate %), coin (Rate 100 gain, 0 loss), move (Step[0] squares), buff.
    /// </summary>
    public class SingleMapRow
    {
        public int MapID;
        public int Index;
        public string Name;
        public string Kind;
        public int Rate;
        public List<int> Step = new List<int>();
        public List<int> Round = new List<int>();
        public Buff Buff;
    }
}
