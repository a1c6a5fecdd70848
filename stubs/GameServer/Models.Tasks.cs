// Stand-in for the game server: the wire shapes of sign-in, with the client's field names (001_Game/src/Common/FarmData).
using System;
using System.Collections.Generic;

namespace GameServer
{
    public class PlayerSignin
    {
        public int IsPay;
        public int PlayerID;
        public int Num;
        public DateTime CreateTime;
        public DateTime LastTime;
        public int PaySign;
        public DateTime PaySignTime;
    }

    public class QuestView
    {
        public int QuestID;
        public int TargetValue;
        public List<Item> RewardItems = new List<Item>();
        public List<Item> ConditionItems = new List<Item>();
    }
}
