/*
 * Paged request for the player's treasure records. Each PlayerTreasure row holds the treasure, a
 * state, an open date, PayType and PayAccount strings, and an integer Yuan amount.
 */
using System;
using System.Collections.Generic;

namespace Game.Common.FarmData
{
	public class TreasureGetMyListReq
	{
		public int PageNo;
		public int PageSize;
	}

	public class TreasureGetMyListResp : BaseResp
	{
		public List<PlayerTreasure> Result;
	}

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
