/*
 * Popup that shows the user's gold and lemon balances, a server-provided info text and a numbered
 * list of in-app gold packs, and passes purchase, movie-ad and free-charge requests to AppManager.
 * After a purchase result, the loading overlay is hidden and the view is rebuilt from the shared
 * user data.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBuyGoldPopup : HPopup {
	private DataManager.AppData	m_appData;
	/// <summary>
	/// Cleared in OnDestroy only if it still refers to this popup.
	/// </summary>
	public static UIBuyGoldPopup current = null;

	public Text m_textGold;
	public Text m_textLemon;
	public Text m_textInfo;
	public Text m_textItems;
	public Button m_btnMovieAd;
	public Button m_btnClose;

	//------------------------------------------------------------------------------------
	// common functions
	//------------------------------------------------------------------------------------
	private void Awake()
	{
		m_appData = DataManager.shared().appData;

		current = this;

		InitCanvas();

		m_btnMovieAd.onClick.AddListener(OnBtnMovieAd);
		m_btnClose.onClick.AddListener(OnBtnClose);
	}

	void Start()
	{
		OnInit();
	}

	private void OnInit()
	{
		UpdateView();
	}

	void OnDestroy()
	{
		if (current == this)
		{
			current = null;
		}
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup(this);
	}

	public void UpdateView()
	{
		m_textGold.text = HString.ToMoneyString(m_appData.user.nUserGold);
		m_textLemon.text = HString.ToMoneyString(m_appData.user.nUserLemon);
		m_textInfo.text = m_appData.appValue.strBuyGoldPopupText;

		// 골드 구입 항목 (인앱)
		string strItems = string.Empty;
		// Shows the smaller of the server's item count and the local IAB table length; counts 5
		// and 3 list items 0 to 2.
		int nCount = Mathf.Min(m_appData.appValue.nInAppItemCount, ResManager.shared().IabInfoItems.Length);
		for (int i = 0; i < nCount; i++)
		{
			IabInfoItem item = ResManager.shared().IabInfoItems[i];
			// The row numbers start at 0 and match the a_nIndex that OnBtnBuy expects.
			strItems += i + ") " + Language.GetString("BUY_GOLD_ITEM").Replace("[GOLD]", HString.ToMoneyString(item.nRewardGold)).Replace("[PRICE]", HString.ToMoneyString(item.nPrice)) + "\n";
		}
		m_textItems.text = strItems;
	}

	public void OnBtnBuy(int a_nIndex)
	{
		SuperView.current.ShowPopupLoading(true);
		// The loading overlay stays up until OnInAppBillingResult, which hides it and refreshes
		// the view whatever the result code.
		AppManager.current.InAppBilling(ResManager.shared().IabInfoItems[a_nIndex].strIabID, OnInAppBillingResult);
	}

	void OnInAppBillingResult(int a_nResult)
	{
		SuperView.current.HidePopupLoading();
		UpdateView();
	}

	public void OnBtnMovieAd()
	{
		AppManager.current.CallMovieAd();
	}

	public void OnBtnFreeCharge(int a_nIndex)
	{
		AppManager.current.CallFreeCharge(a_nIndex);
	}
}
