/*
 * A dialog for buying finished crops with a labour surcharge: the unit price is the crop's coin
 * value times (1 + repoTax). SetData shows the crop and stores the unit cost and rate.
 * SetConfirmCallback resets the count to 1 and stores the callback. The add, remove and
 * typed-count handlers all go through OnCountChange, which recomputes the floored cost and caps
 * the count to what the cached player's coins can pay. Buy passes the current count and cost to
 * the callback. SetData must run before SetConfirmCallback, because the reset uses the stored unit
 * cost and rate.
 */
using Framework.Core;
using Game.Common;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;
using FarmConfigData = Game.Common.FarmConfigData;

namespace Game.Goods
{
    public class BuyCropView : UIView
    {
        IGoodsPresenter presenter;

        Text _labelCost;
        InputField _labelCount;
        private int _cost;
        private int _unitCost;
        System.Action<int, int> _confirmCallback;

        Text _labelPrice;
        Text _labelTime;
        Text _labelGains;
        Text _labelFeed;
        Image _spriteIcon;
        Text _labelName;
        Text _labelSign;

        /// <summary>
        /// The surcharge rate as a fraction: 0.1 shows as 10% and multiplies prices by 1.1.
        /// </summary>
        float _repoTax;

        private int _count = 1;

        public BuyCropView(RectTransform transform) : base(transform)
        {
            Button btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(OnCloseClick);

            Button btnBuy = this.transform.Find("Content/BtnBuy").GetComponent<Button>();
            btnBuy.onClick.AddListener(OnBuyConfirm);

            Button btnAdd = this.transform.Find("Content/Count/BtnAdd").GetComponent<Button>();
            Button btnDel = this.transform.Find("Content/Count/BtnDel").GetComponent<Button>();

            UIPressButton pressAdd = new UIPressButton(btnAdd.transform);
            pressAdd.SetClickEvent(OnAddClick);

            UIPressButton pressDel = new UIPressButton(btnDel.transform);
            pressDel.SetClickEvent(OnDelClick);

            _labelCount = this.transform.Find("Content/Count/LabelValue").GetComponent<InputField>();
            _labelCost = this.transform.Find("Content/Cost/LabelValue").GetComponent<Text>();

            _labelPrice = this.transform.Find("Content/Coin/LabelValue").GetComponent<Text>();
            _labelTime = this.transform.Find("Content/Time/LabelValue").GetComponent<Text>();
            _labelGains = this.transform.Find("Content/Gains/LabelValue").GetComponent<Text>();
            _labelFeed = this.transform.Find("Content/Feed/LabelValue").GetComponent<Text>();
            _labelName = this.transform.Find("Content/Item/LabelName").GetComponent<Text>();
            _spriteIcon = this.transform.Find("Content/Item/Sprite").GetComponent<Image>();
            _labelSign = this.transform.Find("Content/LabelSign").GetComponent<Text>();

            _labelCount.onEndEdit.AddListener((value) =>
            {
                OnCountEditEnd();
            });


        }

        public void BindPresenter(IGoodsPresenter presenter)
        {
            this.presenter = presenter;
        }


        void OnCloseClick()
        {
            Hide();
        }

        public void SetRepoTax(float value)
        {

        }

        public void SetData(FarmConfigData.CropItem data, float repoTax)
        {
            _repoTax = repoTax;
            _labelSign.text = $"购买成品果实需要支付{_repoTax * 100}%的人工费用。";
            _unitCost = data.Coin;
            // A crop with Coin 100 and a rate of 0.1 shows a unit price of floor(110) = 110.
            _labelPrice.text = Mathf.FloorToInt(data.Coin * (1 + _repoTax)).ToString();
            _labelTime.text = $"{data.Growth}秒";
            _labelGains.text = $"{data.MinGains}-{data.MaxGains}";
            // Coin is divided as an integer, so 105 shows as 10.
            _labelFeed.text = $"{data.Coin / 10}";
            _labelName.text = data.CropName;
            Sprite sprite = ResManager.Instance.Load<Sprite>(IconUtil.GetCropIcon(data.CropNo));
            _spriteIcon.sprite = sprite;
            // Recomputes the cost for the current count, which the player's coins may cap.
            OnCountChange();
        }

        /// <summary>
        /// Sets the cost to one unit's floored surcharged price, without the coin cap that
        /// OnCountChange applies.
        /// </summary>
        public void SetConfirmCallback(System.Action<int, int> callback)
        {
            _count = 1;
            _cost = Mathf.FloorToInt(_count * _unitCost * (1 + _repoTax));
            _labelCost.text = _cost.ToString();
            _labelCount.text = _count.ToString();
            this._confirmCallback = callback;
        }

        void OnBuyConfirm()
        {
            if (this._confirmCallback != null)
            {
                _confirmCallback.Invoke(_count, _cost);
            }
        }

        /// <summary>
        /// Text that is non-numeric, empty or out of int range parses to 1, and so does any value
        /// below 1.
        /// </summary>
        void OnCountEditEnd()
        {
            int count = 1;
            try
            {
                count = int.Parse(_labelCount.text);
            }
            catch
            {
                count = 1;
            }
            if (count < 1)
                count = 1;

            _count = count;
            OnCountChange();
        }
        void OnAddClick()
        {
            _count = _count + 1;
            OnCountChange();
        }

        void OnDelClick()
        {
            if (_count <= 1)
            {
                return;
            }
            _count = _count - 1;
            OnCountChange();
        }

        private void OnCountChange()
        {
            // With a unit cost of 100, a rate of 0.1 and a count of 2, the cost is floor(200 ×
            // 1.1) = 220.
            _cost = Mathf.FloorToInt(_count * (float)_unitCost * (1 + _repoTax));
            Common.FarmData.Player player = CacheManager.GetData<Common.FarmData.Player>();
            // Only counts above 1 are capped, so a count of 1 stays even when the player can't
            // afford it. With 500 coins, unit 100 and rate 0.1, a count of 6 (660) drops to
            // floor(500 / 110) = 4, costing 440. If the coins are below one unit's price, the
            // count drops to 0.
            if (_count > 1 && Mathf.Floor(_count * (float)_unitCost * (1 + _repoTax)) > player.Coin)
            {
                _count = Mathf.FloorToInt((player.Coin / (_unitCost * (1 + _repoTax))));
                _cost = Mathf.FloorToInt(_count * _unitCost * (1 + _repoTax));
            }

            // Writing the count back replaces whatever the user typed with the capped value.
            _labelCost.text = _cost.ToString();
            _labelCount.text = _count.ToString();
        }
    }
}
