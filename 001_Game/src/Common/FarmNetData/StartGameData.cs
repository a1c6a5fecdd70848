/*
 * Plain class holding one public AdventureRoom field and no behavior.
 */
using Game.Common.FarmData;
using LitJson;

namespace Game.Common.FarmNetData
{
    public class StartGameData
    {
        public AdventureRoom AdventureRoom;
    }
}
