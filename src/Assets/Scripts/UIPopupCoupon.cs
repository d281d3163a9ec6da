/*
 * Popup for entering a coupon code. OK trims the typed code and shows an alert if it is empty.
 * Otherwise it shows the loading popup and asks the server to check the code. OnCheckCouponResult
 * hides the loading popup again, then either closes this popup with a success alert or shows a
 * failure alert.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPopupCoupon : HPopup {
	private DataManager.AppData m_appData;

	public Text m_textMessage;
	public InputField m_inputCode;
	public Button m_btnOK;
	public Button m_btnClose;

	private void Awake()
	{
		m_appData = DataManager.shared().appData;

		InitCanvas();

		m_btnOK.onClick.AddListener(OnBtnOK);
		m_btnClose.onClick.AddListener(OnBtnClose);
	}

	void Start()
	{
		OnInit();
	}

	private void OnInit()
	{
		m_textMessage.text = Language.GetString("COUPON_POPUP_MESSAGE");
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup(this);
	}

	public void OnBtnOK()
	{
		string strCode = m_inputCode.text.Trim();
		// The code is trimmed first, so a code of only spaces counts as empty and never reaches
		// the server.
		if (strCode.Length < 1)
		{
			SuperView.current.PushPopupAlert(Language.GetString("COUPON_EMPTY_MESSAGE"), null, Language.GetString("POPUP_OK"));
			return;
		}

		SuperView.current.ShowPopupLoading();
		m_appData.server.CheckCoupon(strCode, string.Empty, OnCheckCouponResult);
	}

	private void OnCheckCouponResult(int a_nRcode, string a_strResponse)
	{
		SuperView.current.HidePopupLoading();

		// Only result code 1 counts as success. On any other code this popup stays open and the
		// typed code stays in the field.
		if (a_nRcode == 1)
		{
			SuperView.current.PopPopup(this);
			SuperView.current.PushPopupAlert(Language.GetString("COUPON_SUCCESS_MESSAGE"), null, Language.GetString("POPUP_OK"));
		}
		else
		{
			SuperView.current.PushPopupAlert(Language.GetString("COUPON_FAILED_MESSAGE"), null, Language.GetString("POPUP_OK"));
		}
	}
}
