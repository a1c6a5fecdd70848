/*
 * Shows a quantity picker for buying dog food. It keeps a count of at least 1 and a cost equal to
 * the count times a unit price read once from the goods config. The plus and minus buttons and the
 * editable count field all end in OnCountChange, which recomputes the cost and rewrites both
 * labels. SetConfirmCallback must be called each time the dialog opens, because it also resets the
 * count to 1. The buy button then hands the current count and cost to that callback.
 */
using FarmConfigData = Game.Common.FarmConfigData;
namespace Game.Shop
{
    using Game.Common;
    using Game.Common.UI;
    using System;
    using UnityEngine;
    using UnityEngine.UI;

    public class BuyDogFoodView : UIView
    {
        IShopPresenter presenter;
        /// <summary>
        /// Never drops below 1, because decrement stops at 1 and typed input below 1 is replaced
        /// with 1.
        /// </summary>
        private int _count = 1;
        private Text _labelCost;
        private InputField _labelCount;

        private int _cost;
        private int _unitCost;
        private Action<int, int> _confirmCallback;

        public BuyDogFoodView(RectTransform transform) : base(transform)
        {
            Button btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(this.OnCloseClick);

            Button btnBuy = this.transform.Find("Content/BtnBuy").GetComponent<Button>();
            btnBuy.onClick.AddListener(this.OnBuyConfirm);

            var btnAdd = this.transform.Find("Content/Count/BtnAdd").GetComponent<Button>();
            var btnDel = this.transform.Find("Content/Count/BtnDel").GetComponent<Button>();

            var btnUIIncrease = new UIPressButton(btnAdd.transform);
            btnUIIncrease.SetClickEvent(this.OnAddClick);

            var btnUIReduce = new UIPressButton(btnDel.transform);
            btnUIReduce.SetClickEvent(this.OnDelClick);

            this._labelCount = this.transform.Find("Content/Count/LabelValue").GetComponent<InputField>();
            this._labelCost = this.transform.Find("Content/Price/LabelValue").GetComponent<Text>();

            // The goods config must contain an entry with ItemID 3 when the view is built. Its
            // Coin is cached here, so later config changes don't reach this view.
            var config = CacheManager.GetData<FarmConfigData.GoodsConfig>();
            FarmConfigData.GoodsItem unitCostItem = config.data.Find(x => x.ItemID == 3); //狗粮
            _unitCost = unitCostItem.Coin;

            _labelCount.onEndEdit.AddListener(OnCountEditEnd);
        }

        public void BindPresenter(IShopPresenter presenter)
        {
            this.presenter = presenter;
        }

        private void OnCloseClick()
        {
            this.Hide();
        }

        public void SetConfirmCallback(Action<int, int> callback)
        {
            this._count = 1;
            this._cost = _count * _unitCost;
            this._labelCost.text = _cost.ToString();
            this._labelCount.text = _count.ToString();
            this._confirmCallback = callback;
        }

        private void OnBuyConfirm()
        {
            if (this._confirmCallback != null)
            {
                this._confirmCallback(_count, _cost);
            }
        }
        /// <summary>
        /// 检查输入的内容是否合法
        /// </summary>
        private void OnCountEditEnd(string value)
        {
            int count = 1;
            try
            {
                // Parses the field's own text rather than the value argument. For example, "abc"
                // fails to parse and becomes 1, "-5" is clamped to 1 below, and "12" stays 12.
                count = int.Parse(_labelCount.text);
            }
            catch
            {
                count = 1;
            }
            if (count < 1)
            {
                count = 1;
            }
            _count = count;
            OnCountChange();
        }
        private void OnAddClick()
        {
            _count++;
            OnCountChange();
        }

        private void OnDelClick()
        {
            // At 1 the minus button does nothing, so no relabel happens.
            if (_count == 1)
            {
                return;
            }
            _count--;
            OnCountChange();
        }

        private void OnCountChange()
        {
            // Multiplies in long so a large count can't wrap to a negative cost. For example, unit
            // 500 times count 5,000,000 is 2,500,000,000, which exceeds int.MaxValue and is shown
            // as 2147483647.
            long total = (long)_count * _unitCost;
            _cost = total > int.MaxValue ? int.MaxValue : (int)total;
            _labelCost.text = _cost.ToString();
            // Rewriting the count text also normalises what the user typed, so "007" becomes "7".
            _labelCount.text = _count.ToString();
        }
    }
}
