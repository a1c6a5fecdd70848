// Stand-in for the game server: the farm's wire shapes (steal list and log, harvest), with the client's field names.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public class StealableItem
    {
        public int PlayerID;
        public int CropNo;
        public string NickName;
        public int Level;
    }

    public class LogStealCrop
    {
        public int LogID;
        public int ThiefID;
        public int PlayerID;
        public int CropNo;
        public int CropCount;
        public int Remain;
        public string Description;
        public string ThiefName;
        public DateTime LogTime;
        public DateTime LogDate;
        public int PlantID;
        public int CropSum;
    }

    public class OneGain
    {
        public int LandNo;
        public int CropNo;
        public int Gains;
        public int Exp;
    }

    /// <summary>
    /// A stand-in player whose farm others can visit and steal from (seed file's world part).
    /// </summary>
    public class Neighbour
    {
        public int PlayerID;
        public string NickName;
        public string Avatar;
        public int Level;
        public int VipLevel;
        public Farm Farm;
        public List<FarmLand> Farmlands = new List<FarmLand>();
    }
}
