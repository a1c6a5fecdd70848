/*
 * Serves a list of crop Items to a UI list of CropListItem rows. It reports the count, builds rows
 * over a transform, fills them by index and runs the slide-in repaint. Each row's presenter is
 * this object, which passes sell clicks on to the handler set with SetHandler.
 */
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Warehouse
{
    public class CropListPresenter : IUIListAdapter<CropListItem>, ICropListPresenter
    {
        private List<Item> items;
        private ICropListPresenter handler;

        public void SetHandler(ICropListPresenter presenter)
        {
            this.handler = presenter;
        }

        public int GetElementCount()
        {
            // A presenter with no list yet reports zero rows.
            if (items == null) { return 0; }
            return items.Count;
        }

        public void Init(List<Item> items)
        {
            this.items = items;
        }

        public CropListItem OnElementBind(RectTransform transform)
        {
            var element = new CropListItem();

            element.Init(transform);

            element.SetPresenter(this);

            return element;
        }

        public void OnElementRepaint(int index, CropListItem element)
        {
            var item = element as CropListItem;
            item.Repaint();
        }

        public void OnElementUpdate(int index, CropListItem element)
        {
            var item = element as CropListItem;
            // index must lie within the stored list.
            item.UpdateData(items[index]);
        }

        public void OnCropSell(int index, Item data)
        {
            // SetHandler has to be called before a sell click is forwarded.
            handler.OnCropSell(index, data);
        }
    }
}
