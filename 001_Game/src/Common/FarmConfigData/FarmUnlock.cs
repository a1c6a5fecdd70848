/*
 * Config shape: FarmUnlockConfig holds rows in data, each pairing a LandNo with a Level and a
 * VIPLevel.
 */
using System.Collections.Generic;

namespace Game.Common.FarmConfigData
{
    public class FarmUnlockConfig
    {
        public List<FarmUnlockItem> data;
    }
    public class FarmUnlockItem
    {
        public int LandNo;
        public int Level;
        public int VIPLevel;
    }
}
