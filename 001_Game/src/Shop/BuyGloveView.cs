/*
 * Shows one equipment card that is sold in several duration tiers. A toggle group picks the tier,
 * and the cost and duration labels follow it. SetData splits the card's comma-separated Coin and
 * Day strings into parallel arrays and resets the choice to the first tier. OnToggleChange then
 * indexes both arrays with the chosen tier, and the buy button passes only that tier index to the
 * callback.
 */
using FarmConfigData = Game.Common.FarmConfigData;
namespace Game.Shop
{
    using Framework.Core;
    using Framework.Core.UI;
    using Game.Common;
    using Game.Common.UI;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class BuyGloveView : UIView
    {
        IShopPresenter presenter;
        private Action<int> _confirmCallback;

        private Text _labelCost;
        private Image _spriteIcon;
        private Text _labelName;
        private Text _labelTime;
        private Text _labelSteal;
        private Text _labelShield;
        private int _index;
        /// <summary>
        /// A tier index reads both this and _days. Coin and Day must therefore list the same number
        /// of entries, and the toggle group must offer no more tiers than that.
        /// </summary>
        private string[] _coins;
        private string[] _days;
        private UIToggleGroup _toggleGroup;

        public BuyGloveView(RectTransform transform) : base(transform)
        {
            Button btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(this.OnCloseClick);

            Button btnBuy = this.transform.Find("Content/BtnBuy").GetComponent<Button>();
            btnBuy.onClick.AddListener(this.OnBuyConfirm);

            this._labelCost = this.transform.Find("Content/Cost/LabelValue").GetComponent<Text>();
            this._labelTime = this.transform.Find("Content/Time/LabelValue").GetComponent<Text>();

            this._labelName = this.transform.Find("Content/Item/LabelName").GetComponent<Text>();
            this._spriteIcon = this.transform.Find("Content/Item/Sprite").GetComponent<Image>();

            this._labelShield = this.transform.Find("Content/Shield/LabelValue").GetComponent<Text>();
            this._labelSteal = this.transform.Find("Content/Steal/LabelValue").GetComponent<Text>();
            this._toggleGroup = this.transform.Find("Content/ToggleGroup").GetComponent<UIToggleGroup>();
            this._toggleGroup.OnValueChange = OnToggleChange;
        }

        public void BindPresenter(IShopPresenter presenter)
        {
            this.presenter = presenter;
        }

        public void SetData(FarmConfigData.ItemCardItem data)
        {
            this._index = 0;
            // Resetting to tier 0 on every SetData keeps a tier chosen for an earlier card from
            // carrying over.
            this._toggleGroup.SetToggleActive(_index);
            this._coins = data.Coin.Split(',');
            // For example, Coin "100,250,600" and Day "1,3,7" give tier 1 a cost of 250 and a time
            // label of "3天".
            this._days = data.Day.Split(',');
            this._labelCost.text = _coins[_index].ToString();
            this._labelTime.text = string.Format("{0}天", _days[_index]);

            this._labelSteal.text = string.Format("+{0}%~{1}%", data.MinRate * 100, data.MaxRate * 100);
            // Unlike the steal rates above, InjuryRadio is shown without being multiplied by 100.
            this._labelShield.text = string.Format("{0}%", data.InjuryRadio);
            this._labelName.text = data.CardName;

            Sprite icon = Manager<ResManager>.Instance.Load<Sprite>(IconUtil.GetEquipIcon(data.CardID));

            this._spriteIcon.sprite = icon;
            this._spriteIcon.SetNativeSize();
        }

        private void OnToggleChange(int index)
        {
            // _index is stored as well as used for the labels, so the buy button reports the tier
            // currently shown.
            _index = index;
            this._labelTime.text = string.Format("{0}天", _days[_index]);
            this._labelCost.text = _coins[index].ToString();
        }

        private void OnBuyConfirm()
        {
            if (this._confirmCallback != null)
            {
                this._confirmCallback(_index);
            }
        }

        public void SetConfirmCallback(Action<int> callback)
        {
            this._confirmCallback = callback;
        }

        private void OnCloseClick()
        {
            this.Hide();
        }
    }
}
