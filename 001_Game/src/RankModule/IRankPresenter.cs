/*
 * Declares rank handlers for tab change, viewing a list of reward Items, and the player's own
 * adventure and animal rewards.
 */
using System.Collections.Generic;
using Game.Common.FarmConfigData;

namespace Game.RankModule
{
    public interface IRankPresenter
    {
        void OnCloseClick();
        void OnToggleGroupViewsChange(int index);
        void OnRankRewardClick(List<Item> items);
        void OnSelfAdventureRewardClick();
        void OnSelfAnimalRewardClick();
    }
}
