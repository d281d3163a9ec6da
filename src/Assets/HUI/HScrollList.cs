/*
 * Shows a long list of data objects in a ScrollRect by reusing a small pool of item views, enough
 * to cover the viewport plus a few spare. Callers fill ltItemList and call DataChanged. The next
 * Update then rebuilds the pool and the parallel height and position arrays, lays out header,
 * items and footer from the top down, and places the pooled views over the visible range. Each
 * scroll event goes through CheckItemList, which moves one view from one end of the pool to the
 * other when the visible range passes the tracked top or bottom index. Update handles the
 * requested work in a fixed order: data rebuild, header/footer size check, pull-to-refresh, layout
 * height, then visible items.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class HScrollList : MonoBehaviour
{
    /// <summary>
    /// Signature of cbTopRefresh, which Update invokes after a completed pull at the top.
    /// </summary>
    public delegate void CallbackFunc();

    /// <summary>
    /// Prefab that is instantiated once for each pooled view.
    /// </summary>
    public HScrollListItem scrollListItem;

    public ScrollRect scrollRect;
    public RectTransform layoutList;
    public RectTransform layoutHeader;
    public RectTransform layoutFooter;

    public float fMarginTop;
    public float fMarginBottom;
    /// <summary>
    /// Floor for every item's height. It also sets the pool size (viewport height / this + 3) and
    /// the scroll distance that triggers a recycle check.
    /// </summary>
    public float fItemMinHeight = 100.0f;
    public float fSpacing = 5.0f;

    /// <summary>
    /// How far, in local units, the list must be pulled past its top position while pressed for the
    /// later release to fire cbTopRefresh.
    /// </summary>
    public float m_fTopRefreshThreshold = 50.0f;
    public CallbackFunc cbTopRefresh;

    /// <summary>
    /// Height of layoutList's parent, read in Start and again on every data rebuild.
    /// </summary>
    private float m_fVisibleAreaHeight;
    private float m_fHeaderPosY;
    private float m_fFooterPosY;

    /// <summary>
    /// Data indices bound to the first and last pooled views. A refresh rebuild sets both to -1.
    /// </summary>
    private int m_nVisibleItemTopIndex;
    private int m_nVisibleItemBottomIndex;

    /// <summary>
    /// Data source. Changes to it are applied only after DataChanged and the following Update.
    /// </summary>
    public System.Collections.Generic.List<object> ltItemList = new System.Collections.Generic.List<object>();
    private int m_nMaxItemCount = 1;

    /// <summary>
    /// Snapshot of ltItemList taken at rebuild. The parallel arrays hold each item's height and its
    /// top offset, measured downward from layoutList's top as positive numbers.
    /// </summary>
    private object[] m_objItems;
    private float[] m_fItemsHeight;
    private float[] m_fItemsPosY;

    private float m_fHeaderHeightCur;
    private float m_fFooterHeightCur;

    private bool m_bCheckingTopRefresh;
    /// <summary>
    /// Deepest pull seen during the current press. It stays at 0 or below.
    /// </summary>
    private float m_fTopRefreshParam;

    private bool m_bUpdateVisibleItems = false;
    private bool m_bUpdateLayoutHeight = false;

    private bool m_bDataChanged = false;
    private bool m_bDataChangedRefresh = false;
    /// <summary>
    /// Set while OnDataChanged runs so that Update does not start another rebuild.
    /// </summary>
    private bool m_bDataChanging = false;

    /// <summary>
    /// Set while CheckItemList moves a view. A scroll event that arrives then is deferred through
    /// m_bCheckItemList to the next Update.
    /// </summary>
    private bool m_bLockItemShift = false;
    private Vector2 m_vtBeforePos;

    /// <summary>
    /// Visible start position at the last recycle check. Movements smaller than 3/5 of
    /// fItemMinHeight since then are ignored.
    /// </summary>
    private float m_fLastCheckPosY = 0.0f;
    private bool m_bCheckItemList = false;

	// Use this for initialization
	void Start ()
    {
        // The viewport height must be known before ScrollToTop and the first layout.
        this.m_fVisibleAreaHeight = layoutList.parent.GetComponent<RectTransform>().sizeDelta.y;
        if (scrollRect == null)
        {
            scrollRect = GetComponentInChildren<ScrollRect>();
        }
        scrollRect.onValueChanged.AddListener(OnScrollChanged);

        layoutList.localPosition = new Vector3(layoutList.localPosition.x, scrollRect.GetComponent<RectTransform>().sizeDelta.y / 2.0f, layoutList.localPosition.z);
        ScrollToTop();
 	}

    // layoutList에 있는 ScrollListItem들을 반환한다.
    public HScrollListItem[] GetScrollListItems()
    {
        // The call includes inactive views and deeper descendants. Keeping only direct children
        // leaves out any HScrollListItem nested inside an item. Two passes (count, then fill) keep
        // hierarchy order, so index 0 is the first sibling.
        HScrollListItem[] itemList = layoutList.GetComponentsInChildren<HScrollListItem>(true);

        int cnt = 0;
        for (int i = 0; i < itemList.Length; i++)
        {
            if (itemList[i].transform.parent == layoutList)
            {
                cnt++;
            }
        }

        HScrollListItem[] scrollItemList = new HScrollListItem[cnt];
        cnt = 0;
        for (int i = 0; i < itemList.Length; i++)
        {
            if (itemList[i].transform.parent == layoutList)
            {
                scrollItemList[cnt] = itemList[i];
                cnt++;
            }
        }
        return scrollItemList;
    }

    // Update is called once per frame
    void Update ()
    {
        // Runs a check that a locked CheckItemList deferred. The Vector2 argument is unused,
        // because CheckItemList reads layoutList's position itself.
        if (m_bCheckItemList)
        {
            m_bCheckItemList = false;
            this.CheckItemList(Vector2.zero);
        }

        // Data Changed
        if (m_bDataChanged && !m_bDataChanging)
        {
            m_bDataChanged = false;
            this.OnDataChanged(m_bDataChangedRefresh);
        }
        // header or footer height check to update layoutList height
        else
        {
            // The sizes are compared with cached values, so a header that is already non-zero
            // still triggers one layout update on the first frame.
            bool bChanged = false;

            if (layoutHeader != null)
            {
                if (layoutHeader.sizeDelta.y != m_fHeaderHeightCur)
                {
                    m_fHeaderHeightCur = layoutHeader.sizeDelta.y;
                    bChanged = true;
                }
            }
            if (layoutFooter != null)
            {
                if (layoutFooter.sizeDelta.y != m_fFooterHeightCur)
                {
                    m_fFooterHeightCur = layoutFooter.sizeDelta.y;
                    bChanged = true;
                }
            }

            if (bChanged)
            {
                bChanged = false;
                this.m_bUpdateLayoutHeight = true;
            }
        }

        // top refresh check
        if (cbTopRefresh != null)
        {
            var fTopVisiblePos = this.GetLayoutTopPos();
            // While the pointer is pressed over UI, a list y below the top position means it is
            // dragged past the top. The deepest offset is kept: top 400, y 340 gives -60.
            if (Input.GetMouseButton(0) && EventSystem.current.IsPointerOverGameObject())
            {
                if (layoutList.transform.localPosition.y < fTopVisiblePos)
                {
                    m_bCheckingTopRefresh = true;
                    if (m_fTopRefreshParam > layoutList.transform.localPosition.y - fTopVisiblePos)
                    {
                        m_fTopRefreshParam = layoutList.transform.localPosition.y - fTopVisiblePos;
                    }
                }
            }
            else if (!Input.GetMouseButton(0) && m_bCheckingTopRefresh)
            {
                if (Mathf.Abs(m_fTopRefreshParam) >= m_fTopRefreshThreshold)
                {
                    if (Mathf.Abs(layoutList.transform.localPosition.y - fTopVisiblePos) < 10.0f)
                    {
                        m_fTopRefreshParam = 0;
                        m_bCheckingTopRefresh = false;

                        cbTopRefresh();
                    }
                }
            }
        }

        // layoutList height update
        if (m_bUpdateLayoutHeight)
        {
            m_bUpdateLayoutHeight = false;
            this.OnUpdateLayoutHeight();
        }

        // scrollList item position update
        if (m_bUpdateVisibleItems)
        {
            m_bUpdateVisibleItems = false;
            this.OnUpdateVisibleItems();
        }
    }

    /// <summary>
    /// Local y that layoutList has when its top edge is at the viewport top. The pull check
    /// compares against it.
    /// </summary>
    public float GetLayoutTopPos()
    {
        return m_fVisibleAreaHeight / 2.0f;
    }

    public void OnScrollChanged(Vector2 a_vtPos)
    {
        this.CheckItemList(a_vtPos);
    }

    /// <summary>
    /// Out-of-range indices are ignored, but a layout update is requested regardless. Heights below
    /// fItemMinHeight are raised during that layout.
    /// </summary>
    public void OnItemHeightChanged(int a_nItemIndex, float a_fHeight)
    {
        if (m_fItemsHeight != null && a_nItemIndex >= 0 && a_nItemIndex < m_fItemsHeight.Length)
        {
            m_fItemsHeight[a_nItemIndex] = a_fHeight;
        }
        this.UpdateLayoutHeight();
    }

    public void UpdateLayoutHeight()
    {
        m_bUpdateLayoutHeight = true;
    }

    /// <summary>
    /// Walks down from the top margin: header, items separated by fSpacing, footer, bottom margin.
    /// Example: margin 10, header 50, spacing 5, items 80 and 120, minimum 100. The header sits at
    /// -10 and fPos becomes 65. Item 0 is at 65 with height 100, so fPos is 165. Item 1 is at 170,
    /// so fPos is 290 and the footer sits at -290.
    /// </summary>
    private void OnUpdateLayoutHeight()
    {
        float fPos = fMarginTop;

        if (layoutHeader != null)
        {
            m_fHeaderPosY = fPos * -1.0f;
        }

        fPos += layoutHeader == null ? 0.0f : layoutHeader.sizeDelta.y + fSpacing;

        if (m_objItems != null)
        {
            for (int i = 0; i < m_objItems.Length; i++)
            {
                // Spacing is added only between items. The gap after the header was already added
                // with the header.
                if (i > 0) fPos += fSpacing;

                m_fItemsPosY[i] = fPos;
                m_fItemsHeight[i] = (m_fItemsHeight[i] < fItemMinHeight) ? fItemMinHeight : m_fItemsHeight[i];
                fPos += m_fItemsHeight[i];
            }
        }

        if (layoutFooter != null)
        {
            m_fFooterPosY = fPos * -1.0f;
        }

        fPos += layoutFooter == null ? 0.0f : layoutFooter.sizeDelta.y + fSpacing;

        fPos += fMarginBottom;

        // The content height sets how far the ScrollRect can scroll.
        layoutList.sizeDelta = new Vector2(layoutList.sizeDelta.x, fPos);

        m_bUpdateVisibleItems = true;
    }

    /// <summary>
    /// Returns the item containing a downward offset: the first i whose next item starts at or
    /// below it, else the last index, or -100 if no layout exists. With starts [65,170,275], 100
    /// gives 0, 200 gives 1 and 300 gives 2.
    /// </summary>
    private int GetPosItem(float a_fPosY)
    {
        if (m_fItemsPosY == null)
        {
            return -100;
        }

        int nItem = m_fItemsPosY.Length - 1;
        float fPosY = (a_fPosY < 0.0f) ? 0.0f : a_fPosY;
        for (int i = 0; i < m_fItemsPosY.Length - 1; i++)
        {
            if (a_fPosY <= m_fItemsPosY[i + 1])
            {
                nItem = i;
                break;
            }
        }

        return nItem;
    }

    /// <summary>
    /// Only sets flags. Repeated calls before the next Update merge into one rebuild that uses the
    /// last refresh value.
    /// </summary>
    public void DataChanged(bool a_bRefresh = false)
    {
        m_bDataChanged = true;
        m_bDataChangedRefresh = a_bRefresh;
    }

    private void OnDataChanged(bool a_bRefresh = false)
    {
        m_bDataChanging = true;

        m_fVisibleAreaHeight = layoutList.parent.GetComponent<RectTransform>().sizeDelta.y;
        // Example: viewport 800 with minimum 100 gives 11 views.
        m_nMaxItemCount = (int)(m_fVisibleAreaHeight / fItemMinHeight) + 3;

        HScrollListItem[] itemList = GetScrollListItems();

        // A refresh destroys every view. Otherwise the existing views are kept and only the
        // missing ones are added.
        if (a_bRefresh)
        {
            for (int i = 0; i < itemList.Length; i++)
            {
                // Destroy takes effect later in the frame. Detaching first removes the view from
                // GetScrollListItems right away.
                itemList[i].transform.SetParent(null);
                GameObject.Destroy(itemList[i].gameObject);
            }
        }

        // The pool never gets larger than the number of data items.
        int iMaxCount = (m_nMaxItemCount < ltItemList.Count) ? m_nMaxItemCount : ltItemList.Count;

        for (int i = (a_bRefresh ? 0 : itemList.Length); i < iMaxCount; i++)
        {
            HScrollListItem itm = GameObject.Instantiate(scrollListItem) as HScrollListItem;

            itm.transform.SetParent(layoutList);
            itm.cbHeightChanged = OnItemHeightChanged;

            RectTransform rcTrans = itm.GetComponent<RectTransform>();
            rcTrans.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }

        itemList = GetScrollListItems();
        // If the data shrank, surplus views are removed starting from the last sibling.
        if (itemList.Length > ltItemList.Count)
        {
            int iDiff = itemList.Length - ltItemList.Count;
            for (int i = 0; i < iDiff; i++)
            {
                itemList[itemList.Length - 1 - i].transform.SetParent(null);
                GameObject.Destroy(itemList[itemList.Length - 1 - i].gameObject);
            }

            itemList = GetScrollListItems();
        }

        for (int i = 0; i < itemList.Length; i++)
        {
            // Clears every view. OnUpdateVisibleItems binds them again after the layout update.
            itemList[i].UpdateItem(null);
        }

        object[] objs = new object[ltItemList.Count];
        float[] fItemsH = new float[ltItemList.Count];
        float[] fItemsP = new float[ltItemList.Count];

        // Objects already present keep their measured height, matched by reference. New ones start
        // at fItemMinHeight. Positions stay zero until OnUpdateLayoutHeight fills them.
        for (int i = 0; i < objs.Length; i++)
        {
            objs[i] = ltItemList[i];
            fItemsH[i] = fItemMinHeight;

            if (m_objItems != null)
            {
                for (int j = 0; j < m_objItems.Length; j++)
                {
                    if (m_objItems[j] == objs[i])
                    {
                        fItemsH[i] = m_fItemsHeight[j];
                        break;
                    }
                }
            }
        }

        m_objItems = objs; 
        m_fItemsHeight = fItemsH;
        m_fItemsPosY = fItemsP;

        if (a_bRefresh)
        {
            // With the top index at -1, CheckItemList's upward shift cannot run until
            // OnUpdateVisibleItems sets real indices.
            m_nVisibleItemTopIndex = -1;
            m_nVisibleItemBottomIndex = -1;
            this.ScrollToTop();
        }

        // Update runs the layout step later in this same frame, because that step follows the data
        // step.
        UpdateLayoutHeight();
        m_bDataChanging = false;
    }

    public void ScrollToTop()
    {
        scrollRect.normalizedPosition = new Vector2(scrollRect.normalizedPosition.x, 1.0f);
    }

    public void ScrollToBottom()
    {
        scrollRect.normalizedPosition = new Vector2(scrollRect.normalizedPosition.x, 0.0f);
    }

    private void OnUpdateVisibleItems()
    {
        // header, footer pos update
        if (layoutHeader != null)
        {
            layoutHeader.localPosition = new Vector3(0, m_fHeaderPosY, 0);
        }
        if (layoutFooter != null)
        {
            layoutFooter.localPosition = new Vector3(0, m_fFooterPosY, 0);
        }

        if (m_objItems == null) return;

        // find top item
        float fVisibleTopPosY = layoutList.transform.localPosition.y - m_fVisibleAreaHeight / 2.0f;
        int nVisibleItemTopIndex = GetPosItem(fVisibleTopPosY);
        if (nVisibleItemTopIndex <= -100) return;

        // One item above the visible one is kept as a buffer.
        if (nVisibleItemTopIndex > 0) nVisibleItemTopIndex--;

        HScrollListItem[] itemList = GetScrollListItems();
        // Pulls the window back so it ends at the last data item.
        if (nVisibleItemTopIndex + itemList.Length >= m_objItems.Length)
        {
            nVisibleItemTopIndex = m_objItems.Length - itemList.Length;
        }

        List<HScrollListItem> tempItemList = new List<HScrollListItem>();
        for (int i = 0; i < itemList.Length; i++)
        {
            tempItemList.Add(itemList[i]);
        }

        // Views already showing an index in the window keep that slot. The remaining views then
        // fill the empty slots in order.
        HScrollListItem[] updateItemList = new HScrollListItem[itemList.Length];
        for (int i = 0; i < updateItemList.Length; i++)
        {
            int nVisIndex = nVisibleItemTopIndex + i;
            for (int j = 0; j < tempItemList.Count; j++)
            {
                if (nVisIndex == tempItemList[j].nItemIndex)
                {
                    updateItemList[i] = tempItemList[j];
                    tempItemList.RemoveAt(j);
                    break;
                }
            }
        }
        for (int i = 0; i < updateItemList.Length; i++)
        {
            if (updateItemList[i] == null)
            {
                updateItemList[i] = tempItemList[0];
                tempItemList.RemoveAt(0);
            }
        }

        for (int i = 0; i < updateItemList.Length; i++)
        {
            // Reordering the siblings to match data order lets CheckItemList take the first or
            // last child as the top or bottom view.
            updateItemList[i].transform.SetAsLastSibling();

            int nVisIndex = nVisibleItemTopIndex + i;

            // Slots before index 0 are hidden instead of bound.
            if (nVisIndex < 0)
            {
                updateItemList[i].gameObject.SetActive(false);
                continue;
            }
            else
            {
                if (!updateItemList[i].gameObject.activeSelf)
                {
                    updateItemList[i].gameObject.SetActive(true);
                }
            }
					
            updateItemList[i].nItemIndex = nVisIndex;
            RectTransform trans = updateItemList[i].GetComponent<RectTransform>();
            trans.localPosition = new Vector3(0.0f, m_fItemsPosY[nVisIndex] * -1.0f, 0.0f);
            updateItemList[i].SetHeight(m_fItemsHeight[nVisIndex]);
            updateItemList[i].UpdateItem(m_objItems[nVisIndex]);
            updateItemList[i].gameObject.name = "ListItem" + nVisIndex;

            // store top and bottom index
            if (i == 0)
            {
                m_nVisibleItemTopIndex = nVisIndex;
            }
            else if (i == updateItemList.Length - 1)
            {
                m_nVisibleItemBottomIndex = nVisIndex;
            }
        }
    }

    private void CheckItemList(Vector2 a_vtPos)
    {
        if (m_bLockItemShift)
        {
            m_bCheckItemList = true;
            return;
        }

        // fBottomPos is the visible start measured down from the list top, and fTopPos is the
        // visible end.
        float fBottomPos = layoutList.transform.localPosition.y - m_fVisibleAreaHeight / 2.0f;
        float fTopPos = fBottomPos + m_fVisibleAreaHeight;

        if (Mathf.Abs(fBottomPos - m_fLastCheckPosY) < fItemMinHeight * 3.0f / 5.0f) return;
        m_fLastCheckPosY = fBottomPos;

        int nTopItem = GetPosItem(fBottomPos);
        int nBottomItem = GetPosItem(fTopPos);
        if (nTopItem <= -100 || nBottomItem <= -100) return;

        // Widens the range by one item on each side, matching the buffer used in
        // OnUpdateVisibleItems.
        if (nTopItem > 0) nTopItem--;
        if (nBottomItem + 1 < m_objItems.Length) nBottomItem++;

        if (nTopItem >= m_fItemsPosY.Length || nBottomItem >= m_fItemsPosY.Length || nTopItem < 0 || nBottomItem < 0) return;

        // Scrolling up: the last sibling moves to the front and binds to the index above the
        // current top. Only one view moves per call.
        if (nTopItem < m_nVisibleItemTopIndex && m_nVisibleItemTopIndex > 0)
        {
            HScrollListItem[] itemList = GetScrollListItems();
            if (itemList == null || itemList.Length < 1) return;

            m_bLockItemShift = true;
            m_nVisibleItemTopIndex--;
            m_nVisibleItemBottomIndex--;
            HScrollListItem lastItem = itemList[itemList.Length - 1];
            lastItem.gameObject.SetActive(true);
            lastItem.transform.SetAsFirstSibling();
            lastItem.gameObject.name = "ListItem" + m_nVisibleItemTopIndex;
            lastItem.nItemIndex = m_nVisibleItemTopIndex;
            RectTransform trans = lastItem.GetComponent<RectTransform>();
            trans.localPosition = new Vector3(0.0f, m_fItemsPosY[m_nVisibleItemTopIndex] * -1.0f, 0.0f);
            lastItem.SetHeight(m_fItemsHeight[m_nVisibleItemTopIndex]);
            lastItem.UpdateItem(m_objItems[m_nVisibleItemTopIndex]);
            itemList = layoutList.GetComponentsInChildren<HScrollListItem>(true);
            // Keeps the header ahead of the items in sibling order.
            if (layoutHeader != null)
            {
                layoutHeader.SetAsFirstSibling();
            }
            m_bLockItemShift = false;
        }
        else if (nBottomItem > m_nVisibleItemBottomIndex && m_nVisibleItemBottomIndex < m_objItems.Length - 1)
        {
            HScrollListItem[] itemList = GetScrollListItems();
            if (itemList == null || itemList.Length < 1) return;

            m_bLockItemShift = true;
            m_nVisibleItemTopIndex++;
            m_nVisibleItemBottomIndex++;
            HScrollListItem topItem = itemList[0];
            topItem.gameObject.SetActive(true);
            topItem.transform.SetAsLastSibling();
            topItem.gameObject.name = "ListItem" + m_nVisibleItemBottomIndex;
            topItem.nItemIndex = m_nVisibleItemBottomIndex;
            RectTransform trans = topItem.GetComponent<RectTransform>();
            trans.localPosition = new Vector3(0.0f, m_fItemsPosY[m_nVisibleItemBottomIndex] * -1.0f, 0.0f);
            topItem.SetHeight(m_fItemsHeight[m_nVisibleItemBottomIndex]);
            topItem.UpdateItem(m_objItems[m_nVisibleItemBottomIndex]);
            itemList = layoutList.GetComponentsInChildren<HScrollListItem>(true);
            // Keeps the footer after the items in sibling order.
            if (layoutFooter != null)
            {
                layoutFooter.SetAsLastSibling();
            }
            m_bLockItemShift = false;
        }
    }

}
