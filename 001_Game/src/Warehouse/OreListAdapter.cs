/*
 * Feeds an Item list to a UI list of OreListItem rows: it reports the count, creates and binds
 * rows, and fills each by index. It also serves as every row's presenter, so use clicks pass
 * through it to the handler given to SetHandler.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Common.UI;
using Game.Common.FarmConfigData;

namespace Game.Warehouse
{
    public class OreListAdapter : IUIListAdapter<OreListItem>,IOreListPresenter
    {
        private List<Item> items;
        private IOreListPresenter presenter;

        public void SetHandler(IOreListPresenter presenter)
        {
            this.presenter = presenter;
        }

        public int GetElementCount()
        {
            // An adapter with no list yet reports zero rows.
            return items == null ? 0 : items.Count;
        }

        public void Init(List<Item> items)
        {
            this.items = items;
        }

        public OreListItem OnElementBind(RectTransform transform)
        {
            var item = new OreListItem();
            item.Init(transform);
            item.SetPresenter(this);
            return item;
        }

        public void OnElementRepaint(int index, OreListItem element)
        {
            OreListItem oreListItem = element as OreListItem;
            oreListItem.Repaint();
        }

        public void OnElementUpdate(int index, OreListItem element)
        {
            element.UpdateData(items[index]);
        }


        public void OnOreUse(int index, Item data)
        {
            // The handler is called without a null check, so SetHandler must come before any use
            // click.
            presenter.OnOreUse(index, data);
        }
    }
}
