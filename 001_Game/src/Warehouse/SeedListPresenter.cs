/*
 * Connects seed Items to a UI list of SeedListItem rows. The list view gets the count, rows built
 * with this object as presenter, and fill and repaint by index. Detail clicks from rows pass
 * through OnDetailSeed to the handler set with SetHandler.
 */
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Warehouse
{
    public class SeedListPresenter : IUIListAdapter<SeedListItem>, ISeedListPresenter
    {
        private List<Item> items;
        private ISeedListPresenter handler;

        public void SetHandler(ISeedListPresenter presenter)
        {
            this.handler = presenter;
        }

        public int GetElementCount()
        {
            // With no list stored, the count is zero.
            if (items == null) { return 0; }
            return items.Count;
        }

        public void Init(List<Item> items)
        {
            this.items = items;
        }

        public SeedListItem OnElementBind(RectTransform transform)
        {
            var element = new SeedListItem();

            element.Init(transform);

            element.SetPresenter(this);

            return element;
        }

        public void OnElementRepaint(int index, SeedListItem element)
        {
            var item = element as SeedListItem;
            item.Repaint();
        }

        public void OnElementUpdate(int index, SeedListItem element)
        {
            var item = element as SeedListItem;
            // index must be below the stored list's count.
            item.UpdateData(items[index]);
        }


        public void OnDetailSeed(int index, Item data)
        {
            // SetHandler must be called before a detail click is relayed.
            handler.OnDetailSeed(index, data);
        }
    }
}
