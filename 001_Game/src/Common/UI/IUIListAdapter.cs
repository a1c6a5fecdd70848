/*
 * Declares list adapter contracts, one untyped and one typed by a UIListElement subtype. They give
 * the element count, bind an element to a RectTransform, and repaint or update it by index.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.Common.UI
{
    public interface IUIListAdapter
    {
        int GetElementCount();
        void OnElementRepaint(int index, UIListElement element);

        void OnElementUpdate(int index, UIListElement element);
        UIListElement OnElementBind(RectTransform transform);
    }
    
    public interface IUIListAdapter<T> where T : UIListElement
    {
        int GetElementCount();
        void OnElementRepaint(int index, T element);

        void OnElementUpdate(int index, T element);
        T OnElementBind(RectTransform transform);
    }
}
