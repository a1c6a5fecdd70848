/*
 * Draws one choice in the listing panel. A LiveStock entry shows its animal name, its weight in 斤,
 * an animal icon and the sign node. Any other entry is treated as an Item and shows a key name, a
 * count and a scissor icon. The selection node is shown when the row's index equals the selected
 * index passed in.
 */
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Auction {
    public class ListShopListItem : UIListElement {
        public Button btn;

        private Transform _nodeSelect;
        private Image _sprite;
        private Text _labelName;
        private Text _labelCount;

        private Transform _nodeSign;

        public ListShopListItem() {

        }

        // 更新数据
        public void updateData(int selectIndex, object data) {
            // 更新选中表示
            this._nodeSelect.gameObject.SetActive(selectIndex == index);

            // Both config tables are indexed by number minus one, so AnimalNo and ItemID are
            // 1-based: AnimalNo 1 reads data[0].
            if (data is LiveStock) {
                this._nodeSign.gameObject.SetActive(true);
                var animalData = data as LiveStock;
                AnimalConfig animalConfig = CacheManager.GetData<AnimalConfig>();
                AnimalItem animalItem = animalConfig.data[animalData.AnimalNo - 1];
                this._labelName.text = animalItem.AnimalName;
                this._labelCount.text = String.Format("{0}斤", animalData.Weight);
                string path = IconUtil.GetAnimalIcon(animalData.AnimalNo);
                Sprite sprite = Manager<ResManager>.Instance.Load<Sprite>(path);
                this._sprite.sprite = sprite;
            } else {
                this._nodeSign.gameObject.SetActive(false);
                var item = data as Item;
                TreasureKeyConfig keyConfig = CacheManager.GetData<TreasureKeyConfig>();
                TreasureKeyItem keyItem = keyConfig.data[item.ItemID - 1];
                this._labelName.text = keyItem.KeyName;
                this._labelCount.text = item.ItemCount.ToString();
                string path = IconUtil.GetScissorIcon(item.ItemID);

                Sprite sprite = Manager<ResManager>.Instance.Load<Sprite>(path);
                this._sprite.sprite = sprite;
            }
        }

        protected override void OnBind() {
            _nodeSelect = transform.Find("NodeSelect");
            _sprite = transform.Find("Sprite").GetComponent<Image>();
            _labelName = transform.Find("LabelName").GetComponent<Text>();
            _labelCount = transform.Find("LabelCount").GetComponent<Text>();
            _nodeSign = transform.Find("NodeSign");
            // The Button on the row's root serves as btn, which makes the whole row clickable;
            // ListShopListAdapter attaches the click listener.
            btn = this.transform.GetComponent<Button>();
        }
    }
}
