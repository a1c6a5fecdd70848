/*
 * Adapts a list of PlayerItemCard entries to a UI list of GloveListItem rows. The list view reads
 * the count and has each row built over a transform, with this adapter as its presenter. It then
 * fills and repaints rows by index. Glove use clicks from a row come back through OnGloveUse to
 * the handler set with SetHandler.
 */
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Warehouse
{
    public class GloveListAdapter : IUIListAdapter<GloveListItem>, IGloveListPresenter
    {
        private List<PlayerItemCard> itemCards;
        private IGloveListPresenter handler;

        public void SetHandler(IGloveListPresenter presenter)
        {
            this.handler = presenter;
        }

        public int GetElementCount()
        {
            // No cards stored yet means an empty list.
            if (itemCards == null) { return 0; }
            return itemCards.Count;
        }

        public void Init(List<PlayerItemCard> itemCards)
        {
            this.itemCards = itemCards;
        }

        public GloveListItem OnElementBind(RectTransform transform)
        {
            var element = new GloveListItem();

            element.Init(transform);

            element.SetPresenter(this);

            return element;
        }

        public void OnElementRepaint(int index, GloveListItem element)
        {
            var item = element as GloveListItem;
            item.Repaint();
        }

        public void OnElementUpdate(int index, GloveListItem element)
        {
            var item = element as GloveListItem;
            // index must be below the number of stored cards.
            item.UpdateData(itemCards[index]);
        }

        public void OnGloveUse(int index, PlayerItemCard data)
        {
            // The handler has to be set before the first use click arrives.
            handler.OnGloveUse(index, data);
        }
    }
}
