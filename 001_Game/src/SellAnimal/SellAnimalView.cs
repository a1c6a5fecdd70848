/*
 * Shows one animal for sale with its weight, description, unit price and total coin value, and
 * runs a caller-supplied action when the sell button is pressed. SetData works out the prices from
 * the LiveStock and its AnimalItem config, reading a discount factor from GameParamConfig.
 * SetConfirmCallback installs the action in _confirmCallback. The close handler and the
 * parameterless Hide drop it, so after either one the sell button does nothing until a new
 * callback is set.
 */
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.FarmData;
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace Game.SellAnimal
{
    public class SellAnimalView : Game.Common.UI.UIView
    {
        ISellAnimalPresenter presenter;

        UnityEngine.UI.Text _labelCost;
        UnityEngine.UI.Text _labelDes;
        UnityEngine.UI.Text _labelWeight;
        private Action _confirmCallback;

        UnityEngine.UI.Text _labelPrice;

        UnityEngine.UI.Image _spriteIcon;
        UnityEngine.UI.Text _labelName;

        public SellAnimalView(RectTransform transform) : base(transform)
        {
            var btnClose = this.transform.Find("Content/BtnClose").GetComponent<UnityEngine.UI.Button>();
            btnClose.onClick.AddListener(OnCloseClick);

            var btnSale = this.transform.Find("Content/BtnSell").GetComponent<UnityEngine.UI.Button>();
            btnSale.onClick.AddListener(OnSellConfirm);

            this._labelWeight = this.transform.Find("Content/LabelWeight").GetComponent<UnityEngine.UI.Text>();
            this._labelCost = this.transform.Find("Content/Cost/LabelValue").GetComponent<UnityEngine.UI.Text>();
            this._labelPrice = this.transform.Find("Content/LabelPrice").GetComponent<UnityEngine.UI.Text>();

            this._labelName = this.transform.Find("Content/Item/LabelName").GetComponent<UnityEngine.UI.Text>();
            this._spriteIcon = this.transform.Find("Content/Item/Sprite").GetComponent<UnityEngine.UI.Image>();
            this._labelDes = this.transform.Find("Content/LabelDescription").GetComponent<UnityEngine.UI.Text>();
        }

        public void BindPresenter(ISellAnimalPresenter presenter)
        {
            this.presenter = presenter;
        }

        void OnCloseClick()
        {
            // The callback is cleared before the presenter is told, so a sell click during the
            // close finds no action to run.
            this._confirmCallback = null;
            Hide();
            presenter.OnCloseClick();
        }

        public void SetData(LiveStock data, AnimalItem animalItem)
        {
            this._labelWeight.text = $"{data.Weight}斤";
            this._labelName.text = animalItem.AnimalName;
            this._labelDes.text = animalItem.Description;

            var gameParamCache = CacheManager.GetData<GameParamConfig>();
            // Default factor for underweight animals; the "HalfAnimalRepo" game parameter replaces
            // it when that entry exists, parsed with the invariant culture so a value such as
            // "0.5" reads the same in every locale.
            float coinPercent = 0.95f;
            if(gameParamCache != null)
            {
                var config = gameParamCache.data.Find(x => x.ParamName == "HalfAnimalRepo");
                if(config != null)
                {
                    coinPercent = float.Parse(config.ParamValue, CultureInfo.InvariantCulture);
                }
            }

            // Underweight animals sell at coinPercent of CoinPerKG. With factor 0.95, CoinPerKG 30
            // and weight 7, the price shows 28 and the total floors 199.5 to 199, so the total is
            // not the shown price times the weight.
            if (data.Weight < data.MinWeight)
            {
                this._labelPrice.text = $"{Mathf.FloorToInt(coinPercent * animalItem.CoinPerKG)}/斤";
                this._labelCost.text = Mathf.FloorToInt(coinPercent * data.Weight * animalItem.CoinPerKG).ToString();
            }
            else
            {
                this._labelPrice.text = $"{animalItem.CoinPerKG}/斤";
                this._labelCost.text = Mathf.FloorToInt(data.Weight * animalItem.CoinPerKG).ToString();
            }

            var sprite = Framework.Core.Manager<Framework.Core.ResManager>.Instance.Load<Sprite>(Common.IconUtil.GetAnimalIcon(data.AnimalNo));
            this._spriteIcon.sprite = sprite;
        }
        /// <summary>
        /// Replaces the base Hide only for calls without arguments; calls that pass onComplete
        /// resolve to the base overload and leave the callback in place.
        /// </summary>
        public new void Hide()
        {
            if (_confirmCallback != null)
            {
                _confirmCallback = null;
            }

            base.Hide();
        }

        public void SetConfirmCallback(Action callback)
        {
            _confirmCallback = callback;
        }

        /// <summary>
        /// Does nothing when no callback is set, for example after the view was closed.
        /// </summary>
        void OnSellConfirm()
        {
            if (_confirmCallback != null)
            {
                _confirmCallback();
            }
        }
    }
}
