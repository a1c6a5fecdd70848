/*
 * Feeds a list of CropItem entries to a recycling UI list of BuyCropListItem rows and routes each
 * row's buy button to the presenter. The list reads the count, binds a row once per RectTransform,
 * then updates and repaints rows by index. SetData supplies the rows and SetPresenter the click
 * target.
 */
using System.Collections.Generic;
using Game.Common.FarmConfigData;
using UnityEngine;

namespace Game.Goods
{
    /// <summary>
    /// 买作物列表适配器
    /// </summary>
    public class BuyCropListAdapter : Common.UI.IUIListAdapter<BuyCropListItem>
    {
        private IGoodsPresenter presenter;
        private List<CropItem> data;

        public BuyCropListAdapter()
        {
        }

        public void SetPresenter(IGoodsPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void SetData(List<CropItem> data)
        {
            this.data = data;
        }

        public int GetElementCount()
        {
            // A null list counts as empty, so the list shows no rows before SetData is called.
            if (data == null)
            {
                return 0;
            }
            return data.Count;
        }

        public BuyCropListItem OnElementBind(RectTransform transform)
        {
            var element = new BuyCropListItem();
            element.Init(transform);
            // element.index is read when the click happens, not when the row is bound, so a reused
            // row reports the entry it currently shows.
            element.btnBuy.onClick.AddListener(() => OnBuyClick(element));
            return element;
        }

        public void OnElementRepaint(int index, BuyCropListItem element)
        {
            element.Repaint();
        }

        public void OnElementUpdate(int index, BuyCropListItem element)
        {
            element.UpdateData(data[index]);
        }

        private void OnBuyClick(BuyCropListItem element)
        {
            int index = element.index;
            if (presenter != null)
            {
                presenter.OnCropBuy(index, data[index]);
            }
        }
    }
}
