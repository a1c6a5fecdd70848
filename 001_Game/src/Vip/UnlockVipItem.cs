/*
 * Plain data holder for one VIP unlock entry: daily flag, count and level.
 */
namespace Game.Vip
{
        public class UnlockVipItem
        {
            public bool isEveryday;
            public int count;
            public int level;
        }
    
}
