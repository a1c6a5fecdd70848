/*
 * Config shape: GoodsConfig holds GoodsItem rows in data, each an ItemID with a name, description
 * and Coin value.
 */
using System.Collections.Generic;

namespace Game.Common.FarmConfigData
{
    public class GoodsConfig
    {
        public List<GoodsItem> data;
    }

    public class GoodsItem
    {
        public int ItemID;
        public string ItemName;
        public string Description;
        public int Coin;
    }
}
