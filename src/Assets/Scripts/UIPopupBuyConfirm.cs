/*
 * Asks whether to buy with gold or cash. The opener sets AlertMessage, Callback and ObjArg before
 * Start copies the message into the text. A choice pops the popup, then calls Callback with 0 for
 * gold or 1 for cash, plus ObjArg. The close button only pops it and calls nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupBuyConfirm : HPopup {
	public delegate void CallbackFunc(int a_nButtonIndex, object a_objArg);

	public string AlertMessage = string.Empty;
	public CallbackFunc Callback;
	public object ObjArg;

	public Text m_textMessage;
	public Button m_btnGold;
	public Button m_btnCash;
	public Button m_btnClose;

	private void Awake()
	{
		InitCanvas();

		m_btnGold.onClick.AddListener(OnBtnGold);
		m_btnCash.onClick.AddListener(OnBtnCash);
		m_btnClose.onClick.AddListener(OnBtnClose);
	}

	void Start()
	{
		OnInit();
	}

	private void OnInit()
	{
		m_textMessage.text = AlertMessage;
	}

	// 골드로 구매 : 0
	public void OnBtnGold()
	{
		OnClose(0);
	}

	// 캐시로 구매 : 1
	public void OnBtnCash()
	{
		OnClose(1);
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup(this);
	}

	private void OnClose(int a_nButtonIndex)
	{
		// Popping comes first, so the callback runs with this popup already closed.
		SuperView.current.PopPopup(this);

		if (Callback != null)
		{
			Callback(a_nButtonIndex, ObjArg);
		}
	}
}
