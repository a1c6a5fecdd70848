/*
 * Runs a recycling horizontal list on a Unity ScrollRect. It clones the content's first child,
 * makes only enough copies to cover the viewport plus one, and moves those copies as the content
 * scrolls so that each shows a different data index. Awake, Start and Update arrive through a
 * MonoBehaviourAdapter. Init runs once Start has happened and an adapter is set, in either order.
 * The IUIListAdapter supplies the element count and binds, updates and repaints elements, while
 * Update watches the content's x position and recycles items that pass the buffer zone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Framework.Core.MonoBehaviourAdapter;
namespace Game.Common.UI
{
    /// <summary>
    /// Each element's index field holds the data row it currently shows. During recycling it can
    /// fall below zero or past the last row, and such elements are hidden.
    /// </summary>
    public class UIHorizontalListView<T> where T : UIListElement
    {
        public RectTransform transform { get; private set; }
        public MonoBehaviourAdapter monoAdpater { get; private set; }
        public ScrollRect ScrollView { get; private set; }
        private RectTransform viewport;
        private RectTransform content;
        private RectTransform itemNode;
        /// <summary>
        /// Copied from the content's HorizontalLayoutGroup when there is one, otherwise left at
        /// zero.
        /// </summary>
        private float left, right, spacing;
        private int currentSpawnCount;
        /// <summary>
        /// Content local x from the previous check; Update takes the scroll direction from the
        /// difference.
        /// </summary>
        private float lastContentPosX;
        private float itemWidth;
        /// <summary>
        /// Limit measured from the viewport's pivot beyond which an item's centre triggers
        /// recycling. For example, a 600-wide viewport with 100-wide items gives 350.
        /// </summary>
        private float bufferZone;
        /// <summary>
        /// Element count at the last layout, used to detect when the data size has changed.
        /// </summary>
        private int dataCount;
        private Action creator;
        private IUIListAdapter<T> adapter;
        private List<T> items = new List<T>();

        /// <summary>
        /// Attaches the lifecycle hooks, then replays any the adapter has already run, so attaching
        /// after Awake or Start still initialises the list.
        /// </summary>
        public void InitMonoAdapter(MonoBehaviourAdapter adapter)
        {
            transform = adapter.transform as RectTransform;
            monoAdpater = adapter;
            monoAdpater.awake = Awake;
            monoAdpater.start = Start;
            monoAdpater.update = Update;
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
        /// 设置list额外数据
        /// </summary>
        /// <param name="adapter"></param>
        public void SetListAdapter(IUIListAdapter<T> adapter)
        {
            this.adapter = adapter;
            // Before Start, Init is deferred; Start calls it once an adapter exists.
            if (!_isStart) return;
            Init();
        }

        public void Awake()
        {
            InitWidget();
        }


        bool _isStart = false;
        public void Start()
        {
            _isStart = true;
            // Without an adapter, Init waits for SetListAdapter.
            if (adapter == null) return;
            Init();
        }


        private void InitWidget()
        {
            ScrollView = monoAdpater.GetComponent<ScrollRect>();
            viewport = ScrollView.viewport;
            if (viewport == null) throw new Exception($"viewport null,scrollrect name : {ScrollView.transform.name}");
            content = ScrollView.content;
            if (content == null) throw new Exception($"content null,scrollrect name : {ScrollView.transform.name}");
            var hLayoutGroup = content.GetComponent<HorizontalLayoutGroup>();
            if (hLayoutGroup != null)
            {
                left = hLayoutGroup.padding.left;
                right = hLayoutGroup.padding.right;
                spacing = hLayoutGroup.spacing;
                // The group is disabled so it cannot override the localPositions that
                // GetItemPosition assigns.
                hLayoutGroup.enabled = false;
            }
            // The first child of the content is the template. It is hidden and only cloned, never
            // bound to data.
            itemNode = content.GetChild(0) as RectTransform;
            if (itemNode == null) throw new Exception($"itemNode null,scrollrect name : {ScrollView.transform.name}");
            // Every clone is laid out with this width, so all items are treated as the template's
            // size.
            itemWidth = itemNode.rect.width;
            lastContentPosX = 0;
            itemNode.gameObject.SetActive(false);
            bufferZone = viewport.rect.width * 0.5f + itemWidth * 0.5f;
        }

        /// <summary>
        /// Converts the item's world position into viewport space so it can be compared against
        /// bufferZone.
        /// </summary>
        private Vector3 GetPositionInView(RectTransform item)
        {
            Vector3 worldPos = item.position;
            Vector3 viewPos = viewport.InverseTransformPoint(worldPos);
            return viewPos;
        }

        /// <summary>
        /// 重绘
        /// </summary>
        public void Refresh()
        {
            if (adapter == null) return;
            if (!_isStart) return;
            InternalRepaint();
        }


        /// <summary>
        /// Destroys earlier clones, sizes the content for the current count, then spawns
        /// currentSpawnCount clones for indices 0 upward.
        /// </summary>
        private void Init()
        {
            if (adapter == null) return;
            currentSpawnCount = GetSpawnCount();
            var listItemCount = adapter.GetElementCount();
            foreach (var oldItem in items)
            {
                GameObject.Destroy(oldItem.transform.gameObject);
            }
            items.Clear();
            var size = content.sizeDelta;
            // For example, 5 rows that are 100 wide with spacing 10 and padding 20/20 give 500 +
            // 40 + 40 = 580.
            size.x = listItemCount * itemWidth + (listItemCount - 1) * spacing + left + right;
            content.sizeDelta = size;
            //显示范围限定
            for (int i = 0; i < currentSpawnCount; ++i)
            {
                //创建
                RectTransform item = GameObject.Instantiate(itemNode);
                item.SetParent(content);
                item.localScale = itemNode.localScale;
                item.name = i.ToString();

                // The adapter turns the raw clone into an element. In-range elements then receive
                // OnElementUpdate, Show and OnElementRepaint in that order.
                T uiElement = adapter.OnElementBind(item);
                items.Add(uiElement);
                uiElement.index = i;
                uiElement.transform.localPosition = GetItemPosition(i);
                // Clones beyond the data, such as 3 rows with 7 clones, stay hidden until the
                // count grows.
                if (i < 0 || i > listItemCount - 1)
                {
                    uiElement.Hide();
                }
                else
                {
                    var index = uiElement.index;
                    adapter.OnElementUpdate(index, uiElement);
                    uiElement.Show();
                    adapter.OnElementRepaint(index, uiElement);
                }

            }
            dataCount = listItemCount;
        }

        /// <summary>
        /// 刷新列表
        /// </summary>
        public void Repaint()
        {
            if (adapter == null) return;
            if (!_isStart) return;
            var listItemCount = adapter.GetElementCount();
            var size = content.sizeDelta;
            size.x = listItemCount * itemWidth + (listItemCount - 1) * spacing + left + right;
            content.sizeDelta = size;
            ScrollView.StopMovement();
            content.localPosition = new Vector3(-viewport.rect.width * 0.5f + 0.001f, 0);
            // Matching lastContentPosX to the jump keeps Update from treating the reset as a
            // scroll.
            lastContentPosX = content.localPosition.x;
            for (int i = 0; i < items.Count; ++i)
            {
                var uiElement = items[i];
                uiElement.index = i;
                var index = uiElement.index;
                //设置位置
                uiElement.transform.localPosition = GetItemPosition(index);
                if (i < 0 || i > listItemCount - 1)
                {
                    uiElement.Hide();
                }
                else
                {
                    adapter.OnElementUpdate(index, uiElement);
                    uiElement.Show();
                    adapter.OnElementRepaint(index, uiElement);
                }

            }
            dataCount = listItemCount;
        }

        /// <summary>
        /// When the count is unchanged, in-range elements get OnElementUpdate in place. Otherwise
        /// the content is resized and reset like Repaint, but OnElementRepaint is not called.
        /// </summary>
        void InternalRepaint()
        {
            if (adapter == null) return;
            var listItemCount = adapter.GetElementCount();
            if (listItemCount == dataCount)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];
                    var dataIndex = item.index;
                    // Items recycled outside the data range are skipped and keep their hidden
                    // state.
                    if (dataIndex < 0 || dataIndex > listItemCount - 1) continue;
                    adapter.OnElementUpdate(dataIndex, item);
                }
            }
            else
            {
                var size = content.sizeDelta;
                size.x = listItemCount * itemWidth + (listItemCount - 1) * spacing + left + right;
                content.sizeDelta = size;
                ScrollView.StopMovement();
                content.localPosition = new Vector3(-viewport.rect.width * 0.5f + 0.001f, 0);
                lastContentPosX = content.localPosition.x;

                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];
                    item.index = i;
                    var dataIndex = item.index;
                    //设置位置
                    item.transform.localPosition = GetItemPosition(dataIndex);
                    // With no rows, every clone is hidden.
                    if (listItemCount == 0)
                    {
                        item.Hide();
                        continue;
                    }
                    if (dataIndex < 0 || dataIndex > listItemCount - 1)
                    {
                        item.Hide();
                    }
                    else
                    {
                        adapter.OnElementUpdate(dataIndex, item);
                        item.Show();
                    }
                }
                dataCount = listItemCount;
            }
        }

        /// <summary>
        /// Hides every clone without changing their indices or positions.
        /// </summary>
        void Clean()
        {
            foreach (var item in items)
            {
                item.Hide();
            }
        }


        /// <summary>
        /// For example, a 600-wide viewport with 100-wide items and spacing 10 gives ceil(5.45) =
        /// 6, plus 1, so 7 clones. The extra clone covers partial items at both edges.
        /// </summary>
        private int GetSpawnCount()
        {
            var width = viewport.rect.width;
            var spawnCount = Mathf.Ceil(width / (itemWidth + spacing)) + 1;
            return (int)spawnCount;
        }



        public void Update()
        {
            if (!_isStart) return;
            if (adapter == null) return;
            // The sign of offset gives the scroll direction; changes of 0.1 or less are ignored.
            var offset = content.localPosition.x - lastContentPosX;
            if (Mathf.Abs(offset) > 0.1f)
            {
                var listItemCount = adapter.GetElementCount();
                // If the count changed mid-scroll, InternalRepaint resets the content to the start
                // before recycling continues.
                if (listItemCount != dataCount)
                {
                    InternalRepaint();
                }
                // A falling content x means items leave on the left side.
                var moveLeft = offset < 0;
                var items = this.items;
                for (int i = 0; i < items.Count; i++)
                {
                    var item = items[i];
                    var viewportPos = GetPositionInView(item.rectTransform);
                    if (moveLeft)
                    {
                        if (viewportPos.x < -bufferZone)
                        {
                            {
                                // The leaving item jumps forward by the clone count, placing it
                                // after the last clone. For example, with 7 clones index 2 becomes
                                // 9.
                                var index = item.index + items.Count;
                                item.index = index;
                                item.transform.localPosition = GetItemPosition(index);
                                if (index < 0 || index > listItemCount - 1)
                                {
                                    // Recycling toggles the GameObject directly rather than
                                    // calling Hide or Show.
                                    item.transform.gameObject.SetActive(false);
                                }
                                else
                                {
                                    item.transform.gameObject.SetActive(true);
                                    adapter.OnElementUpdate(index, item);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (viewportPos.x > bufferZone)
                        {
                            {
                                // Mirror of the left case: the item jumps back by the clone count,
                                // so with 7 clones index 9 becomes 2.
                                var index = item.index - items.Count;
                                item.index = index;
                                item.transform.localPosition = GetItemPosition(index);
                                if (index < 0 || index > listItemCount - 1)
                                {
                                    item.transform.gameObject.SetActive(false);
                                }
                                else
                                {
                                    item.transform.gameObject.SetActive(true);
                                    adapter.OnElementUpdate(index, item);
                                }
                            }
                        }
                    }
                }
            }
            // Stored every frame, so the next offset measures only that frame's movement.
            lastContentPosX = ScrollView.content.localPosition.x;
        }

        /// <summary>
        /// Returns the centre x of a row, with y always 0. For example, index 2 with left 20, width
        /// 100 and spacing 10 gives 20 + 250 + 20 = 290.
        /// </summary>
        private Vector3 GetItemPosition(int index)
        {
            float x = left + itemWidth * (0.5f + index) + spacing * index;
            float y = 0;
            return new Vector3(x, y);
        }
    }

}
