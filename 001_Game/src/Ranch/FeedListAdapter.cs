/*
 * Supplies the feed popup's horizontal list with feed items. When it fills a cell, it asks the
 * presenter for the current feed type and the selected livestock, so each cell shows data for that
 * animal. A click reads the cell's chosen count and sends the item ID and the count to the
 * presenter.
 */
using System.Collections.Generic;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.UI;
using UnityEngine;

namespace Game.Ranch
{
    public class FeedListAdapter : IUIListAdapter<FeedListItem>
    {
        private IRanchPresenter presenter;
        private List<Item> data;
        
        public void SetPresenter(IRanchPresenter presenter)
        {
            this.presenter = presenter;
        }
        
        public void SetData(List<Item> data)
        {
            this.data = data;
        }

        /// <summary>
        /// Returns 0 while no data has been set, so the list stays empty.
        /// </summary>
        public int GetElementCount()
        {
            if (data == null) return 0;
            return data.Count;
        }

        public FeedListItem OnElementBind(RectTransform transform)
        {
            FeedListItem element = new FeedListItem();
            element.Init(transform);
            element.btnFeed.onClick.AddListener(() =>
            {
                OnFeedClick(element);
            });
            return element;
        }

        public void OnElementRepaint(int index, FeedListItem element)
        {
            
        }

        /// <summary>
        /// The presenter is used without a null check, so SetPresenter must run before the list
        /// first refreshes.
        /// </summary>
        public void OnElementUpdate(int index, FeedListItem element)
        {
            var feedType = presenter.GetFeedType();
            var liveStock = presenter.GetSelectLiveStock();
            element.UpdateData(feedType, liveStock, data[index]);
        }

        private void OnFeedClick(FeedListItem element)
        {
            // The index is read when clicked, so a reused cell feeds the item of the row it shows
            // now.
            int index = element.index;
            var item = data[index];
            int count = element.GetCount();
            presenter.OnAnimalFeedConfirm(item.ItemID, count);
        }
    }
}
