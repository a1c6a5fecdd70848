/*
 * Forwards Unity's begin-drag, drag and end-drag callbacks on this object to assignable Action
 * fields, so plain objects can handle drags. An event whose field is unset is ignored.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Framework.Core.MonoBehaviourAdapter
{
    /// <summary>
    /// Hands the event system's drag on its object to plain objects.
    /// </summary>
    public class PointerDragAdapter : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// These are public fields, so assigning one replaces any earlier handler; use += to chain
        /// several handlers.
        /// </summary>
        public Action<PointerEventData> onBeginDrag;
        public Action<PointerEventData> onDrag;
        public Action<PointerEventData> onEndDrag;

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (onBeginDrag != null)
            {
                onBeginDrag(eventData);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (onDrag != null)
            {
                onDrag(eventData);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (onEndDrag != null)
            {
                onEndDrag(eventData);
            }
        }
    }
}
