/*
 * A dialog for buying seeds at their plain seed price, with no surcharge. SetData shows the crop's
 * growth time, yield range, survival rate and coin value, and stores the seed price.
 * SetConfirmCallback resets the count to 1 and stores the callback. The add, remove and
 * typed-count handlers all go through OnCountChange, which recomputes the cost and caps the count
 * to the cached player's coins. Buy passes the count and cost to the callback. Unlike BuyCropView,
 * SetData doesn't recompute the cost, so the cost labels change only at the next
 * SetConfirmCallback or count change.
 */
using Framework.Core;
using Game.Common;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;
using FarmConfigData = Game.Common.FarmConfigData;

namespace Game.Goods
{

    public class BuySeedView : UIView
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
        Text _labelSurvive;
        Text _labelWealth;
        Image _spriteIcon;
        Text _labelName;
        private int _count = 1;

        public BuySeedView(RectTransform transform) : base(transform)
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
            _labelSurvive = this.transform.Find("Content/Survive/LabelValue").GetComponent<Text>();
            _labelWealth = this.transform.Find("Content/Wealth/LabelValue").GetComponent<Text>();
            _labelName = this.transform.Find("Content/Item/LabelName").GetComponent<Text>();
            _spriteIcon = this.transform.Find("Content/Item/Sprite").GetComponent<Image>();
            _labelCount.onEndEdit.AddListener(OnCountEditEnd);
        }

        public void BindPresenter(IGoodsPresenter presenter)
        {
            this.presenter = presenter;

        }

        void OnCloseClick()
        {
            Hide();
        }

        /// <summary>
        /// Rate is a fraction, so 0.5 shows as 50%.
        /// </summary>
        public void SetData(FarmConfigData.CropItem data)
        {
            _unitCost = data.SeedCoin;
            _labelPrice.text = data.SeedCoin.ToString();
            _labelTime.text = $"{data.Growth}秒";
            _labelGains.text = $"{data.MinGains}-{data.MaxGains}";
            _labelSurvive.text = $"{data.Rate * 100}%";
            _labelWealth.text = $"{data.Coin}";
            _labelName.text = $"{data.CropName}";
            Sprite sprite = ResManager.Instance.Load<Sprite>(IconUtil.GetSeedIcon(data.CropNo));
            _spriteIcon.sprite = sprite;
        }

        /// <summary>
        /// The cost here is the count times the seed price, with neither the long cap nor the coin
        /// check.
        /// </summary>
        public void SetConfirmCallback(System.Action<int, int> callback)
        {
            _count = 1;
            _cost = _count * _unitCost;
            _labelCost.text = _cost.ToString();
            _labelCount.text = _count.ToString();
            this._confirmCallback = callback;
        }

        /// <summary>
        /// The passed value is ignored and the field text is parsed instead. Text that is
        /// non-numeric, empty or out of int range becomes 1, and so does anything below 1.
        /// </summary>
        void OnCountEditEnd(string value)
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

        void OnBuyConfirm()
        {
            if (this._confirmCallback != null)
            {
                _confirmCallback.Invoke(_count, _cost);
            }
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
            // The product is taken in long and capped at int.MaxValue. For example, 3,000,000
            // seeds at 1,000 each is 3,000,000,000, which is stored as 2147483647.
            long total = (long)_count * _unitCost;
            _cost = total > int.MaxValue ? int.MaxValue : (int)total;
            Common.FarmData.Player player = CacheManager.GetData<Common.FarmData.Player>();
            // Only counts above 1 are capped. With 250 coins and a price of 60, a count of 5 (300)
            // drops to 250 / 60 = 4, costing 240.
            if (_count > 1 && _cost > player.Coin)
            {
                _count = Mathf.FloorToInt((player.Coin / _unitCost));
                _cost = Mathf.FloorToInt((_count * _unitCost));
            }
            // Writing the count back replaces the typed text with the capped value.
            _labelCost.text = _cost.ToString();
            _labelCount.text = _count.ToString();
        }
    }
}
