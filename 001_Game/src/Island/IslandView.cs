/*
 * Binds the island lobby panel: button presses go to the presenter set through SetPresenter, while
 * the stake amount is kept locally in _singleCount. The add and remove press buttons and the text
 * field all change that amount in steps of _singleStepCount and never take it below
 * _singleMinCount. GetCost hands the current value to the presenter when a game starts.
 */
using Framework.Core;
using Game.Common;
using Game.Common.FarmData;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Island
{
    public class IslandView : UIView
    {
        private Button _btnAdd;
        private Button _btnDel;
        
        private InputField _editCost;
    
        private IIslandPresenter _presenter;
        
        /// <summary>
        /// Current stake shown in the field; with the defaults it stays a multiple of 100 and at
        /// least 100.
        /// </summary>
        private int _singleCount = 100;
        private int _singleStepCount = 100;
        private int _singleMinCount = 100;
        private int _singleMapIndex = 1;

        public IslandView (RectTransform transform) : base(transform)
        {
            Button btn;
            btn = transform.Find("Content/BtnClose").GetComponent<Button>();
            // Each handler checks _presenter at click time, so presses before SetPresenter do
            // nothing.
            btn.onClick.AddListener(() => 
            {
                if (_presenter != null) 
                {
                    _presenter.OnCloseClick();
                }
            });
            
            btn = transform.Find("Content/BtnStart").GetComponent<Button>();
            btn.onClick.AddListener(() => 
            {
                if (_presenter != null) 
                {
                    _presenter.OnStartClick();
                }
            });
            
            
            btn = transform.Find("Content/BtnJoin").GetComponent<Button>();
            btn.onClick.AddListener(() => _presenter?.OnJoinClick());

            btn = transform.Find("Content/BtnCreate").GetComponent<Button>();
            btn.onClick.AddListener(() => _presenter?.OnCreateClick());

            btn = transform.Find("Content/BtnHelp").GetComponent<Button>();
            btn.onClick.AddListener(() => 
           {
                if (_presenter != null) 
                {
                    _presenter.OnHelpClick();
                }
            });
            
            _btnAdd = transform.Find("Content/LabelValue/BtnAdd").GetComponent<Button>();
            _btnDel = transform.Find("Content/LabelValue/BtnDel").GetComponent<Button>();

            UIPressButton btnPressAdd = new UIPressButton(_btnAdd.transform);
            btnPressAdd.SetClickEvent(OnAddClick);
            
            UIPressButton btnPressDel = new UIPressButton(_btnDel.transform);
            btnPressDel.SetClickEvent(OnDelClick);
            
            _editCost = transform.Find("Content/LabelValue").GetComponent<InputField>();
            // Typed values are only applied when editing ends, and OnCountEditEnd then normalises
            // them.
            _editCost.onEndEdit.AddListener((value) => 
            {
                OnCountEditEnd();
            });
        }

        public void SetPresenter (IIslandPresenter presenter) 
        {
            _presenter = presenter;
        }

        private void OnCountEditEnd()
        {
            int newCount = _singleMinCount;
            // Text that int.Parse rejects, including empty text or a number beyond int range,
            // falls back to the minimum.
            try
            {
                newCount = int.Parse(_editCost.text);
            }
            catch
            {
                newCount = _singleMinCount;
            }

            if (newCount < _singleMinCount)
            {
                newCount = _singleMinCount;
            }
            
            // Integer division already truncates, so this rounds down to a step multiple: "250"
            // becomes 2 * 100 = 200, "50" is first raised to 100, and "abc" becomes 100.
            _singleCount = Mathf.FloorToInt(newCount / _singleStepCount) * _singleStepCount;
            _editCost.text = _singleCount.ToString();
        }
        
        private void OnAddClick () 
        {
            Debug.Log("Add Click");
            
            _singleCount += _singleStepCount;
            _editCost.text = _singleCount.ToString();
        }
        
        private void OnDelClick () 
        {
            // Equality is enough as the lower guard because every path keeps the amount a step
            // multiple at or above the minimum, so 100 cannot go to 0.
            if(_singleCount == _singleMinCount) {
                return;
            }

            _singleCount -= _singleStepCount;
            _editCost.text = _singleCount.ToString();
        }
        
        public int GetCost () 
        {
            return _singleCount;
        }
    }
}
