/*
 * One row of a scroll list: it holds its list index, reports height changes through a callback and
 * sets its own RectTransform height. Subclasses render rows by overriding OnUpdateItem.
 */
using UnityEngine;

public class HScrollListItem : MonoBehaviour
{
    public delegate void CallbackHeightChanged(int a_nItemIndex, float a_fHeight);

    public CallbackHeightChanged cbHeightChanged;

    /// <summary>
    /// Sent with every height report; it stays -1 until the owner assigns it.
    /// </summary>
    public int nItemIndex = -1;

    // cache
    private RectTransform rcTrans;

    // current item
    object itemCur;

    public void ItemHeightChanged(float a_fItemHeight)
    {
        if (cbHeightChanged != null)
        {
            cbHeightChanged(nItemIndex, a_fItemHeight);
        }
    }

    public void SetHeight(float a_fHeight)
    {
        // Negative heights are ignored, and the width is kept.
        if (a_fHeight < 0) return;

        if (rcTrans == null)
        {
            rcTrans = GetComponent<RectTransform>();
        }

        rcTrans.sizeDelta = new Vector2(rcTrans.sizeDelta.x, a_fHeight);
    }

    public void UpdateItem(object a_item)
    {
        // Compares by reference, so passing the same object again does not redraw. Passing null
        // clears the item without calling OnUpdateItem.
        if (itemCur != a_item)
        {
            itemCur = a_item;
            if (itemCur != null)
            {
                OnUpdateItem(itemCur);
            }
        }
    }

    public virtual void OnUpdateItem(object a_item) {}
}
