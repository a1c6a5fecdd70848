/*
 * Config shape: MissionConfig holds MissionItem rows in data, each giving a QuestID under a
 * MainQuestID, a TargetValue and reward Item entries.
 */
using System.Collections.Generic;

namespace Game.Common.FarmConfigData
{
    public class MissionConfig
    {
        public List<MissionItem> data;
    }

    public class MissionItem
    {
        public int QuestID;
        public int MainQuestID;
        public int MainQuestType;
        public int TargetValue;
        public List<Item> RewardItems;
        public string Description;
    }
}
