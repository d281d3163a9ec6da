/*
 * A view whose popup order is written to the sortingOrder of each non-null canvas in the inherited
 * m_canvas array.
 */
using UnityEngine;

public class HPopup : HView
{
    /// <summary>
    /// Default order until one is assigned. The stored value changes only when m_canvas has at
    /// least one non-null entry.
    /// </summary>
    private int m_nPopupOrder = 10000;
    public int PopupOrder
    {
        get { return m_nPopupOrder; }
        set { SetPopupOrder(value); }
    }

    private void SetPopupOrder(int a_nPopupOrder)
    {
		if ( m_canvas == null )
		{
			return;
		}
		
		for ( int i = 0; i < m_canvas.Length; ++i )
		{
			if ( m_canvas[i] == null )
			{
				continue;
			}
			
	        m_nPopupOrder = a_nPopupOrder;
	        m_canvas[i].sortingOrder = m_nPopupOrder;
		}
    }
}
