// Stand-in for Unity's engine (see README): Toggle, flips isOn when clicked and raises onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        internal bool m_IsOn;

        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                // Unlike Unity's Toggle, no ToggleGroup is consulted, so setting isOn never
                // switches other toggles off.
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left || !IsInteractable()) return;
            isOn = !isOn;
        }
    }
}
