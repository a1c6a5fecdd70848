/*
 * Declares share screen handlers for close, invite and claiming a reward by index.
 */
using UnityEngine;

namespace Game.Share
{
    public interface ISharePresenter
    {
        void OnCloseClick();
        void OnInviteClick();
        void OnRewardClick(int index);
    }
}
