namespace Game.Common
{
    /// <summary>
    /// 道具ID类型
    /// </summary>
    public class ItemFromId
    {
        // 农作物
        public const int Crop= 1;
        // 种子
        public const int Seed = 2;
        // 动物
        public const int Animal = 3;
        // 货币
        public const int Currency = 4;
        // 奖励
        public const int Reward = 5;
        // 狗
        public const int Dog = 6;
        // 钥匙
        public const int Key = 8;
        // 宝物
        public const int Treasure = 9;
        // 商品
        public const int Goods = 10;
        // 饲料
        public const int Feed = 11;
        // 防护手套
        public const int Glove = 12;
    }
}
