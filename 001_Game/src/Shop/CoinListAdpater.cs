/*
 * Feeds the coin-exchange list view. It holds the item list, reports its size, creates and fills
 * row objects, and forwards buy clicks to the presenter with the row index and its item. A null
 * list from SetData counts as empty.
 */
using Game.Common.FarmConfigData;
using Game.Common.UI;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Shop
{
    /// <summary>
    /// 阳光币商品 视图list数据提供器
    /// </summary>
    public class CoinListAdpater : IUIListAdapter<CoinListItem>
    {
        /// <summary>
        /// 所有数据类
        /// </summary>
        private List<CoinExchangeItem> _data;

        private IShopPresenter presenter;

        public CoinListAdpater()
        { }

        /// <summary>
        /// 设置数据
        /// </summary>
        public void SetData(List<CoinExchangeItem> data)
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
        public CoinListItem OnElementBind(RectTransform transform)
        {
            CoinListItem element = new CoinListItem();
            element.Init(transform);
            // The lambda reads element.index when the click happens, not when the row is bound, so
            // a row reused for another position reports the position it now shows.
            element.btnBuy.onClick.AddListener(() => OnBuyClick(element.index));
            return element;
        }

        /// <summary>
        /// 重绘
        /// </summary>
        public void OnElementRepaint(int index, CoinListItem element)
        {
            element.Repaint();
        }

        /// <summary>
        /// 更新一个元素
        /// </summary>
        public void OnElementUpdate(int index, CoinListItem element)
        {
            // There is no bounds check here, so index must be below GetElementCount().
            element.UpdateData(_data[index]);
        }

        private void OnBuyClick(int index)
        {
            CoinExchangeItem data = _data[index];
            // Without a presenter the click is ignored.
            if (presenter != null) {
                presenter.OnCoinBuy(index,data);
            }
        }

    }
}
