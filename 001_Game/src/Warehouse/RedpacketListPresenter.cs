/*
 * Supplies red packet Items to a UI list of RedpacketListItem rows. It reports the count, creates
 * rows with this object as presenter, and fills and repaints them by index. Use clicks from rows
 * are forwarded to the handler set through SetHandler.
 */
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Warehouse
{
    public class RedpacketListPresenter : IUIListAdapter<RedpacketListItem>, IRedpacketListPresenter
    {
        private List<Item> items;
        private IRedpacketListPresenter handler;

        public void SetHandler(IRedpacketListPresenter presenter)
        {
            this.handler = presenter;
        }

        public int GetElementCount()
        {
            // There are zero rows until a non-null list is given to Init.
            if (items == null) { return 0; }
            return items.Count;
        }

        public void Init(List<Item> items)
        {
            this.items = items;
        }

        public RedpacketListItem OnElementBind(RectTransform transform)
        {
            var element = new RedpacketListItem();

            element.Init(transform);

            element.SetPresenter(this);

            return element;
        }

        public void OnElementRepaint(int index, RedpacketListItem element)
        {
            element.Repaint();
        }

        public void OnElementUpdate(int index, RedpacketListItem element)
        {
            // index must be below the stored list's count.
            element.UpdateData(items[index]);
        }

        public void OnRedpacketUse(int index, Item data)
        {
            // SetHandler must come before the first use click.
            handler.OnRedpacketUse(index, data);
        }
    }
}
