/*
 * Stacks the direct child RectTransforms top to bottom and resizes this RectTransform to fit them.
 * UpdateLayoutHeight only sets a flag, and the next LateUpdate does one pass, so several requests
 * in one frame cost one layout. That pass sums the height, applies it, then places the children,
 * and finally reports the height through cbHeightChanged. The height loop and the position loop
 * must apply the same margin and spacing rules to stay in step.
 */
using UnityEngine;

public class HVerticalLayout : MonoBehaviour
{
	public delegate void CallbackHeightChanged(float a_fHeight);

	public CallbackHeightChanged cbHeightChanged;
	
	public float fTopMargin;
	public float fBottomMargin;
	public float fSpacing;
	public RectTransform[] rectFixedItems;

	bool m_bUpdateLayout = false;

	void LateUpdate()
	{
		if(m_bUpdateLayout == true)
		{
			OnUpdateLayoutHeight();
			m_bUpdateLayout = false;
		}
	}

	public void UpdateLayoutHeight()
	{
		m_bUpdateLayout = true;
	}

	void OnUpdateLayoutHeight()
	{
		float fHeight = fTopMargin;
		RectTransform rect = GetComponent<RectTransform>();

		// With no fixed items, the search also returns this object's own RectTransform and deeper
		// descendants; the parent check below keeps only direct children. Example: top 10, bottom
		// 10, spacing 5, children 30 and 40 give 10+30+5+40+10 = 95.
		RectTransform[] rcList = rectFixedItems == null || rectFixedItems.Length < 1 ? GetComponentsInChildren<RectTransform>() : rectFixedItems;

		int visibleListCount = 0;
		for(int i = 0 ; i < rcList.Length ; i++)
		{
			RectTransform rt = rcList[i];
			if(rt.parent != gameObject.transform)
			{
				continue;
			}

			// Spacing goes only between items, never before the first.
			if(visibleListCount > 0)
			{
				fHeight += fSpacing;
			}

			fHeight += rt.sizeDelta.y;
			++visibleListCount;
		}

		fHeight += fBottomMargin;

		rect.sizeDelta = new Vector2(rect.sizeDelta.x, fHeight);

		OnMoveChildPos();

		if(cbHeightChanged != null)
		{
			cbHeightChanged(fHeight);
		}
	}

	void OnMoveChildPos()
	{
		float fHeight = fTopMargin;
		RectTransform rect = GetComponent<RectTransform>();

		RectTransform[] rcList = rectFixedItems == null || rectFixedItems.Length < 1 ? GetComponentsInChildren<RectTransform>() : rectFixedItems;
		int visibleListCount = 0;
		for(int i = 0 ; i < rcList.Length ; i++)
		{
			RectTransform rt = rcList[i];
			if(rt.parent != gameObject.transform)
			{
				continue;
			}

			if(visibleListCount > 0)
			{
				fHeight += fSpacing;
			}

			// Local y is the negative running offset, so the first child sits fTopMargin below the
			// top and each next one follows downward.
			rt.localPosition = new Vector3(rt.localPosition.x, fHeight * -1f, rt.localPosition.z);
			
			fHeight += rt.sizeDelta.y;
			++visibleListCount;
		}
	}
}
