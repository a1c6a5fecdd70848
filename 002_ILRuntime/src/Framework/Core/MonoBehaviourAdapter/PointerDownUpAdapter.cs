using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Framework.Core.MonoBehaviourAdapter
{
    /// <summary>
    /// Hands the event system's pointer down and up on its object to plain objects.
    /// </summary>
    public class PointerDownUpAdapter : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public Action<PointerEventData> onPointerDown;
        public Action<PointerEventData> onPointerUp;

        public void OnPointerDown(PointerEventData eventData)
        {
            if (onPointerDown != null)
            {
                onPointerDown(eventData);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (onPointerUp != null)
            {
                onPointerUp(eventData);
            }
        }
    }
}
