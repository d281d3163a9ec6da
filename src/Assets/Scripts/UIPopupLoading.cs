/*
 * Loading overlay: builds its canvas and clears current when destroyed. It answers back-button
 * requests with AllowBackBtn.
 */
using UnityEngine;

public class UIPopupLoading : HPopup {
	public static UIPopupLoading current = null;

	public bool AllowBackBtn = true;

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

	// 뒤로가기 버튼으로 닫을 수 있는지
	public override bool OnBtnEscape()
	{
		return AllowBackBtn;
	}
}
