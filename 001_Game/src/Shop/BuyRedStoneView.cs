/*
 * Shows one recharge offer in a popup and turns a click on one of its three pay buttons into a
 * presenter call. The constructor looks up the child widgets by path and wires all four buttons.
 * SetPresenter and ShowRechargeMoneyView must both run before any pay button is clicked, because
 * each pay handler reads the presenter and the stored offer. The three Set…Active methods let the
 * caller hide pay methods that are not offered. The close button only hides the view.
 */
using Game.Common.FarmConfigData;
using Game.Common.UI;
using UnityEngine.UI;
using Framework.Core;
using Game.Common;
using UnityEngine;

namespace Game.Shop
{
    /// <summary>
    /// 购买元宝主页面
    /// </summary>
    public class BuyRedStoneView : UIView
    {

        public Image spriteIcon;
        public Text labelCost;
        public Text labelCount;
        public Button btnAliPay;
        public Button btnWechatPay; //公众号支付
        public Button btnWechatMiniPay; //小程序支付
        private Button _btnClose;

        /// <summary>
        /// Offer last passed to ShowRechargeMoneyView; each pay handler sends its ChargeID as a
        /// string, so a ChargeID of 6 goes out as "6".
        /// </summary>
        private RechargeItem _rechargeData;
        private IShopPresenter presenter;
        public BuyRedStoneView(RectTransform transform) : base(transform)
        {
            // Paths are fixed relative to the prefab root; if a child is missing, Find returns
            // null and the constructor throws here, at construction time.
            spriteIcon = transform.Find("Content/Item/Sprite").GetComponent<Image>();
            labelCost = transform.Find("Content/Item/LabelCost").GetComponent<Text>();
            labelCount = transform.Find("Content/Item/LabelName").GetComponent<Text>();
            btnAliPay = transform.Find("Content/BtnGroup/BtnAliPay").GetComponent<Button>();
            btnWechatPay = transform.Find("Content/BtnGroup/BtnWechatPay").GetComponent<Button>();
            btnWechatMiniPay = transform.Find("Content/BtnGroup/BtnWechatMiniPay").GetComponent<Button>();
            _btnClose = transform.Find("Content/BtnClose").GetComponent<Button>();
            // The close button is wired separately below because it only hides the view and never
            // reaches the presenter.
            btnAliPay.onClick.AddListener(OnBtnAliPayClick);
            btnWechatPay.onClick.AddListener(OnBtnWechatPayClick);
            btnWechatMiniPay.onClick.AddListener(OnBtnWechatPayMiniClick);       
            _btnClose.onClick.AddListener(OnCloseClick);
        }

        public void SetPresenter(IShopPresenter presenter)
        {
            this.presenter = presenter;
        }

        #region 切换支付方式
        public void SetWechatPayActive(bool active)
        {
            btnWechatPay.transform.gameObject.SetActive(active);
        }

        public void SetWechatMiniPayActive(bool active)
        {
            btnWechatMiniPay.transform.gameObject.SetActive(active);
        }

        public void SetAliPayActive(bool active)
        {
            btnAliPay.transform.gameObject.SetActive(active);
        }
        #endregion 切换支付方式

        public void ShowRechargeMoneyView(RechargeItem data)
        {
            _rechargeData = data;
            labelCost.text = string.Format("￥{0}", data.Yuan);
            labelCount.text = string.Format("{0}元宝", data.Gold);
            // The icon is picked by position: ChargeID 1 uses the first entry of redStoneIcons and
            // ChargeID 2 the second, so a ChargeID of 0 or above the table length is out of range.
            Sprite iconSprite = ResManager.Instance.Load<Sprite>(Common.IconUtil.redStoneIcons[data.ChargeID-1]);
            spriteIcon.sprite = iconSprite;
          
        }

        private void OnBtnAliPayClick()
        {
            presenter.OnAliPay(_rechargeData.ChargeID.ToString());
        }

        private void OnBtnWechatPayClick()
        {
            presenter.OnWechatPay(_rechargeData.ChargeID.ToString());
        }

        private void OnBtnWechatPayMiniClick()
        {
            presenter.OnWechatMiniPay(_rechargeData.ChargeID.ToString());
        }
        
        private void OnCloseClick()
        {
            Hide();
        }

    }
}
