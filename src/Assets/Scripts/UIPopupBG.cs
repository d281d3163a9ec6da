/*
 * Backdrop popup: InitCanvas on Awake; on destroy, clears current if it still points at this one.
 */
using UnityEngine;

public class UIPopupBG : HPopup {
	public static UIPopupBG current = null;

	private void Awake()
	{
		InitCanvas();
	}

	void OnDestroy()
	{
		if (current == this)
		{
			current = null;
		}
	}
}
