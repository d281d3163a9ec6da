using UnityEngine;
using UnityEngine.UI;

public class UIPopupInputText : HPopup {
	public delegate void CallbackFuncInputText(int a_nButtonIndex, string a_strText);

	public string AlertMessage = string.Empty;
	public string ButtonTextOK = "확인";
	public string ButtonTextCancel = "취소";
	public CallbackFuncInputText Callback;

	public Text m_textMessage;
	public InputField m_inputText;
	public Text m_textOK;
	public Text m_textCancel;
	public Button m_btnOK;
	public Button m_btnCancel;

	private void Awake()
	{
		InitCanvas();

		m_btnOK.onClick.AddListener(OnBtnOK);
		m_btnCancel.onClick.AddListener(OnBtnCancel);
	}

	void Start()
	{
		OnInit();
	}

	private void OnInit()
	{
		m_textMessage.text = AlertMessage;
		m_textOK.text = ButtonTextOK;
		m_textCancel.text = ButtonTextCancel;

		m_btnCancel.gameObject.SetActive(ButtonTextCancel.Length > 0);
	}

	public void OnBtnOK()
	{
		OnClose(0);
	}

	public void OnBtnCancel()
	{
		OnClose(1);
	}

	private void OnClose(int a_nButtonIndex)
	{
		SuperView.current.PopPopup(this);

		if (Callback != null)
		{
			Callback(a_nButtonIndex, m_inputText.text);
		}
	}
}
