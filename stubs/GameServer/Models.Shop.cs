// Stand-in for the game server: the wire shapes of the shops and the auction, with the client's field names.
using System;

namespace GameServer
{
    public class PlayerItemCard
    {
        public int PlayerID;
        public int CardID;
        public DateTime StartTime;
        public DateTime EndTime;
        public int Used;
    }

    public class PlayerRealProduct
    {
        public int RecordID;
        public int PlayerID;
        public int ProductID;
        public DateTime RecordTime;
        public int RecordState;
        public DateTime RecordDate;
        public string Note;
        public string Mobile;
        public string QQ;
        public string ProductName;
    }

    /// <summary>
    /// A real-money order; State 2 (unpaid) until a payment comes, which here it never does.
    /// </summary>
    public class GoldTrade
    {
        public string TradeNo;
        public int ChargeID;
        public string Platform;
        public int Gold;
        public int State = 2;
    }

    /// <summary>
    /// A recharge card (prepaid code) the server knows; Used once redeemed.
    /// </summary>
    public class RechargeCard
    {
        public string CardID;
        public int Gold;
        public bool Used;
    }

    public class AuctionSellItem
    {
        public int RecordID;
        public int PlayerID;
        public int ItemID;
        public int ItemFrom;
        public int ItemCount;
        public DateTime RecordTime;
        public int Coin;
        public int BuyerID;
        public string ExParam;
        public int RecordState;
        public string ItemName;
        public DateTime OpTime;
        public string Description;
        public DateTime EndTime;
        public string NickName;
    }

    public class AuctionSell
    {
        public int RecordID;
        public int PlayerID;
        public int Coin;
        public int BuyerID;
        public DateTime OpTime;
        public string BuyerName;
        public int ItemID;
        public int ItemFrom;
        public int ItemCount;
        public string ItemName;
    }
}
