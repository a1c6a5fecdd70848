using Framework.Core.MonoBehaviourAdapter;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Common.UI
{
    /// <summary>
    /// Vertically scrolling grid: as many columns as rows of the template fit across the viewport,
    /// one row instance per data item. The first child of content is the row template; the API is
    /// that of UIVerticalView.
    /// </summary>
    public class UIGridListView<T> where T : UIListElement
    {
        private List<T> items = new List<T>();
        public RectTransform transform { get; private set; }
        private RectTransform viewport;
        private RectTransform content;
        private RectTransform itemNode;

        private float itemHeight;
        private float itemWidth;
        private int columns;

        private int dataCount;

        public MonoBehaviourAdapter monoAdpater { get; private set; }

        private IUIListAdapter<T> adapter;

        public ScrollRect ScrollView { get; private set; }

        private bool _isStart = false;

        /// <summary>
        /// If the adapter already ran Awake or Start, they run here, so setting the adapter late
        /// still initializes the list.
        /// </summary>
        public void InitMonoAdapter(MonoBehaviourAdapter adapter)
        {
            this.transform = adapter.transform as RectTransform;
            this.monoAdpater = adapter;
            this.monoAdpater.awake = this.Awake;
            this.monoAdpater.start = this.Start;

            if (monoAdpater.IsAwake)
            {
                Awake();
            }

            if (monoAdpater.IsStart)
            {
                Start();
            }
        }

        /// <summary>
        /// Before Start the adapter is only stored and Start builds the rows. After Start, the
        /// rows are built at once.
        /// </summary>
        public void SetListAdapter(IUIListAdapter<T> adapter)
        {
            this.adapter = adapter;
            if (!this._isStart)
            {
                return;
            }
            this.Repaint();
        }

        public void Awake()
        {
            if (this.content != null)
            {
                return;
            }
            this.InitWidget();
        }

        public void Start()
        {
            this._isStart = true;
            if (this.adapter == null)
            {
                return;
            }
            this.Repaint();
        }

        private void InitWidget()
        {
            this.ScrollView = this.monoAdpater.GetComponent<ScrollRect>();
            content = this.ScrollView.content;
            if (content == null)
            {
                throw new Exception($"content null,scrollrect name : {this.ScrollView.transform.name}");
            }
            viewport = this.ScrollView.viewport;
            if (viewport == null)
            {
                viewport = this.ScrollView.transform as RectTransform;
            }

            itemNode = this.content.GetChild(0) as RectTransform;
            if (itemNode == null)
            {
                throw new Exception($"itemNode null,scrollrect name : {this.ScrollView.transform.name}");
            }
            itemHeight = itemNode.rect.height;
            itemWidth = itemNode.rect.width;
            // The template stays hidden; only its clones are shown.
            itemNode.gameObject.SetActive(false);

            columns = itemWidth > 0 ? Mathf.FloorToInt(viewport.rect.width / itemWidth) : 1;
            if (columns < 1)
            {
                columns = 1;
            }
        }

        /// <summary>
        /// Updates the rows' data; when the count changed, lays the grid out again first.
        /// </summary>
        public void Refresh()
        {
            if (this.adapter == null || !this._isStart)
            {
                return;
            }
            var count = this.adapter.GetElementCount();
            if (count != this.dataCount)
            {
                this.Layout(count);
                return;
            }
            for (var i = 0; i < count; i++)
            {
                this.adapter.OnElementUpdate(i, this.items[i]);
            }
        }

        /// <summary>
        /// Lays the grid out again, scrolls back to the top and repaints every row.
        /// </summary>
        public void Repaint()
        {
            if (this.adapter == null || !this._isStart)
            {
                return;
            }
            if (this.ScrollView != null)
            {
                this.ScrollView.StopMovement();
            }
            this.Layout(this.adapter.GetElementCount());
            var size = this.content.sizeDelta;
            this.content.localPosition = new Vector3(0, -size.y * 0.5f);
            for (var i = 0; i < this.dataCount; i++)
            {
                this.adapter.OnElementRepaint(i, this.items[i]);
            }
        }

        private void Layout(int count)
        {
            var rows = (count + columns - 1) / columns;
            var size = this.content.sizeDelta;
            size.y = rows * itemHeight;
            this.content.sizeDelta = size;

            while (this.items.Count < count)
            {
                var i = this.items.Count;
                var item = GameObject.Instantiate(this.itemNode);
                item.SetParent(this.content);
                item.localScale = this.itemNode.localScale;
                item.name = i.ToString();
                var ele = this.adapter.OnElementBind(item);
                this.items.Add(ele);
            }

            for (var i = 0; i < this.items.Count; i++)
            {
                var ele = this.items[i];
                if (i >= count)
                {
                    ele.Hide();
                    continue;
                }
                ele.index = i;
                ele.transform.localPosition = this.GetItemPosition(i, rows);
                // Shown first: a row's update may start a coroutine on it (Unity refuses one on an inactive object).
                ele.Show();
                this.adapter.OnElementUpdate(i, ele);
            }
            this.dataCount = count;
        }

        private Vector3 GetItemPosition(int index, int rows)
        {
            // Cell centre measured from the content centre, index 0 at the top left.
            var row = index / columns;
            var column = index % columns;
            var x = itemWidth * (column + 0.5f) - itemWidth * columns * 0.5f;
            var y = -itemHeight * (row + 0.5f) + itemHeight * rows * 0.5f;
            return new Vector3(x, y);
        }
    }
}
