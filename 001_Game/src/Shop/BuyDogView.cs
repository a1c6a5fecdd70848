/*
 * Displays the details of one dog for sale from a DogItem config row and forwards a buy
 * confirmation to whoever set the callback. SetData fills the price, food cost, rate range, name
 * and icon. The buy button calls a parameterless callback, so the caller must remember which dog
 * was shown. The close and cancel buttons both just hide the view.
 */
using FarmConfigData = Game.Common.FarmConfigData;
namespace Game.Shop
{
    using Framework.Core;
    using Game.Common;
    using Game.Common.UI;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class BuyDogView : UIView
    {
        IShopPresenter presenter;
        private Action _confirmCallback;
        private Text _labelCost;
        private Text _labelWeathCost;
        private Text _labelTime;
        private Text _labelGrap;
        private Image _spriteIcon;
        private Text _labelName;

        public BuyDogView(RectTransform transform) : base(transform)
        {
            Button btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(this.OnCloseClick);

            Button btnCancel = this.transform.Find("Content/BtnCancel").GetComponent<Button>();
            btnCancel.onClick.AddListener(this.OnCloseClick);

            Button btnBuy = this.transform.Find("Content/BtnBuy").GetComponent<Button>();
            btnBuy.onClick.AddListener(this.OnBuyConfirm);

            this._labelCost = this.transform.Find("Content/Cost/LabelValue").GetComponent<Text>();
            this._labelWeathCost = this.transform.Find("Content/FoodCost/LabelValue").GetComponent<Text>();
            this._labelGrap = this.transform.Find("Content/Grap/LabelValue").GetComponent<Text>();
            this._labelTime = this.transform.Find("Content/Time/LabelValue").GetComponent<Text>();

            this._labelName = this.transform.Find("Content/Item/LabelName").GetComponent<Text>();
            this._spriteIcon = this.transform.Find("Content/Item/Sprite").GetComponent<Image>();
        }

        public void BindPresenter(IShopPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void SetData(FarmConfigData.DogItem data)
        {
            this._labelCost.text = data.Coin.ToString();
            this._labelWeathCost.text = data.Food.ToString();
            // Rates are stored as fractions and shown as percentages, so MinRate 0.1 and MaxRate
            // 0.3 give "10%-30%".
            this._labelGrap.text = string.Format("{0}%-{1}%", data.MinRate * 100, data.MaxRate * 100);
            this._labelName.text = data.Description;

            // Dog is treated as 1-based: Dog 1 loads dogIcons[0], so Dog must lie between 1 and
            // the icon array length.
            Sprite icon = Manager<ResManager>.Instance.Load<Sprite>(IconUtil.dogIcons[data.Dog - 1]);

            this._spriteIcon.sprite = icon;
            // SetNativeSize resizes the image to the loaded sprite's own size instead of
            // stretching it to the current frame.
            this._spriteIcon.SetNativeSize();
        }

        private void OnBuyConfirm()
        {
            // With no callback set, the buy button does nothing.
            if (this._confirmCallback != null)
            {
                this._confirmCallback();
            }
        }

        public void SetConfirmCallback(Action callback)
        {
            this._confirmCallback = callback;
        }

        private void OnCloseClick()
        {
            this.Hide();
        }
    }
}
