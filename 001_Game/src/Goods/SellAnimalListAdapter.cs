/*
 * Adapts a list of LiveStock records to SellAnimalListItem rows. It wires each row's sell and
 * detail buttons to the presenter, passing the row's index and record. Rows are bound once per
 * RectTransform and then updated and repainted by index. SetData and SetPresenter supply the
 * records and the click target.
 */
using System.Collections.Generic;
using Game.Common.FarmData;
using UnityEngine;

namespace Game.Goods
{
    /// <summary>
    /// 出售牲畜列表适配器
    /// </summary>
    public class SellAnimalListAdapter : Common.UI.IUIListAdapter<SellAnimalListItem>
    {
        private IGoodsPresenter presenter;
        private List<LiveStock> data;

        public SellAnimalListAdapter()
        {
        }

        public void SetPresenter(IGoodsPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void SetData(List<LiveStock> data)
        {
            this.data = data;
        }

        public int GetElementCount()
        {
            if (data == null)
            {
                // A null list counts as empty, so no rows are shown before SetData.
                return 0;
            }
            return data.Count;
        }

        public SellAnimalListItem OnElementBind(RectTransform transform)
        {
            var element = new SellAnimalListItem();
            element.Init(transform);
            // Both handlers read element.index at click time, so a reused row reports the record
            // it currently shows, looked up in the current data list.
            element.btnSell.onClick.AddListener(() => OnSellClick(element));
            element.btnDetail.onClick.AddListener(() => OnDetailClick(element));
            return element;
        }

        public void OnElementRepaint(int index, SellAnimalListItem element)
        {
            element.Repaint();
        }

        public void OnElementUpdate(int index, SellAnimalListItem element)
        {
            // This relies on index being below GetElementCount for the current list.
            element.UpdateData(data[index]);
        }

        private void OnSellClick(SellAnimalListItem element)
        {
            int index = element.index;
            if (presenter != null)
            {
                presenter.OnAnimalSell(index, data[index]);
            }
        }

        private void OnDetailClick(SellAnimalListItem element)
        {
            int index = element.index;
            if (presenter != null)
            {
                // Without a presenter, detail clicks are ignored, just like sell clicks.
                presenter.OnAnimalDetail(index, data[index]);
            }
        }
    }
}
