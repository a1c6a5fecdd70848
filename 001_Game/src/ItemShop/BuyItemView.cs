/*
 * Purchase dialog for one item: the constructor binds the close, buy and count controls, SetData
 * fills them and resets the chosen count, and the buy button passes that count to the confirm
 * callback. The count stays between 1 and the item's ItemCount, or at 0 when ItemCount is 0, and
 * the cost shown is always count times unit cost. SetData must run before any count control is
 * used, as they all read the stored item.
 */
using Framework.Core;
using Game.Common;
using Game.Common.FarmConfigData;
using Game.Common.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.ItemShop
{
    public class BuyItemView : UIView
    {
        public Action OnCloseClick;
        private Text _labelCost;
        private InputField _labelCount;
        private Text _labelLeftCount;
        private int _count = 1;
        private int _cost;
        private int _unitCost;
        Action<int> _confirmCallback;
        private Image _spriteIcon;
        private Text _labelName;
        private Text _labelDes;
        private Item _data;
        public BuyItemView(RectTransform transform) : base(transform)
        {
            Button _btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            _btnClose.onClick.AddListener(() =>
            {
                // Closing clears the confirm callback first, so a buy click during the 0.35 second
                // hide does nothing, and SetConfirmCallback is needed again before the next
                // purchase.
                _confirmCallback = null;
                Hide(AnimationHideType.ToScale, 0.35f, DG.Tweening.Ease.InBack, 0, () =>
                {
                });
            });
            Button _btnSure = this.transform.Find("Content/BtnBuy").GetComponent<Button>();
            _btnSure.onClick.AddListener(OnBuyConfirm);
            Button _btnAdd = this.transform.Find("Content/Count/BtnAdd").GetComponent<Button>();
            Button _btnDel = this.transform.Find("Content/Count/BtnDel").GetComponent<Button>();
            UIPressButton add = new UIPressButton(_btnAdd.transform);
            add.SetClickEvent(OnAddClick);
            UIPressButton del = new UIPressButton(_btnDel.transform);
            del.SetClickEvent(OnDelClick);
            _labelCount = this.transform.Find("Content/Count/LabelValue").GetComponent<InputField>();
            _labelCost = this.transform.Find("Content/Cost/LabelValue").GetComponent<Text>();

            _labelName = this.transform.Find("Content/Item/LabelName").GetComponent<Text>();
            _spriteIcon = this.transform.Find("Content/Item/Sprite").GetComponent<Image>();
            _labelDes = this.transform.Find("Content/LabelDescription").GetComponent<Text>();
            _labelLeftCount = this.transform.Find("Content/LabelCount").GetComponent<Text>();
            _labelCount.onEndEdit.AddListener(OnCountEditEnd);
        }

        public void SetData(Item data, int unitCoin, string des, string name)
        {
            _data = data;
            _unitCost = unitCoin;
            _labelDes.text = des;
            _labelName.text = name;
            _count = 1;
            // An item with ItemCount 0 starts at count 0 and cost 0, which the add, remove and
            // edit handlers then keep.
            if (_data.ItemCount == 0)
            {
                _count = 0;
            }
            _cost = _count * _unitCost;
            _labelCost.text = _cost.ToString();
            _labelCount.text = _count.ToString();
            _labelLeftCount.text = data.ItemCount.ToString();
            Sprite sprite = ResManager.Instance.Load<Sprite>(IconUtil.GetItemIconPath(data.ItemFrom, data.ItemID));
            _spriteIcon.sprite = sprite;
            _spriteIcon.SetNativeSize();
            // The scale is set after SetNativeSize, so the icon shows at 60 percent of the
            // sprite's native size.
            _spriteIcon.transform.localScale = 0.6f * Vector3.one;
        }
        public void SetConfirmCallback(Action<int> callback)
        {
            _confirmCallback = callback;
        }

        void OnBuyConfirm()
        {
            _confirmCallback?.Invoke(_count);
        }
        /// <summary>
        /// Reads the field's text rather than the value argument. Text that fails to parse,
        /// including numbers outside the int range, becomes 1, and the result is clamped to
        /// 1..ItemCount, so with ItemCount 5, '9' gives 5, '-2' gives 1 and 'abc' gives 1.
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
            {
                count = 1;
            }
            if (count > _data.ItemCount)
            {
                count = _data.ItemCount;
            }
            // The zero-stock check comes last, so it wins over the lower bound of 1.
            if (_data.ItemCount == 0)
            {
                count = 0;
            }
            _count = count;
            _labelCount.text = _count.ToString();
            _cost = _count * _unitCost;
            _labelCost.text = _cost.ToString();
            _labelCount.text = _count.ToString();
        }
        /// <summary>
        /// Stops at ItemCount; with no stock the count stays 0.
        /// </summary>
        void OnAddClick()
        {
            if (_data.ItemCount == 0)
            {
                return;
            }
            if (_count == _data.ItemCount)
            {
                return;
            }
            else
            {
                _count++;
            }

            _cost = _count * _unitCost;
            _labelCost.text = _cost.ToString();
            _labelCount.text = _count.ToString();
        }
        /// <summary>
        /// Stops at 1, so the remove button never brings the count to 0.
        /// </summary>
        void OnDelClick()
        {
            if (_data.ItemCount == 0)
            {
                return;
            }
            if (_count == 1)
            {
                return;
            }
            else
            {
                _count--;
            }
            _cost = _count * _unitCost;
            _labelCost.text = _cost.ToString();
            _labelCount.text = _count.ToString();
        }
    }
}
