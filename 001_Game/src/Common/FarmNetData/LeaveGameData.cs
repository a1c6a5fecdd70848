/*
 * Empty class; an instance carries nothing beyond its type.
 */
using LitJson;

namespace Game.Common.FarmNetData
{
    public class LeaveGameData
    {

    }
}
