/*
 * Lets the player choose how many of an item to sell and shows the matching total. SetData stores
 * the item and its unit coin price and starts the quantity at the full owned count. The plus and
 * minus press buttons and the editable count field then change _count, and each one recomputes
 * _cost as _count times _unitCost and rewrites the labels. The sell button passes the current
 * _count to the Action<int> set through SetConfirmCallback. The close button removes that action
 * before raising OnCloseClick.
 */
using Game.Common;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.SellItem
{
    public class SellItemView : Game.Common.UI.UIView
    {
        public System.Action OnCloseClick;

        UnityEngine.UI.Text _labelCost;

        UnityEngine.UI.InputField _labelCount;
        UnityEngine.UI.Text _labelLeftCount;

        /// <summary>
        /// _cost always equals _count * _unitCost; every path that changes _count recomputes it.
        /// </summary>
        int _cost;
        int _unitCost;
        private int _count = 1;

        private Action<int> _confirmCallback;

        UnityEngine.UI.Image _spriteIcon;
        UnityEngine.UI.Text _labelName;
        UnityEngine.UI.Text _labelDes;

        /// <summary>
        /// The quantity handlers read ItemCount from here as the upper bound, so SetData must run
        /// before any of them.
        /// </summary>
        Game.Common.FarmConfigData.Item _data;

        public SellItemView(RectTransform transform) : base(transform)
        {
            var btnClose = this.transform.Find("Content/BtnClose").GetComponent<UnityEngine.UI.Button>();
            btnClose.onClick.AddListener(() =>
            {
                _confirmCallback = null;
                if (OnCloseClick != null)
                {
                    OnCloseClick();
                }
            });

            var btnSale = this.transform.Find("Content/BtnSell").GetComponent<UnityEngine.UI.Button>();
            btnSale.onClick.AddListener(OnBuyConfirm);

            var btnAdd = this.transform.Find("Content/Count/BtnAdd").GetComponent<UnityEngine.UI.Button>();
            var btnDel = this.transform.Find("Content/Count/BtnDel").GetComponent<UnityEngine.UI.Button>();
            var btnAddWidget = new Common.UI.UIPressButton(btnAdd.transform);
            btnAddWidget.SetClickEvent(this.OnAddClick);
            var btnDelWidget = new Common.UI.UIPressButton(btnDel.transform);
            btnDelWidget.SetClickEvent(this.OnDelClick);

            this._labelCount = this.transform.Find("Content/Count/LabelValue").GetComponent<UnityEngine.UI.InputField>();
            this._labelCost = this.transform.Find("Content/Cost/LabelValue").GetComponent<UnityEngine.UI.Text>();

            this._labelName = this.transform.Find("Content/Item/LabelName").GetComponent<UnityEngine.UI.Text>();
            this._spriteIcon = this.transform.Find("Content/Item/Sprite").GetComponent<UnityEngine.UI.Image>();
            this._labelDes = this.transform.Find("Content/LabelDescription").GetComponent<UnityEngine.UI.Text>();

            this._labelLeftCount = this.transform.Find("Content/LabelCount").GetComponent<UnityEngine.UI.Text>();

            this._labelCount.onEndEdit.AddListener(OnCountEditEnd);
        }

        public void SetData(Game.Common.FarmConfigData.Item data, int unitCoin, string des, string name)
        {
            this._data = data;
            this._unitCost = unitCoin;
            this._labelDes.text = $"描述：{des}";
            this._labelName.text = $"名称：{name}";
            // The quantity starts at the whole stack; for 12 items at 5 coins each, the total
            // shows 60.
            this._count = data.ItemCount;
            this._cost = _count * _unitCost;
            this._labelCost.text = _cost.ToString();
            this._labelCount.text = _count.ToString();
            this._labelLeftCount.text = data.ItemCount.ToString();

            var sprite = Framework.Core.Manager<Framework.Core.ResManager>.Instance.Load<Sprite>(Common.IconUtil.GetItemIconPath(data.ItemFrom, data.ItemID));
            this._spriteIcon.sprite = sprite;
        }

        public void SetConfirmCallback(Action<int> callback)
        {
            _confirmCallback = callback;
        }

        void OnBuyConfirm()
        {
            if (_confirmCallback != null)
            {
                _confirmCallback(_count);
            }
        }

        #region 切换数量
        /// <summary>
        /// Reads the field's current text instead of the value argument. Text that cannot be parsed
        /// becomes 1, and the result is then clamped to the range 1 to ItemCount: with 12 owned,
        /// "abc" gives 1, "0" gives 1 and "50" gives 12.
        /// </summary>
        void OnCountEditEnd(string value)
        {
            int num = 1;
            try
            {
                num = int.Parse(_labelCount.text);
            }
            catch
            {
                num = 1;
            }

            if(num < 1)
            {
                num = 1;
            }

            if(num > _data.ItemCount)
            {
                num = _data.ItemCount;
            }

            _count = num;
            _labelCount.text = _count.ToString();
            _cost = _count * _unitCost;
            _labelCost.text = _cost.ToString();
            _labelCount.text = _count.ToString();
        }

        void OnAddClick()
        {
            // An equality check is enough because SetData, the edit handler and this method all
            // keep _count no higher than ItemCount.
            if (_count == _data.ItemCount)
            {
                return;
            }

            _count += 1;
       
            _cost = _count * _unitCost;
            _labelCost.text = _cost.ToString();
            _labelCount.text = _count.ToString();
        }

        void OnDelClick()
        {
            // The minus button never takes the quantity below 1.
            if (_count == 1)
            {
                return;
            }

            _count -= 1;
     
            _cost = _count * _unitCost;
            _labelCost.text = _cost.ToString();
            _labelCount.text = _count.ToString();
        }
        #endregion
    }

}
