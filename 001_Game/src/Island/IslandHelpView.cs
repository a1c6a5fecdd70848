/*
 * Wraps the island help popup: the constructor wires its close button and its never-show-again
 * toggle, toggle changes go to the presenter set through SetPresenter, and SetHintNever lets the
 * presenter show the stored choice before it opens the popup.
 */
using DG.Tweening;
using Framework.Core;
using Game.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Island
{
    public class IslandHelpView : UIView
    {
        private Toggle _toggleHintNever;
    
        private IIslandPresenter _presenter;

        public IslandHelpView (RectTransform transform) : base(transform)
        {
            Button btn;
            btn = transform.Find("Content/BtnClose").GetComponent<Button>();
            btn.onClick.AddListener(OnCloseClick);
            
            _toggleHintNever = transform.Find("Content/ToggleHint").GetComponent<Toggle>();
            _toggleHintNever.onValueChanged.AddListener(OnToggleHintChange);
        }
        
        public void SetPresenter (IIslandPresenter presenter) 
        {
            _presenter = presenter;
        }

        public void SetHintNever(bool isOn)
        {
            // Assigning isOn raises onValueChanged when the value differs, so the change also
            // reaches the presenter.
            _toggleHintNever.isOn = isOn;
        }
        
        private void OnToggleHintChange(bool isOn)
        {
            if (_presenter != null) 
            {
                _presenter.OnToggleNeverHintChange(isOn);
            }
        }
        
        private void OnCloseClick()
        {
            Hide(AnimationHideType.BigToSmall);
        }
    }
}
