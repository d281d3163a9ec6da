/*
 * Keeps one page-indicator Image per page under m_rcLayout and highlights the current page by
 * swapping between the on and off sprites. SetPageCount destroys surplus indicators or creates
 * missing ones, then reapplies the remembered index through SetPage.
 */
using UnityEngine;
using UnityEngine.UI;

public class HPageViewInfo : MonoBehaviour
{
    public RectTransform m_rcLayout = null;

    public Sprite m_sprPageImageOn;
    public Sprite m_sprPageImageOff;

    private int m_nPageIndex = 0;

    public void SetPageCount(int a_nPageCount)
    {
        Image[] arrTogglePage = m_rcLayout.GetComponentsInChildren<Image>();
        // Nothing is rebuilt when the count already matches.
        if (arrTogglePage.Length == a_nPageCount)
            return;

        for (int i = a_nPageCount; i < arrTogglePage.Length; ++i)
        {
            // Destroy only takes effect at the end of the frame, so detaching first removes the
            // indicator from the layout and from the GetComponentsInChildren lookup in SetPage
            // right away.
            arrTogglePage[i].transform.SetParent(null);
            Destroy(arrTogglePage[i].gameObject);
        }

        // For example, with 3 existing indicators and a count of 5, PageInfo4 and PageInfo5 are
        // created with the off sprite at native size.
        for (int i = arrTogglePage.Length; i < a_nPageCount; ++i)
        {
            GameObject go = new GameObject();
            go.name = "PageInfo" + (i + 1);

            Image itemImage = go.AddComponent(typeof(Image)) as Image;
            itemImage.sprite = m_sprPageImageOff;
            itemImage.SetNativeSize();

            RectTransform rt = itemImage.GetComponent<RectTransform>();
            rt.SetParent(m_rcLayout);
            // Resets scale after parenting so each new indicator matches the layout's scale.
            rt.localScale = new Vector3(1, 1, 1);
        }

        SetPage(m_nPageIndex);
    }

    /// <summary>
    /// Any index with no matching indicator, such as a negative one, leaves every indicator off.
    /// </summary>
    public void SetPage(int a_nPageIndex)
    {
        m_nPageIndex = a_nPageIndex;
        Image[] arrTogglePage = m_rcLayout.GetComponentsInChildren<Image>();

        for (int i = 0; i < arrTogglePage.Length; ++i)
        {
            if (a_nPageIndex == i)
            {
                arrTogglePage[i].sprite = m_sprPageImageOn;
            }
            else
            {
                arrTogglePage[i].sprite = m_sprPageImageOff;
            }
        }
    }
}
