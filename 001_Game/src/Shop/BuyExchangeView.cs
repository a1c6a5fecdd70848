/*
 * Collects a QQ number and a phone number for an exchange purchase, with one drop-down list of
 * past entries shared by both fields. _showType records which field the list currently belongs to.
 * The two history buttons open, close or retarget the list, and ShowQQ or ShowMobile refill its
 * fixed set of child slots from the history lists the caller supplies. Picking a slot copies it
 * into the matching field and closes the list, and typing in either field also closes it. The
 * confirm button passes both field texts unchanged to the callback.
 */
namespace Game.Shop
{
    using Framework.Core;
    using Game.Common;
    using Game.Common.UI;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class BuyExchangeView : UIView
    {
        IShopPresenter presenter;
        private InputField _editQQ;
        private InputField _editPhone;
        /// <summary>
        /// Holds "QQ" or "Mobile" once a history button has been pressed. OnHistoryClick treats any
        /// value other than "QQ" as mobile.
        /// </summary>
        private string _showType;//选择了qq还是手机
        private Transform _nodeListHistory;//历史记录节点父节点转换组件
        /// <summary>
        /// Set from outside through SetQQHistory and read when the QQ list is shown. The list
        /// reference is kept as given.
        /// </summary>
        private List<string> _qqHistoryValues;//qq历史
        private List<string> _mobileHistoryValues;
        /// <summary>
        /// Parallel to _listHistoryLabels: entry i of both comes from the same child of the history
        /// node, so each child needs both a Text and a Button.
        /// </summary>
        private List<Button> _listHistoryBtns = new List<Button>();
        private List<Text> _listHistoryLabels = new List<Text>();
        private Action<string, string> _confirmCallback;//回调


        public BuyExchangeView(RectTransform transform) : base(transform)
        {
            Button btnClose = this.transform.Find("Content/BtnClose").GetComponent<Button>();
            btnClose.onClick.AddListener(this.OnCloseClick);
            Button btnConfirm = this.transform.Find("Content/BtnConfirm").GetComponent<Button>();
            btnConfirm.onClick.AddListener(this.OnBuyConfirm);
            _editQQ = this.transform.Find("Content/EditQQ").GetComponent<InputField>();
            _editQQ.onValueChanged.AddListener(this.OnQQEditBegan);
            _editPhone = this.transform.Find("Content/EditPhone").GetComponent<InputField>();
            _editPhone.onValueChanged.AddListener(this.OnMobileEditBegan);
            _nodeListHistory = this.transform.Find("Content/HistoryList");

            // 历史记录按钮需要绑定 点击弹出
            Button btnQQHistory = this.transform.Find("Content/BtnQQHistory").GetComponent<Button>();
            btnQQHistory.onClick.AddListener(this.OnQQHistoryClick);

            Button btnPhoneHistory = this.transform.Find("Content/BtnPhoneHistory").GetComponent<Button>();
            btnPhoneHistory.onClick.AddListener(this.OnMobileHistoryClick);

            //历史记录按钮填充，并为每个按钮绑定选择操作
            for (int i = 0; i < _nodeListHistory.childCount; i++)
            {
                _listHistoryLabels.Add(_nodeListHistory.GetChild(i).GetComponent<Text>());
                _listHistoryBtns.Add(_nodeListHistory.GetChild(i).GetComponent<Button>());
                // Copying i into a local made inside the loop lets each listener capture its own
                // slot number instead of the shared loop variable.
                int index = i;
                _listHistoryBtns[i].onClick.AddListener(() => { OnHistoryClick(index); });
            }
        }

        public void BindPresenter(IShopPresenter presenter)
        {
            this.presenter = presenter;
        }

        private void OnCloseClick()
        {
            _nodeListHistory.gameObject.SetActive(false); //关闭弹窗后关闭历史记录
            this.Hide();
        }

        //弹出后点击历史记录刷新输入框
        private void OnHistoryClick(int index)
        {
            // The slot index maps straight to the history list index. Slots past the end of the
            // list were made non-interactable by ShowQQ or ShowMobile.
            if (_showType=="QQ")
            {
                string _qqHistoryvalue = _qqHistoryValues[index];
                _editQQ.text = _qqHistoryvalue;
            }
            else
            {
                string _mobileHistoryvalue = _mobileHistoryValues[index];
                _editPhone.text = _mobileHistoryvalue;
            }
            // The list closes after a pick, so the next history button press reopens it from the
            // closed state.
            _nodeListHistory.gameObject.SetActive(false);

        }

        //让历史记录消失，直接在输入框输入
        private void OnQQEditBegan(string value)
        {
            // Handles onValueChanged, so any change to the QQ field text hides an open history
            // list.
            if (_nodeListHistory.gameObject.activeSelf)
            {
                _nodeListHistory.gameObject.SetActive(false);
            }
        }
        private void OnMobileEditBegan(string value)
        {
            if (_nodeListHistory.gameObject.activeSelf)
            {
                _nodeListHistory.gameObject.SetActive(false);
            }
        }

        private void OnQQHistoryClick()
        {
            // There are three cases. If the list is open for QQ, it closes. If it is open for the
            // phone, it moves under the QQ field and is refilled. If it is closed, it is opened,
            // moved and filled.
            if (_nodeListHistory.gameObject.activeSelf)
            {
                //如果之前展示的是QQ历史记录，那么点击的时候本该弹出的记录就会消失
                if (_showType == "QQ")
                {
                    _nodeListHistory.gameObject.SetActive(false);
                }
                    
                else
                {
                    //使历史按钮出现在QQ输入框的正下方
                    _showType = "QQ";
                    // The same fixed vertical offset below the field is used for both the QQ and
                    // phone positions, and x is kept.
                    _nodeListHistory.localPosition = new Vector3(_nodeListHistory.localPosition.x, _editQQ.transform.localPosition.y - 78.5f);
                    ShowQQ();
                }
            }
            else
            {
                _nodeListHistory.gameObject.SetActive(true);
                _showType = "QQ";
                _nodeListHistory.localPosition = new Vector3(_nodeListHistory.localPosition.x, _editQQ.transform.localPosition.y - 78.5f);
                ShowQQ();
            }

        }

        private void ShowQQ()
        {
            for (int i = 0; i < _listHistoryLabels.Count; i++)
            {
                // Slots beyond the history count get null, so five slots and two entries leave
                // slots 2 to 4 blank and unclickable. Empty strings inside the list are handled
                // the same way. SetQQHistory must have been called before this runs.
                string value = i < _qqHistoryValues.Count ? _qqHistoryValues[i] : null;
                Text label = _listHistoryLabels[i];
                Button btn = _listHistoryBtns[i];
                if (!string.IsNullOrEmpty(value))
                {
                    label.text = value;
                    btn.interactable = true;
                }
                else
                {
                    label.text = string.Empty;
                    btn.interactable = false;
                }
            }
        }

        private void OnMobileHistoryClick()
        {
            // Mirrors OnQQHistoryClick for the phone field. It closes the list if it already shows
            // phone history, and otherwise retargets or opens the list under the phone field.
            if (_nodeListHistory.gameObject.activeSelf)
            {
                //如果之前展示的是mobile历史记录，那么点击的时候本该弹出的记录就会消失
                if (_showType == "Mobile")
                {
                    _nodeListHistory.gameObject.SetActive(false);
                }
                
                else
                {
                    //使历史按钮出现在mobile输入框的正下方
                    _showType = "Mobile";
                    _nodeListHistory.localPosition = new Vector3(_nodeListHistory.localPosition.x, _editPhone.transform.localPosition.y - 78.5f);
                    ShowMobile();
                }
            }
            else
            {
                _nodeListHistory.gameObject.SetActive(true);
                _showType = "Mobile";
                _nodeListHistory.localPosition = new Vector3(_nodeListHistory.localPosition.x, _editPhone.transform.localPosition.y - 78.5f);
                ShowMobile();
            }

        }

        private void ShowMobile()
        {
            for (int i = 0; i < _listHistoryLabels.Count; i++)
            {
                // Fills slots the same way as ShowQQ but from the phone history, which
                // SetMobileHistory must have supplied first.
                string value = i < _mobileHistoryValues.Count ? _mobileHistoryValues[i] : null;
                Text label = _listHistoryLabels[i];
                Button btn = _listHistoryBtns[i];
                if (!string.IsNullOrEmpty(value))
                {
                    label.text = value;
                    btn.interactable = true;
                }
                else
                {
                    label.text = string.Empty;
                    btn.interactable = false;
                }
            }
        }

        public void SetQQHistory(List<string> values)
        {
            _qqHistoryValues = values;
        }

        public void SetMobileHistory(List<string> values)
        {
            _mobileHistoryValues = values;
        }

        public void SetConfirmCallback(Action<string, string> callback)
        {
            this._confirmCallback = callback;
        }

        private void OnBuyConfirm()
        {
            if (this._confirmCallback != null)
            {
                // The texts are passed as typed, with no format or emptiness check here, so any
                // checking falls to the callback.
                this._confirmCallback(_editQQ.text, _editPhone.text);
            }
        }
    }
}
