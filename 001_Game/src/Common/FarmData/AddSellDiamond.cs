/*
 * Holds a request to sell a counted item for coin, whose reply returns Coin and Balance. It also
 * holds a list request with no fields, whose reply holds AuctionSell records that name the item,
 * count, price, buyer and time.
 */
using System;

namespace Game.Common.FarmData
{
	public class JunkSellReq
	{
		public int ItemID;
		public int ItemCount;	
	}

	public class JunkSellResp : BaseResp
	{
		public int Coin;
		public int Balance;
	}

	public class GetMyLastSell50Req
	{
	}

	public class GetMyLastSell50Resp : BaseResp
	{
		public System.Collections.Generic.List<AuctionSell> Result;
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
