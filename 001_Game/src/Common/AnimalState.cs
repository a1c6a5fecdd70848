/*
 * Integer animal state codes compared against LiveStock.AnimalState; the values jump from 6 to 10.
 */
namespace Game.Common
{
    public class AnimalState
    {
        public const int 成长 = 0;
        public const int 出栏 = 1;
        public const int 等待对战匹配 = 2;
        public const int 等待竞赛开始 = 3;
        public const int 战斗中 = 4;
        public const int 战斗结束 = 5;
        public const int 拍卖中 = 6;
        public const int 战死 = 10;
        public const int 卖出 =11;
    }
}
