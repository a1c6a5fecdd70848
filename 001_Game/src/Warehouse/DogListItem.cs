/*
 * Fills one row of the dog list and slides it in on Repaint. A row holds either the dog-food goods
 * item or a dog. UpdateData branches on ItemFrom. The food row shows the player's current food
 * count and a use button. A dog row hides the count, shows the use button or the in-use node
 * depending on the farm's current dog, and takes its name from DogConfig. OnBind also makes the
 * background a press-and-hold target: pointer down opens the DetailDog module and pointer up
 * closes it.
 */
using DG.Tweening;
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Warehouse
{
    public class DogListItem : UIListElement
    {
        private Text _labelCount;
        private Text _labelName;
        private Image _spriteIcon;
        private Button _btnUse;
        private RectTransform _nodeUse;
        private RectTransform _nodeUsing;
        private Item _data;
        private RectTransform _nodeBg;
        private RectTransform _nodeContent;
        private IDogListPresenter presenter;

        public DogListItem()
        {
        }

        public void SetPresenter(IDogListPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void Repaint()
        {
            // Uses the same entry animation as the other warehouse rows: drop 452 units, then rise
            // over 0.35 s after 0.0343 s per index.
            DOTween.Complete(_nodeContent);
            _nodeContent.localPosition = new Vector3(0, -452);
            float delay = 0.1f * index * Mathf.Pow(0.7f, 3);
            _nodeContent.DOLocalMove(Vector3.zero, 0.35f).SetDelay(delay);
        }

        public void UpdateData(Item data)
        {
            if (data != null)
            {
                _data = data;
                if (data.ItemFrom == ItemFromId.Goods)
                {
                    // The count comes from the player's stored dog food, not from the passed Item.
                    // It shows 0 when the player holds none.
                    var item = PlayerInfo.GetItem(ItemFromId.Goods, (int)GoodsId.DogFood);
                    _labelName.text = "狗粮";
                    _labelCount.gameObject.SetActive(true);
                    _labelCount.text = item != null ? item.ItemCount.ToString() : "0";
                    _nodeUse.gameObject.SetActive(true);
                    _nodeUsing.gameObject.SetActive(false);
                    var sprite = Manager<ResManager>.Instance.Load<Sprite>(IconUtil.dogFoodIcon);
                    _spriteIcon.sprite = sprite;
                    _spriteIcon.SetNativeSize();
                }
                else
                {
                    _labelCount.gameObject.SetActive(false);
                    var farm = CacheManager.GetData<Farm>();
                    // Only the dog that matches the farm's current dog shows the in-use node.
                    // Every other dog offers the use button.
                    if (farm.Dog == data.ItemID)
                    {
                        _nodeUse.gameObject.SetActive(false);
                        _nodeUsing.gameObject.SetActive(true);
                    }
                    else
                    {
                        _nodeUse.gameObject.SetActive(true);
                        _nodeUsing.gameObject.SetActive(false);
                    }
                    var dogConfig = CacheManager.GetData<DogConfig>();
                    // The config lookup and the icon both use ItemID. The icon table is read as
                    // 1-based, so dog 2 takes dogIcons[1].
                    var dogItem = dogConfig.data.Find(x => x.Dog == data.ItemID);
                    _labelName.text = dogItem.Description;
                    var sprite = Manager<ResManager>.Instance.Load<Sprite>(IconUtil.dogIcons[data.ItemID - 1]);
                    _spriteIcon.sprite = sprite;
                    _spriteIcon.SetNativeSize();
                }

            }
        }

        protected override void OnBind()
        {
            _nodeContent = transform.Find("Content") as RectTransform;
            _labelCount = _nodeContent.Find("LabelCount").GetComponent<Text>();
            _labelName = _nodeContent.Find("LabelName").GetComponent<Text>();
            _spriteIcon = _nodeContent.Find("Sprite").GetComponent<Image>();
            // SetNativeSize changes the image size but not this scale, so every icon shows at 70%
            // of its native size.
            _spriteIcon.transform.localScale = Vector3.one * 0.7f;
            _nodeUse = _nodeContent.Find("BtnUse") as RectTransform;
            _nodeUsing = _nodeContent.Find("BtnUsing") as RectTransform;
            _btnUse = _nodeUse.gameObject.GetComponent<Button>();
            _btnUse.onClick.AddListener(() => OnUseClick());
            _nodeBg = _nodeContent.Find("Bg") as RectTransform;
            var pdu = _nodeBg.gameObject.AddComponent<PointerDownUpAdapter>();
            pdu.onPointerDown = eventData =>
            {
                // Row 0 opens no detail on press and closes none on release.
                if (index == 0)
                    return;
                var farm = CacheManager.GetData<Farm>();
                var param = new Bundle();
                // Both branches pass the farm's dog expiry. Used tells the detail module whether
                // this dog is the one in use.
                param.objectDict["Dog"] = _data.ItemID;
                if (_data.ItemID == farm.Dog)
                {
                    param.objectDict["DogExpried"] = farm.DogExpried;
                    param.objectDict["Used"] = true;
                }
                else
                {
                    param.objectDict["DogExpried"] = farm.DogExpried;
                    param.objectDict["Used"] = false;
                }
                Manager<ModuleManager>.Instance.OpenModule("DetailDog", param);
            };
            pdu.onPointerUp = eventData =>
            {
                if (index == 0)
                    return;
                Manager<ModuleManager>.Instance.CloseModule("DetailDog", null);
            };
        }

        private void OnUseClick()
        {
            if (presenter != null) { presenter.OnDogUse(index, _data); }
        }
    }
}
