/*
 * Quit popup that also offers a Kakao link event. Awake caches app data before Start runs the
 * empty view refresh. The link button looks up gold event 10000, opens the native Kakao link with
 * its extra string, then queues the event reward through HProcManager. The quit button hands off
 * to the native back-button handler.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIPopupQuit : HPopup {
	private DataManager.AppData		m_appData;
	private const int KAKAO_LINK_EVENT_RES_ID = 10000;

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
		UpdateView();
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup(this);
	}

	private void UpdateView()
	{
	}

	public void OnBtnKakaoLink()
	{
		GoldEventInfoItem goldEvent = ResManager.shared().GetGoldEventItem(KAKAO_LINK_EVENT_RES_ID);

		// With no event found, the alert shows and the method returns before the native call, so
		// no reward check is queued.
		if (goldEvent == null)
		{
			SuperView.current.PushPopupAlert(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"), null);
			return;
		}

		NativeManager.CallKakaoLink(goldEvent.strExtra);

		// 이벤트 보상
		HProcManager.RunOnMainThread(OnKakaoLinkRewardCheck, 7.0f);
	}

	void OnKakaoLinkRewardCheck()
	{
		// Uses the same resource id as the lookup in OnBtnKakaoLink.
		AppManager.current.EventReward(KAKAO_LINK_EVENT_RES_ID);
	}

	public void OnBtnQuit()
	{
		NativeManager.CallBackButtonInMain();
	}
}
