/*
 * Supplies the item-card list view: it holds the ItemCardItem list, reports its count, creates
 * EquipListItem rows and fills them by index. It also relays buy clicks to the presenter's
 * OnEquipBuy with the index and its card. A null list shows no rows.
 */
using Game.Common.FarmConfigData;
using Game.Common.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Shop
{
    /// <summary>
    /// 道具卡商品 视图list数据提供器
    /// </summary>
    public class EquipListAdpater : IUIListAdapter<EquipListItem>
    {
        /// <summary>
        /// 所有数据类
        /// </summary>
        private List<ItemCardItem> _data;

        private IShopPresenter presenter;

        public EquipListAdpater()
        { }

        /// <summary>
        /// 设置数据
        /// </summary>
        public void SetData(List<ItemCardItem> data)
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
        public EquipListItem OnElementBind(RectTransform transform)
        {
            EquipListItem element = new EquipListItem();
            element.Init(transform);
            // The captured element is read when the button is clicked, so its current index is
            // used even after the list view has reassigned the row.
            element.btnBuy.onClick.AddListener(() => OnBuyClick(element.index));
            return element;
        }

        /// <summary>
        /// 重绘
        /// </summary>
        public void OnElementRepaint(int index, EquipListItem element)
        {
            element.Repaint();
        }

        /// <summary>
        /// 更新一个元素
        /// </summary>
        public void OnElementUpdate(int index, EquipListItem element)
        {
            // The index must be below GetElementCount(); no range check is made here.
            element.UpdateData(_data[index]);
        }

        private void OnBuyClick(int index)
        {
            ItemCardItem data = _data[index];
            // Clicks arriving before a presenter is set do nothing.
            if (presenter != null) {
                presenter.OnEquipBuy(index, data);
            }
        }

    }
}
