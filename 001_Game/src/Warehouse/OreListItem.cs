/*
 * Displays one ore row: UpdateData sets name, count and goods icon from an Item, Repaint replays
 * the staggered slide-in used by the glove row, and the use button reports its index and item to
 * the presenter.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.UI;


namespace Game.Warehouse
{
    public class OreListItem : UIListElement
    {
        private Text _labelName;
        private Text _labelCount;
        private Image _spriteIcon;
        private Button _btnUse;
        private RectTransform _nodeUse;
        private Item _data;
        private RectTransform _nodeContent;
        private IOreListPresenter presenter;

        public void SetPresenter(IOreListPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void Repaint()
        {
            _nodeContent.DOComplete();
            _nodeContent.localPosition = new Vector3(0, -452f);
            var delay = 0.1f * index * Mathf.Pow(0.7f, 3);
            _nodeContent.DOLocalMove(Vector3.zero, 0.35f).SetDelay(delay);
        }

        public void UpdateData(Item data)
        {
            // A null item leaves the row showing its previous data.
            if(data == null) return;
            _data = data;
            string name = string.Empty;
            // Only ItemID 4 and 5 have their own names; every other ID, unknown ones included,
            // gets the third name.
            if (data.ItemID == 4)
            {
                name = "铜矿石";
            }
            else if (data.ItemID == 5)
            {
                name = "银矿石";
            }
            else
                name = "金矿石";
            _labelName.text = name;
            _labelCount.text = data.ItemCount.ToString();
            // The icon path comes from the item ID, and SetNativeSize resizes the image to each
            // loaded sprite.
            var sp = ResManager.Instance.Load<Sprite>(IconUtil.GetGoodsIcon(data.ItemID));
            _spriteIcon.sprite = sp;
            _spriteIcon.SetNativeSize();
        }

        protected override void OnBind()
        {
            _nodeContent = transform.Find("Content") as RectTransform;
            _labelName = _nodeContent.Find("LabelName").GetComponent<Text>();
            _labelCount = _nodeContent.Find("LabelCount").GetComponent<Text>();
            _spriteIcon = _nodeContent.Find("Sprite").GetComponent<Image>();

            _nodeUse = _nodeContent.Find("BtnUse") as RectTransform;
            _btnUse = _nodeUse.GetComponent<Button>();
            _btnUse.onClick.AddListener(()=>OnUseClick());
        }
        

        void OnUseClick()
        {
            // Clicks before SetPresenter are dropped; the current _data is sent, so the latest
            // UpdateData decides which item.
            if (presenter != null)
            {
                presenter.OnOreUse(index,_data);
            }
        }
    }
}
