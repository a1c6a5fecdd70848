// Stand-in for the game server: the wire shapes, with the client's field names (001_Game/src/Common/FarmData).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public class Item
    {
        public int ItemFrom;
        public int ItemID;
        public int ItemCount;
    }

    public class Player
    {
        public int PlayerID;
        public string NickName;
        public int Gender;
        public string Avatar;
        public string Mobile;
        public int Exp;
        public int VIPExp;
        public int Level;
        public int VipLevel;
        public int Coin;
        public int WinGains;
        public int Gold;
        public string ChannelCode;
        public int Robot;
        public int LoginCount;
        public string LastLoginIP;
        public string DeviceModel;
        public string DeviceID;
        public DateTime LastLoginTime;
        public int TotalRecharge;
        public string CreateIP;
        public string CreateTime;
        public string Intro;
        public int Referee;
        public int PlayerTime;
        public string PlayerName;
        public string AlipayAccount;
        public int BanLogin;
        public int ShareSuccessed;
        public int TreasureSum;
        public int RedpacketOpenCount;
        public int RechargeMoney;
        public bool RechargeMoneyGet;
    }

    public class Farm
    {
        public int PlayerID;
        public int Dog;
        public DateTime DogExpried;
        public int Steal;
        public DateTime StealFixedTime;
    }

    public class FarmLand
    {
        public int PlayerID;
        public int LandNo;
        public int CropNo;
        public DateTime StartTime;
        public DateTime EndTime;
        public int Rate;
        public int Gains;
        public int Stolen;
        public bool Stole;
    }

    public class LiveStock
    {
        public int PlayerID;
        public int StockNo;
        public DateTime StartTime;
        public DateTime EndTime;
        public int AnimalNo;
        public int MinWeight;
        public int MaxWeight;
        public int Weight;
        public DateTime LastEatTime;
        public int AnimalState;
        public int FightID;
        public DateTime NextEatTime;
        public bool IsChoosed;
        public int FeedWeight;
        public int NowWeight;
    }

    public class PlayerMail
    {
        public int MailID;
        public int PlayerID;
        public int MailType;
        public DateTime CreateTime;
        public DateTime Expried;
        public int SystemMailID;
        public string Title;
        public string Content;
        public List<Item> MailItems = new List<Item>();
        public int MailState;
    }

    public class PlayerQuest
    {
        public int QuestID;
        public int PlayerID;
        public DateTime FinishTime;
        public int State;
        public int CurrentValue;
    }

    public class Quest
    {
        public int QuestID;
        public int MainQuestID;
        public int TargetValue;
        public string Description;
        public List<Item> RewardItems = new List<Item>();
        public List<Item> ConditionItems = new List<Item>();
        // The stand-in's own: what the player does to move the task on ("harvest", "plant", "feed",
        // "steal"; none for a collection task). The client's LitJson skips a field its Quest lacks.
        public string Action;
    }

    public class BusinessmanBase
    {
        public List<Item> GameItems = new List<Item>();
    }

    public class GameEvent
    {
        public int Type;
        public int EventID;
        public string EventName;
        public string EventUrl;
        public string IcoUrl;
        public DateTime StartDate;
        public DateTime EndDate;
        public int IsPopup;
        public int IsEnabled;
    }

    public class Rank
    {
        public int PlayerID;
        public string NickName;
        public string Avatar;
        public int Value;
        public int IsReceive;
        public List<Item> Items = new List<Item>();
    }

    public class GameTopRank
    {
        public List<Rank> Ranks = new List<Rank>();
        public List<Rank> LastRank = new List<Rank>();
        public int CurPlayerFightCoin;
    }
}
