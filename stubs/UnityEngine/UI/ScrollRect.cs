// Stand-in for Unity's engine (see README): ScrollRect, a viewport over a content rect; dragging moves the content, and a moved content raises onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Moves the content by each drag's raw delta and reports any move in LateUpdate. There is no
    /// inertia, elasticity or clamping, so StopMovement has nothing to stop, unlike Unity, whose
    /// ScrollRect applies its movement type and stops inertial velocity.
    /// </summary>
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        internal RectTransform m_Content;
        internal RectTransform m_Viewport;
        internal ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        [NonSerialized] private Vector3 m_PrevPosition;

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

        public void OnBeginDrag(PointerEventData eventData)
        {
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (m_Content != null) m_Content.anchoredPosition += eventData.delta;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
        }

        private void OnEnable()
        {
            if (m_Content != null) m_PrevPosition = m_Content.localPosition;
        }

        private void LateUpdate()
        {
            if (m_Content == null || m_Content.localPosition == m_PrevPosition) return;
            m_PrevPosition = m_Content.localPosition;
            m_OnValueChanged.Invoke(NormalizedPosition());
        }

        private Vector2 NormalizedPosition()
        {
            var view = m_Viewport != null ? m_Viewport : transform as RectTransform;
            if (view == null) return Vector2.zero;
            var r = m_Content.rect;
            Vector2 min = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(r.xMin, r.yMin)));
            Vector2 max = view.InverseTransformPoint(m_Content.TransformPoint(new Vector3(r.xMax, r.yMax)));
            var v = view.rect;
            return new Vector2(Axis(v.xMin, v.width, min.x, max.x - min.x), Axis(v.yMin, v.height, min.y, max.y - min.y));
        }

        private static float Axis(float viewMin, float viewSize, float contentMin, float contentSize)
        {
            if (Math.Abs(contentSize - viewSize) < 0.001f) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / (contentSize - viewSize);
        }
    }
}
