/*
 * Config shape: CoinExchangeConfig holds CoinExchangeItem rows in data, each pairing a Coin amount
 * with a Gold amount.
 */
using System.Collections.Generic;

namespace Game.Common.FarmConfigData
{
    public class CoinExchangeConfig
    {
        public List<CoinExchangeItem> data;
    }

    public class CoinExchangeItem
    {
        public int ProductID;
        public int Coin;
        public int Gold;
        public string ProductName;
    }
}
