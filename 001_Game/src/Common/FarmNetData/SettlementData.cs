/*
 * Empty class; an instance carries nothing beyond its type.
 */
namespace Game.Common.FarmNetData
{
    public class SettlementData
    {
    }
}
