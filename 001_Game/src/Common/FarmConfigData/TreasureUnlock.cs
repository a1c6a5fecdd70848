/*
 * Config shape: TreasureUnlockConfig holds rows in data, each VipLevel listing TreasureIDs as
 * plain integers plus TreasureMax and UnlockMax values.
 */
using System.Collections.Generic;

namespace Game.Common.FarmConfigData
{
    public class TreasureUnlockConfig
    {
        public List<TreasureUnlockItem> data;
    }
    public class TreasureUnlockItem
    {
        public int VipLevel;
        public List<int> TreasureIDs;
        public int TreasureMax;
        public int UnlockMax;
    }
}
