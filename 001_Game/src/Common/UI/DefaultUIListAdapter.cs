using System.Collections.Generic;
using UnityEngine;

namespace Game.Common.UI
{
    /// <summary>
    /// Adapter over a plain list: each row is a new TElement bound to its instance and given the
    /// item at its index.
    /// </summary>
    public class DefaultUIListAdapter<TElement, TData> : IUIListAdapter<TElement> where TElement : DefaultUIListElement<TData>, new()
    {
        private List<TData> _data = new List<TData>();

        /// <summary>
        /// Keeps the list itself; call Refresh or Repaint on the list view afterwards.
        /// </summary>
        public void SetData(List<TData> data)
        {
            _data = data ?? new List<TData>();
        }

        public int GetElementCount()
        {
            return _data.Count;
        }

        public TElement OnElementBind(RectTransform transform)
        {
            var element = new TElement();
            element.Init(transform);
            return element;
        }

        public void OnElementRepaint(int index, TElement element)
        {
        }

        public void OnElementUpdate(int index, TElement element)
        {
            if (index < 0 || index >= _data.Count)
            {
                return;
            }
            element.UpdateData(_data[index]);
        }
    }
}
