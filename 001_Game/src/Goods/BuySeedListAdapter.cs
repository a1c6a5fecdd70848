/*
 * Feeds a list of crop config entries to a grid list widget of seed items and routes each item's
 * buy button back to the presenter with that item's index and crop entry.
 */
using Framework.Core;
using Game.Common.FarmConfigData;
using Game.Common.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Goods
{
	public class BuySeedListAdapter : IUIListAdapter<BuySeedListItem>
    {
        IGoodsPresenter presenter;
        List<CropItem> data;

        public BuySeedListAdapter()
		{
		}

        public void SetPresenter(IGoodsPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void SetData(List<CropItem> data)
        {
            this.data = data;
        }

        public int GetElementCount()
        {
            if(data == null)
            {
                return 0;
            }
            return data.Count;
        }

        /// <summary>
        /// Runs once for each item view the widget creates. The click handler reads element.index
        /// when the click happens, so it reports whatever row the item holds at that moment.
        /// </summary>
        public BuySeedListItem OnElementBind(RectTransform transform)
        {
            BuySeedListItem element = new BuySeedListItem();
            element.Init(transform);
            element.btnBuy.onClick.AddListener(() => OnBuyClick(element));
            return element;
        }

        public void OnElementRepaint(int index, BuySeedListItem element)
        {
            element.Repaint();
        }

        public void OnElementUpdate(int index, BuySeedListItem element)
        {
            // Expects SetData to have supplied a list that holds index; GetElementCount reports 0
            // while data is null.
            element.UpdateData(data[index]);
        }

        private void OnBuyClick(BuySeedListItem element)
        {
            var index = element.index;
            if (presenter != null)
            {
                // With no presenter set, the click is dropped.
                presenter.OnSeedBuy(index, data[index]);
            }
        }

    }
}
