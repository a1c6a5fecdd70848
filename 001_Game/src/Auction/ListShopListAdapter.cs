/*
 * Supplies the listing panel's grid with rows built from a mixed list of owned animals and items,
 * and reports each row click to the presenter as that row's index. The presenter must be set
 * before rows update, because each update asks it which index is selected.
 */
using Game.Common.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Auction {
    public class ListShopListAdapter : IUIListAdapter<ListShopListItem> {
        private List<object> data;

        private IAuctionPresenter presenter;

        public ListShopListAdapter() { }

        public void SetPresenter(IAuctionPresenter presenter) {
            this.presenter = presenter;
        }

        public void Init(List<object> data) {
            this.data = data;
        }

        public int GetElementCount() {
            if (data == null) {
                return 0;
            }
            return data.Count;
        }

        public ListShopListItem OnElementBind(RectTransform transform) {
            ListShopListItem listElement = new ListShopListItem();
            listElement.Init(transform);
            listElement.btn.onClick.AddListener(() => {
                onClick(listElement);
            });

            return listElement;
        }

        public void OnElementRepaint(int index, ListShopListItem element) {
        }

        public void OnElementUpdate(int index, ListShopListItem element) {
            // 更新动物信息
            ListShopListItem item = (ListShopListItem)element;
            // The presenter is asked on every update, so refreshing the grid after the selection
            // changes moves the highlight.
            int selectIndex = this.presenter.GetSelectItemIndex();
            item.updateData(selectIndex, data[index]);
        }

        /// <summary>
        /// Uses the element's current index, so the presenter receives the clicked row's position
        /// in data.
        /// </summary>
        private void onClick(ListShopListItem element) {
            int selectIndex = element.index;
            presenter.OnListShopItemClick(selectIndex);
        }
    }
}
