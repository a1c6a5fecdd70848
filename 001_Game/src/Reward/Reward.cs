/*
 * Runs the reward popup. OnLoad creates the RewardView and binds this module as its presenter,
 * OnOpen filters the items and shows them, and closing hides the view and posts "item.received".
 */
using Game.Common;
using Framework.Core;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Reward
{
    public class Reward : Module, IRewardPresenter
    {
        private RewardView _rewardView;

        public Reward()
        {
        }

        public override void OnLoad(Bundle bundle)
        {
            RectTransform entity = Manager<ViewManager>.Instance.LoadViewEntity("RewardView", null);
            _rewardView = new RewardView(entity);
            _rewardView.BindPresenter(this);
        }

        public override void OnUnload(Bundle bundle)
        {
            Manager<ViewManager>.Instance.UnloadViewEntity("RewardView", null);
        }

        public override void OnOpen(Bundle bundle)
        {
            List<Game.Common.FarmConfigData.Item> rewardItems = bundle.ObjectValue as List<Game.Common.FarmConfigData.Item>;
            // Walks backwards so that removing an entry does not shift the entries still to be
            // checked; zero-count items are removed from the caller's own list before display.
            for (int i = rewardItems.Count - 1; i >= 0; --i)
            {
                var item = rewardItems[i];
                if (item.ItemCount == 0)
                {
                    rewardItems.Remove(item);
                }
            }

            _rewardView.SetRewards(rewardItems);
            _rewardView.Show();
        }

        public override void OnClose(Bundle bundle)
        {
            _rewardView.Hide();

            // Posted on every close, after the view is hidden.
            Framework.Core.EventManager.Post("item.received", null);
        }

        public void OnCloseClick()
        {
            CloseModule("Reward", null);
        }
    }
}
