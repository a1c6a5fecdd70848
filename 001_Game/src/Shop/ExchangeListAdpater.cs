/*
 * Adapter between the physical-goods exchange list view and its RealProductExchangeItem data. The
 * list view asks it for a count, for new ExchangeListItem rows, and for row updates by index. Each
 * row's buy button is routed back here and on to the presenter's OnExchangeBuy. Until SetData
 * supplies a list, the count is zero.
 */
using Game.Common.FarmConfigData;
using Game.Common.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Shop
{
    /// <summary>
    /// 实物兑换 视图list数据提供器
    /// </summary>
    public class ExchangeListAdpater : IUIListAdapter<ExchangeListItem>
    {
        /// <summary>
        /// 所有数据类
        /// </summary>
        private List<RealProductExchangeItem> _data;

        private IShopPresenter presenter;

        public ExchangeListAdpater()
        { }

        /// <summary>
        /// 设置数据
        /// </summary>
        public void SetData(List<RealProductExchangeItem> data)
        {
            _data = data;
        }

        /// <summary>
        /// 设置逻辑层
        /// </summary>
        public void SetPresenter(IShopPresenter presenter)
        {
            this.presenter = presenter;
        }

        /// <summary>
        /// 元素数量
        /// </summary>
        public int GetElementCount()
        {
            if (null == _data)
                return 0;
            return _data.Count;
        }

        /// <summary>
        /// 绑定一个元素
        /// </summary>
        public ExchangeListItem OnElementBind(RectTransform transform)
        {
            ExchangeListItem element = new ExchangeListItem();
            element.Init(transform);
            // Because the lambda captures the row object and reads its index only on click, reused
            // rows report their current position.
            element.btnBuy.onClick.AddListener(() => OnBuyClick(element.index));
            return element;
        }

        /// <summary>
        /// 重绘
        /// </summary>
        public void OnElementRepaint(int index, ExchangeListItem element)
        {
            element.Repaint();
        }

        /// <summary>
        /// 更新一个元素
        /// </summary>
        public void OnElementUpdate(int index, ExchangeListItem element)
        {
            // Nothing checks the range, so the index must be below GetElementCount().
            element.UpdateData(_data[index]);
        }

        private void OnBuyClick(int index)
        {
            RealProductExchangeItem data = _data[index];
            // With no presenter set, the click has no effect.
            if (presenter != null) {
                presenter.OnExchangeBuy(index, data);
            }
        }

    }
}
