/*
 * Config shape: DogConfig holds DogItem rows in data; MinRate and MaxRate are floats, while the
 * other fields are integers or text.
 */
using System.Collections.Generic;

namespace Game.Common.FarmConfigData
{
    public class DogConfig
    {
        public List<DogItem> data;
    }

    public class DogItem
    {
        public int Dog;
        public float MinRate;
        public float MaxRate;
        public int Coin;
        public int Food;
        public string Description;
        public int InjuryRadio;
    }
}
