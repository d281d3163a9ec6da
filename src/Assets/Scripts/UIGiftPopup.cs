/*
 * Popup listing gifts fetched from the server. OnInit shows the empty message, then asks
 * ServerData for the list, which arrives later through SetGiftList, sent by name to the popup
 * object rather than through a reference. Receiving one or all gifts is left to the server, whose
 * responses call ShowToastAnim to show messages for two seconds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

// prefab 이름 : UIPopupGift (ServerData 가 "UIPopupGift(Clone)" 에 SetGiftList, ShowToastAnim 을 보낸다)
public class UIGiftPopup : HPopup {
	private DataManager.AppData	m_appData;

	public Text m_textGifts;
	public Text m_textToast;
	public Button m_btnReceiveAll;
	public Button m_btnClose;

	/// <summary>
	/// Starts empty so UpdateView shows the empty message until the server responds.
	/// </summary>
	private List<GiftItem> m_ltGiftItems = new List<GiftItem>();

	//------------------------------------------------------------------------------------
	// common functions
	//------------------------------------------------------------------------------------
	private void Awake()
	{
		m_appData = DataManager.shared().appData;

		InitCanvas();

		m_btnReceiveAll.onClick.AddListener(OnBtnReceiveAll);
		m_btnClose.onClick.AddListener(OnBtnClose);
	}

	void Start()
	{
		OnInit();
	}

	private void OnInit()
	{
		m_textToast.gameObject.SetActive(false);

		UpdateView();

		m_appData.server.GetGiftList();
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup(this);
	}

	private void UpdateView()
	{
		if (m_ltGiftItems.Count < 1)
		{
			m_textGifts.text = Language.GetString("GIFT_EMPTY_MESSAGE");
			return;
		}

		string strGifts = string.Empty;
		for (int i = 0; i < m_ltGiftItems.Count; i++)
		{
			GiftItem item = m_ltGiftItems[i];
			strGifts += i + ") " + item.strSender + " : " + item.strMessage + " (" + item.RewardExtra + ") ~" + item.EndTime + "\n";
		}
		m_textGifts.text = strGifts;
	}

	// ServerData.GetGiftListResponse
	void SetGiftList(List<GiftItem> a_ltGiftItems)
	{
		m_ltGiftItems = a_ltGiftItems;

		UpdateView();

		// Also refreshes the lobby's gift icon when a lobby exists.
		if (UILobby.current != null)
		{
			UILobby.current.UpdateGiftIcon();
		}
	}

	// ServerData.RecvGiftResponse, RecvGiftAllResponse
	void ShowToastAnim(List<String> a_ltToast)
	{
		m_textToast.text = String.Join("\n", a_ltToast.ToArray());
		m_textToast.gameObject.SetActive(true);

		// Invoke finds HideToast by its name string, so renaming that method stops the toast from
		// hiding.
		Invoke("HideToast", 2.0f);
	}

	void HideToast()
	{
		m_textToast.gameObject.SetActive(false);
	}

	public void OnBtnReceive(int a_nIndex)
	{
		// a_nIndex is the 0-based number shown in the list.
		m_appData.server.RecvGift(m_ltGiftItems[a_nIndex].GiftID);
	}

	public void OnBtnReceiveAll()
	{
		m_appData.server.RecvGiftAll();
	}
}
