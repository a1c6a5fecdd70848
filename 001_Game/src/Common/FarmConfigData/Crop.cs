/*
 * Config shape: CropConfig holds CropItem rows in data, one per CropNo, with integer coin and
 * experience values, a MinGains to MaxGains range, and display text for name, description and
 * rate.
 */
using System.Collections.Generic;

namespace Game.Common.FarmConfigData
{
    public class CropConfig
    {
        public List<CropItem> data;
    }

    public class CropItem
    {
        public int CropNo;
        public int Growth;
        public int StealExp;
        public int Exp;
        public int Rate;
        public int Coin;
        public int SeedCoin;
        public int MinGains;
        public int MaxGains;
        public string Description;
        public string CropName;
        public string RateText;
    }
}
