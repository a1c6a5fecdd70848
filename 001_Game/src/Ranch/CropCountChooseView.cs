/*
 * Lets the player choose how many of one crop to turn into food. A slider and plus and minus
 * buttons keep the count between 1 and the stock held, and a label shows the coin value from the
 * crop config. Confirm passes the item and the count to the presenter and closes the panel.
 * SetItem must run before any control is used, because every handler reads the stored item.
 */
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Ranch
{
    public class CropCountChooseView : UIView
    {
        private IRanchPresenter _presenter;
        private Slider _sliderCount;
        private Button _btnAdd;
        private Button _btnDel;
        private Button _btnClose;
        private Button _btnOk;
        private Text _textMakeCount;

        private Image _imageCrop;
        private Text _textCropCount;
        
        private Item _item;
        /// <summary>
        /// Chosen quantity, kept in sync with the slider and always between 1 and the item's count.
        /// </summary>
        private int _makeCropCount;
        
        public CropCountChooseView(RectTransform rectTranform) : base(rectTranform)
        {
            _sliderCount = transform.Find("Content/Slider").GetComponent<Slider>();
            _sliderCount.onValueChanged.AddListener(OnSliderChange);
            _btnAdd = transform.Find("Content/BtnAdd").GetComponent<Button>();
            _btnAdd.onClick.AddListener(OnAddClick);
            _btnDel = transform.Find("Content/BtnDel").GetComponent<Button>();
            _btnDel.onClick.AddListener(OnDelClick);
            _btnOk = transform.Find("Content/BtnOk").GetComponent<Button>();
            _btnOk.onClick.AddListener(OnConfirmClick);
            _textMakeCount = transform.Find("Content/FoodCount/LabelValue").GetComponent<Text>();
            _imageCrop = transform.Find("Content/Item/Sprite").GetComponent<Image>();
            _textCropCount = transform.Find("Content/Item/LabelCount").GetComponent<Text>();
            
            _btnClose = transform.Find("Content/BtnClose").GetComponent<Button>();
            _btnClose.onClick.AddListener(OnCloseClick);
        }
        
        public void SetPresenter(IRanchPresenter presenter)
        {
            _presenter = presenter;
        }

        /// <summary>
        /// Resets the count to the full stock each time the panel opens for an item.
        /// </summary>
        public void SetItem(Item item)
        {
            // _item is set before any slider property, because setting the slider can fire
            // OnSliderChange, which reads _item.
            _item = item;
            _makeCropCount = item.ItemCount;
            
            _sliderCount.minValue = 1;
            _sliderCount.maxValue = item.ItemCount;
            _sliderCount.value = item.ItemCount;
            _textCropCount.text = $"{_item.ItemCount}/{_item.ItemCount}";
            
            var icon = Manager<ResManager>.Instance.Load<Sprite>(IconUtil.GetCropIcon(item.ItemID));
            _imageCrop.sprite = icon;
            
            UpdateMakeCount();
        }

        /// <summary>
        /// Also runs when the buttons assign the slider value, so the label and the coin value
        /// follow every change.
        /// </summary>
        private void OnSliderChange(float value)
        {
            _makeCropCount = (int)value;
            _textCropCount.text = $"{_makeCropCount}/{_item.ItemCount}";
            UpdateMakeCount();
        }
        
        private void OnAddClick()
        {
            // Does nothing at the upper bound, so the count never goes past the stock held.
            if (_makeCropCount < _item.ItemCount)
            {
                _makeCropCount++;
                _sliderCount.value = _makeCropCount;
                _textCropCount.text = $"{_makeCropCount}/{_item.ItemCount}";
                UpdateMakeCount();
            }
        }
        
        private void OnDelClick()
        {
            // Does nothing at 1, so zero can never be confirmed.
            if (_makeCropCount > 1)
            {
                _makeCropCount--;
                _sliderCount.value = _makeCropCount;
                _textCropCount.text = $"{_makeCropCount}/{_item.ItemCount}";
                UpdateMakeCount();
            }
        }

        private void OnConfirmClick()
        {
            if (_presenter != null)
            {
                // The panel closes even without a presenter; in that case nothing is made.
                _presenter.OnFoodMakeChoose(_item, _makeCropCount);
            }
            Hide();
        }

        private void OnCloseClick()
        {
            Hide();
        }

        /// <summary>
        /// Looks up the config entry whose CropNo equals the item ID. The value is Coin / 10 per
        /// crop in integer math, times the count: Coin 25 with a count of 3 gives 2 * 3 = 6.
        /// </summary>
        private void UpdateMakeCount()
        {
            var config = CacheManager.GetData<CropConfig>();
            var itemConfig = config.data.Find(x => x.CropNo == _item.ItemID);
            var coin = itemConfig.Coin / 10 * _makeCropCount;
            _textMakeCount.text = coin.ToString();
        }
    }
}
