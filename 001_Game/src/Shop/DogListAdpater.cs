/*
 * Connects the dog-shop list view to its data. It counts and indexes a List of DogItem, builds
 * DogListItem rows on demand, and reports buy clicks to the presenter through OnDogBuy. A null or
 * unset list gives zero rows.
 */
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Shop
{
    /// <summary>
    /// 狗商品 视图list数据提供器
    /// </summary>
    public class DogListAdpater : IUIListAdapter<DogListItem>
    {
        /// <summary>
        /// 所有数据类
        /// </summary>
        private List<DogItem> _data;

        private IShopPresenter presenter;

        public DogListAdpater()
        { }

        /// <summary>
        /// 设置数据
        /// </summary>
        public void SetData(List<DogItem> data)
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
        public DogListItem OnElementBind(RectTransform transform)
        {
            DogListItem element = new DogListItem();
            element.Init(transform);
            // element.index is read at click time, so a recycled row sends the index it currently
            // displays rather than the one it had when bound.
            element.btnBuy.onClick.AddListener(() => OnBuyClick(element.index));
            return element;
        }

        /// <summary>
        /// 重绘
        /// </summary>
        public void OnElementRepaint(int index, DogListItem element)
        {
            element.Repaint();
        }

        /// <summary>
        /// 更新一个元素
        /// </summary>
        public void OnElementUpdate(int index, DogListItem element)
        {
            // The index must be below GetElementCount(); the list is indexed directly with no
            // bounds check.
            element.UpdateData(_data[index]);
        }

        private void OnBuyClick(int index)
        {
            DogItem data = _data[index];
            // A click before SetPresenter is silently dropped.
            if (presenter != null) {
                presenter.OnDogBuy(index, data);
            }
        }

    }
}
