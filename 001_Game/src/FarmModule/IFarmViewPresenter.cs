/*
 * Declares a single query a farm view uses to ask whether gains should be shown.
 */
using Game.Common.FarmData;

namespace Game.FarmModule
{
    public interface IFarmViewPresenter
    {
        bool CheckIsShowGains();
    }
}
