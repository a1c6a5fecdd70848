/*
 * One row of the dog-shop list. Row 0 is special: it always sells dog food, whatever item it is
 * given, at a price of 100 unless the goods config supplies one. Every other row shows a dog from
 * its DogItem and swaps the buy button for a disabled one when the player already owns that dog.
 * Repaint slides the row in with a delay that grows with its index.
 */
using DG.Tweening;
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Shop
{
    /// <summary>
    /// 狗商品list单元
    /// </summary>
    public class DogListItem : UIListElement
    {
        // ----------------- 绑定组件 --------------
        private Text _labelName;
        private Text _labelCost;
        private Image _spriteIcon;
        public Button btnBuy;
        private Transform _nodeBuy;
        private Transform _nodeBuyDisable;

        private DogItem _data;
        private Transform _nodeContent;

        public DogListItem()
        {

        }

        public void Repaint()
        {
            DOTween.Complete(_nodeContent);
            _nodeContent.localPosition = new Vector3(0, -452f);
            float delayTime = 0.10f * index * Mathf.Pow(0.7f, 3);
            _nodeContent.DOLocalMove(Vector3.zero, 0.35f).SetDelay(delayTime);
        }


        public void UpdateData(DogItem data)
        {
            if (data == null)
                return;
            _data = data;
            // For row 0, the DogItem's text and price are stored but not shown. The item must
            // still be non-null, or the early return above leaves the row unchanged.
            if(index==0)
            {
                GoodsConfig config = CacheManager.GetData <GoodsConfig>();
                _labelName.text = "狗粮";
                _labelCost.text = "100";
                if (config != null)
                {
                    // The dog-food price comes from the config entry whose ItemID is 3; the
                    // literal "100" set above stays only when no GoodsConfig is cached.
                    GoodsItem cfg = config.data.Find(x => x.ItemID == 3);
                    _labelCost.text = cfg.Coin.ToString();
                } 
                _nodeBuy.gameObject.SetActive(true);
                _nodeBuyDisable.gameObject.SetActive(false);
                Sprite iconSprite = ResManager.Instance.Load<Sprite>(IconUtil.dogFoodIcon);
                _spriteIcon.sprite = iconSprite;
                _spriteIcon.SetNativeSize();
            }
            else
            {
                _labelName.text = data.Description;
                _labelCost.text = data.Coin.ToString();
                // Ownership is checked by dog id. A non-null result means the dog is already
                // owned, so the row shows the disabled node in place of the buy node.
                Item dogItem = PlayerInfo.GetItem(Game.GlobalScripts.ItemConst.ItemType.Dog, data.Dog);
                if (dogItem != null)
                {
                    _nodeBuy.gameObject.SetActive(false);
                    _nodeBuyDisable.gameObject.SetActive(true);
                }
                else
                {
                    _nodeBuy.gameObject.SetActive(true);
                    _nodeBuyDisable.gameObject.SetActive(false);
                }
                // Dog id 1 maps to the first entry of dogIcons, so the id must be between 1 and
                // the table length.
                Sprite iconSprite = ResManager.Instance.Load<Sprite>(IconUtil.dogIcons[data.Dog - 1]);
                _spriteIcon.sprite = iconSprite;
                _spriteIcon.SetNativeSize();
                // SetNativeSize first sizes the image to the sprite's pixel size, and the 0.7
                // scale then shrinks the whole icon transform.
                _spriteIcon.transform.localScale = 0.7f * Vector3.one;
            }
            
        }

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
