/*
 * Config shape: RealProductExchangeConfig holds rows in data, each giving a ProductID, a Coin
 * value, an ImgUrl string and a ProductName.
 */
using System.Collections.Generic;

namespace Game.Common.FarmConfigData
{
    public class RealProductExchangeConfig
    {
        public List<RealProductExchangeItem> data;
    }

    public class RealProductExchangeItem
    {
        public int ProductID;
        public int Coin;
        public string ImgUrl;
        public string ProductName;
    }
}
