/*
 * Feeds the shop's grid list: ItemListAdpater supplies the row count, binds new rows and fills
 * each row from the businessman's Item list, and ShopListItem is one row. A row's buy button comes
 * back through OnBuyClick to the presenter's OnItemBuy with the row's current index and Item.
 * Names and prices are read from GoodsConfig or TreasureKeyConfig in the cache according to
 * ItemFrom.
 */
using Game.Common.FarmConfigData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Framework.Core;
using Game.Common;
using Game.Common.FarmData;

namespace Game.ItemShop
{
    public class ItemListAdpater : IUIListAdapter
    {
        /// <summary>
        /// Holds the list given to SetData by reference, so stock changes made to its Items show on
        /// refresh.
        /// </summary>
        private System.Collections.Generic.List<Item> _data;
        private IShopPresenter presenter;
    
        public ItemListAdpater()
        {
        }

        public void SetData(System.Collections.Generic.List<Item> data)
        {
            _data = data;
        }

        public void SetPresenter(IShopPresenter presenter)
        {
            this.presenter = presenter;
        }

        public int GetElementCount()
        {
            // With no data yet, as before the first SetData, the list is empty.
            if (_data == null)
            {
                return 0;
            }
            return _data.Count;
        }

        public UIListElement OnElementBind(RectTransform transform)
        {
            ShopListItem element = new ShopListItem();
            element.Init(transform);
            // The listener reads element.index when clicked, not at bind time, so a reused row
            // buys the item it currently shows.
            element.btnBuy.onClick.AddListener(() =>
            {
                OnBuyClick(element.index);
            });
            return element;
        }

        /// <summary>
        /// Repaint plays the row's entry animation; OnElementUpdate below fills in its content.
        /// </summary>
        public void OnElementRepaint(int index, UIListElement element)
        {
            ShopListItem item = element as ShopListItem;
            item.Repaint();
        }

        public void OnElementUpdate(int index, UIListElement element)
        {
            ShopListItem item = element as ShopListItem;
            item.UpdateData(_data[index]);
        }

        private void OnBuyClick(int index)
        {
            Item data = _data[index];
            if (presenter != null)
            {
                presenter.OnItemBuy(index, data);
            }
        }
    }

    public class ShopListItem : UIListElement
    {
        private Text _labelName;
        private Text _labelCost;
        private Image _spriteIcon;
        public Button btnBuy;
        private Transform _nodeBuy;
        private Transform _nodeBuyDisable;
        private Item _data;
        private Transform _nodeContent;

        public ShopListItem()
        {
        }

        public void Repaint()
        {
            // DOComplete finishes any running tween first, so repeated repaints do not stack
            // movements.
            _nodeContent.DOComplete();
            _nodeContent.localPosition = new Vector3(0, -452);
            // 0.7^3 is 0.343, so each row waits 0.0343 s longer than the one before: row 0 starts
            // at once, row 2 after about 0.069 s.
            float delay = 0.1f * this.index * Mathf.Pow(0.7f, 3);
            _nodeContent.DOLocalMove(Vector3.zero, 0.35f).SetDelay(delay);
        }

        public void UpdateData(Item data)
        {
            if (data == null) return;
            _data = data;
            string name = string.Empty;
            int cost = 0;
            if (_data.ItemFrom == (int)ItemType.Goods)
            {
                // ItemID 4 and 5 have fixed names; any other Goods ID gets the third name.
                switch (data.ItemID)
                {
                    case 4:
                    name = "铜矿石";
                    break;
                    case 5:
                    name = "银矿石";
                    break;
                    default:
                    name = "金矿石";
                    break;
                }
                GoodsConfig gc = CacheManager.GetData<GoodsConfig>();
                GoodsItem gi = gc.data.Find(x => x.ItemID == _data.ItemID);
                cost = gi.Coin;
            }
            else if (_data.ItemFrom == (int)ItemType.TreasureKey)
            {
                TreasureKeyConfig tkc = CacheManager.GetData<TreasureKeyConfig>();
                TreasureKeyItem tki = tkc.data.Find(x => x.KeyID == _data.ItemID);
                name = tki.KeyName;
                cost = tki.Coin;
            }
            _labelName.text = name;
            _labelCost.text = cost.ToString();
            string iconPath = IconUtil.GetItemIconPath(data.ItemFrom, data.ItemID);
            Sprite icon = Manager<ResManager>.Instance.Load<Sprite>(iconPath);
            _spriteIcon.sprite = icon;
            // SetNativeSize followed by a 0.6 scale shows each icon at 60% of its sprite's size.
            _spriteIcon.SetNativeSize();
            _spriteIcon.transform.localScale = 0.6f * Vector3.one;
        }

        /// <summary>
        /// Caches the row's child nodes; btnBuy must be set here before OnElementBind adds its
        /// listener.
        /// </summary>
        protected override void OnBind()
        {
            _nodeContent = transform.Find("Content");
            _labelName = transform.Find("Content/LabelName").GetComponent<Text>();
            _labelCost = transform.Find("Content/LabelCost").GetComponent<Text>();
            _spriteIcon = transform.Find("Content/Sprite").GetComponent<Image>();
            _nodeBuy = transform.Find("Content/BtnBuy");
            _nodeBuyDisable = transform.Find("Content/BtnBuyDisable");
            btnBuy = _nodeBuy.GetComponent<Button>();
        }
    }

}
