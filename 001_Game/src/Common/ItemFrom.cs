namespace Game.Common
{
    /// <summary>
    /// Item source codes under the names the warehouse, mission, ranch and reward screens use;
    /// the values are those of ItemFromId.
    /// </summary>
    public class ItemFrom
    {
        public const int 种子 = ItemFromId.Seed;
        public const int 作物 = ItemFromId.Crop;
        public const int 宝箱 = ItemFromId.Treasure;
        public const int 钥匙 = ItemFromId.Key;
        // Ores and dog food are goods.
        public const int 宝石 = ItemFromId.Goods;
        public const int 狗 = ItemFromId.Dog;

        public const int Fruit = ItemFromId.Crop;
        public const int Seed = ItemFromId.Seed;
        public const int Crop = ItemFromId.Crop;
        public const int Keep = ItemFromId.Key;
        public const int Feeds = ItemFromId.Feed;
        // No code in the tree names water; 7 is the one ItemFromId leaves free.
        public const int water = 7;
        // Cards that add days.
        public const int Calender = ItemFromId.Glove;
    }
}
