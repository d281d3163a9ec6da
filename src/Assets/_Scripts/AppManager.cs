/*
 * Serves as the app-wide singleton. It starts the helper services in Awake, opens the server
 * session, and then routes purchases, event rewards, video-ad rewards, logins, push settings and
 * offer-wall credits between SuperView popups and the server object in the shared app data. Most
 * operations work the same way: they store one pending callback and some flags in fields, show a
 * loading popup, and call the server. A matching On...Result handler then reads those fields, so a
 * second request of the same kind replaces the first one's callback. Store receipts and
 * free-charge reports are kept in persisted queues. Update drains those queues every half second,
 * sending one server call at a time under m_bProcessingCharge. Each entry moves to an ended list
 * once the server has settled it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class AppManager : MonoBehaviour
{
	#region VARIABLE

	/// <summary>
	/// Gates the print traces in the login callbacks and in LoadChargeList.
	/// </summary>
	public static bool DEBUG_MODE = false;

	public const bool DevMode = false;
	public const bool DevLogin = false;
	public const string DevLoginID = "test11@studio.example";
	public const int DevLoginType = 1;
	public const int ApiVer = 2;

	/// <summary>
	/// Prefab that OnInitSuperView clones, and only after the server launch call reports success.
	/// </summary>
	public SuperView m_objSuperView = null;

	/// <summary>
	/// Set in Awake. OnDestroy clears it only while it still points at this instance, so destroying
	/// a second copy does not null out the live one.
	/// </summary>
	public static AppManager current;

	/// <summary>
	/// Cached in Awake from DataManager. Every server request in this class goes through its server
	/// member.
	/// </summary>
	private DataManager.AppData m_appData = null;
	/// <summary>
	/// Store receipts waiting for server verification, in processing order. Index 0 is the only
	/// entry that OnCheckChargeList ever sends to the server.
	/// </summary>
	private List<ProcDataItem> m_ltProcIABQueue = new List<ProcDataItem>();
	/// <summary>
	/// Receipts the server has already settled. A report that exactly matches one of these strings
	/// is ignored by OnReceiveIAB.
	/// </summary>
	private List<ProcDataItem> m_ltProcIABEndedList = new List<ProcDataItem>();
	/// <summary>
	/// Free-charge reports waiting to be credited. As with the store queue, only index 0 is sent to
	/// the server.
	/// </summary>
	private List<ProcDataItem> m_ltProcFreeChargeQueue = new List<ProcDataItem>();
	/// <summary>
	/// Credited free-charge reports. They let OnReceiveFreeCash and OnCheckChargeList drop repeats
	/// of the same report.
	/// </summary>
	private List<ProcDataItem> m_ltProcFreeChargeEndedList = new List<ProcDataItem>();
	/// <summary>
	/// Update calls OnCheckChargeList once at least this many seconds of frame time have
	/// accumulated.
	/// </summary>
	private float m_fCheckChargeInterval = 0.5f;
	private float m_fCheckChargeTimeCur = 0f;

	/// <summary>
	/// These flags are set on each BuyItem call and read by OnBuyItemResponse to suppress its
	/// success or failure popups.
	/// </summary>
	private bool m_bBuyItemSilentSuccess = false;
	private bool m_bBuyItemSilentFailed = false;

	// CallBack
	public delegate void CallbackFuncBool(bool a_bBool);
	public delegate void CallbackFuncInt(int a_nResult);
	public delegate void CallbackFuncString(string a_strData);
	// 구매 재화 (ci, E_CURRENCY_INFO와 같은 값)
	public enum BuyItemType { GOLD = (int)E_CURRENCY_INFO.GOLD }
	/// <summary>
	/// Callback and product id of the purchase started by InAppBilling. OnIABRequestResult calls
	/// the callback only when the queue head's pid equals this id.
	/// </summary>
	private CallbackFuncInt m_cbInAppBilling = null;
	private string m_strInAppBillingIdCur = string.Empty;
	/// <summary>
	/// The callback, event number and popup flag from the latest EventReward call, used again when
	/// OnEventRewardResult arrives.
	/// </summary>
	private ServerData.CallbackFuncResponse m_cbEventReward = null;
	private int m_nEventNoCur = 0;

	private bool m_bEventRewardShowResultPopup = true;

	/// <summary>
	/// When a rewarded video starts, CallMovieAd captures today's count and date here. They are
	/// written to storage only after the server confirms the reward.
	/// </summary>
	private bool m_bRewardedMovieAds = false;
	private int m_nMovieAdTodayCountCur = 0;
	private string m_strMovieAdTodayDate = string.Empty;

	/// <summary>
	/// Shared by all Try*Login methods, so each login attempt replaces the callback of any earlier
	/// one.
	/// </summary>
	private CallbackFuncBool m_cbLogin = null;
	/// <summary>
	/// Currency index of the current BuyItem. The not-enough-currency popup uses it to pick its
	/// wording.
	/// </summary>
	private int m_nBuyingItemCurrency = 0;
	private ServerData.CallbackFuncResponse m_cbBuyItem = null;
	private ServerData.CallbackFuncResponse m_cbAddIllust = null;

	/// <summary>
	/// Serialises OnPushInfo, so two calls cannot interleave the comparison with the stored push
	/// settings and their update.
	/// </summary>
	private object m_objLockPushInfo = new object();

	/// <summary>
	/// True while an offer wall opened by OnCallFreeCharge has the loading popup up. OnResume uses
	/// it to close that popup exactly once.
	/// </summary>
	private bool m_bFreeChargeLoading = false;

	#endregion  // VARIABLE

	#region INIT

	/// <summary>
	/// The order matters here. m_appData and current are set first, so the later steps and
	/// callbacks can reach them. LoadChargeList restores the persisted queues before OnInit logs in
	/// and before Update starts draining them.
	/// </summary>
	void Awake()
	{
		m_appData = DataManager.shared().appData;

		current = this;

		HCamera.DefaultSize = 4f;
		HScreen.SetDevScreenSize(450, 800);

		HProcManager.Init();
		HProcManager.InitThread();

		NativeManager.Init();
		HDownloadManager.Init();

		ResManager.shared();

		SocialManager.Init();

		// Keeps the device screen awake while the app runs.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		LoadChargeList();
		OnInit();

		// multiTouch 처리업서 발생에러 경고
		Input.multiTouchEnabled = false;
	}

	void OnDestroy()
	{
		if (current == this) current = null;
	}

	/// <summary>
	/// The timer resets to zero rather than subtracting the interval. For example, with 0.2 s and
	/// 0.4 s frames the check fires at 0.6 s and the extra 0.1 s is dropped.
	/// </summary>
	void Update()
	{
		m_fCheckChargeTimeCur += Time.deltaTime;
		if (m_fCheckChargeTimeCur >= m_fCheckChargeInterval)
		{
			m_fCheckChargeTimeCur = 0f;
			OnCheckChargeList();
		}
	}

	/// <summary>
	/// Loads the saved data first, so a stored user number is available. A positive number is
	/// passed to the native layer as the user id before the launch request is scheduled.
	/// </summary>
	public void OnInit()
	{
		m_appData.LoadData();

		if (m_appData.user.nUserNo > 0)
		{
			// 자동 로그인
			NativeManager.CallUserLogin(m_appData.user.nUserNo.ToString());
		}

		// OnAppLaunch is run through HProcManager on the main thread instead of being called
		// directly from here.
		HProcManager.RunNextFrameOnMainThread(OnAppLaunch, "none", 2);
	}

	/// <summary>앱 시작 요청 - 필수 Data 로딩</summary>
	void OnAppLaunch()
	{
		// The outcome arrives in OnAppLaunchResult. A false result there means the app never
		// creates its SuperView.
		m_appData.server.InitRenleto(OnAppLaunchResult);
	}

	/// <summary>
	/// Closes the loading popup that OnCallFreeCharge left open when the app returns from an offer
	/// wall. On an ordinary resume the flag is false and nothing happens.
	/// </summary>
	public void OnResume()
	{
		if (m_bFreeChargeLoading)
		{
			m_bFreeChargeLoading = false;
			SuperView.current.HidePopupLoading();
		}
	}

	/// <summary>Push1 3차</summary>
	public void OnUpdatePushInfo()
	{
	}

	/// <summary>앱 시작 요청 결과 통지</summary>
	void OnAppLaunchResult(bool a_bResult)
	{
		Debug.Log("OnAppLaunchResult : " + a_bResult);
		// On success, the home directory path is stored before SuperView is created. On failure, a
		// native alert is used, because this path never creates SuperView.
		if (a_bResult)
		{
			m_appData.device.strHomeDirPath = ResManager.shared().GetAppHomeDirPath(); 

			OnInitSuperView();
		}
		else
		{
			NativeManager.CallSimpleAlert(Language.GetString("CHECK_INTERNET_POPUP_APP_QUIT"));
		}
	}

	/// <summary>SuperView 생성</summary>
	void OnInitSuperView()
	{
		Instantiate(m_objSuperView);
	}

	/// <summary>앱 시작 요청 실패</summary>
	void OnLaunchFailedPopupResult(int a_nResult, object a_objArg)
	{
		// Any button forwards to the native back-button handling.
		NativeManager.CallBackButtonInMain();
	}

	public void CheckAppVersion()
	{
		// The update popup appears only when the installed version is strictly lower than the
		// latest one. Pressing button 0 opens the platform's store URL in
		// OnCheckAppVersionPopupResult.
		if (m_appData.appValue.fAppVer < m_appData.appValue.fAppVerLatest)
		{
			SuperView.current.PushPopupAlert(m_appData.appValue.strUpdatePopupMessage, OnCheckAppVersionPopupResult, Language.GetString("UPDATE_POPUP_OK"), Language.GetString("POPUP_CANCEL"));
		}
	}

	#endregion // INIT

	/// <summary>화보 전환</summary>
	public void OnSceneChanged(int a_nSceneNo)
	{
		// A number past the last scene wraps to scene 1 without an ownership check. For example,
		// with nAppLastScene 30, scene 31 saves 1. A lower number is saved only if the user owns
		// that scene; otherwise the saved scene stays as it was.
		if (a_nSceneNo > m_appData.appValue.nAppLastScene)
		{
			DataManager.shared().appData.game.nSceneNo = 1;
			DataManager.shared().appData.game.SaveData(true);
		}
		else
		{
			if (DataManager.shared().appData.user.HasScene(a_nSceneNo))
			{
				DataManager.shared().appData.game.nSceneNo = a_nSceneNo;
				DataManager.shared().appData.game.SaveData(true);
			}
		}
	}

	/// <summary>화보 구매 체크</summary>
	public void BuyScene(int a_nSceneNo)
	{
		// Scene numbers outside the range 1 to nAppLastScene are ignored, with no popup shown.
		if (a_nSceneNo < 1 || a_nSceneNo > m_appData.appValue.nAppLastScene)
		{
			return;
		}

		int nFrom = -1;
		int nTo = -1;
		AppShopItem appShopItem = null;

		// Takes the first SCENE shop item whose strParams range contains the scene. For example,
		// "11-20" covers scene 15 and gives nFrom 11 and nTo 20.
		for (int i = 0; i < ResManager.shared().AppShopItems.Length; i++)
		{
			AppShopItem item = ResManager.shared().AppShopItems[i];
			if (item.nType == (int)E_SHOP_ITEM_TYPE.SCENE)
			{
				string[] params_ = item.strParams.Split('-');
				// Params without exactly one dash are skipped, so "5" or "1-2-3" never match.
				if (params_.Length != 2)
				{
					continue;
				}

				// A part that is not a number parses to 0, and the check after the loop then
				// rejects that range.
				int nStart = HString.ToAtoi(params_[0], 0);
				int nEnd = HString.ToAtoi(params_[1], 0);
				if (a_nSceneNo >= nStart && a_nSceneNo <= nEnd)
				{
					nFrom = nStart;
					nTo = nEnd;
					appShopItem = item;
					break;
				}
			}
		}

		if (appShopItem == null || nFrom <= 0 || nTo <= 0)
		{
			return;
		}

		string strMessage = Language.GetString("BUY_SCENE_POPUP_MESSAGE");
		strMessage = strMessage.Replace("[GOLD_AMT]", HString.ToMoneyString(appShopItem.nPrice));
		strMessage = strMessage.Replace("[FROM_SCENE]", nFrom.ToString());
		strMessage = strMessage.Replace("[TO_SCENE]", nTo.ToString());

		// The button result returns to OnBuyScenePopupResult, with the matched shop item passed
		// along as its argument.
		SuperView.current.PushBuyConfirmPopup(strMessage, OnBuyScenePopupResult, appShopItem);
	}

	void OnBuyScenePopupResult(int a_nButtonIndex, object a_objArg)
	{
		// Button 0 pays in GOLD and button 1 in CASH; any other index does nothing. Both paths
		// pass a null callback, so only the popups from OnBuyItemResponse report the outcome.
		if (a_nButtonIndex == 0)
		{
			AppShopItem appShopItem = (AppShopItem)a_objArg;
			BuyItem(appShopItem.nShopItemNo, (int)E_CURRENCY_INFO.GOLD, null);
		}

		if (a_nButtonIndex == 1)
		{
			AppShopItem appShopItem = (AppShopItem)a_objArg;
			BuyItem(appShopItem.nShopItemNo, (int)E_CURRENCY_INFO.CASH, null);
		}
	}

	public void UpdateUserInfo()
	{
		// UIMain.current is null whenever the main screen is not alive, so the refresh is skipped
		// then.
		if (UIMain.current != null)
		{
			UIMain.current.UpdateView();
		}
	}

	public void CallFreeCharge(int a_nFreeChargeIndex = -1)
	{
		// Any index outside nFreeChargeIndex, including the default -1, opens the main provider
		// and never shows the not-ready alert.
		if (a_nFreeChargeIndex < 0 || a_nFreeChargeIndex >= m_appData.appValue.nFreeChargeIndex.Length)
		{
			OnCallFreeCharge(m_appData.appValue.nFreeChargeMainIndex);
			return;
		}

		// A valid index is mapped through the array to a provider number. A number that
		// OnCallFreeCharge does not handle shows NOT_READY_YET.
		if (!OnCallFreeCharge(m_appData.appValue.nFreeChargeIndex[a_nFreeChargeIndex]))
		{
			SuperView.current.PushPopupAlert(Language.GetString("NOT_READY_YET"), null, Language.GetString("POPUP_OK"));
		}
	}

    public bool IsActor5Hidden()
    {
        bool bHidden = false;
        
        // Checks four items, at ILLUST_05_01 plus 0, 2, 4 and 6. The result is hidden if any one
        // of them is missing. Each check goes through IsAddedIllust, so it may also trigger that
        // method's syncing.
        for (int i = 0; i < 4; i++)
        {
            if (!IsAddedIllust((int)ConstValue.E_ITEM_NO.ILLUST_05_01 + (i * 2)))
            {
                bHidden = true;
                break;
            }
        }

        return bHidden;
    }

	public bool IsAddedIllust(int a_nResNo)
	{
		// Ownership can come from two places: the server-side item list or the local "ILLUST_<no>"
		// flag.
		bool bDb = m_appData.user.HasItem(a_nResNo);
		bool bNative = DataManager.GetBool("ILLUST_" + a_nResNo, false);
		// Reconciles the two sources. A flag that exists only locally is sent to the server
		// through AddIllust when online. Ownership that exists only on the server sets the local
		// flag.
		if (!bDb && bNative)
		{
			if (HUtil.IsConnectedInternet())
			{
				AddIllust(a_nResNo, null);
			}
		}
		else if (bDb && !bNative)
		{
			DataManager.SetBool("ILLUST_" + a_nResNo, true);
		}

		if (bNative || bDb)
		{
			return true;
		}

		return false;
	}

	public void AddIllust(int a_nResNo, ServerData.CallbackFuncResponse a_cb = null)
	{
		// The local flag is set before the connectivity check. An offline call therefore still
		// marks the illustration as owned, and a later IsAddedIllust retries the server sync.
		DataManager.SetBool("ILLUST_" + a_nResNo, true);

		if (!HUtil.IsConnectedInternet())
		{
			SuperView.current.PushPopupAlert(Language.GetString("CHECK_INTERNET_ADD_ILLUST"), null, "확인");
			return;
		}

		m_cbAddIllust = a_cb;
		
		SuperView.current.ShowPopupLoading(true);
		// Recorded on the server as a CASH purchase of the item number. The response goes to
		// OnAddIllustResponse, which hands it to a_cb.
		m_appData.server.BuyItem(a_nResNo, (int)E_CURRENCY_INFO.CASH, OnAddIllustResponse);
	}

	public void TryAutoLogin(CallbackFuncBool a_cb)
	{
		// With no user number or no stored account id, this returns without calling a_cb.
		if (m_appData.user.nUserNo <= 0)
		{
			return;
		}

		if (m_appData.user.strUserAcntID.Length > 0)
		{
			SuperView.current.ShowPopupLoading(true);
			m_cbLogin = a_cb;
			m_appData.server.Login(m_appData.user.strUserAcntID, m_appData.user.nUserAcntType, OnUserLoginResult);
		}
	}

	// Common Purchase
	public void InAppBilling(string a_strIabID, AppManager.CallbackFuncInt a_cb)
	{
		Debug.Log("InAppBilling => " + a_strIabID);
		IabInfoItem iabInfoItem = ResManager.shared().GetIabInfoItem(a_strIabID);
		if (iabInfoItem == null)
		{
			a_cb(-1);
			return;
		}

		if (HasIabItem(a_strIabID))
		{
			// Buy Already!!!
			a_cb(10);
			return;
		}

		m_cbInAppBilling = a_cb;
		m_strInAppBillingIdCur = a_strIabID;
		NativeManager.CallBuyItemIAB(m_strInAppBillingIdCur);
	}

	/// <summary>
	/// Returns true only when the entry exists, lists at least one shop item, and the user owns
	/// every one of them. An empty list counts as not owned.
	/// </summary>
	public bool HasIabItem(string a_strIabID)
	{
		bool result = false;

		IabInfoItem iabInfoItem = ResManager.shared().GetIabInfoItem(a_strIabID);
		if (iabInfoItem == null)
		{
			result = false;
		}
		else
		{
			if (iabInfoItem.nShopItemNo != null && iabInfoItem.nShopItemNo.Length > 0)
			{
				bool bBuyAll = true;
				for (int i = 0; i < iabInfoItem.nShopItemNo.Length; i++)
				{
					if (m_appData.user.HasItem(iabInfoItem.nShopItemNo[i]) == false)
					{
						bBuyAll = false;
						break;
					}
				}
				result = bBuyAll;	
			}
		}

		return result;
	}

	// Buy Item
	public void BuyItem(int a_nShopItemResNo, int a_nCurrencyIndex, ServerData.CallbackFuncResponse a_cb, bool a_bSilentSuccess = false, bool a_bSilentFailed = false)
	{
		// Offline calls return after the alert without ever calling a_cb.
		if (!HUtil.IsConnectedInternet())
		{
			SuperView.current.PushPopupAlert(Language.GetString("CHECK_INTERNET"), null, "확인");
			return;
		}

		// These fields stay set until the next BuyItem call, and OnBuyItemResponse reads them when
		// the server answers.
		m_bBuyItemSilentSuccess = a_bSilentSuccess;
		m_bBuyItemSilentFailed = a_bSilentFailed;
		m_cbBuyItem = a_cb;
		m_nBuyingItemCurrency = a_nCurrencyIndex;
		SuperView.current.ShowPopupLoading(true);
		m_appData.server.BuyItem(a_nShopItemResNo, a_nCurrencyIndex, OnBuyItemResponse);
	}

	/// <summary>
	/// The fields are stored first, so the offline and limit paths below can still report through
	/// the callback.
	/// </summary>
	public void EventReward(int a_nEventNo, ServerData.CallbackFuncResponse a_cb = null, bool a_bShowResultPopup = true)
	{
		m_bEventRewardShowResultPopup = a_bShowResultPopup;
		m_cbEventReward = a_cb;
		m_nEventNoCur = a_nEventNo;
		if (!HUtil.IsConnectedInternet())
		{
			if (m_bEventRewardShowResultPopup)
			{
				SuperView.current.PushPopupAlert(Language.GetString("CHECK_INTERNET"), null, "확인");
			}
			if (m_cbEventReward != null)
			{
				// 104 is a code made up locally for "offline". The server is not contacted.
				m_cbEventReward(104, string.Empty);
			}
			return;
		}

		AppEventItem appEventItem = m_appData.resManager.GetAppEventItem(m_nEventNoCur);
		string strKey = GetEventRewardStatusKey(appEventItem);

		int nPlayCount = DataManager.GetInt(strKey);

		// The limit is enforced from the local play count, before any server call. For example,
		// with nLimitCount 3 and a stored count of 3, the request is refused here.
		if (nPlayCount >= appEventItem.nLimitCount)
		{
			if (m_bEventRewardShowResultPopup)
			{
				if (appEventItem.nLimitType == (int)E_LIMIT_TYPE.DAY)
				{
					SuperView.current.PushPopupAlert(Language.GetString("EVENT_DAILY_LIMIT_MESSAGE"), null, "확인");
				}
				else
				{
					SuperView.current.PushPopupAlert(Language.GetString("EVENT_LIMIT_MESSAGE"), null, "확인");
				}
			}

			if (m_cbEventReward != null)
			{
				// Code 102 and this et tag match what OnEventRewardResult reads from server-side
				// limit replies.
				m_cbEventReward(102, "<et>" + appEventItem.nLimitType + "</et><elc>" + appEventItem.nLimitCount + "</elc>");
			}
			return;
		}

		SuperView.current.ShowPopupLoading(true);
		m_appData.server.EventReward(m_nEventNoCur, OnEventRewardResult);
	}

	private string GetEventRewardStatusKey(AppEventItem a_appEventItem)
	{
		// Combines the user number, limit type and event number. The separator after the user
		// number includes a space, so changing it would orphan the counts already stored.
		string strKey = "EVENT_REWARD_STATUS_" + m_appData.user.nUserNo + "_ " + a_appEventItem.nLimitType + "_" + a_appEventItem.nEventNo;
		if (a_appEventItem.nLimitType == (int)E_LIMIT_TYPE.DAY)
		{
			// DAY-type keys end with today's yyyyMMdd date, so their count starts again from zero
			// on each calendar day.
			strKey = strKey + "_" + System.DateTime.Now.ToString("yyyyMMdd");
		}
		return strKey;
	}

	private void OnEventRewardResult(int a_nRcode, string a_strData)
	{
		SuperView.current.HidePopupLoading();

		if (a_nRcode == 1)
		{
			AppEventItem appEventItem = m_appData.resManager.GetAppEventItem(m_nEventNoCur);
			string strKey = GetEventRewardStatusKey(appEventItem);
			// The local count rises only on server success. The key is rebuilt from the current
			// date, so a reply after midnight counts toward the new day.
			DataManager.SetInt(strKey, DataManager.GetInt(strKey) + 1);

			// The reward amount comes from the ag tag. An amount of 0 or less shows the no-reward
			// message and skips the user-info refresh.
			int nRewardAmount = HString.ParsingXml(a_strData, "ag").ToAtoi(0);
			if (nRewardAmount > 0)
			{
				if (m_bEventRewardShowResultPopup)
				{
					string strPopupString = Language.GetString("EVENT_REWARD_MESSAGE").Replace("[AMOUNT]", HString.ToItoa(nRewardAmount));
					SoundManager.current.PlayRecvGoldEffect();
					SuperView.current.PushPopupAlert(strPopupString, null, "확인");
				}

				UpdateUserInfo();
			}
			else if (m_bEventRewardShowResultPopup)
			{
				SuperView.current.PushPopupAlert(Language.GetString("EVENT_NO_REWARD_MESSAGE"), null, "확인");
			}
		}
		else if (m_bEventRewardShowResultPopup)
		{
			// Maps the server codes to message keys: 101 login key, 102 limit (the type is read
			// from et), 103 inactive, and anything else a generic failure.
			string strMessageKey;
			if (a_nRcode == 101)
			{
				strMessageKey = "LOGIN_KEY_FAIL_MESSAGE";
			}
			else if (a_nRcode == 102)
			{
				int nLimitType = HString.ParsingXml(a_strData, "et").ToAtoi(0);
				strMessageKey = nLimitType == (int)E_LIMIT_TYPE.DAY ? "EVENT_DAILY_LIMIT_MESSAGE" : "EVENT_LIMIT_MESSAGE";
			}
			else if (a_nRcode == 103)
			{
				strMessageKey = "EVENT_NOT_ACTIVE_MESSAGE";
			}
			else
			{
				strMessageKey = "EVENT_FAILED_MESSAGE";
			}

			SuperView.current.PushPopupAlert(Language.GetString(strMessageKey), null, "확인");
		}

		// The callback runs for every result code, after any popup has been pushed.
		if (m_cbEventReward != null)
		{
			m_cbEventReward(a_nRcode, a_strData);
		}
	}

	public void ProcLink(string a_strLinkParam)
	{
 		if (a_strLinkParam.Length < 1)
		{
			return;
		}

		if (a_strLinkParam.Contains("http://"))
		{
			Application.OpenURL(a_strLinkParam);
		}
		else
		{
			string strTarget = HString.ParsingXml(a_strLinkParam, "view").ToString();
			string strParam = HString.ParsingXml(a_strLinkParam, "linkparam").ToString();
			switch (strTarget)
			{
				case "UIPopupNotice":
					break;
				case "UIEventCard":
					break;
				default:
					break;
			}
		}
	}

	public int GetMovieAdCountToday()
	{
		// When the stored date differs from today, it stores today's date and a zero count. The
		// first call of a new day therefore returns 0, even though this looks like a read-only
		// getter.
		string strLastDate = DataManager.GetString("LAST_MOVIE_AD_DATE");
		string strDate = System.DateTime.Now.ToString("yyyyMMdd");
		int nCountInFile = DataManager.GetInt("MOVIE_AD_TODAY_COUNT");
		if (strDate.CompareTo(strLastDate) != 0)
		{
			DataManager.SetString("LAST_MOVIE_AD_DATE", strDate);
			DataManager.SetInt("MOVIE_AD_TODAY_COUNT", 0);
			nCountInFile = 0;
		}

		return nCountInFile;
	}

	public void CallMovieAd(bool a_bRewardedVideo = true, bool a_bShowLoadingPopup = true)
	{
		if (!HUtil.IsConnectedInternet())
		{
			SuperView.current.PushPopupAlert(Language.GetString("CHECK_INTERNET"), null, "확인");
			return;
		}

		// Non-rewarded ads skip the daily limit and do not capture count and date, and
		// OnMovieAdsResult ignores their result.
		m_bRewardedMovieAds = a_bRewardedVideo;
		if (a_bRewardedVideo)
		{
			int nCnt = GetMovieAdCountToday();

			// For example, with nMovieAdMaxCountPerDay 5 and five ads already rewarded today, the
			// limit popup shows and no ad is requested.
			if (nCnt >= m_appData.appValue.nMovieAdMaxCountPerDay)
			{
				string strMessage = Language.GetString("MOVIE_AD_LIMIT_MESSAGE");
				strMessage = strMessage.Replace("[AMOUNT]", HString.ToItoa(m_appData.appValue.nMovieAdMaxCountPerDay));
				SuperView.current.PushPopupAlert(strMessage, null, "확인");

				return;
			}

			string strDate = System.DateTime.Now.ToString("yyyyMMdd");

			m_nMovieAdTodayCountCur = nCnt;
			m_strMovieAdTodayDate = strDate;
		}

		// The loading popup and the Android toast appear only if ShowMovieAd reports an ad ready.
		// Otherwise nothing is shown to the user.
		bool bReady = AdManager.current.ShowMovieAd(OnMovieAdsResult);
		if (bReady)
		{
			if (a_bShowLoadingPopup)
			{
				SuperView.current.ShowPopupLoading(true);
			}

			if (DataManager.bIsAndroid)
			{
				NativeManager.CallToast(Language.GetString("MOVIE_AD_READY_MESSAGE"));
			}
		}
	}

	private void OnMovieAdsResult(int a_nRcode)
	{
		SuperView.current.HidePopupLoading();

		// a_nRcode • 1 : 광고 시청, 2: 광고 스킵
		if (m_bRewardedMovieAds)
		{
			// Watched (1) and skipped (2) both ask the server for a reward; the bool passed is
			// true only for a skip. Negative codes pick a message, shown as a toast on Android and
			// as a popup elsewhere.
			if (a_nRcode == 1)
			{
				SuperView.current.ShowPopupLoading(true);
				m_appData.server.MovieAdReward(false, OnMovieAdResult);
			}
			else if (a_nRcode == 2)
			{
				SuperView.current.ShowPopupLoading(true);
				m_appData.server.MovieAdReward(true, OnMovieAdResult);
			}
			else if (a_nRcode < 0)
			{
				if (a_nRcode == -1)
				{
					if (DataManager.bIsAndroid)
					{
						NativeManager.CallToast(Language.GetString("MOVIE_AD_FAILED_1_MESSAGE"));
					}
					else
					{
						SuperView.current.PushPopupAlert(Language.GetString("MOVIE_AD_FAILED_1_MESSAGE"), null, "확인");
					}
				}
				else if (a_nRcode == -10)
				{
					if (DataManager.bIsAndroid)
					{
						NativeManager.CallToast(Language.GetString("MOVIE_AD_NO_REWARD_MESSAGE"));
					}
					else
					{
						SuperView.current.PushPopupAlert(Language.GetString("MOVIE_AD_NO_REWARD_MESSAGE"), null, "확인");
					}
				}
				else
				{
					if (DataManager.bIsAndroid)
					{
						NativeManager.CallToast(Language.GetString("MOVIE_AD_FAILED_MESSAGE"));
					}
					else
					{
						SuperView.current.PushPopupAlert(Language.GetString("MOVIE_AD_FAILED_MESSAGE"), null, "확인");
					}
				}
			}
		}
	}

	private void OnMovieAdResult(int a_nRcode, string a_strData)
	{
		SuperView.current.HidePopupLoading();

		if (a_nRcode == 1)
		{
			// Increments from the count captured in CallMovieAd and writes the date captured then.
			// An ad started before midnight is therefore counted under its start date.
			m_nMovieAdTodayCountCur++;

			DataManager.SetInt("MOVIE_AD_TODAY_COUNT", m_nMovieAdTodayCountCur);
			DataManager.SetString("LAST_MOVIE_AD_DATE", m_strMovieAdTodayDate);

			// The ag tag holds the credited amount, which is shown in the reward popup.
			int nRewardAmount = HString.ParsingXml(a_strData, "ag").ToAtoi(0);

			SoundManager.current.PlayRecvGoldEffect();

			string strPopupString = Language.GetString("MOVIE_AD_REWARD_MESSAGE");
			strPopupString = strPopupString.Replace("[AMOUNT]", HString.ToItoa(nRewardAmount));

			SuperView.current.PushPopupAlert(strPopupString, null, "확인");

			UpdateUserInfo();
			// The gold-purchase popup is refreshed only if it is currently open, so the new
			// balance shows there too.
			if (UIBuyGoldPopup.current != null)
			{
				UIBuyGoldPopup.current.UpdateView();
			}
		}
		else if (a_nRcode == 101)
		{
			SuperView.current.PushPopupAlert(Language.GetString("LOGIN_KEY_FAIL_MESSAGE"), null, "확인");
			return;
		}
		else if (a_nRcode == 102)
		{
			string strMessage = Language.GetString("MOVIE_AD_LIMIT_MESSAGE");
			strMessage = strMessage.Replace("[AMOUNT]", HString.ToItoa(m_appData.appValue.nMovieAdMaxCountPerDay));
			SuperView.current.PushPopupAlert(strMessage, null, "확인");
		}
		else
		{
			SuperView.current.PushPopupAlert(Language.GetString("MOVIE_AD_FAILED_MESSAGE"), null, "확인");
		}
	}
	
	// Try Login
	public void TryGuestLogin(CallbackFuncBool a_cb)
	{
		// Guest login skips any native step. It sends the fixed "guest" id straight to the server
		// with the GUEST type.
		SuperView.current.ShowPopupLoading(true);
		m_cbLogin = a_cb;
		string strSnsUserId = "guest";
		int nLoginType = (int)E_LOGIN_TYPE.GUEST;
		m_appData.server.Login(strSnsUserId, nLoginType, OnUserLoginResult);
	}

	public void TryGoogleLogin(CallbackFuncBool a_cb)
	{
		m_cbLogin = a_cb;
		// The native result goes to OnLoginGoogleResult. The loading popup is shown only after
		// that result reports success.
		NativeManager.CallGoogleLogin(OnLoginGoogleResult);
	}

	void OnLoginGoogleResult(string a_strResult)
	{
		if (DEBUG_MODE) print("OnLoginGoogleResult => " + a_strResult);
		// rc 1 means the native login succeeded, and the email tag becomes the account id. Any
		// other code closes the loading popup and reports false to the pending callback.
		int nRcode = HString.ParsingXml(a_strResult, "rc").ToAtoi(0);
		if (nRcode == 1)
		{
			string strSnsUserId = HString.ParsingXml(a_strResult, "email").ToString();
			int nLoginType = (int)E_LOGIN_TYPE.GOOGLE;
			SuperView.current.ShowPopupLoading(true);
			m_appData.server.Login(strSnsUserId, nLoginType, OnUserLoginResult);
		}
		else
		{
			SuperView.current.HidePopupLoading();
			if (m_cbLogin != null)
			{
				m_cbLogin(false);
			}
		}
	}

	public void TryFacebookLogin(CallbackFuncBool a_cb)
	{
		m_cbLogin = a_cb;
		SocialManager.share().FacebookLogin(OnFacebookLoginResult);
	}

	void OnFacebookLoginResult(string a_strResult, object a_obj)
	{
		if (DEBUG_MODE) print("OnFacebookGoogleResult => " + a_strResult);

		// An empty result only hides the loading popup. A non-1 rc shows the failure alert, and
		// neither path calls m_cbLogin.
		if (a_strResult.Length > 0)
		{
			int nRcode = HString.ParsingXml(a_strResult, "rc").ToAtoi(0);
			if (nRcode == 1)
			{
				string strSnsUserId = HString.ParsingXml(a_strResult, "userid").ToString();
				int nLoginType = (int)E_LOGIN_TYPE.FACEBOOK;
				SuperView.current.ShowPopupLoading(true);
				m_appData.server.Login(strSnsUserId, nLoginType, OnUserLoginResult);
			}
			else
			{
				SuperView.current.PushPopupAlert(Language.GetString("FACEBOOK_LOGIN_FAILED_MESSAGE"), null, "확인");
			}
		}
		else
		{
			SuperView.current.HidePopupLoading();
		}
	}

	public void FacebookSharePhoto(string a_strContentsUrl, string a_strContentsTitle, string a_strContentsCaption, string a_strContentsDescription, 
									string a_strPhotoUrl, SocialManager.CallbackFuncResult a_cb)
	{
		// Wraps each value in its own tag, as-is, for FacebookFeedShare. A value containing tag
		// text would change what gets parsed.
		string strParams = string.Empty;
		strParams = strParams + "<url>" + a_strContentsUrl + "</url>";
		strParams = strParams + "<title>" + a_strContentsTitle + "</title>";
		strParams = strParams + "<capt>" + a_strContentsCaption + "</capt>";
		strParams = strParams + "<desc>" + a_strContentsDescription + "</desc>";
		strParams = strParams + "<imgurl>" + a_strPhotoUrl + "</imgurl>";

		SocialManager.share().FacebookFeedShare(strParams, a_cb);
	}

	public void FacebookSharePhoto(string a_strParams, SocialManager.CallbackFuncResult a_cb)
	{
		// Overload for a caller that has already built the tagged parameter string.
		SocialManager.share().FacebookFeedShare(a_strParams, a_cb);
	}

	// CallBack from Login Request
	void OnUserLoginResult(int a_nResult, string a_strResponse)
	{
		// Returns with no effect when no login callback is pending.
		SuperView.current.HidePopupLoading();

		if (m_cbLogin != null)
		{
			if (a_nResult == 1)
			{
				// Ad setup runs inside try. If it throws, the exception is logged to the server
				// and the push-info request and the login callback still proceed.
				try
				{
					if (!m_appData.user.bBannerOff)
					{
						AdManager.current.InitAds(m_appData.appValue.bUseAdmobBanner, m_appData.appValue.bUseAdmobFad, m_appData.appValue.strAdmobBannerAdid, m_appData.appValue.strAdmobFadAdid);
					}

					// Unity Movies
					if(m_appData.appValue.strUnityAdsKey.Length > 0)
					{
						AdManager.current.InitUnityMovieAd(m_appData.appValue.strUnityAdsKey, m_appData.appValue.strUnityAdsZoneID);
					}

					// Admob Movies
					if (m_appData.appValue.strAdmobVideoAdid.Length > 0)
					{
						AdManager.current.InitAdmobMovieAd(m_appData.appValue.strAdmobVideoAdid);
					}

					AdManager.current.SetMovieAdPriority(m_appData.appValue.strMovieAdPriority);
				}
				catch (System.Exception e)
				{
					// name is the GameObject's name, used to tag the log line.
					current.WriteServerLog("[" + name + "] " + e.ToString());
				}

				NativeManager.CallGetPushInfo();
			}

			// Every login result other than 1 reports false.
			m_cbLogin(a_nResult == 1 ? true : false);
		}
	}	
	
	void OnCheckAppVersionPopupResult(int a_nResult, object a_objArg)
	{
		if (a_nResult == 0)
		{
			if (DataManager.bIsAndroid)
			{
				Application.OpenURL(m_appData.appValue.strMarketUrlAnd);
			}
			else if (DataManager.bIsIOS)
			{
				Application.OpenURL(m_appData.appValue.strMarketUrlIos);
			}
		}
	}
	
	void OnBuyItemResponse(int a_nRcode, string a_strData)
	{
		SuperView.current.HidePopupLoading();

		if (a_nRcode == 1)
		{
			if (!m_bBuyItemSilentSuccess)
			{
				// Divides sino by 1000 to get the pack number. For example, sino 3012 gives pack
				// 3, which is then compared with SCENE_STORY_PACK.
				int nSinoValue = HString.ParsingXml(a_strData, "sino").ToAtoi(0);
				int nPackNo = nSinoValue / 1000;
				if (nPackNo == (int)ConstValue.E_ITEM_PACK.SCENE_STORY_PACK)
				{
					SuperView.current.PushPopupAlert(Language.GetString("BUY_ITEM_SUCCESS_SUBSTORY"), null, "확인");
				}
				else
				{
					SuperView.current.PushPopupAlert(Language.GetString("BUY_ITEM_SUCCESS"), null, "확인");
				}
			}

			UpdateUserInfo();
		}
		else if (a_nRcode == 102)
		{
			// The 102 popup is suppressed by the success flag, not the failure flag.
			if (!m_bBuyItemSilentSuccess)
			{
				SuperView.current.PushPopupAlert(Language.GetString("BUY_ITEM_102"), null, "확인");
			}
		}
		else if (!m_bBuyItemSilentFailed)
		{
			if (a_nRcode == 100)
			{
				SuperView.current.PushPopupAlert(Language.GetString("BUY_ITEM_100"), null, "확인");
			}
			else if (a_nRcode == 101)
			{
				SoundManager.current.PlayNeedGoldEffect();
				string strPopupString = Language.GetString("BUY_ITEM_101");
                // Currency index 0 selects the first of the two literal words; any other index
                // selects the second.
                strPopupString = strPopupString.Replace("[CURRENCY]", m_nBuyingItemCurrency == 0 ? "레몬이" : "골드가");
                // Whichever button closes the not-enough popup, OnNotEnoughGoldPopupResult opens
                // the gold-purchase popup.
                SuperView.current.PushPopupAlert(strPopupString, OnNotEnoughGoldPopupResult, "확인");
			}
			else if (a_nRcode == 103)
			{
				SuperView.current.PushPopupAlert(Language.GetString("BUY_ITEM_103"), null, "확인");
			}
		}	


		// The callback runs for every result code, after the popups are handled.
		if (m_cbBuyItem != null)
		{
			m_cbBuyItem(a_nRcode, a_strData);
		}
	}

	void OnNotEnoughGoldPopupResult(int a_nButtonIndex, object a_obj)
	{
		SuperView.current.PushBuyGoldPopup();
	}
	
	void OnAddIllustResponse(int a_nRcode, string a_strData)
	{
		SuperView.current.HidePopupLoading();

		if (m_cbAddIllust != null)
		{
			m_cbAddIllust(a_nRcode, a_strData);
		}
	}	

	private bool OnCallFreeCharge(int a_nIndex)
	{
		bool bCalled = false;

		// Only providers 1 to 4 set the loading flag and popup that OnResume later clears. Any
		// other number returns false and shows nothing.
		if (a_nIndex >= 1 && a_nIndex <= 4)
		{
			m_bFreeChargeLoading = true;
			SuperView.current.ShowPopupLoading(true);
		}

		switch (a_nIndex)
		{
			case 1:
				NativeManager.CallNAS();
				bCalled = true;
				break;
			case 2:
				NativeManager.CallAdPOPcorn();
				bCalled = true;
				break;
			case 3:
				NativeManager.CallTapjoy();
				bCalled = true;
				break;
			case 4:
				NativeManager.CallTNK();
				bCalled = true;
				break;
		}

		return bCalled;
	}

	public void WriteServerLog(string a_strLogText)
	{
		// Forwards the text as-is to the server object, with no local handling.
		m_appData.server.WriteServerLog(a_strLogText);
	}

	// Push1 3차
	public void OnPushInfo(bool a_bPushEnable, string a_strPushKey, string a_strUUID)
	{
		lock (m_objLockPushInfo)
		{
			// The device id is updated on every call, even when nothing is sent to the server.
			m_appData.device.strDeviceID = a_strUUID;

			// Re-sends push settings only when a user exists, the key is not empty, and the
			// enabled flag or the key differs from the stored ones. Repeated identical reports are
			// no-ops.
			if (m_appData.user.nUserNo > 0 && a_strPushKey.Length > 0)
			{
				string strOldKey = DataManager.GetString("PUSH_KEY_NEW");
				if (a_bPushEnable != m_appData.option.bPushEnable || a_strPushKey.CompareTo(strOldKey) != 0)
				{
					DataManager.SetBool("PUSH_ON", a_bPushEnable);
					DataManager.SetString("PUSH_KEY_NEW", a_strPushKey);
					m_appData.server.UpdatePushInfo(m_appData.user.nUserNo, m_appData.device.strDeviceID, a_strPushKey, a_bPushEnable == true ? 1 : 0, null);
					m_appData.option.bPushEnable = a_bPushEnable;
					m_appData.device.strPushToken = a_strPushKey;

					OnUpdatePushInfo();
				}
			}
		}
	}

	public void OnReceivePush(System.Object a_obj)
	{
		string info = (string)a_obj;
	}

	#region ProcFreeCharge

	private void SaveChargeList()
	{
		// Each list is written as concatenated iabitem or fcitem elements wrapping the raw
		// strData, under its own key. bActive is not saved, so every item is active again after
		// LoadChargeList.
		string strIAB = string.Empty;
		for (int i = 0; i < m_ltProcIABQueue.Count; i++)
		{
			strIAB = strIAB + "<iabitem>" + m_ltProcIABQueue[i].strData + "</iabitem>";
		}

		DataManager.SetString("IAB_QUEUE", strIAB);

		strIAB = string.Empty;
		for (int i = 0; i < m_ltProcIABEndedList.Count; i++)
		{
			strIAB = strIAB + "<iabitem>" + m_ltProcIABEndedList[i].strData + "</iabitem>";
		}
		
		DataManager.SetString("IAB_QUEUE_END_LIST", strIAB);

		strIAB = string.Empty;
		for (int i = 0; i < m_ltProcFreeChargeQueue.Count; i++)
		{
			strIAB = strIAB + "<fcitem>" + m_ltProcFreeChargeQueue[i].strData + "</fcitem>";
		}
		
		DataManager.SetString("FREE_CHARGE_QUEUE", strIAB);

		strIAB = string.Empty;
		for (int i = 0; i < m_ltProcFreeChargeEndedList.Count; i++)
		{
			strIAB = strIAB + "<fcitem>" + m_ltProcFreeChargeEndedList[i].strData + "</fcitem>";
		}
		
		DataManager.SetString("FREE_CHARGE_END_LIST", strIAB);
	}

	private void LoadChargeList()
	{
		// The lists are cleared first, so reloading replaces their contents instead of appending
		// duplicates.
		m_ltProcIABQueue.Clear();
		m_ltProcIABEndedList.Clear();
		m_ltProcFreeChargeQueue.Clear();
		m_ltProcFreeChargeEndedList.Clear();
		
		string strIAB = DataManager.GetString("IAB_QUEUE");
		List<HString> ltHString = HString.ParsingXmlAllNodes(strIAB, "iabitem");
		for (int i = 0; i < ltHString.Count; i++)
		{
			m_ltProcIABQueue.Add(new ProcDataItem(ltHString[i].ToString()));
		}

		strIAB = DataManager.GetString("IAB_QUEUE_END_LIST");
		ltHString = HString.ParsingXmlAllNodes(strIAB, "iabitem");
		for (int i = 0; i < ltHString.Count; i++)
		{
			m_ltProcIABEndedList.Add(new ProcDataItem(ltHString[i].ToString()));
		}
		
		strIAB = DataManager.GetString("FREE_CHARGE_QUEUE");
		ltHString = HString.ParsingXmlAllNodes(strIAB, "fcitem");
		for (int i = 0; i < ltHString.Count; i++)
		{
			m_ltProcFreeChargeQueue.Add(new ProcDataItem(ltHString[i].ToString()));
			Debug.Log("LoadChargeList => IAB_QUEUE => " + ltHString[i].ToString());
		}

		strIAB = DataManager.GetString("FREE_CHARGE_END_LIST");
		ltHString = HString.ParsingXmlAllNodes(strIAB, "fcitem");
		for (int i = 0; i < ltHString.Count; i++)
		{
			m_ltProcFreeChargeEndedList.Add(new ProcDataItem(ltHString[i].ToString()));
		}
		
		if (DEBUG_MODE)
		{
			if (DEBUG_MODE) print("LoadChargeList => IAB_QUEUE item count = " + m_ltProcIABQueue.Count);
			if (DEBUG_MODE) print("LoadChargeList => FREE_CHARGE_QUEUE item count = " + m_ltProcFreeChargeQueue.Count);
		}
	}

	/// <summary>
	/// Set before each queue server call and cleared in every result path. While it is true,
	/// OnCheckChargeList sends nothing, so at most one charge request is in flight.
	/// </summary>
	private bool m_bProcessingCharge = false;

	void OnCheckChargeList()
	{
		// No queue work happens before a logged-in user exists. The entries stay queued and
		// persisted until then.
		if (m_bProcessingCharge || m_appData.user.nUserNo < 1 || !m_appData.user.bLogin)
		{
			return;
		}

		if (m_ltProcFreeChargeQueue.Count > 0)
		{
			// An inactive head moves to the tail without a server call. In the same tick, the code
			// falls through to the IAB queue. For example, [A inactive, B active] becomes [B, A],
			// and B is sent on the next tick.
			if (!m_ltProcFreeChargeQueue[0].bActive)
			{
				m_ltProcFreeChargeQueue.Add(m_ltProcFreeChargeQueue[0]);
				m_ltProcFreeChargeQueue.RemoveAt(0);
			}
			else
			{
				m_bProcessingCharge = true;
				string strData = m_ltProcFreeChargeQueue[0].strData;
				// If the head matches a credited report, it is dropped without a server call and
				// the flag is cleared again.
				for (int i = 0; i < m_ltProcFreeChargeEndedList.Count; i++)
				{
					if (strData.CompareTo(m_ltProcFreeChargeEndedList[i].strData) == 0)
					{
						m_ltProcFreeChargeQueue.RemoveAt(0);
						SaveChargeList();
						m_bProcessingCharge = false;
						return;
					}
				}
				m_appData.server.ProcFreeCharge(strData, OnReceiveFreeChargeResult);
				return;
			}
		}
		
		if (m_ltProcIABQueue.Count > 0)
		{
			if (!m_ltProcIABQueue[0].bActive)
			{
				m_ltProcIABQueue.Add(m_ltProcIABQueue[0]);
				m_ltProcIABQueue.RemoveAt(0);
			}
			else
			{
				m_bProcessingCharge = true;
				string strData = m_ltProcIABQueue[0].strData;
				m_appData.server.VerifyIAB(strData, OnIABResultConfirm);
				return;
			}
		}
	}

	void OnReceiveFreeChargeResult(int a_nResult, string a_strData)
	{
		// A positive result is the gold amount, and a_strData is the source name shown for FROM.
		// The head moves to the ended list and is saved before the popup appears.
		if (a_nResult > 0)
		{
			m_ltProcFreeChargeEndedList.Add(m_ltProcFreeChargeQueue[0]);
			m_ltProcFreeChargeQueue.RemoveAt(0);
			SaveChargeList();

			SoundManager.current.PlayRecvGoldEffect();

			string strPopupString = Language.GetString("FREECHARGE_RESULT_POPUP_MESSAGE");
			strPopupString = strPopupString.Replace("[FROM]", a_strData);
			strPopupString = strPopupString.Replace("[GOLD_AMOUNT]", HString.ToItoa(a_nResult));

			SuperView.current.PushPopupAlert(strPopupString, null, "확인");

			m_appData.user.PlusMissionCount((int)ConstValue.E_CURRENCY_MID.FREE_CHARGE);

			UpdateUserInfo();
		}
		else
		{
			// On failure, the head is marked inactive and moved to the tail, so other entries get
			// their turn.
			m_ltProcFreeChargeQueue[0].bActive = false;
			m_ltProcFreeChargeQueue.Add(m_ltProcFreeChargeQueue[0]);
			m_ltProcFreeChargeQueue.RemoveAt(0);
			SaveChargeList();
		}

		m_bProcessingCharge = false;;
	}

	public void OnReceiveFreeCash(string a_strParam)
	{
		SuperView.current.HidePopupLoading();

		// Null or empty reports are ignored. Exact duplicates in either list are dropped. A new
		// report is inserted at the front, so it is processed before entries that are waiting for
		// a retry.
		if (a_strParam != null && a_strParam.Length > 0)
		{
			for (int i = 0; i < m_ltProcFreeChargeQueue.Count; i++)
			{
				if (a_strParam.CompareTo(m_ltProcFreeChargeQueue[i].strData) == 0)
				{
					return;
				}
			}
			for (int i = 0; i < m_ltProcFreeChargeEndedList.Count; i++)
			{
				if (a_strParam.CompareTo(m_ltProcFreeChargeEndedList[i].strData) == 0)
				{
					return;
				}
			}
			m_ltProcFreeChargeQueue.Insert(0, new ProcDataItem(a_strParam));
			SaveChargeList();
		}
	}

	public void OnReceiveIABReport(string a_strParam)
	{
		// Sends the pid and orderid straight to the server. The queue is not touched.
		string strProductID = HString.ParsingXml(a_strParam, "pid").ToString();
		string strOrderID = HString.ParsingXml(a_strParam, "orderid").ToString();
		
		m_appData.server.ReportIAB(strProductID, strOrderID);
	}

	public void OnReceiveIAB(string a_strParam)
	{
		SuperView.current.HidePopupLoading();

		if (a_strParam != null && a_strParam.Length > 0)
		{
			// Only reports whose rc tag parses to 0 are queued. The whole raw string is both the
			// queue payload and the key for spotting duplicates.
			string strRcode = HString.ParsingXml(a_strParam, "rc").ToString();
			if (strRcode.Length > 0)
			{
				int nRcode = HString.ToAtoi(strRcode, 0);
				if (nRcode == 0)
				{
					for (int i = 0; i < m_ltProcIABQueue.Count; i++)
					{
						if (a_strParam.CompareTo(m_ltProcIABQueue[i].strData) == 0)
						{
							return;
						}
					}
					for (int i = 0; i < m_ltProcIABEndedList.Count; i++)
					{
						if (a_strParam.CompareTo(m_ltProcIABEndedList[i].strData) == 0)
						{
							return;
						}
					}
					m_ltProcIABQueue.Insert(0, new ProcDataItem(a_strParam));
					SaveChargeList();
				}
			}
		}
	}

	void OnIABResultConfirm(int a_nResult, string a_strResult)
	{
		Debug.Log("OnIABResultConfirm : " + a_strResult);
		
		// When verification passes, the grant request goes out and m_bProcessingCharge stays true
		// until OnIABRequestResult.
		if (a_nResult == 1)
		{
			// 인앱검증면 검증되었으니 클라이언트 지급, 서버 보고
			string strData = m_ltProcIABQueue[0].strData;
			string strProductID = HString.ParsingXml(strData, "pid").ToString();
			string strOrderID = HString.ParsingXml(strData, "orderid").ToString();
			
			m_appData.server.ProcIAB(strProductID, strOrderID, OnIABRequestResult);
		}
		else
		{
			// A receipt that fails verification goes to the ended list, so it is never retried.
			m_ltProcIABEndedList.Add(m_ltProcIABQueue[0]);
			m_ltProcIABQueue.RemoveAt(0);
			SaveChargeList();
			
			m_bProcessingCharge = false;;
		}
	}

	public void OnIABRequestResult(int a_nRcode, string a_strData)
	{
		// An empty response keeps the receipt, marks it inactive and sends it to the tail.
		if (a_strData.Length > 0)
		{
			ProcDataItem procDataItem = m_ltProcIABQueue[0];
			string strProductID = HString.ParsingXml(procDataItem.strData, "pid").ToString();
			// rc 1 settles the receipt and shows the server's pm text. If pm is empty, it shows
			// the agamt amount in the IAB_RESULT message instead.
			if (a_nRcode == 1)
			{
				m_ltProcIABEndedList.Add(m_ltProcIABQueue[0]);
				m_ltProcIABQueue.RemoveAt(0);
				SaveChargeList();

				SoundManager.current.PlayRecvGoldEffect();

				int nRewardAmount = HString.ParsingXml(a_strData, "agamt").ToAtoi(0);
				string strPopupMessage = HString.ParsingXml(a_strData, "pm").ToString();
				if (strPopupMessage.Length > 0)
				{
					SuperView.current.PushPopupAlert(strPopupMessage, null, "확인");
				}
				else
				{
					string strMoney = HString.ToMoneyString(nRewardAmount);
					string strPopupString = Language.GetString("IAB_RESULT_POPUP_MESSAGE");
					strPopupString = strPopupString.Replace("[GOLD]", strMoney);
					SuperView.current.PushPopupAlert(strPopupString, null, "확인");
				}

				if(strProductID.CompareTo(m_strInAppBillingIdCur) == 0)
				{
					m_cbInAppBilling(a_nRcode);
				}

				UpdateUserInfo();
			}
			else if (a_nRcode == 102)
			{
				m_ltProcIABEndedList.Add(m_ltProcIABQueue[0]);
				m_ltProcIABQueue.RemoveAt(0);
				SaveChargeList();
			}
			else
			{
				// Any other code keeps the receipt for a later attempt, marked inactive at the
				// tail.
				m_ltProcIABQueue[0].bActive = false;
				m_ltProcIABQueue.Add(m_ltProcIABQueue[0]);
				m_ltProcIABQueue.RemoveAt(0);
				SaveChargeList();

				if(strProductID.CompareTo(m_strInAppBillingIdCur) == 0)
				{
					m_cbInAppBilling(a_nRcode);
				}
			}
		}
		else
		{
			m_ltProcIABQueue[0].bActive = false;
			m_ltProcIABQueue.Add(m_ltProcIABQueue[0]);
			m_ltProcIABQueue.RemoveAt(0);
			SaveChargeList();
		}

		m_bProcessingCharge = false;;
	}

	#endregion // ProcFreeCharge

	/// <summary>
	/// A queued report whose strData is both its payload and its identity. A false bActive means a
	/// failed attempt, and OnCheckChargeList then rotates past the item until LoadChargeList
	/// rebuilds it as active.
	/// </summary>
	public class ProcDataItem
	{
		public string strData = string.Empty;
		public bool bActive = true;
		
		public ProcDataItem(string a_strData)
		{
			strData = a_strData;
		}
	}
}
