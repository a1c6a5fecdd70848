/*
 * Config shape: ItemCardConfig holds ItemCardItem rows in data, each card with a Type and a list
 * of Item entries. Coin is stored as a string here, unlike the integer Coin in the other rows.
 */
using System;
using System.Collections.Generic;

namespace Game.Common.FarmConfigData
{
    public class ItemCardConfig
    {
        public List<ItemCardItem> data;
    }

    public class ItemCardItem
    {
        public int CardID;
        public string CardName;
        public int Type;
        public string Description;
        public string Coin;
        public List<Item> GameItems;
        // type=7时候刷新时间
        public string Day;
        // type=7时候致伤概率
        public int InjuryRadio;
        // type=7时候最小匹配值(千分比)
        public float MinRate;
        // type=7时候最大匹配值(千分比)
        public float MaxRate;
    }
}
