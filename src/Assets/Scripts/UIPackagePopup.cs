/*
 * Shop popup with two tabs: tab 0 lists dress sets followed by voice sets, and tab 1 lists voice
 * shop items. Items with an IAB id are bought through in-app billing and show a cash price. The
 * others show a gold price and go through a confirmation alert whose OK button buys the item by
 * its resource number. Owned items are marked, and every purchase result only refreshes the list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIPackagePopup : HPopup {
	private DataManager.AppData	m_appData;

	public Text m_textItems;
	public Button m_btnTabPackage;
	public Button m_btnTabVoice;
	public Button m_btnClose;

	/// <summary>
	/// Empty until a tab is chosen, since OnInit only draws the current list.
	/// </summary>
	private List<ItemShopItem> m_ltItems = new List<ItemShopItem>();

	//------------------------------------------------------------------------------------
	// common functions
	//------------------------------------------------------------------------------------
	private void Awake()
	{
		m_appData = DataManager.shared().appData;

		InitCanvas();

		m_btnTabPackage.onClick.AddListener(delegate { OnBtnTab(0); });
		m_btnTabVoice.onClick.AddListener(delegate { OnBtnTab(1); });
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

	public void OnBtnClose()
	{
		SuperView.current.PopPopup(this);
	}

	// 0 : 패키지, 1 : 보이스 팩
	public void OnBtnTab(int a_nTabIndex)
	{
		// Cleared first so switching tabs replaces the list instead of appending to it.
		m_ltItems.Clear();
		if (a_nTabIndex == 0)
		{
			m_ltItems.AddRange(ResManager.shared().DressSetItems);
			m_ltItems.AddRange(ResManager.shared().VoiceSetItems);
		}
		else
		{
			m_ltItems.AddRange(ResManager.shared().VoiceShopItems);
		}

		UpdateView();
	}

	private void UpdateView()
	{
		string strItems = string.Empty;
		for (int i = 0; i < m_ltItems.Count; i++)
		{
			ItemShopItem item = m_ltItems[i];
			// A non-empty IAB id selects the cash price label, and the same test picks the buy
			// path in OnBtnBuy.
			if (item.strIabID.Length > 0)
			{
				strItems += i + ") " + Language.GetString("SHOP_ITEM_CASH").Replace("[NAME]", item.strName).Replace("[PRICE]", HString.ToMoneyString(item.nIabPrice));
			}
			else
			{
				strItems += i + ") " + Language.GetString("SHOP_ITEM_GOLD").Replace("[NAME]", item.strName).Replace("[PRICE]", HString.ToMoneyString(item.nPrice));
			}

			if (m_appData.user.HasItem(item.nResNo))
			{
				strItems += " " + Language.GetString("SHOP_ITEM_OWNED");
			}
			strItems += "\n";
		}
		m_textItems.text = strItems;
	}

	public void OnBtnBuy(int a_nIndex)
	{
		ItemShopItem item = m_ltItems[a_nIndex];
		if (item.strIabID.Length > 0)
		{
			SuperView.current.ShowPopupLoading(true);
			AppManager.current.InAppBilling(item.strIabID, OnInAppBillingResult);
		}
		else
		{
			// The resource number is passed as the alert argument and comes back boxed to
			// OnBuyPopupResult.
			SuperView.current.PushPopupAlert(Language.GetString("BUY_CONFIRM_MESSAGE"), OnBuyPopupResult, Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"), item.nResNo);
		}
	}

	void OnBuyPopupResult(int a_nButtonIndex, object a_objArg)
	{
		// Button 0 is the first label passed to the alert, POPUP_OK.
		if (a_nButtonIndex == 0)
		{
			AppManager.current.BuyItem((int)a_objArg, 2, OnBuyItemResponse);
		}
	}

	void OnBuyItemResponse(int a_nRcode, string a_strData)
	{
		UpdateView();
	}

	void OnInAppBillingResult(int a_nResult)
	{
		SuperView.current.HidePopupLoading();
		UpdateView();
	}
}
