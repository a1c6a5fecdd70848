/*
 * Declares VIP screen handlers for closing, level paging and recharge.
 */
using Game.Common.FarmConfigData;
using UnityEngine;

namespace Game.Vip
{
    public interface IVipPresenter
    {
        void OnCloseClick();
        void OnPreLevelClick();
        void OnNextLevelClick();
        void OnRechargeClick();
    }
}
