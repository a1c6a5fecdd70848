/*
 * Holds the ranch's food count as a notifying data value.
 */
using Framework.Data;

namespace Game.Ranch
{
    public class RanchInfo
    {
        public NotifyData<int> FoodCount;
    }
}
