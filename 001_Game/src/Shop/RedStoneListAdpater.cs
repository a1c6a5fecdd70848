/*
 * Data provider for the red-stone recharge list view. It keeps the RechargeItem list, answers how
 * many rows exist, binds and updates RedStoneListItem rows, and passes buy clicks to the
 * presenter's OnRedStoneBuy together with the index and offer. An unset or null list means an
 * empty list.
 */
using Game.Common.FarmConfigData;
using Game.Common.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Shop
{
    /// <summary>
    /// 元宝商品 视图list数据提供器
    /// </summary>
    public class RedStoneListAdpater : IUIListAdapter<RedStoneListItem>
    {
        /// <summary>
        /// 所有数据类
        /// </summary>
        private List<RechargeItem> _data;

        private IShopPresenter presenter;

        public RedStoneListAdpater()
        { }

        /// <summary>
        /// 设置数据
        /// </summary>
        public void SetData(List<RechargeItem> data)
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
        public RedStoneListItem OnElementBind(RectTransform transform)
        {
            RedStoneListItem element = new RedStoneListItem();
            element.Init(transform);
            // element.index is evaluated when the click fires, so a row reused for another offer
            // reports that offer's index.
            element.btnBuy.onClick.AddListener(() => OnBuyClick(element.index));
            return element;
        }

        /// <summary>
        /// 重绘
        /// </summary>
        public void OnElementRepaint(int index, RedStoneListItem element)
        {
            element.Repaint();
        }

        /// <summary>
        /// 更新一个元素
        /// </summary>
        public void OnElementUpdate(int index, RedStoneListItem element)
        {
            // The index has to be below GetElementCount(); the list is indexed directly.
            element.UpdateData(_data[index]);
        }

        private void OnBuyClick(int index)
        {
            RechargeItem data = _data[index];
            // Before a presenter is set, buy clicks are ignored.
            if (presenter != null) {
                presenter.OnRedStoneBuy(index, data);
            }
        }

    }
}
