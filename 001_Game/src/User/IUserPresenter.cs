/*
 * Declares user screen handlers for level up, close, RealConfirm, share, VIP and editing the sign
 * text.
 */
using Game.Common.FarmConfigData;
using UnityEngine;

namespace Game.User
{
    public interface IUserPresenter
    {
        void OnLevelUpClick();
        void OnCloseClick();
        void OnRealConfirmClick();
        void OnShareClick();
        void OnEditSignChange(string sign);
        void OnVipClick();
    }
}
