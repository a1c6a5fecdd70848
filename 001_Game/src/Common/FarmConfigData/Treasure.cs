/*
 * Config shape: TreasureConfig holds TreasureItem rows in data, each naming a KeyID and KeyCount
 * and carrying an integer Odds value.
 */
using System.Collections.Generic;

namespace Game.Common.FarmConfigData
{
    public class TreasureConfig
    {
        public List<TreasureItem> data;
    }

    public class TreasureItem
    {
        public int TreasureID;
        public string TreasureName;
        public string Description;
        public int KeyID;
        public int KeyCount;
        public int Odds;
    }
}
