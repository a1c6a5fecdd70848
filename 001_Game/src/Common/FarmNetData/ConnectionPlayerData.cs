/*
 * Plain class holding one public AdventureRoom field and no behavior.
 */
using LitJson;
using Game.Common.FarmData;

namespace Game.Common.FarmNetData
{
    public class ConnectionPlayerData
    {
        public AdventureRoom AdventureRoom;
    }
}
