/*
 * Adapts a list of LiveStock records to a UI list of AnimalListItem rows and relays the rows'
 * clicks. The list view asks GetElementCount for the size and has rows built, filled and animated
 * by index. Each row gets this object as its presenter, so sell and detail clicks come back here
 * and go on to the handler from SetHandler.
 */
using Game.Common;
using Game.Common.FarmData;
using Game.Common.UI;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Warehouse
{
    public class AnimalListPresenter:IUIListAdapter<AnimalListItem>, IAnimalListPresenter
    {
        private List<LiveStock> items;
        private IAnimalListPresenter handler;

        public void SetHandler(IAnimalListPresenter presenter)
        {
            this.handler = presenter;
        }

        public int GetElementCount()
        {
            // The list is empty before Init, or after Init is given null.
            if (items == null) { return 0; }
            return items.Count;
        }

        public void Init(List<LiveStock> items)
        {
            // The caller's list is kept by reference, so later edits to it show on the next
            // update.
            this.items = items;
        }

        public AnimalListItem OnElementBind(RectTransform transform)
        {
            var element = new AnimalListItem();

            element.Init(transform);

            element.SetPresenter(this);

            return element;
        }

        public void OnElementRepaint(int index, AnimalListItem element)
        {
            var item = element as AnimalListItem;
            item.Repaint();
        }

        public void OnElementUpdate(int index, AnimalListItem element)
        {
            var item = element as AnimalListItem;
            // index must be below the count returned by GetElementCount.
            item.UpdateData(items[index]);
        }

        public void OnAnimalSell(int index, LiveStock data)
        {
            // SetHandler must have been called before any click reaches here.
            handler.OnAnimalSell(index, data);
        }

        public void OnAnimalDetail(int index, LiveStock data)
        {
            handler.OnAnimalDetail(index, data);
        }
    }
}
