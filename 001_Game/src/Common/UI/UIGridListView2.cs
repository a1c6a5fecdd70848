/*
 * Lets code written against the non-generic IUIListAdapter drive UIGridListView. The grid is fixed
 * to UIListElement rows, and each call is forwarded unchanged. The nested Adapter class bridges
 * the two adapter interfaces by plain delegation.
 */
using Framework.Core.MonoBehaviourAdapter;
using UnityEngine;

namespace Game.Common.UI
{
    /// <summary>
    /// UIGridListView over the non-generic IUIListAdapter.
    /// </summary>
    public class UIGridListView2
    {
        private readonly UIGridListView<UIListElement> _grid = new UIGridListView<UIListElement>();

        public void InitMonoAdapter(MonoBehaviourAdapter adapter)
        {
            _grid.InitMonoAdapter(adapter);
        }

        /// <summary>
        /// Each call wraps the adapter anew. As with the grid, before Start it is only stored, and
        /// the rows are built at Start.
        /// </summary>
        public void SetListAdapter(IUIListAdapter adapter)
        {
            _grid.SetListAdapter(new Adapter(adapter));
        }

        public void Refresh()
        {
            _grid.Refresh();
        }

        public void Repaint()
        {
            _grid.Repaint();
        }

        /// <summary>
        /// Every member forwards to the same method of the wrapped adapter without checks.
        /// </summary>
        private class Adapter : IUIListAdapter<UIListElement>
        {
            private readonly IUIListAdapter _adapter;

            public Adapter(IUIListAdapter adapter)
            {
                _adapter = adapter;
            }

            public int GetElementCount()
            {
                return _adapter.GetElementCount();
            }

            public void OnElementRepaint(int index, UIListElement element)
            {
                _adapter.OnElementRepaint(index, element);
            }

            public void OnElementUpdate(int index, UIListElement element)
            {
                _adapter.OnElementUpdate(index, element);
            }

            public UIListElement OnElementBind(RectTransform transform)
            {
                return _adapter.OnElementBind(transform);
            }
        }
    }
}
