// Stand-in for Unity's engine (see README): ScrollRect, a viewport over a content rect.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        internal RectTransform m_Content;
        internal RectTransform m_Viewport;
        internal ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
        public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        internal override void OpenPlaceholder()
        {
            m_Viewport = (RectTransform)transform.Find("Viewport");
            m_Content = (RectTransform)m_Viewport.Find("Content");
        }

        public void StopMovement()
        {
        }
    }
}
