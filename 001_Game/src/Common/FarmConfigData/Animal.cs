/*
 * Config shape: AnimalConfig holds AnimalItem rows in data, each with integer weight and coin
 * values and a nested list of Item entries.
 */
using System.Collections.Generic;

namespace Game.Common.FarmConfigData
{
    public class AnimalConfig
    {
        public List<AnimalItem> data;
    }

    public class AnimalItem
    {
        public int AnimalNo;
        public int BabyCoin;
        public int Growth;
        public int MinWeight;
        public int MaxWeight;
        public string Description;
        public string AnimalName;
        public int CoinPerKG;
        public List<FarmConfigData.Item> AnimalItems;
    }
}
