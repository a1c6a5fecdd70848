/*
 * Paged request for the player's real-product records. Each PlayerRealProduct row in the reply
 * holds the product and its name, a state, record times, a note, and Mobile and QQ fields.
 */
using System;
using System.Collections.Generic;

namespace Game.Common.FarmData
{
	public class RealProductGetMyListReq
	{
		public int PageNo;
		public int PageSize;
	}

	public class RealProductGetMyListResp : BaseResp
	{
		public List<PlayerRealProduct> Result;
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
}
