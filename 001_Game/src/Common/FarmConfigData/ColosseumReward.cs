/*
 * Config shape: ColosseumRewardConfig holds rows in data, each listing reward Item entries for one
 * Rank and AnimalNo.
 */
using System.Collections.Generic;

namespace Game.Common.FarmConfigData
{
    public class ColosseumRewardConfig
    {
        public List<ColosseumRewardItem> data;
    }
    public class ColosseumRewardItem
    {
        public int Rank;
        public int AnimalNo;
        public List<Item> RewardItems;
    }
}
