/*
 * Adapts a list of inventory Item records to SellCropListItem rows and sends each sell click to
 * the presenter with the row index and its Item. The list reads the count, binds a row per
 * RectTransform, then updates and repaints rows by index. SetData and SetPresenter provide the
 * data and the click target.
 */
using System.Collections.Generic;
using Game.Common.FarmConfigData;
using UnityEngine;

namespace Game.Goods
{
    /// <summary>
    /// 出售作物列表适配器
    /// </summary>
    public class SellCropListAdapter : Common.UI.IUIListAdapter<SellCropListItem>
    {
        private IGoodsPresenter presenter;
        private List<Item> data;

        public SellCropListAdapter()
        {
        }

        public void SetPresenter(IGoodsPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void SetData(List<Item> data)
        {
            this.data = data;
        }

        public int GetElementCount()
        {
            if (data == null)
            {
                // A null list counts as empty, so nothing shows until SetData is called.
                return 0;
            }
            return data.Count;
        }

        public SellCropListItem OnElementBind(RectTransform transform)
        {
            var element = new SellCropListItem();
            element.Init(transform);
            // element.index is read at click time, so a reused row sells the Item it currently
            // displays.
            element.btnSell.onClick.AddListener(() => OnSellClick(element));
            return element;
        }

        public void OnElementRepaint(int index, SellCropListItem element)
        {
            element.Repaint();
        }

        public void OnElementUpdate(int index, SellCropListItem element)
        {
            element.UpdateData(data[index]);
        }

        private void OnSellClick(SellCropListItem element)
        {
            int index = element.index;
            if (presenter != null)
            {
                presenter.OnCropSell(index, data[index]);
            }
        }
    }
}
