/*
 * Connects a list of dog-related Items to a UI list of DogListItem rows. It creates, fills and
 * animates rows when the list view asks. Rows report use clicks to this object, which passes them
 * on to the handler from SetHandler.
 */
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Warehouse
{
    public class DogListPresenter : IUIListAdapter<DogListItem>, IDogListPresenter
    {
        private List<Item> items;
        private IDogListPresenter handler;

        public void SetHandler(IDogListPresenter presenter)
        {
            this.handler = presenter;
        }

        public int GetElementCount()
        {
            // There are zero rows until Init gives a non-null list.
            if (items == null) { return 0; }
            return items.Count;
        }

        public void Init(List<Item> items)
        {
            this.items = items;
        }

        public DogListItem OnElementBind(RectTransform transform)
        {
            var element = new DogListItem();

            element.Init(transform);

            element.SetPresenter(this);

            return element;
        }

        public void OnElementRepaint(int index, DogListItem element)
        {
            var item = element as DogListItem;
            item.Repaint();
        }

        public void OnElementUpdate(int index, DogListItem element)
        {
            var item = element as DogListItem;
            // Rows are filled straight from the stored list, so index must be within its count.
            item.UpdateData(items[index]);
        }

        public void OnDogUse(int index, Item data)
        {
            // SetHandler must have run before the first use click.
            handler.OnDogUse(index, data);
        }
    }
}
