/*
 * Implements a recycling vertical list in a ScrollRect. A fixed pool of rows, cloned from the
 * content's first child, is moved and rebound as the content scrolls, so only enough rows for the
 * viewport ever exist. It takes over a MonoBehaviourAdapter's awake, start and update callbacks.
 * Awake reads the viewport, content, template row and layout spacing. Rows are built once both
 * Start has run and an IUIListAdapter is set, in either order. The adapter supplies the element
 * count and binds, updates, shows and repaints rows. Refresh and Repaint re-lay the rows from the
 * current count, while Update carries rows that leave a buffer zone to the far end of the pool.
 */
using DG.Tweening;
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Common.UI
{
    public class UIVerticalView<T> where T : UIListElement
    {
        /// <summary>
        /// Pool of bound rows in spawn order; indexed by pool position, while each row's index
        /// field holds its data index.
        /// </summary>
        private List<T> items = new List<T>();
        public RectTransform transform { get; private set; }
        private RectTransform viewport;
        private RectTransform content;
        private RectTransform itemNode;

        /// <summary>
        /// Padding and spacing copied from the content's VerticalLayoutGroup, zero without one;
        /// they enter every content height and row step.
        /// </summary>
        private float top;
        private float bottom;
        private float spacing;

        /// <summary>
        /// Pool size from GetSpawnCount; every loop over the pool and every recycle jump uses it.
        /// </summary>
        private int currentSpawnCount;
        /// <summary>
        /// Content y already handled; Update subtracts it from the current y to get scroll
        /// direction and to skip still frames.
        /// </summary>
        private float lastContentPosY;
        private float itemHeight;
        private float itemWidth;

        /// <summary>
        /// A row whose center lies farther than this from the viewport's origin, above or below, is
        /// recycled by Update.
        /// </summary>
        private float bufferZone;

        /// <summary>
        /// Element count the rows were last laid out for; InternalRepaint and Update compare the
        /// adapter's count with it.
        /// </summary>
        private int dataCount;

        private Action creator;

        public MonoBehaviourAdapter monoAdpater { get; private set; }

        private IUIListAdapter<T> adapter;

        public ScrollRect ScrollView { get; private set; }

        /// <summary>
        /// Set by Start; before that SetListAdapter, Refresh, Repaint and Update build nothing,
        /// since the layout values come from Awake.
        /// </summary>
        private bool _isStart = false;
        /// <summary>
        /// Replays Awake and Start when the adapter has already passed them, so the view can be
        /// attached after the object started.
        /// </summary>
        public void InitMonoAdapter(MonoBehaviourAdapter adapter)
        {
            this.transform = adapter.transform as RectTransform;
            this.monoAdpater = adapter;
            this.monoAdpater.awake = this.Awake;
            this.monoAdpater.start = this.Start;
            this.monoAdpater.update = this.Update;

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
        /// After Start a new adapter rebuilds the rows at once; before Start it is only kept for
        /// Start to use.
        /// </summary>
        public void SetListAdapter(IUIListAdapter<T> adapter)
        {
            this.adapter = adapter;
            if (!this._isStart)
            {
                return;
            }
            this.Init();
        }

        public void Awake()
        {
            this.InitWidget();
        }

        public void Start()
        {
            this._isStart = true;
            if (this.adapter == null)
            {
                return;
            }
            this.Init();
        }

        /// <summary>
        /// Throws when the ScrollRect has no viewport or content, or the content's first child is
        /// not a RectTransform.
        /// </summary>
        private void InitWidget()
        {
            this.ScrollView = this.monoAdpater.GetComponent<ScrollRect>();
            viewport = this.ScrollView.viewport;
            if (viewport == null)
            {
                throw new Exception($"viewport null,scrollrect name : {this.ScrollView.transform.name}");
            }
            content = this.ScrollView.content;
            if (content == null)
            {
                throw new Exception($"content null,scrollrect name : {this.ScrollView.transform.name}");
            }

            //竖直滚动需要将布局组件禁用
            var layoutGroup = this.content.GetComponent<VerticalLayoutGroup>();
            if (layoutGroup != null)
            {
                // Kept so the manual placement reproduces the group's spacing and the content
                // height includes its padding.
                top = layoutGroup.padding.top;
                bottom = layoutGroup.padding.bottom;
                spacing = layoutGroup.spacing;
                layoutGroup.enabled = false;
            }

            // The first child is the row template: it is hidden, only its clones are shown, and
            // its rect fixes every row's height.
            itemNode = this.content.GetChild(0) as RectTransform;
            if (itemNode == null)
            {
                throw new Exception($"itemNode null,scrollrect name : {this.ScrollView.transform.name}");
            }
            itemHeight = itemNode.rect.height;
            itemWidth = itemNode.rect.width;
            lastContentPosY = 0;

            itemNode.gameObject.SetActive(false);
            // Example: an 800-high viewport with 100-high rows gives 400 + 50 = 450.
            bufferZone = viewport.rect.height * 0.5f + itemHeight * 0.5f;
        }

        /// <summary>
        /// Returns the row's pivot in the viewport's local space; Update tests its y against plus
        /// or minus bufferZone.
        /// </summary>
        private Vector3 GetPositionInView(RectTransform item)
        {
            //垂直地计算item的中心在可视区域头部坐标系下的位置
            Vector3 worldPos = item.position;
            Vector3 viewPos = this.viewport.InverseTransformPoint(worldPos);
            return viewPos;
        }

        /// <summary>
        /// Goes through InternalRepaint, which only rebinds rows in place while the element count
        /// is unchanged.
        /// </summary>
        public void Refresh()
        {
            if (this.adapter == null)
            {
                return;
            }

            if (!this._isStart)
            {
                return;
            }
            this.InternalRepaint();
        }

        /// <summary>
        /// Sizes the content for every element, resets it, then clones a full pool with data
        /// indices 0..n-1 from the top.
        /// </summary>
        private void Init()
        {
            if (this.adapter == null)
            {
                return;
            }
            currentSpawnCount = this.GetSpawnCount();
            var dataCount = this.adapter.GetElementCount();
            // Rows of an earlier adapter go, so a replaced adapter gets one set of rows.
            foreach (var oldItem in items)
            {
                GameObject.Destroy(oldItem.transform.gameObject);
            }
            items.Clear();

            //先行设置content的size大小,重新定位content的位置

            var size = this.content.sizeDelta;
            // Example: 10 elements of height 100, spacing 10, padding 20 and 20 give 1000 + 90 +
            // 40 = 1130.
            size.y = dataCount * itemHeight + (dataCount - 1) * spacing + top + bottom;
            this.content.sizeDelta = size;

            var pos = Vector3.zero;
            pos.y = pos.y - this.content.rect.height * 0.5f;
            this.content.localPosition = pos;
            // Synced with the reset so the next Update sees no movement from it.
            lastContentPosY = pos.y;

            //第0个数据的位置设置为rectransform顶部
            for (var i = 0; i < currentSpawnCount; i++)
            {
                var item = GameObject.Instantiate(this.itemNode);
                item.SetParent(this.content);
                item.localScale = this.itemNode.localScale;
                item.name = i.ToString();
                var ele = this.adapter.OnElementBind(item);
                items.Add(ele);
                ele.index = i;
                ele.transform.localPosition = this.GetItemPosition(i);
                // Spare rows stay hidden when data is short: 3 elements with a pool of 9 leave
                // rows 3..8 hidden.
                if (i < 0 || i > dataCount - 1)
                {
                    ele.Hide();
                }
                else
                {
                    var index = ele.index;
                    // Order per row: bind data, show, then repaint.
                    this.adapter.OnElementUpdate(index, ele);
                    ele.Show();
                    this.adapter.OnElementRepaint(index, ele);
                }
            }
            this.dataCount = dataCount;
        }

        /// <summary>
        /// Unlike InternalRepaint, this re-lays the rows even when the count is unchanged, sets the
        /// content width to the viewport's and also calls OnElementRepaint.
        /// </summary>
        public void Repaint()
        {
            if (this.adapter == null)
            {
                return;
            }

            if (!_isStart)
            {
                return;
            }
            var dataCount = this.adapter.GetElementCount();
            var size = this.content.sizeDelta;
            size.y = dataCount * itemHeight + (dataCount - 1) * spacing + top + bottom;
            size.x = viewport.rect.width;
            this.content.sizeDelta = size;

            // 重置 滚动面板
            ScrollView.StopMovement();
            this.content.localPosition = new Vector3(0, -size.y * 0.5f + 0.001f);
            lastContentPosY = this.content.localPosition.y;

            for (var i = 0; i < currentSpawnCount; i++)
            {
                //第0个数据的位置设置为rectransform顶部
                var item = items[i];
                // Repaint resets rows to indices 0..n-1 from the top, as InternalRepaint does when
                // the count changes.
                item.index = i;
                var index = item.index;
                item.transform.localPosition = this.GetItemPosition(index);
                if (i < 0 || i > dataCount - 1)
                {
                    item.Hide();
                }
                else
                {
                    this.adapter.OnElementUpdate(index, item);
                    item.Show();
                    this.adapter.OnElementRepaint(index, item);
                }
            }
            this.dataCount = dataCount;
        }

        /// <summary>
        /// With an unchanged count, rows keep their place and indices and are only rebound;
        /// otherwise content and rows reset to the top, without OnElementRepaint.
        /// </summary>
        private void InternalRepaint()
        {
            if (this.adapter == null)
            {
                return;
            }
            var dataCount = this.adapter.GetElementCount();
            //如果数据长度没有变化,那么不重新设置,只更新数据
            if (dataCount == this.dataCount)
            {
                for (var i = 0; i < currentSpawnCount; i++)
                {
                    var item = this.items[i];
                    var index = item.index;
                    // Rows recycled past either end carry out-of-range indices and are skipped.
                    if (index < 0 || index > dataCount - 1)
                    {
                        continue;
                    }
                    this.adapter.OnElementUpdate(index, item);
                }
                return;
            }

            var size = this.content.sizeDelta;
            size.y = dataCount * itemHeight + (dataCount - 1) * spacing + top + bottom;
            size.x = viewport.rect.width;
            this.content.sizeDelta = size;

            ScrollView.StopMovement();
            this.content.localPosition = new Vector3(0, -size.y * 0.5f);
            lastContentPosY = this.content.localPosition.y;

            for (var i = 0; i < currentSpawnCount; i++)
            {
                var item = this.items[i];
                // Rows go back to indices 0..n-1 from the top, matching the content reset above.
                item.index = i;
                var index = item.index;
                item.transform.localPosition = this.GetItemPosition(index);
                // An empty list hides every row.
                if (dataCount == 0)
                {
                    item.Hide();
                }
                else
                {
                    if (index < 0 || index > dataCount - 1)
                    {
                        item.Hide();
                        continue;
                    }
                    this.adapter.OnElementUpdate(index, item);
                    item.Show();
                }
            }
            this.dataCount = dataCount;
        }

        private void Clean()
        {
            foreach (var item in this.items)
            {
                item.Hide();
            }
        }

        /// <summary>
        /// Example: viewport 800, row 100, spacing 10 gives ceil(800 / 110) + 1 = 9 rows; the extra
        /// one covers rows cut at both edges.
        /// </summary>
        private int GetSpawnCount()
        {
            var height = viewport.rect.height;
            var count = Mathf.Ceil(height / (itemHeight + spacing)) + 1;
            return (int)count;
        }

        /// <summary>
        /// Frames where the content moved no more than 0.1 skip recycling. A count change first
        /// resets the rows via InternalRepaint, then rows beyond the buffer zone on the trailing
        /// side jump one pool height to the far end.
        /// </summary>
        public void Update()
        {
            if (!this._isStart)
            {
                return;
            }

            if (this.adapter == null)
            {
                return;
            }
            var offsetY = this.content.localPosition.y - lastContentPosY;
            if (Mathf.Abs(offsetY) > 0.1)
            {
                int count = this.adapter.GetElementCount();
                if (count != this.dataCount)
                {
                    this.InternalRepaint();
                }

                var items = this.items;
                // A falling content y brings earlier elements into view, so rows below -bufferZone
                // move to the top and take smaller indices.
                var isScrollDown = offsetY < 0;
                for (var index = 0; index < items.Count; index++)
                {
                    var item = items[index];
                    var itemPosInView = this.GetPositionInView(item.rectTransform);
                    //向下滚动
                    if (isScrollDown)
                    {
                        //向下滚动
                        if (itemPosInView.y < -this.bufferZone)
                        {
                            // Example: pool 9, the row holding index 12 now holds 3.
                            var targetIndex = item.index - currentSpawnCount;
                            item.index = targetIndex;
                            // With isUp false, UpdateGetItemPosition raises the row by one pool
                            // height.
                            item.transform.localPosition = this.UpdateGetItemPosition(item.transform.localPosition, !isScrollDown);

                            // Out-of-range rows are deactivated directly and not rebound.
                            if (targetIndex < 0 || targetIndex > count - 1)
                            {
                                item.transform.gameObject.SetActive(false);
                            }
                            else
                            {
                                item.transform.gameObject.SetActive(true);
                                this.adapter.OnElementUpdate(targetIndex, item);
                            }
                        }
                    }
                    //向上滚动
                    else
                    {

                        //向上滚动
                        if (itemPosInView.y > this.bufferZone)
                        {
                            // Example: pool 9, the row holding index 2 now holds 11 and moves down
                            // nine row steps.
                            var targetIndex = item.index + currentSpawnCount;
                            item.index = targetIndex;
                            item.transform.localPosition = this.UpdateGetItemPosition(item.transform.localPosition, !isScrollDown);

                            if (targetIndex < 0 || targetIndex > count - 1)
                            {
                                item.transform.gameObject.SetActive(false);
                            }
                            else
                            {
                                item.transform.gameObject.SetActive(true);
                                this.adapter.OnElementUpdate(targetIndex, item);
                            }
                        }
                    }
                }
            }
            // Recorded every frame, so each frame measures only its own movement.
            lastContentPosY = this.ScrollView.content.localPosition.y;
        }

        /// <summary>
        /// y counts down from half the content height. Example: content 1130, row 100, spacing 10
        /// puts index 0 at 515 and index 1 at 405.
        /// </summary>
        private Vector3 GetItemPosition(int index)
        {
            var y = -(itemHeight * (0.5f + index) + spacing * index) + content.rect.height * 0.5f;
            var x = 0;
            return new Vector3(x, y);
        }

        /// <summary>
        /// Moves a row by the whole pool height, (spacing + itemHeight) * pool size: isUp true
        /// lowers y, false raises it. Example: 9 * 110 = 990.
        /// </summary>
        private Vector3 UpdateGetItemPosition(Vector3 contentPos, bool isUp)
        {
            float y;
            var x = contentPos.x;
            if (isUp)
            {
                y = contentPos.y - (spacing + itemHeight) * currentSpawnCount;
            }
            else
            {
                y = contentPos.y + (spacing + itemHeight) * currentSpawnCount;
            }
            return new Vector3(x, y);
        }
    }
}
