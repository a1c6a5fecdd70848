/*
 * Payloads for delivering daily tasks and for a merchant's stock and purchases. Three request
 * classes extend BaseReq and each names its own reply type through GetResp, which passes the raw
 * reply text to JsonMapper.ToObject for that type. MissionInfo groups MissionData entries with a
 * date, RefshTaskMoney and one willComplete entry, and each MissionData pairs a PlayerQuest with
 * its Quest.
 */
using System;
using System.Collections.Generic;
using Game.Common.FarmConfigData;
using LitJson;
namespace Game.Common.FarmData
{
    public class DeliverTaskDailyReq : BaseReq
    {
        public int QuestID;

        public BaseResp GetResp(string response)
        {
            return JsonMapper.ToObject<DeliverTaskDailyResp>( response);
        }
    }

    public class DeliverTaskDailyResp : BaseResp
    {
        public BusinessmanBase Businessman;
    }

    public class MissionInfo
    {
        public DateTime missionDate;

        public int RefshTaskMoney;

        public MissionData willComplete;

        /// <summary>
        /// Starts as an empty list, so a new MissionInfo can be appended to without a null check.
        /// </summary>
        public List<MissionData> missionDatas = new List<MissionData>();
    }

    public class MissionData
    {
        public PlayerQuest playerQuest;

        public Quest quest;
    }

    public class BusinessmanInfoReq : BaseReq
    {
        public BaseResp GetResp(string response) { return JsonMapper.ToObject<BusinessmanInfoResp>(response); }
    }

    public class BusinessmanInfoResp : BaseResp
    {
        public BusinessmanBase Businessman;
    }

    public class BusinessmanBuyReq : BaseReq
    {
        public int ItemCount;

        public int ItemID;

        public int Type;

        public BaseResp GetResp(string response) { return JsonMapper.ToObject<BusinessmanBuyResp>(response); }
    }

    public class BusinessmanType
    {
        /// <summary>
        /// Plain int constants, the same type as the int Type field on BusinessmanBuyReq.
        /// </summary>
        public const int MISSION = 2;

        public const int ISLAND = 1;
    }

    public class BusinessmanBuyResp : BaseResp
    {
    }

    public class BusinessmanBase
    {
        public List<Item> GameItems;
    }

    public class PlayMissionItemData
    {
        public int ReciveState;

        public bool IsCompleted;

        public int MissionType;

        public bool IsLock;

        public string Detail;

        public int IconID;
    }
}
