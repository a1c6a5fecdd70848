/*
 * Dialog for choosing how many food units to sell. A slider and plus/minus buttons are kept in
 * step, and a cost label shows 10 per unit. SetCount sets the range and the starting amount.
 * Confirming passes the chosen count to the presenter from SetPresenter and hides the view;
 * closing hides it without telling the presenter.
 */
using DG.Tweening;
using Framework.Core;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;


namespace Game.Ranch
{
    public class FoodSellView : UIView
    {
        private IRanchPresenter _presenter;

        private Slider _sliderCount;
        private Button _btnAdd;
        private Button _btnDel;
        private Button _btnClose;
        private Button _btnOk;
        private Text _textSellCount;
        private Text _textSellCost;
        /// <summary>
        /// The chosen amount, kept between 1 and the slider maximum by the buttons; this is also
        /// the value sent on confirm.
        /// </summary>
        private int _sellCount;

        public FoodSellView(RectTransform rectTranform) : base(rectTranform)
        {
            _sliderCount = transform.Find("Content/Slider").GetComponent<Slider>();
            _sliderCount.onValueChanged.AddListener(OnSliderChange);

            _btnAdd = transform.Find("Content/BtnAdd").GetComponent<Button>();
            _btnAdd.onClick.AddListener(OnAddClick);

            _btnDel = transform.Find("Content/BtnDel").GetComponent<Button>();
            _btnDel.onClick.AddListener(OnDelClick);

            _btnOk = transform.Find("Content/BtnOk").GetComponent<Button>();
            _btnOk.onClick.AddListener(OnConfirmClick);

            _textSellCost = transform.Find("Content/Cost/LabelValue").GetComponent<Text>();
            _textSellCount = transform.Find("Content/Item/LabelCount").GetComponent<Text>();

            _btnClose = transform.Find("Content/BtnClose").GetComponent<Button>();
            _btnClose.onClick.AddListener(OnCloseClick);
        }

        public void SetPresenter(IRanchPresenter presenter)
        {
            _presenter = presenter;
        }

        public void SetCount(int foodCount)
        {
            _sellCount = foodCount;
            // Example: 5 food gives a slider from 1 to 5 starting at 5, showing a count of 5 and a
            // cost of 50.
            _sliderCount.minValue = 1;
            _sliderCount.maxValue = foodCount;
            _sliderCount.value = foodCount;

            _textSellCount.text = $"{_sellCount}";
            _textSellCost.text = $"{_sellCount * 10}";
        }

        private void OnSliderChange(float value)
        {
            // The cast truncates fractional slider values, so 3.7 becomes 3.
            _sellCount = (int)value;
            _textSellCount.text = $"{_sellCount}";
            _textSellCost.text = $"{_sellCount * 10}";
        }

        private void OnAddClick()
        {
            if (_sellCount < _sliderCount.maxValue)
            {
                _sellCount += 1;
                // Setting the slider value also fires onValueChanged, so OnSliderChange rewrites
                // the same labels.
                _sliderCount.value = _sellCount;

                _textSellCount.text = $"{_sellCount}";
                _textSellCost.text = $"{_sellCount * 10}";
            }
        }

        private void OnDelClick()
        {
            if (_sellCount > 1)
            {
                _sellCount -= 1;
                _sliderCount.value = _sellCount;

                _textSellCount.text = $"{_sellCount}";
                _textSellCost.text = $"{_sellCount * 10}";
            }
        }

        private void OnConfirmClick()
        {
            if (_presenter != null)
            {
                // Without a presenter the choice is dropped, but the view still hides.
                _presenter.OnFoodSellChoose(_sellCount);
            }

            Hide();
        }

        private void OnCloseClick()
        {
            // Close uses a 0.35 s InBack hide animation and never calls the presenter.
            Hide(default(AnimationHideType), 0.35f, Ease.InBack, 0f, null);
        }
    }
}
