/*
 * Feeds crop items into a grid list view. It reports the row count, creates CropItem cells and
 * fills each cell from the list by row index. A click on a cell sends that row's item to the
 * presenter.
 */
using System.Collections.Generic;
using Framework.Core;
using Game.Common.UI;
using UnityEngine;

namespace Game.Ranch
{
    public class CropListAdapter : IUIListAdapter
    {
        private List<Game.Common.FarmConfigData.Item> _items;
        private IRanchPresenter _presenter;
        
        public void SetData(List<Game.Common.FarmConfigData.Item> items)
        {
            _items = items;
        }

        public void SetPresenter(IRanchPresenter presenter)
        {
            _presenter = presenter;
        }

        public int GetElementCount()
        {
            // Returns an empty list before SetData is called, rather than failing.
            if (_items == null) return 0;
            return _items.Count;
        }

        public UIListElement OnElementBind(RectTransform transform)
        {
            CropItem element = new CropItem();
            element.Init(transform);
            // The listener is attached once when the cell is created. It reads element.index when
            // clicked, so a reused cell reports the row it currently shows.
            element.btn.onClick.AddListener(()=>
            {
                OnCropItemClick(element);
            });
            return element;
        }

        public void OnElementRepaint(int index, UIListElement element)
        {
            
        }

        public void OnElementUpdate(int index, UIListElement element)
        {
            CropItem item = element as CropItem;
            var data = _items[index];
            item.UpdateData(data);
        }
        
        /// <summary>
        /// The presenter is checked for null, so clicks before SetPresenter are ignored.
        /// </summary>
        private void OnCropItemClick(CropItem element)
        {
            int index = element.index;
            var item = _items[index];
            if (_presenter != null)
            {
                _presenter.OnCropItemSelect(item);
            }
        }
    }
}
