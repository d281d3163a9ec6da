/*
 * Shows a horizontal carousel over ltItemList, one page at a time, and reuses a fixed pool of item
 * views centred on the current page. InitPageView builds the pool under layoutList and then calls
 * SetPage. SetPage, NextPage and PrevPage change m_nCurPageIndex, can offset layoutList by one
 * page width, and call UpdateItems. UpdateItems gives the pooled views to the pages around the
 * current one and reports the change through cbPageChanged. Update does nothing until InitPageView
 * has filled the pool. After that it turns a release past the drag threshold into a page turn and
 * also turns pages on a timer, wrapping to the first page.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HPageView : MonoBehaviour
{
    public delegate void CallbackFuncPageChanged(int a_nPageIndex);

    public CallbackFuncPageChanged cbPageChanged = null;

    /// <summary>
    /// Page data. The index into this list is the page index, and each entry is passed to the item
    /// view that shows that page.
    /// </summary>
    public List<object> ltItemList = new List<object>();

    public HScrollListItem scrollListItem;
    public ScrollRect scrollRect;
    public RectTransform layoutList;

    public HPageViewInfo pageInfo;

    /// <summary>
    /// Seconds between automatic page turns. A value of zero or less turns auto-rotation off.
    /// </summary>
    public float fAutoRotateInterval = 0.0f;
    private float fAutoRotateTimerCur = 0.0f;

    /// <summary>
    /// Percent of the page width that layoutList must be dragged before a release turns the page.
    /// For example, width 960 and a value of 15 give 144 units.
    /// </summary>
    public float DRAG_THRESHOLD = 15.0f;
    /// <summary>
    /// When true, a press counts only if the selected GameObject is the scroll rect, the current
    /// item or one of the item's descendants.
    /// </summary>
    public bool CHECK_ITEM_GAMEOBJECT = false;
    /// <summary>
    /// Size of the view pool. Slot BUFFER_ITEM_COUNT / 2 shows the current page, so a pool of 5
    /// gives two neighbours on each side.
    /// </summary>
    public int BUFFER_ITEM_COUNT = 5;

    private int m_nCurPageIndex = 0;
    public int nCurPageIndex
    {
        get { return m_nCurPageIndex; }
    }

    public HScrollListItem curScrollListItem
    {
        // The centre pool slot. It is valid only after InitPageView has created the pool.
        get { return m_arrItems[BUFFER_ITEM_COUNT / 2]; }
    }

    public int nPageCount
    {
        get { return ltItemList.Count; }
    }

    /// <summary>
    /// Pool slots in left-to-right order. Slot i shows page m_nCurPageIndex + i - Length / 2.
    /// </summary>
    private HScrollListItem[] m_arrItems = null;

    /// <summary>
    /// Width of one page, read from layoutList in Start. Drag thresholds and animation offsets are
    /// multiples of it.
    /// </summary>
    private float m_fPageItemWidth = 0.0f;

    /// <summary>
    /// Set on mouse down and cleared by any page change. A release therefore turns the page only if
    /// no page change happened since the press.
    /// </summary>
    private bool m_bCheckDrag = true;

    public void Update()
    {
        if (m_arrItems != null)
        {
            // Mouse Down
            if (Input.GetMouseButtonDown(0))
            {
                m_bCheckDrag = true;
                // With CHECK_ITEM_GAMEOBJECT off, every press counts. Otherwise the press counts
                // if the scroll rect is selected; if not, the loop below searches the current
                // item's hierarchy, which includes the item itself.
                bool bCheckCurrent = (!CHECK_ITEM_GAMEOBJECT ? true : EventSystem.current.currentSelectedGameObject == scrollRect.gameObject);
                if (!bCheckCurrent)
                {
                    Transform[] arrChild = m_arrItems[BUFFER_ITEM_COUNT / 2].gameObject.GetComponentsInChildren<Transform>();
                    for (int i = 0; i < arrChild.Length; ++i)
                    {
                        if (EventSystem.current.currentSelectedGameObject == arrChild[i].gameObject)
                        {
                            bCheckCurrent = true;
                            break;
                        }
                    }
                }

                if (bCheckCurrent)
                {
                    fAutoRotateTimerCur = 0.0f;
                    if (m_arrItems.Length > 1)
                    {
                        // Widening layoutList to two pages while pressed gives the drag room to
                        // move. It goes back to one page on release, and on any frame with no
                        // button held.
                        layoutList.sizeDelta = new Vector2(m_fPageItemWidth * 2, layoutList.sizeDelta.y);
                    }
                }
            }
            // Mouse Up
            else if (Input.GetMouseButtonUp(0) && m_bCheckDrag)
            {
                bool bCheckCurrent = (!CHECK_ITEM_GAMEOBJECT ? true : EventSystem.current.currentSelectedGameObject == scrollRect.gameObject);
                if (!bCheckCurrent)
                {
                    Transform[] arrChild = m_arrItems[BUFFER_ITEM_COUNT / 2].gameObject.GetComponentsInChildren<Transform>();
                    for (int i = 0; i < arrChild.Length; ++i)
                    {
                        if (EventSystem.current.currentSelectedGameObject == arrChild[i].gameObject)
                        {
                            bCheckCurrent = true;
                            break;
                        }
                    }
                }

                if (bCheckCurrent)
                {
                    if (layoutList.sizeDelta.x != m_fPageItemWidth)
                    {
                        layoutList.sizeDelta = new Vector2(m_fPageItemWidth, layoutList.sizeDelta.y);
                    }

                    // A left drag past the threshold moves to the next page. With width 960 and
                    // threshold 15, an x of -144 or less does this if a next page exists.
                    if (layoutList.localPosition.x <= m_fPageItemWidth * (DRAG_THRESHOLD / 100.0f) * -1 &&
                       m_nCurPageIndex + 1 < ltItemList.Count)
                    {
                        // NextPage(false) re-lays the items one slot to the left. Shifting by one
                        // page width first keeps every item at the same screen position, so the
                        // swap shows no jump.
                        layoutList.localPosition = new Vector3(layoutList.localPosition.x + m_fPageItemWidth, layoutList.localPosition.y, layoutList.localPosition.z);
                        NextPage(false);
                    }
                    else if (layoutList.localPosition.x >= m_fPageItemWidth * (DRAG_THRESHOLD / 100.0f) &&
                            m_nCurPageIndex - 1 >= 0)
                    {
                        // Mirror case for a right drag: an x of +144 or more, with a previous page
                        // present, moves back one page with the opposite shift.
                        layoutList.localPosition = new Vector3(layoutList.localPosition.x - m_fPageItemWidth, layoutList.localPosition.y, layoutList.localPosition.z);
                        PrevPage(false);
                    }

                    fAutoRotateTimerCur = 0.0f;
                }
            }

            // Mouse Pressed
            if (Input.GetMouseButton(0))
            {
                bool bCheckCurrent = (!CHECK_ITEM_GAMEOBJECT ? true : EventSystem.current.currentSelectedGameObject == scrollRect.gameObject);
                if (!bCheckCurrent)
                {
                    Transform[] arrChild = m_arrItems[BUFFER_ITEM_COUNT / 2].gameObject.GetComponentsInChildren<Transform>();
                    for (int i = 0; i < arrChild.Length; ++i)
                    {
                        if (EventSystem.current.currentSelectedGameObject == arrChild[i].gameObject)
                        {
                            bCheckCurrent = true;
                            break;
                        }
                    }
                }

                if (bCheckCurrent)
                {
                    // Holding the button on the page view keeps the auto-rotate timer at zero, so
                    // no automatic turn happens during a drag.
                    fAutoRotateTimerCur = 0.0f;
                }
            }
            else
            {
                // Restores the one-page width whenever the button is up, which also covers
                // releases that failed the checks above.
                if (layoutList.sizeDelta.x != m_fPageItemWidth)
                {
                    layoutList.sizeDelta = new Vector2(m_fPageItemWidth, layoutList.sizeDelta.y);
                }
            }

            //	일정 시간 간격으로 자동 Animation
            if (fAutoRotateInterval > 0.0f)
            {
                fAutoRotateTimerCur += Time.deltaTime;
                if (fAutoRotateTimerCur >= fAutoRotateInterval)
                {
                    fAutoRotateTimerCur = 0.0f;
                    // On the last page the timer wraps to page 0 with animation. With a single
                    // page, SetPage(0) changes nothing and fires no callback.
                    if (m_nCurPageIndex + 1 >= ltItemList.Count)
                    {
                        SetPage(0);	// 마지막 페이지일때는 첫 화면으로 이동시킴
                    }
                    else
                    {
                        NextPage();
                    }
                }
            }
        }
    }

    public void Start()
    {
        // layoutList is taken to be exactly one page wide when Start runs.
        m_fPageItemWidth = layoutList.sizeDelta.x;

        if (scrollRect == null)
        {
            scrollRect = GetComponentInChildren<ScrollRect>();
        }
    }

    private HScrollListItem[] GetScrollListItems()
    {
        // The search includes inactive items. The parent checks below keep only direct children of
        // layoutList: the first pass counts them to size the array, and the second pass fills it.
        HScrollListItem[] arrItems = layoutList.GetComponentsInChildren<HScrollListItem>(true);

        int i = 0;

        for (int j = 0; j < arrItems.Length; ++j)
        {
            if (arrItems[j].transform.parent != layoutList)
                continue;

            ++i;
        }

        HScrollListItem[] arrHScrollListItems = new HScrollListItem[i];

        i = 0;

        for (int j = 0; j < arrItems.Length; ++j)
        {
            if (arrItems[j].transform.parent != layoutList)
                continue;

            arrHScrollListItems[i] = arrItems[j];
            ++i;
        }

        return arrHScrollListItems;
    }
    
    public void InitPageView(int a_nFirstPage = 0)
    {
        HScrollListItem[] arrItems = GetScrollListItems();
        for (int i = 0; i < arrItems.Length; ++i)
        {
            // Detaching first removes the old items from layoutList at once, because Destroy only
            // takes effect at the end of the frame.
            arrItems[i].transform.SetParent(null);
            Destroy(arrItems[i].gameObject);
        }

        m_arrItems = new HScrollListItem[BUFFER_ITEM_COUNT];
        for (int i = 0; i < m_arrItems.Length; ++i)
        {
            HScrollListItem item = Instantiate(scrollListItem);
            item.transform.SetParent(layoutList);
            m_arrItems[i] = item;

            RectTransform rt = item.GetComponent<RectTransform>();
            rt.localScale = new Vector3(1, 1, 1);

            // Slots sit side by side around x = 0. For example, a pool of 5 with item width 960
            // gives -1920, -960, 0, 960 and 1920.
            rt.localPosition = new Vector3(rt.sizeDelta.x * (i - m_arrItems.Length / 2), 0, 0);
        }

        SetPage(a_nFirstPage, false);
    }

    public bool SetPage(int a_nPageIndex, bool a_bAnimation = true)
    {
        // An out-of-range index falls back to page 0, as does any index when ltItemList is empty.
        if (a_nPageIndex < 0 || a_nPageIndex >= ltItemList.Count)
        {
            a_nPageIndex = 0;
        }

        m_bCheckDrag = false;

        int curIndex = m_nCurPageIndex;
        m_nCurPageIndex = a_nPageIndex;

        if (a_bAnimation)
        {
            // Moving forward starts layoutList one page to the right, and moving back starts it
            // one page to the left. The new current page therefore appears where it stood before
            // the re-layout; the same index leaves the position alone.
            if (m_nCurPageIndex > curIndex)
            {
                layoutList.localPosition = new Vector3(m_fPageItemWidth, layoutList.localPosition.y);
            }
            else if (m_nCurPageIndex < curIndex)
            {
                layoutList.localPosition = new Vector3(m_fPageItemWidth * -1, layoutList.localPosition.y);
            }
        }

        UpdateItems();

        // The callback fires only when the index actually changed. The method returns true in
        // every case.
        if (curIndex != m_nCurPageIndex && cbPageChanged != null)
        {
            cbPageChanged(m_nCurPageIndex);
        }

        return true;
    }

    private void UpdateItems()
    {
        // Keeps the index valid. With an empty list it becomes 0, and every slot is then hidden
        // below.
        if (m_nCurPageIndex < 0 || m_nCurPageIndex >= ltItemList.Count)
        {
            m_nCurPageIndex = 0;
        }

        HScrollListItem[] arrBeforeItems = m_arrItems;
        List<HScrollListItem> lstRemainItems = new List<HScrollListItem>();

        for (int i = 0; i < arrBeforeItems.Length; ++i)
        {
            lstRemainItems.Add(arrBeforeItems[i]);
        }

        m_arrItems = new HScrollListItem[arrBeforeItems.Length];

        for (int i = 0; i < m_arrItems.Length; ++i)
        {
            // First pass: a view that already shows a page inside the new window keeps that page
            // and moves to the matching slot. For example, moving from page 3 (pages 1 to 5) to
            // page 4 (pages 2 to 6) shifts the views for pages 2 to 5 one slot left.
            int newIndex = m_nCurPageIndex + i - m_arrItems.Length / 2;

            for (int j = 0; j < lstRemainItems.Count; ++j)
            {
                //　前のページにあったオブジェクトで、新しいページにもあるものを探す
                if (newIndex == lstRemainItems[j].nItemIndex)
                {
                    m_arrItems[i] = lstRemainItems[j];
                    lstRemainItems.RemoveAt(j);
                    break;
                }
            }
        }

        for (int i = 0; i < m_arrItems.Length; ++i)
        {
            // Second pass: the leftover views fill the empty slots in pool order. In the example,
            // the view that showed page 1 takes page 6.
            if (m_arrItems[i] == null)
            {
                //　前のページにあったオブジェクトには、新しいページに無かったもの
                m_arrItems[i] = lstRemainItems[0];
                lstRemainItems.RemoveAt(0);
            }
        }

        for (int i = 0; i < m_arrItems.Length; ++i)
        {
            int newIndex = m_nCurPageIndex + i - m_arrItems.Length / 2;
            // Slots whose page falls before the first page or after the last one are hidden and
            // keep their old nItemIndex.
            if (newIndex < 0 || newIndex >= ltItemList.Count)
            {
                m_arrItems[i].gameObject.SetActive(false);
                continue;
            }

            if (!m_arrItems[i].gameObject.activeSelf)
            {
                m_arrItems[i].gameObject.SetActive(true);
            }

            m_arrItems[i].nItemIndex = newIndex;
            // Each visible slot is refilled with its page data and placed at its slot offset. It
            // is also moved to the end of the sibling order, so afterwards the sibling order of
            // the visible items follows slot order.
            m_arrItems[i].UpdateItem(ltItemList[newIndex]);
            m_arrItems[i].gameObject.name = "ListItem" + newIndex;

            RectTransform rt = m_arrItems[i].GetComponent<RectTransform>();
            rt.localPosition = new Vector3(rt.sizeDelta.x * (i - m_arrItems.Length / 2), 0, 0);

            m_arrItems[i].transform.SetAsLastSibling();
        }

        if (pageInfo != null)
        {
            // pageInfo is optional. When set, it receives the page count and the current page
            // after each re-layout.
            pageInfo.SetPageCount(ltItemList.Count);
            pageInfo.SetPage(m_nCurPageIndex);
        }
    }
    
    public bool NextPage(bool a_bAnimation = true)
    {
        // Unlike SetPage, this returns false and changes nothing on the last page; it does not
        // wrap.
        if (m_nCurPageIndex + 1 >= ltItemList.Count)
            return false;

        ++m_nCurPageIndex;

        m_bCheckDrag = false;

        if (a_bAnimation)
        {
            // Uses the same forward offset as SetPage, so the new page starts from where it stood.
            layoutList.localPosition = new Vector3(m_fPageItemWidth, layoutList.localPosition.y);
        }

        UpdateItems();

        if (cbPageChanged != null)
        {
            cbPageChanged(m_nCurPageIndex);
        }

        return true;
    }

    public bool PrevPage(bool a_bAnimation = true)
    {
        // Returns false on the first page. Otherwise it mirrors NextPage and offsets layoutList
        // one page to the left when animated.
        if (m_nCurPageIndex - 1 < 0)
            return false;

        --m_nCurPageIndex;

        m_bCheckDrag = false;

        if (a_bAnimation)
        {
            layoutList.localPosition = new Vector3(m_fPageItemWidth * -1, layoutList.localPosition.y);
        }

        UpdateItems();

        if (cbPageChanged != null)
        {
            cbPageChanged(m_nCurPageIndex);
        }

        return true;
    }
}
