/*
 * Chooses one PromotionPopupItem, closes itself if that item no longer applies, and runs the
 * item's action when the buy button is pressed. With PopupNo 0 or more it shows the item with that
 * number. Otherwise it picks at random among items the player has not disabled and whose gold
 * event still has reward uses left. Reward counts are read from DataManager under
 * EVENT_REWARD_STATUS_ keys, one key per day for event type 2. Each success path sets a
 * PROMOTION_POPUP_DISABLE_ flag for the item so later random picks skip it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIPromotionPopup : HPopup {
	private DataManager.AppData		m_appData;

	public Image					ImagePopup;

	public int						PopupNo;

	private PromotionPopupItem		m_promotionPopupItem;

	//------------------------------------------------------------------------------------
	// common functions
	//------------------------------------------------------------------------------------
	private void Awake()
	{
		m_appData = DataManager.shared().appData;

		InitCanvas();
	}

	void Start()
	{
		OnInit();
	}

	private void OnInit()
	{
		// A PopupNo with no matching item leaves m_promotionPopupItem null, and the popup closes
		// below.
		if (PopupNo >= 0)
		{
			for (int i = 0; i < m_appData.resManager.PromotionPopupItems.Length; i++)
			{
				if (m_appData.resManager.PromotionPopupItems[i].nPopupNo == PopupNo)
				{
					m_promotionPopupItem = m_appData.resManager.PromotionPopupItems[i];
					break;
				}
			}
		}
		else
		{
			List<PromotionPopupItem> listActivePopups = new List<PromotionPopupItem>();
			for (int i = 0; i < m_appData.resManager.PromotionPopupItems.Length; i++)
			{
				PromotionPopupItem popupItem = m_appData.resManager.PromotionPopupItems[i];

				// 무시 체크
				bool bDisable = DataManager.GetBool("PROMOTION_POPUP_DISABLE_" + popupItem.nResNo, false);
				if (bDisable)
				{
					continue;
				}

				// Items whose extra data has no eno of at least 1, or whose event is unknown, are
				// never picked at random.
				int nEventNo = HString.ParsingXml(popupItem.strExtra, "eno").ToAtoi();
				if (nEventNo < 1)
				{
					continue;
				}

				GoldEventInfoItem goldEventItem = m_appData.resManager.GetGoldEventItem(nEventNo);
				if (goldEventItem == null)
				{
					continue;
				}

				// For event type 2 the date is appended, e.g. type 2, event 17 reads
				// EVENT_REWARD_STATUS_2_17_ plus the device's yyyyMMdd date, so each calendar day
				// uses a new counter key.
				string strKey = "EVENT_REWARD_STATUS_" + goldEventItem.nEventType + "_" + nEventNo;
				if (goldEventItem.nEventType == 2)
				{
					string strDay = System.DateTime.Now.ToString("yyyyMMdd");
					strKey = strKey + "_" + strDay;
				}

				int nCount = DataManager.GetInt(strKey);
				if (nCount >= goldEventItem.nLimitCount)
				{
					continue;
				}

				listActivePopups.Add(popupItem);
			}

			if (listActivePopups.Count > 0)
			{
				// Random.Range with int arguments excludes the upper bound, so every index from 0
				// to Count - 1 can be chosen.
				int nIndex = Random.Range(0, listActivePopups.Count);

				m_promotionPopupItem = listActivePopups[nIndex];
			}
		}

		if (m_promotionPopupItem == null)
		{
			SuperView.current.PopPopup(this);
			return;
		}

		// Purchase items close at once when already owned: IAB items are checked through
		// AppManager.HasIabItem with the item number as a string, and gold items through the
		// user's items.
		if (m_promotionPopupItem.action == PromotionPopupItem.PromotionPopupItemAction.BUY_ITEM_GOLD ||
			m_promotionPopupItem.action == PromotionPopupItem.PromotionPopupItemAction.BUY_ITEM_IAB)
		{
			if (m_promotionPopupItem.action == PromotionPopupItem.PromotionPopupItemAction.BUY_ITEM_IAB)
			{
				if (AppManager.current.HasIabItem(HString.ToItoa(m_promotionPopupItem.nItemResNo)))
				{
					SuperView.current.PopPopup(this);
					return;
				}
			}
			else if (m_promotionPopupItem.action == PromotionPopupItem.PromotionPopupItemAction.BUY_ITEM_GOLD)
			{
				if (m_appData.user.HasItem(m_promotionPopupItem.nItemResNo))
				{
					SuperView.current.PopPopup(this);
					return;
				}
			}
		}
		else
		{
			// Other actions fall back to nItemResNo as the event number when eno is below 1, then
			// close if that event's limit is reached; an unknown event leaves the popup open.
			int nEventResno = HString.ParsingXml(m_promotionPopupItem.strExtra, "eno").ToAtoi();
			if (nEventResno < 1)
			{
				nEventResno = m_promotionPopupItem.nItemResNo;
			}
			GoldEventInfoItem goldEventItem = m_appData.resManager.GetGoldEventItem(nEventResno);
			if (goldEventItem != null)
			{
				string strKey = "EVENT_REWARD_STATUS_" + goldEventItem.nEventType + "_" + nEventResno;
				if (goldEventItem.nEventType == 2)
				{
					string strDay = System.DateTime.Now.ToString("yyyyMMdd");
					strKey = strKey + "_" + strDay;
				}

				int nCount = DataManager.GetInt(strKey);
				if (nCount >= goldEventItem.nLimitCount)
				{
					SuperView.current.PopPopup(this);
					return;
				}
			}
		}
	}

	public void OnBtnBuy()
	{
		// For LINK_URL, strExtra is itself the URL rather than XML; any action that is not a
		// purchase or a link goes to OnProcRewardItem.
		if (m_promotionPopupItem.action == PromotionPopupItem.PromotionPopupItemAction.BUY_ITEM_IAB)
		{
			SuperView.current.ShowPopupLoading(true);
			AppManager.current.InAppBilling(HString.ToItoa(m_promotionPopupItem.nItemResNo), OnInAppBillingResult);
		}
		else if (m_promotionPopupItem.action == PromotionPopupItem.PromotionPopupItemAction.BUY_ITEM_GOLD)
		{
			SuperView.current.PushPopupAlert(Language.GetString("BUY_CONFIRM_MESSAGE"), OnBuyPopupResult, Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"));
		}
		else if (m_promotionPopupItem.action == PromotionPopupItem.PromotionPopupItemAction.LINK_URL)
		{
			Application.OpenURL(m_promotionPopupItem.strExtra);
		}
		else
		{
			OnProcRewardItem();
		}
	}

	void OnBuyPopupResult(int a_nButtonIndex, object a_objArg)
	{
		// Index 0 is the first button, labelled POPUP_OK in OnBtnBuy; cancelling does nothing.
		if (a_nButtonIndex == 0)
		{
			SuperView.current.ShowPopupLoading(true);
			AppManager.current.BuyItem(m_promotionPopupItem.nItemResNo, 2, OnBuyItemResponse);
		}
	}

	void OnInAppBillingResult(int a_nResult)
	{
		SuperView.current.HidePopupLoading();
		// Only result 1 disables the item and closes; on any other result the popup stays open
		// once the loading popup is hidden.
		if (a_nResult == 1)
		{
			// 무시 설정
			DataManager.SetBool("PROMOTION_POPUP_DISABLE_" + m_promotionPopupItem.nResNo, true);

			SuperView.current.PopPopup(this);
		}
	}

	void OnBuyItemResponse(int a_nRcode, string a_strData)
	{
		SuperView.current.HidePopupLoading();
		// Result code 102 is handled the same as 1: the item is disabled, the popup closes and the
		// success alert shows.
		if (a_nRcode == 1 || a_nRcode == 102)
		{
			// 무시 설정
			DataManager.SetBool("PROMOTION_POPUP_DISABLE_" + m_promotionPopupItem.nResNo, true);

			SuperView.current.PopPopup(this);

			SuperView.current.PushPopupAlert(Language.GetString("BUY_ITEM_SUCCESS"), null);
		}
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup(this);
	}

	void OnProcRewardItem()
	{
		// There is no nItemResNo fallback here, so an eno that maps to no event ends the method
		// silently.
		int nEventNo = HString.ParsingXml(m_promotionPopupItem.strExtra, "eno").ToAtoi();
		GoldEventInfoItem goldEvent = ResManager.shared().GetGoldEventItem(nEventNo);
		if (goldEvent == null)
		{
			return;
		}

		string strExtra = HString.ParsingXml(goldEvent.strExtra, "params").ToString();

		// Kakao Link and Kakao Story return no result, so they count as successful through
		// OnEventRewardResponseSuccess, queued with 7.0f and 3.0f. Actions not listed do nothing.
		switch (m_promotionPopupItem.action)
		{
		case PromotionPopupItem.PromotionPopupItemAction.EVENT_REWARD_GOLD_FACEBOOK:
			SocialManager.share().FacebookFeedShare(strExtra, OnPostFacebookResult);
			break;
		case PromotionPopupItem.PromotionPopupItemAction.EVENT_REWARD_GOLD_TWITTER:
			string strPostImageURL = HString.ParsingXml(goldEvent.strExtra, "imgurl").ToString();
			string strPostText = HString.ParsingXml(goldEvent.strExtra, "text").ToString();
			SuperView.current.PushPostTwitterPopup(strPostText, strPostImageURL, goldEvent, OnPostTwitterResult);
			break;
		case PromotionPopupItem.PromotionPopupItemAction.EVENT_REWARD_GOLD_KAKAOLINK:
			NativeManager.CallKakaoLink(strExtra);
			HProcManager.RunOnMainThread(OnEventRewardResponseSuccess, 7.0f);
			break;
		case PromotionPopupItem.PromotionPopupItemAction.EVENT_REWARD_GOLD_KAKAOSTORY:
			NativeManager.CallKakaoStory(strExtra);
			HProcManager.RunOnMainThread(OnEventRewardResponseSuccess, 3.0f);
			break;
		}
	}

	private void OnPostFacebookResult(string a_strData, object	a_obj)
	{
		// This uses the parsed eno with no nItemResNo fallback, unlike OnEventResult.
		int nEventNo = HString.ParsingXml(m_promotionPopupItem.strExtra, "eno").ToAtoi();
		int rcode = HString.ParsingXml(a_strData, "rc").ToAtoi();

		if (rcode == 1)
		{
			// 무시 설정
			DataManager.SetBool("PROMOTION_POPUP_DISABLE_" + m_promotionPopupItem.nResNo, true);

			AppManager.current.EventReward(nEventNo);
		}
	}

	private void OnPostTwitterResult(string a_strData, object	a_obj)
	{
		int rcode = HString.ParsingXml(a_strData, "rc").ToAtoi();

		if (rcode == 1)
		{
			// 무시 설정
			DataManager.SetBool("PROMOTION_POPUP_DISABLE_" + m_promotionPopupItem.nResNo, true);

			int nEventNo = HString.ParsingXml(m_promotionPopupItem.strExtra, "eno").ToAtoi();

			AppManager.current.EventReward(nEventNo);
		}
	}

	void OnEventResult(string a_strData)
	{
		int rcode = HString.ParsingXml(a_strData, "rc").ToAtoi();

		if (rcode == 1)
		{
			int nEventNo = HString.ParsingXml(m_promotionPopupItem.strExtra, "eno").ToAtoi();
			if (nEventNo < 1)
			{
				nEventNo = m_promotionPopupItem.nItemResNo;
			}
			// 무시 설정
			DataManager.SetBool("PROMOTION_POPUP_DISABLE_" + m_promotionPopupItem.nResNo, true);

			AppManager.current.EventReward(nEventNo);
		}
	}

	private void OnEventRewardResponseSuccess()
	{
		// Passes a built success result so the queued Kakao paths share OnEventResult's
		// disable-and-reward steps.
		OnEventResult("<rc>1</rc>");
	}
}
