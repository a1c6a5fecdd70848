/*
 * Declares single-player island contracts: a unit animation type, the game screen presenter, and
 * the IHandUpViewPresent presenter. The last has a confirm-auto handler, a stop toggle and a
 * toggle group change.
 */
using Game.Common;
using UnityEngine;

namespace Game.IslandSingleGame
{
    public enum AnimType
    {
        Idle,        // 待机
        Walk,        // 走路
        Hurt,        // 受伤
        Attack,      // 攻击
    }
    public interface IIslandSingleGamePresenter
    {
        void OnCloseClick();
        void OnDiceClick();
        void OnOverCloseClick();
        void OnSettingClick();
        void OnCancelAutoClick();
        void OnShopManClick();

    }

    public interface IHandUpViewPresent
    {
        void OnConfirmAutoClick();
        void OnToggleStopValueChange(bool isOn);
        void OnToggleGroupChange(int index);
    }
}
