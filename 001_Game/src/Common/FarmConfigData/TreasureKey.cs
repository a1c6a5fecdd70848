/*
 * Config shape: TreasureKeyConfig holds TreasureKeyItem rows in data, each KeyID with a name,
 * description, Coin value and UpgradeKeys count.
 */
using System.Collections.Generic;

namespace Game.Common.FarmConfigData
{
    public class TreasureKeyConfig
    {
        public List<TreasureKeyItem> data;
    }

    public class TreasureKeyItem
    {
        public int KeyID;
        public string KeyName;
        public string Description;
        public int Coin;
        public int UpgradeKeys;
    }
}
