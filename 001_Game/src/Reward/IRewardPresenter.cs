/*
 * Declares the single close handler of a reward screen presenter.
 */
using UnityEngine;

namespace Game.Reward
{
    public interface IRewardPresenter
    {
        void OnCloseClick();
    }
}
