/*
 * Serves scissors Items to a UI list of ScissorsListItem rows. It reports the count, builds rows
 * with itself as presenter, and fills and repaints rows by index. Sell clicks from rows are
 * relayed to the handler given to SetHandler.
 */
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Warehouse
{
    public class ScissorsListPresenter : IUIListAdapter<ScissorsListItem>, IScissorsListPresenter
    {
        private List<Item> items;
        private IScissorsListPresenter handler;

        public void SetHandler(IScissorsListPresenter presenter)
        {
            this.handler = presenter;
        }

        public int GetElementCount()
        {
            // A presenter that has not been initialised reports zero rows.
            if (items == null) { return 0; }
            return items.Count;
        }

        public void Init(List<Item> items)
        {
            this.items = items;
        }

        public ScissorsListItem OnElementBind(RectTransform transform)
        {
            var element = new ScissorsListItem();

            element.Init(transform);

            element.SetPresenter(this);

            return element;
        }

        public void OnElementRepaint(int index, ScissorsListItem element)
        {
            element.Repaint();
        }

        public void OnElementUpdate(int index, ScissorsListItem element)
        {
            // index has to lie within the stored list.
            element.UpdateData(items[index]);
        }

        public void OnScissorsSell(int index, Item data)
        {
            // SetHandler must run before a sell click.
            handler.OnScissorsSell(index, data);
        }
    }
}
