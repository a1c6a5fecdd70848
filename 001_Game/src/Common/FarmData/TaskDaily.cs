/*
 * Payloads for daily quests. TaskDailyResp returns the player's PlayerQuest entries and the Quest
 * definitions as separate lists, plus RefshTaskMoney. A Quest carries a TargetValue, reward items
 * and condition items, and the complete reply returns a BusinessmanBase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Common.FarmConfigData;

namespace Game.Common.FarmData
{
    public class TaskDailyReq
    {
        public int Type;
    }

    public class TaskDailyResp : BaseResp
    {
        public List<PlayerQuest> PlayerQuests;

        public List<Quest> Quests;

        public int RefshTaskMoney;       
    }

    public class Quest
    {
        public int QuestID;

        public int MainQuestID;

        public int TargetValue;

        public string Description;

        public List<Item> RewardItems;

        public List<Item> ConditionItems;
    }

    public class ReciveTaskDailyReq
    {
        public int QuestID;
    }

    public class ReciveTaskDailyResp : BaseResp
    {
    }

    public class CompleteTaskDailyReq
    {
        public int QuestID;
    }

    public class CompleteTaskDailyResp : BaseResp
    {
        public BusinessmanBase Businessman;
    }
}
