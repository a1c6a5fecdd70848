/*
 * A request with no fields, whose reply lists PlayerQuest entries alongside one CurrentValue.
 */
using System.Collections.Generic;

namespace Game.Common.FarmData
{
	public class ListShareAchieveReq
	{
	}

	public class ListShareAchieveResp : BaseResp
	{
		public List<PlayerQuest> List;
		public int CurrentValue;
	}
}
