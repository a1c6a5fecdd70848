/*
 * Three requests that each send an item and a count. The two swap replies return an item and its
 * remaining count, and the sell reply returns Coin and Balance like JunkSellResp.
 */
namespace Game.Common.FarmData
{
	public class SwapKeysReq
	{
		public int ItemID;
		public int ItemCount;
	}

	public class SwapKeysResp : BaseResp
	{
		public int ItemID;
		public int ItemRemain;
	}


	public class SwapOreKeysReq
	{
		public int ItemID;
		public int ItemCount;
	}

	public class SwapOreKeysResp : BaseResp
	{
		public int ItemID;
		public int ItemRemain;
	}



	public class SellKeyReq
	{
		public int ItemID;
		public int ItemCount;
	}

	public class SellKeyResp : BaseResp
	{
		public int Coin;
		public int Balance;
	}
}
