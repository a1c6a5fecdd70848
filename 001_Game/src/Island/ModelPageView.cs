/*
 * Implements a dragged, wrap-around carousel of player models made from five slots placed 350
 * units apart at x = -700, -350, 0, 350 and 700, with the outer two faded out. Drag callbacks move
 * every slot by the same horizontal delta. A release or a click computes snap targets in
 * m_pageEndPositions, and LateUpdate eases the slots toward them while tracking velocity.
 * UpdateBounds moves a slot that leaves the range to the other end and gives it the next page, so
 * five slots cycle through m_pageCount pages. GetPage reports the page of the centred slot.
 */
using System.Collections.Generic;
using Framework.Core;
using Framework.Core.MonoBehaviourAdapter;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Game.Island
{
    /// <summary>
    /// One carousel slot: a transform whose CanvasGroup sets its fade, a Btn child for clicks, and
    /// a model instance rebuilt whenever its page changes.
    /// </summary>
    public class PageItem
    {
        public CanvasGroup canvasGroup;
        public RectTransform transform;
        public Button btn;
        /// <summary>
        /// Page shown in this slot, from 0 to the carousel's page count minus 1.
        /// </summary>
        public int page;
        
        Transform _nodeModel;
        
        public PageItem(RectTransform transform)
        {
            this.transform = transform;
            this.canvasGroup = this.transform.GetComponent<CanvasGroup>();
            this.btn = this.transform.Find("Btn").GetComponent<Button>();
        }
        
        public void OnInit(int page)
        {
            this.page = page;
            this.OnModelChange();
            
            // Only the slot that starts on page 0 is enlarged, marking it as the centred
            // selection.
            if (page == 0)
            {
                this.transform.localScale = Vector3.one * 1.3f;
            }
        }
        
        public void OnPageChange(int page)
        {
            this.page = page;
            this.OnModelChange();
        }
        
        private void OnModelChange()
        {
            // The previous model is destroyed first, so each slot holds at most one instance.
            if (this._nodeModel != null)
            {
                GameObject.Destroy(this._nodeModel.gameObject);
            }
            
            // The prefab is chosen by page number, so PrefabsPlayer/Player0 up to Player{count-1}
            // must exist for every page the carousel can reach.
            string recordUrl = string.Format("PrefabsPlayer/Player{0}", this.page);
            GameObject prefab = Manager<ResManager>.Instance.Load<GameObject>(recordUrl);
            
            Transform model = GameObject.Instantiate<GameObject>(prefab).transform;
            model.SetParent(this.transform);
            model.localPosition = Vector2.zero;
            model.localScale = Vector3.one * 3.0f;
            
            this._nodeModel = model;
            Game.IslandCreate.ModelPlayer modle = new Game.IslandCreate.ModelPlayer(model);
        }
    }

    public class ModelPageView
    {
        public Transform transform;
        
        PointerDragAdapter m_pointerDragHandler;
        private MonoBehaviourAdapter m_monoAdapter;
        /// <summary>
        /// Page of the centred slot, read by GetPage; it is set on snap or click and reset to 0 by
        /// SetPageCount.
        /// </summary>
        private int m_pageIndex;
        private int m_pageCount = 8;
        private float m_space = 350f;
        
        List<PageItem> m_items = new List<PageItem>();
        RectTransform m_ViewRect;

        // Velocity is defined in units per second
        private Vector2 m_Velocity;
        private bool m_Dragging = false;
        private float m_DecelerationRate = 0.135f;
        private Vector2 m_prelocalCursor = Vector2.zero;
        /// <summary>
        /// Position of slot 0 when last sampled; LateUpdate compares against it to compute drag
        /// velocity and to decide whether to run UpdateBounds.
        /// </summary>
        private Vector2 m_PrevPosition = Vector2.zero;
        
        /// <summary>
        /// True while LateUpdate is easing slots toward m_pageEndPositions; cleared by a new drag
        /// or on arrival.
        /// </summary>
        private bool m_isPaging;
        /// <summary>
        /// One snap target per slot, indexed like m_items, so it must match the five slots created
        /// below.
        /// </summary>
        private Vector2[] m_pageEndPositions = new Vector2[5];
        /// <summary>
        /// 构造模型页
        /// </summary>
        /// <param name="transform"></param>
        public ModelPageView(Transform transform)
        {
            this.transform = transform;
            m_pointerDragHandler = transform.GetComponent<PointerDragAdapter>();
            m_monoAdapter = transform.GetComponent<MonoBehaviourAdapter>();

            m_pointerDragHandler.onDrag = OnDrag;
            m_pointerDragHandler.onBeginDrag = OnBeginDrag;
            m_pointerDragHandler.onEndDrag = OnEndDrag;
            m_monoAdapter.lateUpdate = LateUpdate;

            int showItemCount = 3;
            // Half of four gaps: -350 * 4 * 0.5 = -700, so slot i sits at -700 + 350 * i.
            float beginX = -m_space * (4) * 0.5f;
            // 初始化PageItem的布局
            for (int i = 0; i < 5; i++)
            {
                PageItem item;
                if (i == 0)
                {
                    RectTransform item_0 = transform.Find("Item") as RectTransform;
                    Vector2 pos = item_0.anchoredPosition;
                    pos.x = beginX + i * m_space;
                    item_0.anchoredPosition = pos;
                    item = new PageItem(item_0);
                    // This provisional numbering over three pages is replaced by SetPageCount(8)
                    // at the end of the constructor.
                    item.page = (-2 + i + showItemCount) % showItemCount;
                    m_items.Add(item);
                }
                else
                {
                    RectTransform item_0 = m_items[0].transform;

                    // Slots 1 to 4 are copies of the Item child, including its CanvasGroup and
                    // Btn, so all five slots share one layout.
                    RectTransform item_clone = GameObject.Instantiate(item_0);
                    item_clone.SetParent(this.transform);
                    item_clone.localScale = item_0.localScale;
                    item_clone.localPosition = item_0.localPosition;
                    Vector2 pos = item_0.anchoredPosition;
                    pos.x = beginX + i * m_space;
                    item_clone.anchoredPosition = pos;
                    item = new PageItem(item_clone);
                    item.page = (-2 + i + showItemCount) % showItemCount;
                    m_items.Add(item);
                }
                
                if (i == 0 || i == 4)
                {
                    item.canvasGroup.alpha = 0;
                }
                else
                {
                    item.canvasGroup.alpha = 1;
                }
            }

            for (int i = 0; i < 5; i++)
            {
                PageItem item = m_items[i];
                // The index is copied per iteration so each listener reports its own slot.
                int index = i;
                item.btn.onClick.AddListener(() =>
                {
                    OnItemClick(index);
                });
            }

            m_PrevPosition = m_items[0].transform.anchoredPosition;

            this.SetPageCount(8);
        }

        protected RectTransform viewRect
        {
            get
            {
                if (m_ViewRect == null)
                    m_ViewRect = (RectTransform)this.transform;
                return m_ViewRect;
            }
        }

        /// <summary>
        /// 设置模型页总数
        /// </summary>
        /// <param name="count"></param>
        public void SetPageCount(int count)
        {
            m_pageIndex = 0;
            m_pageCount = count;

            float beginX = -m_space * (4) * 0.5f;
            for (int i = 0; i < m_items.Count; i++)
            {
                PageItem item = m_items[i];
                // Every slot takes slot 0's y and differs only in x.
                Vector2 pos = m_items[0].transform.anchoredPosition;
                pos.x = beginX + i * m_space;
                item.transform.anchoredPosition = pos;

                // Slot i gets page (i - 2) mod count; with 8 pages the slots hold 6, 7, 0, 1, 2
                // from left to right, so page 0 is centred.
                int page = (-2 + i + m_pageCount) % m_pageCount;
                item.page = page;

                item.OnInit(page);

                if (i == 0 || i == 4)
                {
                    item.canvasGroup.alpha = 0;
                }
                else
                {
                    item.canvasGroup.alpha = 1;
                }
            }
        }

        public void SetPage(int page)
        {
            
        }
        
        public int GetPage()
        {
            return m_pageIndex;
        }

        /// <summary>
        /// Stop the scroll rect.
        /// </summary>

        public virtual void StopMovement()
        {
            m_Velocity = Vector2.zero;
        }

        /// <summary>
        /// Handling for when the content is beginning to be dragged.
        /// </summary>
        public virtual void OnInitializePotentialDrag(PointerEventData eventData)
        {
            m_Velocity = Vector2.zero;
        }

        /// <summary>
        /// Handling for when the content is dragged.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            // Starting a drag cancels any ease in progress, even for a non-left button.
            m_isPaging = false;
            
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            m_prelocalCursor = Vector2.zero;
            // The press point in the view's local space is the base for the first OnDrag delta.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out m_prelocalCursor);

            // 记录拖拽起始位置
            m_Dragging = true;
        }
        /// <summary>
        /// Handling for when the content is ended being dragged.
        /// </summary>
        public virtual void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            m_Dragging = false;
            
            // On release the slots snap to whole 350-unit positions and LateUpdate eases them
            // there.
            m_isPaging = true;
            this.UpdateDragEndPositions();
        }
        
        /// <summary>
        /// Handling for when the content is dragged.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            // 只获取手指滑动位置的改变量，不重新赋值
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(viewRect, eventData.position, eventData.pressEventCamera, out Vector2 curLocCursor))
                return;
            // Only the change since the last event is applied, so all slots move together and keep
            // their 350-unit spacing.
            Vector2 posOffset = curLocCursor - m_prelocalCursor;
            // 只会产生横向偏移
            posOffset.y = 0;
            
            this.AddPageItemAnchoredPosition(posOffset);

            // 记录最后拖拽位置
            m_prelocalCursor = curLocCursor;
        }

        protected virtual void AddPageItemAnchoredPosition(Vector2 deltaPosition)
        {
            for (int i = 0; i < m_items.Count; i++)
            {
                PageItem item = m_items[i];
                Vector2 pos = item.transform.anchoredPosition;
                pos = pos + deltaPosition;
                this.SetPageItemAnchoredPosition(item, pos);
            }
        }

        protected virtual void SetPageItemAnchoredPosition(PageItem pageItem, Vector2 position)
        {
            pageItem.transform.anchoredPosition = position;

            // Fade by distance from centre: (560 - |x|) / 140 gives 1 at |x| = 420 and 0 at |x| =
            // 560, so slots at ±350 are at or above 1 and those at ±700 drop below 0.
            float alphaRate = (1.6f * m_space - Mathf.Abs(pageItem.transform.anchoredPosition.x)) / (m_space * 0.4f);
            pageItem.canvasGroup.alpha = alphaRate;
        }
        
        // 手指松开时，计算结束拖拽终点
        private void UpdateDragEndPositions()
        {
            for (int i = 0; i < m_items.Count; i++)
            {
                PageItem item = m_items[i];

                Vector2 endPos = item.transform.anchoredPosition;

                // 根据设定好的滑向方向来确认页面对应切换
                if (m_Velocity.x > 1)
                {
                    // A rightward velocity above 1 rounds each slot up to the next multiple of
                    // 350, otherwise down: a slot at x = -100 goes to 0 when moving right and to
                    // -350 otherwise.
                    int intPart = Mathf.CeilToInt(endPos.x / m_space);
                    // The slot that lands at 0 becomes the enlarged selection and supplies the new
                    // page index.
                    if (intPart == 0)
                    {
                        m_items[i].transform.localScale = Vector3.one * 1.3f;
                        m_pageIndex = item.page;
                    }
                    else
                    {
                        m_items[i].transform.localScale = Vector3.one * 1f;
                    }
                    endPos.x = intPart * m_space;
                }
                else
                {
                    int intPart = Mathf.FloorToInt(endPos.x / m_space);
                    if (intPart == 0)
                    {
                        m_items[i].transform.localScale = Vector3.one * 1.3f;
                        m_pageIndex = item.page;
                    }
                    else
                    {
                        m_items[i].transform.localScale = Vector3.one * 1f;
                    }
                    endPos.x = intPart * m_space;
                }
                
                m_pageEndPositions[i] = endPos;
            }
        }

        public void UpdateItemClickPositions(int itemIndex)
        {
            PageItem item = m_items[itemIndex];

            for (int i = 0; i < m_items.Count; i++)
            {
                PageItem curitem = m_items[i];
                m_items[i].transform.localScale = Vector3.one * 1f;

                Vector2 pos = curitem.transform.anchoredPosition;
                int curpage = curitem.page;
                
                // Pages are unwrapped relative to the clicked slot: slots to its right get pages
                // above it and slots to its left pages below it, by adding or subtracting
                // m_pageCount.
                if (pos.x > item.transform.anchoredPosition.x)
                {
                    // 在目标点右边的
                    if (curpage < item.page)
                    {
                        curpage += m_pageCount;
                    }
                    m_items[i].transform.localScale = Vector3.one * 1f;
                }
                else if (pos.x < item.transform.anchoredPosition.x)
                {
                    if (curpage > item.page)
                    {
                        curpage -= m_pageCount;
                    }
                    m_items[i].transform.localScale = Vector3.one * 1f;
                }
                else
                {
                    // Only the clicked slot itself has the same x, and it is the one enlarged.
                    m_items[i].transform.localScale = Vector3.one * 1.3f;
                }

                int offsetPage = curpage - item.page;
                // Targets are measured from the clicked slot, which goes to 0: clicking page 1 at
                // x = 350 with pages 6, 7, 0, 1, 2 gives offsets -3, -2, -1, 0, 1 and targets
                // -1050, -700, -350, 0, 350.
                pos.x = offsetPage * m_space;
                m_pageEndPositions[i] = pos;
            }

            m_pageIndex = item.page;
        }

        // 计算缓动移动坐标值
        protected virtual void LateUpdate()
        {
            float deltaTime = Time.unscaledDeltaTime;
            if (!m_Dragging && m_isPaging)
            {
                // 类似Lerp插值，设定一个插值系数
                float lerpValue = 4f;
                // Each frame covers a fraction deltaTime * 4 of the remaining distance, an
                // ease-out of about 6.7% per frame at 60 frames per second.
                float t = deltaTime * lerpValue;
                for (int i = 0; i < m_items.Count; i++)
                {
                    PageItem item = m_items[i];
                    Vector2 result = Vector2.Lerp(item.transform.anchoredPosition, m_pageEndPositions[i], t);
                    this.SetPageItemAnchoredPosition(item, result);

                    // Paging stops as soon as any one slot is within 1 unit of its target; slots
                    // later in the list are still moved this frame.
                    if (Mathf.Abs(m_pageEndPositions[i].x - item.transform.anchoredPosition.x) < 1)
                    {
                        m_isPaging = false;
                    }
                }
            }
            
            // 如果处于拖拽状态，记录拖拽速率
            if (m_Dragging)
            {
                // Velocity is the per-second movement of slot 0 since the last sample, smoothed
                // with factor deltaTime * 10; UpdateDragEndPositions only checks whether its x
                // exceeds 1.
                Vector3 vector3 = (m_items[0].transform.anchoredPosition - m_PrevPosition)/deltaTime;
                Vector3 newVelocity = Vector3.Lerp(m_Velocity, vector3,
                                         deltaTime * 10);
                m_Velocity = newVelocity;
            }
            
            // Bounds are checked only when slot 0 has moved, after velocity has used the old
            // sample.
            if (m_items[0].transform.anchoredPosition != m_PrevPosition)
            {
                UpdateBounds();
                UpdatePrevData();
            }
        }
        
        private void UpdatePrevData()
        {
            m_PrevPosition = m_items[0].transform.anchoredPosition;
        }
        
        // 判定偏移
        private void UpdateBounds()
        {
            for (int i = 0; i < m_items.Count; i++)
            {
                PageItem item = m_items[i];

                Vector2 pos = item.transform.anchoredPosition;
                // Beyond ±2.2 * 350 = ±770 a slot jumps five spacings (1750) to the other side,
                // and its snap target shifts by the same amount so an ease in progress continues
                // from the new place.
                if (pos.x < -m_space * 2.2)
                {
                    pos.x = pos.x + 5 * m_space;
                    
                    item.transform.anchoredPosition = pos;
                    
                    // Moving from the left end to the right adds five pages: with 8 pages, page 6
                    // becomes (6 + 5) % 8 = 3, the page after 2.
                    int curPage = (item.page + 5) % m_pageCount;
                    item.OnPageChange(curPage);

                    m_pageEndPositions[i].x += m_space * 5;
                }
                else if(pos.x > m_space * 2.2)
                {
                    pos.x = pos.x - 5 * m_space;
                    
                    item.transform.anchoredPosition = pos;
                    
                    // Adding 2 * m_pageCount keeps the operand of % non-negative: page 2 becomes
                    // (2 - 5 + 16) % 8 = 5, the page before 6.
                    int curPage = (item.page - 5 + m_pageCount * 2) % m_pageCount;
                    item.OnPageChange(curPage);

                    m_pageEndPositions[i].x -= m_space * 5;
                }
            }
        }

        /// <summary>
        /// Clicks are ignored while dragging and when the slot already shows the selected page;
        /// otherwise the clicked slot is eased to the centre.
        /// </summary>
        private void OnItemClick(int index)
        {
            // 如果是拖拽中，忽略点击
            if (m_Dragging) 
                return;
            
            PageItem item = m_items[index];
            if (item.page == m_pageIndex)
                return;
            
            m_isPaging = true;
            this.UpdateItemClickPositions(index);
        }
    }
}
