/*
 * Data download notice: shows its message on Start and refuses the back button. On OK it pops
 * itself, then calls Callback.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupDownload : HPopup {
	public delegate void CallbackFuncInt(int a_nResult);

	public CallbackFuncInt Callback;

	public Text m_textMessage;
	public Button m_btnOK;

	private void Awake()
	{
		InitCanvas();

		m_btnOK.onClick.AddListener(OnBtnOK);
	}

	void Start()
	{
		OnInit();
	}

	private void OnInit()
	{
		m_textMessage.text = Language.GetString("DOWNLOAD_POPUP_MESSAGE");
	}

	// 데이터 다운로드는 필수이므로 뒤로가기로 닫지 않는다
	public override bool OnBtnEscape()
	{
		return false;
	}

	public void OnBtnOK()
	{
		SuperView.current.PopPopup(this);

		if (Callback != null)
		{
			// The result passed is always 0, since OK is the only way to leave.
			Callback(0);
		}
	}
}
