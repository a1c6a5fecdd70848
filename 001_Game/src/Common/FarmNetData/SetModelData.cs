/*
 * Plain class holding one public AdventurePlayer field and no behavior.
 */
using Game.Common.FarmData;
using LitJson;

namespace Game.Common.FarmNetData
{
    public class SetModelData
    {
        public AdventurePlayer AdventurePlayer;
    }
}
