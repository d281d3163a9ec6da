/*
 * Wraps game-server calls as asynchronous form POSTs. A public method checks connectivity, stores
 * the caller's callback in a field for that operation, builds an HURLRequest and runs it as a
 * coroutine on AppManager.current. A matching handler then reads the XML-style tags of the reply,
 * typically updates the shared DataManager.AppData and invokes the stored callback. Startup goes
 * through InitRenleto, which gets service settings (including the game API URL) from a fixed
 * gateway and then calls AppLaunch to load app values, shop items and events; most later calls
 * take their endpoint URLs from those settings. When offline, or when the server does not return
 * code 1, both startup steps fall back to the last values cached in DataManager strings.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Each instance keeps one stored callback per operation, while the launch flag is static and
/// shared by every instance.
/// </summary>
public class ServerData
{
	public delegate void CallbackFuncBool(bool a_bResult);
	public delegate void CallbackFuncInt(int a_nResult);
	public delegate void CallbackFuncIntArr(int[] a_nResult);
	/// <summary>
	/// Used by ProcIAB, ProcFreeCharge and VerifyIAB, and the int differs between them:
	/// ProcFreeCharge passes the granted amount on success, and the others pass rc.
	/// </summary>
	public delegate void CallbackFuncIntString(int a_nResult, string a_strData);
	/// <summary>
	/// Receives a result code (usually rc, but Result for the gift-receive calls) and the full
	/// reply text. On failure it gets -1 and an empty string.
	/// </summary>
	public delegate void CallbackFuncResponse(int a_nRcode, string a_strResponse);

	// 서버 응답코드 (rc)
	public enum Rcode { STATUS_OK = 1, STATUS_OK_NOT_DISPLAY_MESSAGE = 102 }

	/// <summary>
	/// Pairs a file name with its bytes for FileUpload, which refuses the whole batch when any item
	/// has an empty name or null data.
	/// </summary>
	public class UploadFileItem
	{
		public string strFileName = string.Empty;
		public byte[] byteData;
		
		public UploadFileItem(string a_strFilename, byte[] a_byteData)
		{
			this.strFileName = a_strFilename;
			this.byteData = a_byteData;
		}
	}

	/// <summary>
	/// Static and on by default, so request arguments and replies are written to the Unity log; the
	/// gift-list and gift-receive handlers log their replies even when it is off.
	/// </summary>
	public static bool DEBUG_MODE = true;
	
	/// <summary>
	/// Requests read URLs, package name, user number, login key and device info from here, and
	/// handlers write parsed values and user data back into it.
	/// </summary>
	private DataManager.AppData	m_appData;
	
	/// <summary>
	/// Kept across the two startup hops so OnInitRenletoResponse can pass the same callback on to
	/// AppLaunch.
	/// </summary>
	private CallbackFuncBool m_cbInitRenleto;
	
	/// <summary>
	/// Static, so after one launch has started in the process, later InitRenleto and AppLaunch
	/// calls take the cached branch instead of contacting the server. It is set before the launch
	/// request is sent, not when that request succeeds.
	/// </summary>
	private static bool m_bAppLaunched = false;
	private CallbackFuncBool m_cbAppLaunch;
	/// <summary>
	/// If the same operation is called again before its reply arrives, the stored callback is
	/// replaced. The earlier caller is then never notified, and the latest one may be called for
	/// both replies.
	/// </summary>
	private CallbackFuncResponse m_cbLogin;
	private CallbackFuncResponse	m_cbUpdateUserInfo;
	private CallbackFuncResponse	m_cbCheckCoupon;
	private CallbackFuncResponse	m_cbBuyItem;
	private CallbackFuncResponse	m_cbMovieAdReward;
	private CallbackFuncResponse m_cbEventReward;
	private CallbackFuncIntString	m_cbProcIAB;
	private CallbackFuncIntString	m_cbProcFreeCharge;
	private CallbackFuncInt	m_cbUpdatePushInfo;
	private CallbackFuncIntString	m_cbVerifyIAB;
	private CallbackFuncResponse	m_cbFileUpload;
	private CallbackFuncResponse	m_cbReportGameData;
	private CallbackFuncResponse	m_cbGetGameData;
	private CallbackFuncResponse	m_cbGetGiftList;
	private CallbackFuncResponse	m_cbRecvGift;
	private CallbackFuncResponse	m_cbRecvGiftAll;
	
	public ServerData()
	{
	}
	
	/// <summary>
	/// Must be called before requests are made, because they and their handlers dereference
	/// m_appData.
	/// </summary>
	public void SetAppData(DataManager.AppData a_appData)
	{
		m_appData = a_appData;
	}
	
	/// <summary>
	/// Tells a_cb whether startup settings are usable. After a launch, it reuses the in-memory game
	/// API URL or restores it from LastRenletoValues, then chains to AppLaunch. When offline, it
	/// tries the same cache. Otherwise it asks the gateway for fresh settings, and
	/// OnInitRenletoResponse continues from there. When no game API URL can be found, the result is
	/// false.
	/// </summary>
	public void InitRenleto(CallbackFuncBool a_cb)
	{
		m_cbInitRenleto = a_cb;
		
		if (m_bAppLaunched == true)
		{
			if (m_appData.appValue.strGameApiURL.Length > 0)
			{
				AppLaunch(a_cb);
			}
			else
			{
				// The cache written by the last successful gateway reply; the empty default means
				// nothing has been stored yet.
				string strLastRenletoValues = DataManager.GetString("LastRenletoValues", string.Empty);
				if (strLastRenletoValues.Length > 0)
				{
					m_appData.appValue.FromRenletoDataString(strLastRenletoValues);
				}
	
				if (m_appData.appValue.strGameApiURL.Length > 0)
				{
					AppLaunch(a_cb);
				}
				else
				{
					m_cbInitRenleto(false);
				}
			}
		}
		else
		{
			// Offline, only the cached settings can supply the game API URL; the early return
			// keeps the gateway request below from being built.
			if(!HUtil.IsConnectedInternet())
			{
				// If last RenletoValues exists, just use that.
				string strLastRenletoValues = DataManager.GetString("LastRenletoValues", string.Empty);
				if (strLastRenletoValues.Length > 0)
				{
					m_appData.appValue.FromRenletoDataString(strLastRenletoValues);
					if (m_appData.appValue.strGameApiURL.Length > 0)
					{
						AppLaunch(a_cb);
					}
					else
					{
						m_cbInitRenleto(false);
					}
				}
				else
				{
					m_cbInitRenleto(false);
				}

				return;
			}
			
			try
			{
				// A fixed gateway endpoint, unlike the per-app URLs that later calls read from
				// appValue.
				string strApiUrl = "http://service.example/gateway/common/service_gateway.php";
				
				HURLRequest request = new HURLRequest(strApiUrl);
				// The package name comes from the Language string table here, not from appValue as
				// in most later calls.
				request.AddArgument("f", "getAppData");
				request.AddArgument("pn", Language.GetString("APP_PACKAGE_NAME"));
				request.AddArgument("apiver", AppManager.ApiVer);
				
				if (DEBUG_MODE)
					Debug.Log("InitRenleto => " + request.ToArgumentsString());
				
				// The request runs as a coroutine on the AppManager.current MonoBehaviour, so this
				// method returns before the reply comes back; the outcome arrives in
				// OnInitRenletoResponse.
				AppManager.current.StartCoroutine(request.RequestPost(OnInitRenletoResponse));
			}
			catch (System.Exception ex)
			{
				Debug.Log(ex.ToString());
				// Exceptions while building or starting the request report false right away.
				if (m_cbInitRenleto != null)
					m_cbInitRenleto(false);
			}
		}
	}
	
	/// <summary>
	/// On rc 1, applies the AppValues element and caches it under LastRenletoValues for later
	/// offline or failed starts. On any other rc, it applies the previous cache if there is one. In
	/// both cases startup moves on to AppLaunch only when a non-empty game API URL results.
	/// </summary>
	void OnInitRenletoResponse(WWW a_response)
	{
		try
		{
			// The reply body is decoded as UTF-8 into an HString, and the tag lookups below run
			// against it.
			HString strData = new HString(Encoding.UTF8.GetString(a_response.bytes));
			if (DEBUG_MODE)
				Debug.Log("OnInitRenletoResponse => " + strData);
			
			// The text of the rc tag as an int; in this handler only 1 counts as success.
			int nRcode = strData.ParsingXml("rc", 0, -1).ToAtoi();
			if (nRcode == 1)
			{
				string strRenletoValues = strData.ParsingXml("AppValues", 0, -1).ToString();
				m_appData.appValue.FromRenletoDataString(strRenletoValues);
				// Cached only after it has been applied, so later fallbacks replay exactly this
				// string.
				DataManager.SetString("LastRenletoValues", strRenletoValues);
		
				if (m_appData.appValue.strGameApiURL != null && m_appData.appValue.strGameApiURL.Length > 0)
				{
					AppLaunch(m_cbInitRenleto);
				}
				else
				{
					m_cbInitRenleto(false);
				}
			}
			else
			{
				// If last RenletoValues exists, just use that.
				string strLastRenletoValues = DataManager.GetString("LastRenletoValues", string.Empty);
				// A non-1 rc uses whatever settings the last good reply cached; with no cache, the
				// current in-memory values are checked as they are.
				if (strLastRenletoValues.Length > 0)
				{
					m_appData.appValue.FromRenletoDataString(strLastRenletoValues);
				}
				
				if (m_appData.appValue.strGameApiURL != null && m_appData.appValue.strGameApiURL.Length > 0)
				{
					AppLaunch(m_cbInitRenleto);
				}
				else
				{
					m_cbInitRenleto(false);
				}
			}
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
			if (m_cbInitRenleto != null)
				m_cbInitRenleto(false);
		}
	}
	
	/// <summary>
	/// Finishes startup by loading app values. If a launch already happened in this process, it
	/// only checks the asset bundle URL and refills it from LastAppValues when it is empty. The
	/// first time, it records the launch in dbItem and sets the static flag. It then either replays
	/// the cache (offline) or posts userAppLaunch with the unreported launch data and the
	/// year/month change flags, and OnAppLaunchResponse completes the callback.
	/// </summary>
	private void AppLaunch(CallbackFuncBool a_cb)
	{
		m_cbAppLaunch = a_cb;
		
		if (m_bAppLaunched == true)
		{
			if (m_appData.appValue.strAssetbundleURL.Length > 0)
			{
				m_cbAppLaunch(true);
			}
			else
			{
				// Replays the app values cached by the last rc 1 userAppLaunch reply.
				string strLastAppValues = DataManager.GetString("LastAppValues", string.Empty);
				if (strLastAppValues.Length > 0)
				{
					m_appData.appValue.FromDataString(strLastAppValues);
				}
				
				if (m_appData.appValue.strAssetbundleURL.Length > 0)
				{
					m_cbAppLaunch(true);
				}
				else
				{
					m_cbAppLaunch(false);
				}
			}
		}
		else
		{
			// The local launch record and the static flag change before any network work, so they
			// change even when offline or when the request later fails.
			m_appData.dbItem.AppLaunch();
			m_bAppLaunched = true;
			
			// Offline, the server is skipped, and startup succeeds only if the cached app values
			// hold a non-empty asset bundle URL.
			if(!HUtil.IsConnectedInternet())
			{
				// If last AppValues exists, just use that.
				string strLastAppValues = DataManager.GetString("LastAppValues", string.Empty);
				if (strLastAppValues.Length > 0)
				{
					m_appData.appValue.FromDataString(strLastAppValues);
					if (m_appData.appValue.strAssetbundleURL.Length > 0)
					{
						m_cbAppLaunch(true);
					}
					else
					{
						m_cbAppLaunch(false);
					}
				}
				else
				{
					m_cbAppLaunch(false);
				}

				return;
			}
			
			try
			{
				// Launch data the server has not yet acknowledged; OnAppLaunchResponse marks it
				// reported through ReportLaunchDataSuccess after an rc 1 reply.
				string strLaunchData = m_appData.dbItem.GetNotReportedLaunchData();
				if (strLaunchData.Length < 1)
				{
					return;
				}
				
				// The flags tell the server whether the calendar year or month differs from the
				// one stored after the last good launch reply. Any difference counts, including an
				// empty stored value, so both flags are 1 on the first run. Because the stored
				// values change only after success, a failed request reports the change again next
				// time.
				bool bYearChanged = false;
				bool bMonthChanged = false;
				string strCurYear = System.DateTime.Now.ToString("yyyy");
				string strCurMonth = System.DateTime.Now.ToString("yyyyMM");
				
				string strLastYear = DataManager.GetString("LAST_LAUNCH_YEAR", string.Empty);
				string strLastMonth = DataManager.GetString("LAST_LAUNCH_MONTH", string.Empty);
				
				if (strCurYear.CompareTo(strLastYear) != 0)
				{
					bYearChanged = true;
				}
				
				if (strCurMonth.CompareTo(strLastMonth) != 0)
				{
					bMonthChanged = true;
				}

				// Needs the non-empty game API URL that InitRenleto checks before it calls this
				// method.
				string strApiUrl = m_appData.appValue.strGameApiURL;
				
				HURLRequest request = new HURLRequest(strApiUrl);
				request.AddArgument("f", "userAppLaunch");
				request.AddArgument("pn", m_appData.appValue.strAppPackageName);
				request.AddArgument("fly", bYearChanged ? "1" : "0");
				request.AddArgument("flm", bMonthChanged ? "1" : "0");
				request.AddArgument("ld", strLaunchData);
				request.AddArgument("aver", m_appData.appValue.strAppVer);
				request.AddArgument("pt", DataManager.nSystemType);
				request.AddArgument("apiver", AppManager.ApiVer);
				
				if (DEBUG_MODE)
					Debug.Log("AppLaunch => " + request.ToArgumentsString());
				
				AppManager.current.StartCoroutine(request.RequestPost(OnAppLaunchResponse));
			}
			catch (System.Exception ex)
			{
				Debug.Log(ex.ToString());
				if (m_cbAppLaunch != null)
					m_cbAppLaunch(false);
			}
		}
	}
	
	/// <summary>
	/// On rc 1, applies AppValues, gives AppShopItems and AppEvents to ResManager, caches the app
	/// values, stamps the current year and month, and marks the launch data as reported. Success
	/// then depends on the asset bundle mode: with bundles, a non-empty bundle URL is required;
	/// without them, nAppLastScene must be above 0. On other rc values it falls back to
	/// LastAppValues and checks only the bundle URL.
	/// </summary>
	void OnAppLaunchResponse(WWW a_response)
	{
		try
		{
			HString strData = new HString(Encoding.UTF8.GetString(a_response.bytes));
			if (DEBUG_MODE)
				Debug.Log("OnAppLaunchResponse => " + strData);
			
			int nRcode = strData.ParsingXml("rc", 0, -1).ToAtoi();
			if (nRcode == 1)
			{
				string strAppValues = strData.ParsingXml("AppValues", 0, -1).ToString();
				m_appData.appValue.FromDataString(strAppValues);
				
				string strAppShopItems = strData.ParsingXml("AppShopItems", 0, -1).ToString();
				// ResManager.shared() receives the raw shop-item and event tag text and parses it
				// itself.
				ResManager.shared().ParsingAppShopItems(strAppShopItems);
				
				string strAppEvents = strData.ParsingXml("AppEvents", 0, -1).ToString();
				ResManager.shared().ParsingAppEvents(strAppEvents);
				
				// Only the AppValues text is cached; the fallback and offline paths replay nothing
				// else from this reply.
				DataManager.SetString("LastAppValues", strAppValues);
				
				string strCurYear = System.DateTime.Now.ToString("yyyy");
				string strCurMonth = System.DateTime.Now.ToString("yyyyMM");
				// Stamped only after a good reply, so the next launch compares against the last
				// period the server acknowledged.
				DataManager.SetString("LAST_LAUNCH_YEAR", strCurYear);
				DataManager.SetString("LAST_LAUNCH_MONTH", strCurMonth);
				
				m_appData.dbItem.ReportLaunchDataSuccess();
				
				if (m_appData.appValue.bUseAssetBundle == true)
				{
					if (m_appData.appValue.strAssetbundleURL != null && m_appData.appValue.strAssetbundleURL.Length > 0)
					{
						m_cbAppLaunch(true);
					}
					else
					{
						m_cbAppLaunch(false);
					}
				}
				else
				{
					// Without asset bundles, a positive last-scene number is what makes startup
					// usable; for example, nAppLastScene 0 reports false even though rc was 1.
					if (m_appData.appValue.nAppLastScene > 0)
					{
						m_cbAppLaunch(true);
					}
					else
					{
						m_cbAppLaunch(false);
					}
				}
			}
			else
			{
				// If last AppValues exists, just use that.
				string strLastAppValues = DataManager.GetString("LastAppValues", string.Empty);
				if (strLastAppValues.Length > 0)
				{
					m_appData.appValue.FromDataString(strLastAppValues);
				}

				// This fallback checks only the bundle URL, whatever bUseAssetBundle says.
				if (m_appData.appValue.strAssetbundleURL != null && m_appData.appValue.strAssetbundleURL.Length > 0)
				{
					m_cbAppLaunch(true);
				}
				else
				{
					m_cbAppLaunch(false);
				}
			}
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
			if (m_cbAppLaunch != null)
				m_cbAppLaunch(false);
		}
	}
	
	/// <summary>
	/// When offline, it calls back at once with -1 and an empty string without storing the
	/// callback. Otherwise it sends the account ID and type, app version, device ID and device
	/// info, and OnLoginResponse fills in the user record.
	/// </summary>
	public void Login(string a_strUserAcntID, int a_nUserAcntType, CallbackFuncResponse a_bCB = null)
	{
		if(!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1, string.Empty);
			return;
		}
		
		m_cbLogin = a_bCB;
		
		try
		{
			// The game API URL comes from appValue, so startup must have filled it before Login is
			// useful.
			string strApiUrl = m_appData.appValue.strGameApiURL;
			
			HURLRequest request = new HURLRequest(strApiUrl);
			request.AddArgument("f", "login");
			request.AddArgument("pn", m_appData.appValue.strAppPackageName);
			request.AddArgument("ui", a_strUserAcntID);
			request.AddArgument("uat", a_nUserAcntType);
			request.AddArgument("aver", m_appData.appValue.strAppVer);
			// Device ID is sent here and with push registration; device info also goes with the
			// reward, purchase and gift calls.
			request.AddArgument("dvid", m_appData.device.strDeviceID);
			request.AddArgument("dvif", m_appData.device.strDeviceInfo);
			request.AddArgument("pt", DataManager.nSystemType);
			request.AddArgument("apiver", AppManager.ApiVer);
			
			if (DEBUG_MODE)
				Debug.Log("Login => " + request.ToArgumentsString());
		
			AppManager.current.StartCoroutine(request.RequestPost(OnLoginResponse));
		}
		catch (System.Exception ex)
		{
			Debug.Log(ex.ToString());
			if (m_cbLogin != null)
				m_cbLogin(-1, string.Empty);
		}
	}
	
	/// <summary>
	/// On rc 1, copies the user number, account ID and type and login key, and keeps the raw gifts
	/// block with a count of its gift nodes. It rebuilds the attendance list when Result is 1,
	/// marks the user logged in, applies the whole reply through FromUserDataString, notifies
	/// NativeManager for a positive user number, and saves.
	/// </summary>
	void OnLoginResponse(WWW a_response)
	{
		try
		{
			HString strData = new HString(Encoding.UTF8.GetString(a_response.bytes));
			if (DEBUG_MODE)
				Debug.Log("OnLoginResponse => " + strData);
			
			int nRcode = strData.ParsingXml("rc", 0, -1).ToAtoi();
			if (nRcode == 1)
			{
				m_appData.user.nUserNo = strData.ParsingXml("uno", 0, -1).ToAtoi();
				m_appData.user.strUserAcntID = strData.ParsingXml("uid", 0, -1).ToString();
				m_appData.user.nUserAcntType = strData.ParsingXml("uat", 0, -1).ToAtoi();
				m_appData.user.strUserLoginKey = strData.ParsingXml("ulk", 0, -1).ToString();					
				
				m_appData.user.strUserGiftItems = strData.ParsingXml("gifts", 0, -1).ToString();
				// The gift count is the number of gift elements in the gifts block; three gift
				// elements make nUserGiftCount 3.
				List<HString> lnGiftList = HString.ParsingXmlAllNodes(m_appData.user.strUserGiftItems, "gift", 0, -1);
				
				m_appData.user.nUserGiftCount = lnGiftList.Count;
				
				// Result is a flag separate from rc; only when it is 1 is Attlist replaced,
				// otherwise the previous list stays.
				int nResult = strData.ParsingXml("Result", 0, -1).ToAtoi();
				if(nResult == 1)
				{
					HString AttInfo = strData.ParsingXml("att", 0, -1);
					// Item nodes are collected from the whole reply, not just from the att block,
					// in reply order.
					List<HString> lnList = HString.ParsingXmlAllNodes(strData.ToString(), "item", 0, -1);
					
					List<AttendanceItem> Attlist = new List<AttendanceItem>();
					
					for (int  nIndex=0; nIndex<lnList.Count; nIndex++) 
					{
						AttendanceItem item = new AttendanceItem();
						item.Amount = lnList[nIndex].ParsingXml("RewardData",0,-1).ToString();
						item.Day = lnList[nIndex].ParsingXml("DayNo",0,-1).ToAtoi();
						item.ItemType = lnList[nIndex].ParsingXml("RewardType",0,-1).ToString();
						item.Extra = lnList[nIndex].ParsingXml("RewardExtra",0,-1).ToString();
						
						Attlist.Add(item);
					}
					
					
					{
						// The att block's AttRewardInfo entry is added after the collected items,
						// so four item nodes give a list of five entries with this one last.
						HString hstring = AttInfo.ParsingXml("AttRewardInfo",0,-1);
						AttendanceItem item = new AttendanceItem();
						item.Amount = hstring.ParsingXml("RewardData",0,-1).ToString();
						item.Day = hstring.ParsingXml("DayNo",0,-1).ToAtoi();
						item.ItemType = hstring.ParsingXml("RewardType",0,-1).ToString();
						item.Extra = hstring.ParsingXml("RewardExtra",0,-1).ToString();
						Attlist.Add(item);
					}
					
					
					
					m_appData.user.Attlist = Attlist;
				}
				
				m_appData.user.bLogin = true;
				
				// Runs after the fields above are set, so wherever it writes the same members, its
				// values are the ones kept.
				m_appData.user.FromUserDataString(strData.ToString());
				
				if (m_appData.user.nUserNo > 0)
				{
					// NativeManager gets the user number as a string, and only when the server
					// returned a positive one.
					NativeManager.CallUserLogin(m_appData.user.nUserNo.ToString());
				}
				
				m_appData.user.SaveData();
			}
		
			// Called for every rc, failures included, so callers must check the code themselves.
			if (m_cbLogin != null)
				m_cbLogin(nRcode, strData.ToString());
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
			if (m_cbLogin != null)
				m_cbLogin(-1, string.Empty);
		}
	}
	
	/// <summary>
	/// Fire-and-forget: there is no callback, an offline call returns silently, and exceptions are
	/// only logged.
	/// </summary>
	public void WriteServerLog(string a_strLogData)
	{
		if(!HUtil.IsConnectedInternet())
			return;
		
		try
		{
			// The tag joins package name, platform, app version and user number with dots; package
			// pkg on iOS with version 1.2 and user 42 gives pkg.iOS.1.2.42.
			string tag = Language.GetString("APP_PACKAGE_NAME")
				+ "." + (DataManager.bIsIOS ? "iOS" : "And")
				+ "." + m_appData.appValue.strAppVer
				+ "." + m_appData.user.nUserNo;
			
			string strApiUrl = m_appData.appValue.strGameApiURL;
			
			HURLRequest request = new HURLRequest(strApiUrl);
			request.AddArgument("f", "writeLog");
			request.AddArgument("tag", tag);
			request.AddArgument("text", a_strLogData);
			request.AddArgument("apiver", AppManager.ApiVer);
			
			if (DEBUG_MODE)
				Debug.Log("WriteServerLog => " + request.ToArgumentsString());
		
			AppManager.current.StartCoroutine(request.RequestPost(OnWriteServerLogResponse));
		}
		catch (System.Exception ex)
		{
			Debug.Log(ex.ToString());
		}
	}
	
	/// <summary>
	/// The reply is only logged; nothing in the app changes whatever rc comes back.
	/// </summary>
	void OnWriteServerLogResponse(WWW a_response)
	{
		try
		{
			HString strData = new HString(Encoding.UTF8.GetString(a_response.bytes));
			if (DEBUG_MODE)
				Debug.Log("OnWriteServerLogResponse => " + strData);
			
			int nRcode = strData.ParsingXml("rc", 0, -1).ToAtoi();
			if (nRcode == 1)
			{
			}
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
		}
	}
	
	/// <summary>
	/// Refreshes the stored user record from getUserInfo for the current user number; the handler
	/// applies and saves the reply only on rc 1 and calls back in every case.
	/// </summary>
	public void UpdateUserInfo(CallbackFuncResponse a_bCB = null)
	{
		if(!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1, string.Empty);
			return;
		}
		
		m_cbUpdateUserInfo = a_bCB;
		
		try
		{
			string strApiUrl = m_appData.appValue.strGameApiURL;
			
			HURLRequest request = new HURLRequest(strApiUrl);
			request.AddArgument("f", "getUserInfo");
			request.AddArgument("uno", m_appData.user.nUserNo);
			request.AddArgument("pn", m_appData.appValue.strAppPackageName);
			request.AddArgument("apiver", AppManager.ApiVer);
			
			if (DEBUG_MODE)
				Debug.Log("UpdateUserInfo => " + request.ToArgumentsString());
		
			AppManager.current.StartCoroutine(request.RequestPost(OnUpdateUserInfoResponse));
		}
		catch (System.Exception ex)
		{
			Debug.Log(ex.ToString());
			if (m_cbUpdateUserInfo != null)
				m_cbUpdateUserInfo(-1, string.Empty);
		}
	}
	
	/// <summary>
	/// The callback receives rc and the full text on any reply that could be decoded.
	/// </summary>
	void OnUpdateUserInfoResponse(WWW a_response)
	{
		try
		{
			HString strData = new HString(Encoding.UTF8.GetString(a_response.bytes));
			if (DEBUG_MODE)
				Debug.Log("OnUpdateUserInfoResponse => " + strData);
			
			int nRcode = strData.ParsingXml("rc", 0, -1).ToAtoi();
			if (nRcode == 1)
			{
				m_appData.user.FromUserDataString(strData.ToString());
				m_appData.user.SaveData();
			}
		
			if (m_cbUpdateUserInfo != null)
				m_cbUpdateUserInfo(nRcode, strData.ToString());
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
			if (m_cbUpdateUserInfo != null)
				m_cbUpdateUserInfo(-1, string.Empty);
		}
	}
	
	/// <summary>
	/// Redeems a coupon code for the current user and sends the free-text memo with it.
	/// </summary>
	public void CheckCoupon(string a_strCouponCode, string a_strMemo, CallbackFuncResponse a_bCB = null)
	{
		if(!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1, string.Empty);
			return;
		}
		
		m_cbCheckCoupon = a_bCB;
		
		try
		{
			string strApiUrl = m_appData.appValue.strGameApiURL;
			
			HURLRequest request = new HURLRequest(strApiUrl);
			request.AddArgument("f", "checkCoupon");
			request.AddArgument("pn", m_appData.appValue.strAppPackageName);
			request.AddArgument("ccd", a_strCouponCode);
			request.AddArgument("uno", m_appData.user.nUserNo);
			request.AddArgument("memo", a_strMemo);
			request.AddArgument("pt", DataManager.nSystemType);
			request.AddArgument("apiver", AppManager.ApiVer);
			
			if (DEBUG_MODE)
				Debug.Log("CheckCoupon => " + request.ToArgumentsString());
		
			AppManager.current.StartCoroutine(request.RequestPost(OnCheckCouponResponse));
		}
		catch (System.Exception ex)
		{
			Debug.Log(ex.ToString());
			if (m_cbCheckCoupon != null)
				m_cbCheckCoupon(-1, string.Empty);
		}
	}
	
	void OnCheckCouponResponse(WWW a_response)
	{
		try
		{
			HString strData = new HString(Encoding.UTF8.GetString(a_response.bytes));
			if (DEBUG_MODE)
				Debug.Log("OnCheckCouponResponse => " + strData);
			
			int nRcode = strData.ParsingXml("rc", 0, -1).ToAtoi();
			if (nRcode == 1)
			{
				// giftcnt is read first and added after the user data are applied, so the
				// increment lands on whatever count FromUserDataString leaves; a count of 3 with
				// giftcnt 2 gives 5.
				int nReceivedGiftCount = strData.ParsingXml("giftcnt", 0, -1).ToAtoi();
				
				m_appData.user.FromUserDataString(strData.ToString());
				m_appData.user.nUserGiftCount += nReceivedGiftCount;
				m_appData.user.SaveData();
			}
		
			if (m_cbCheckCoupon != null)
				m_cbCheckCoupon(nRcode, strData.ToString());
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
			if (m_cbCheckCoupon != null)
				m_cbCheckCoupon(-1, string.Empty);
		}
	}
	
	/// <summary>
	/// Buys shop item sino with the chosen currency index ci; apiver is fixed at 2 here instead of
	/// AppManager.ApiVer.
	/// </summary>
	public void BuyItem(int a_nShopItemNo, int a_nCurrencyIndex, CallbackFuncResponse a_bCB = null)
	{
		if(!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1, string.Empty);
			return;
		}
		
		m_cbBuyItem = a_bCB;
		
		try
		{
			string strApiUrl = m_appData.appValue.strGameApiURL;
			
			HURLRequest request = new HURLRequest(strApiUrl);
			request.AddArgument("f", "buyItem");
			request.AddArgument("pn", m_appData.appValue.strAppPackageName);
			request.AddArgument("sino", a_nShopItemNo);
			request.AddArgument("uno", m_appData.user.nUserNo);
			request.AddArgument("pt", DataManager.nSystemType);
			request.AddArgument("ci", a_nCurrencyIndex);
			request.AddArgument("apiver", 2);
			
			if (DEBUG_MODE)
				Debug.Log("BuyItem => " + request.ToArgumentsString());
		
			AppManager.current.StartCoroutine(request.RequestPost(OnBuyItemResponse));
		}
		catch (System.Exception ex)
		{
			Debug.Log(ex.ToString());
			if (m_cbBuyItem != null)
				m_cbBuyItem(-1, string.Empty);
		}
	}
	
	void OnBuyItemResponse(WWW a_response)
	{
		try
		{
			HString strData = new HString(Encoding.UTF8.GetString(a_response.bytes));
			if (DEBUG_MODE)
				Debug.Log("OnBuyItemResponse => " + strData);
			
			int nRcode = strData.ParsingXml("rc", 0, -1).ToAtoi();
			// 102 is the value of Rcode.STATUS_OK_NOT_DISPLAY_MESSAGE; it applies the user data
			// just as 1 does, and the callback still receives the exact code, so callers can tell
			// the two apart.
			if (nRcode == 1 || nRcode == 102)
			{
				m_appData.user.FromUserDataString(strData.ToString());
				m_appData.user.SaveData();
			}
		
			if (m_cbBuyItem != null)
				m_cbBuyItem(nRcode, strData.ToString());
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
			if (m_cbBuyItem != null)
				m_cbBuyItem(-1, string.Empty);
		}
	}
	
	/// <summary>
	/// Claims a video-ad reward. clicked is sent as 1 or 0, and the login key from the last
	/// successful Login goes along with the user number.
	/// </summary>
	public void MovieAdReward(bool a_bClicked, CallbackFuncResponse a_bCB = null)
	{
		if(!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1, string.Empty);
			return;
		}
		m_cbMovieAdReward = a_bCB;
		
		try
		{
			string strApiUrl = m_appData.appValue.strGameApiURL;
			
			HURLRequest request = new HURLRequest(strApiUrl);
			request.AddArgument("f", "movieAdReward");
			request.AddArgument("pn", m_appData.appValue.strAppPackageName);
			request.AddArgument("uno", m_appData.user.nUserNo);
			request.AddArgument("ulk", m_appData.user.strUserLoginKey);
			request.AddArgument("dvif", m_appData.device.strDeviceInfo);
			request.AddArgument("clicked", a_bClicked ? 1 : 0);
			request.AddArgument("pt", DataManager.nSystemType);
			request.AddArgument("apiver", AppManager.ApiVer);
			
			if (DEBUG_MODE)
				Debug.Log("MovieAdReward => " + request.ToArgumentsString());
		
			AppManager.current.StartCoroutine(request.RequestPost(OnMovieAdRewardResponse));
		}
		catch (System.Exception ex)
		{
			Debug.Log(ex.ToString());
			if (m_cbMovieAdReward != null)
				m_cbMovieAdReward(-1, string.Empty);
		}
	}
	
	void OnMovieAdRewardResponse(WWW a_response)
	{
		try
		{
			HString strData = new HString(Encoding.UTF8.GetString(a_response.bytes));
			if (DEBUG_MODE)
				Debug.Log("OnMovieAdRewardResponse => " + strData);
			
			int nRcode = strData.ParsingXml("rc", 0, -1).ToAtoi();
			if (nRcode == 1)
			{
				m_appData.user.FromUserDataString(strData.ToString());
				m_appData.user.SaveData();
			}
		
			if (m_cbMovieAdReward != null)
				m_cbMovieAdReward(nRcode, strData.ToString());
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
			if (m_cbMovieAdReward != null)
				m_cbMovieAdReward(-1, string.Empty);
		}
	}
	
	/// <summary>
	/// Claims the reward for event evno, sending the same user number, login key and device info as
	/// MovieAdReward.
	/// </summary>
	public void EventReward(int a_nEventNo, CallbackFuncResponse a_bCB = null)
	{
		if(!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1, string.Empty);
			return;
		}
		
		m_cbEventReward = a_bCB;
		
		try
		{
			string strApiUrl = m_appData.appValue.strGameApiURL;
			
			HURLRequest request = new HURLRequest(strApiUrl);
			request.AddArgument("f", "eventReward");
			request.AddArgument("pn", m_appData.appValue.strAppPackageName);
			request.AddArgument("evno", a_nEventNo);
			request.AddArgument("uno", m_appData.user.nUserNo);
			request.AddArgument("ulk", m_appData.user.strUserLoginKey);
			request.AddArgument("dvif", m_appData.device.strDeviceInfo);
			request.AddArgument("pt", DataManager.nSystemType);
			request.AddArgument("apiver", AppManager.ApiVer);
			
			if (DEBUG_MODE)
				Debug.Log("EventReward => " + request.ToArgumentsString());
		
			AppManager.current.StartCoroutine(request.RequestPost(OnEventRewardResponse));
		}
		catch (System.Exception ex)
		{
			Debug.Log(ex.ToString());
			if (m_cbEventReward != null)
				m_cbEventReward(-1, string.Empty);
		}
	}
	
	/// <summary>
	/// User data are applied and saved only on rc 1, and the callback runs on any reply that could
	/// be decoded.
	/// </summary>
	void OnEventRewardResponse(WWW a_response)
	{
		try
		{
			HString strData = new HString(Encoding.UTF8.GetString(a_response.bytes));
			if (DEBUG_MODE)
				Debug.Log("OnEventRewardResponse => " + strData);
			
			int nRcode = strData.ParsingXml("rc", 0, -1).ToAtoi();
			if (nRcode == 1)
			{
				m_appData.user.FromUserDataString(strData.ToString());
				m_appData.user.SaveData();
			}
		
			if (m_cbEventReward != null)
				m_cbEventReward(nRcode, strData.ToString());
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
			if (m_cbEventReward != null)
				m_cbEventReward(-1, string.Empty);
		}
	}
	
	/// <summary>
	/// Reports a purchase by product and order ID without waiting for the outcome. A missing
	/// AppManager, empty IDs or no connection make it return silently, and exceptions are
	/// swallowed. The platform goes as st instead of pt, and apiver is fixed at 2.
	/// </summary>
	public void ReportIAB(string a_strPID, string a_strOID)
	{
		// AppManager.current is a Unity object, so this test also fails once it has been
		// destroyed, not only when it is null.
		if(!AppManager.current)
			return;
		
		if(a_strPID == null || a_strPID.Length < 1 || a_strOID == null || a_strOID.Length < 1)
			return;
		
		if(!HUtil.IsConnectedInternet())
			return;
		
		try
		{
			string strApiUrl = m_appData.appValue.strGameApiURL;
			
			HURLRequest request = new HURLRequest(strApiUrl);
			request.AddArgument("f", "reportIAB");
			request.AddArgument("pn", m_appData.appValue.strAppPackageName);
			request.AddArgument("uno", m_appData.user.nUserNo);
			request.AddArgument("pid", a_strPID);
			request.AddArgument("oid", a_strOID);
			request.AddArgument("dvif", m_appData.device.strDeviceInfo);
			request.AddArgument("st", DataManager.nSystemType);
			request.AddArgument("apiver", 2);
			
			if (DEBUG_MODE)
				Debug.Log("ReportIAB => " + request.ToArgumentsString());
		
			AppManager.current.StartCoroutine(request.RequestPost(OnReportIABResponse));
		}
		catch (System.Exception)
		{
		}
	}
	
	/// <summary>
	/// The reply is only logged when DEBUG_MODE is on, and nothing else reads it.
	/// </summary>
	void OnReportIABResponse(WWW a_response)
	{
		try
		{
			HString strData = new HString(Encoding.UTF8.GetString(a_response.bytes));
			if (DEBUG_MODE)
				Debug.Log("OnReportIABResponse => " + strData);
		}
		catch (Exception)
		{
		}
	}
	
	/// <summary>
	/// Same arguments as ReportIAB, but the caller gets a result. Every early failure calls back
	/// with -1 and a null string, where most other methods here pass an empty one.
	/// </summary>
	public void ProcIAB(string a_strPID, string a_strOID, CallbackFuncIntString a_bCB = null)
	{
		if(!AppManager.current || a_strPID == null || a_strPID.Length < 1 || a_strOID == null || a_strOID.Length < 1 ||!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1, null);
			return;
		}
		
		m_cbProcIAB = a_bCB;
		
		try
		{
			string strApiUrl = m_appData.appValue.strGameApiURL;
			
			HURLRequest request = new HURLRequest(strApiUrl);
			request.AddArgument("f", "procIAB");
			request.AddArgument("pn", m_appData.appValue.strAppPackageName);
			request.AddArgument("uno", m_appData.user.nUserNo);
			request.AddArgument("pid", a_strPID);
			request.AddArgument("oid", a_strOID);
			request.AddArgument("dvif", m_appData.device.strDeviceInfo);
			request.AddArgument("st", DataManager.nSystemType);
			request.AddArgument("apiver", 2);
			
			if (DEBUG_MODE)
				Debug.Log("ProcIAB => " + request.ToArgumentsString());
		
			AppManager.current.StartCoroutine(request.RequestPost(OnProcIABResponse));
		}
		catch (System.Exception)
		{
			if (m_cbProcIAB != null)
				m_cbProcIAB(-1, null);
		}
	}
	
	/// <summary>
	/// On failure the string is null here as well, so callers must handle null, not just empty.
	/// </summary>
	void OnProcIABResponse(WWW a_response)
	{
		try
		{
			HString strData = new HString(Encoding.UTF8.GetString(a_response.bytes));
			if (DEBUG_MODE)
				Debug.Log("OnProcIABResponse => " + strData);
			
			int nRcode = strData.ParsingXml("rc", 0, -1).ToAtoi();
			if (nRcode == 1)
			{
				m_appData.user.FromUserDataString(strData.ToString());
				m_appData.user.SaveData();
			}
		
			if (m_cbProcIAB != null)
				m_cbProcIAB(nRcode, strData.ToString());
		}
		catch (Exception)
		{
			if (m_cbProcIAB != null)
				m_cbProcIAB(-1, null);
		}
	}
	
	/// <summary>
	/// Sends the caller's free-charge payload for the current user, with device info and platform
	/// type.
	/// </summary>
	public void ProcFreeCharge(string a_strData, CallbackFuncIntString a_bCB = null)
	{
		if(!AppManager.current ||!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1, string.Empty);
			return;
		}
		
		m_cbProcFreeCharge = a_bCB;
		
		try
		{
			string strApiUrl = m_appData.appValue.strGameApiURL;
			
			HURLRequest request = new HURLRequest(strApiUrl);
			request.AddArgument("f", "procFreecharge");
			request.AddArgument("pn", m_appData.appValue.strAppPackageName);
			request.AddArgument("uno", m_appData.user.nUserNo);
			request.AddArgument("dvif", m_appData.device.strDeviceInfo);
			request.AddArgument("data", a_strData);
			request.AddArgument("st", DataManager.nSystemType);
			request.AddArgument("apiver", AppManager.ApiVer);
			
			if (DEBUG_MODE)
				Debug.Log("ProcFreeCharge => " + request.ToArgumentsString());
		
			AppManager.current.StartCoroutine(request.RequestPost(OnProcFreeChargeResponse));
		}
		catch (System.Exception ex)
		{
			Debug.Log(ex.ToString());
			if (m_cbProcFreeCharge != null)
				m_cbProcFreeCharge(-1, string.Empty);
		}
	}
	
	/// <summary>
	/// On rc 1, the callback receives the agamt amount and the from value instead of rc and the raw
	/// reply; for example, rc 1 with agamt 50 and from ad gives (50, "ad"). Every other outcome
	/// gives -1 and an empty string.
	/// </summary>
	void OnProcFreeChargeResponse(WWW a_response)
	{
		try
		{
			HString strData = new HString(Encoding.UTF8.GetString(a_response.bytes));
			if (DEBUG_MODE)
				Debug.Log("OnProcFreeChargeResponse => " + strData);
			
			int nRcode = -1;
			
			if (strData != null)
			{
				nRcode = strData.ParsingXml("rc", 0, -1).ToAtoi();
				if (nRcode == 1)
				{
					string strFrom = strData.ParsingXml("from", 0, -1).ToString();
					string strProcData = strData.ParsingXml("data", 0, -1).ToString();
					int nAmount = strData.ParsingXml("agamt", 0, -1).ToAtoi();
					
					m_appData.user.FromUserDataString(strData.ToString());
					m_appData.user.SaveData();
					
					if (m_cbProcFreeCharge != null)
						m_cbProcFreeCharge(nAmount, strFrom);
				}
				else
				{
					if (m_cbProcFreeCharge != null)
						m_cbProcFreeCharge(-1, string.Empty);
				}
			}
			else
			{
				if (m_cbProcFreeCharge != null)
					m_cbProcFreeCharge(-1, string.Empty);
			}
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
			if (m_cbProcFreeCharge != null)
				m_cbProcFreeCharge(-1, string.Empty);
		}
	}
	
	/// <summary>
	/// Registers push token ptkn and opt-in value pyn with the platform type as ptp; the callback
	/// receives only rc, or -1 on failure.
	/// </summary>
	public void UpdatePushInfo(int a_nUserNo, string a_strDeviceID, string a_strPushToken, int a_nPushYn, CallbackFuncInt a_bCB = null)
	{
		if(!AppManager.current ||!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1);
			return;
		}
		
		m_cbUpdatePushInfo = a_bCB;
		
		try
		{
			int nSystemType = DataManager.nSystemType;
			string strApiUrl = m_appData.appValue.strGameApiURL;
			
			HURLRequest request = new HURLRequest(strApiUrl);
			request.AddArgument("f", "updatePushInfo");
			request.AddArgument("pn", m_appData.appValue.strAppPackageName);
			request.AddArgument("uno", m_appData.user.nUserNo);
			request.AddArgument("dvid", m_appData.device.strDeviceID);
			request.AddArgument("dvif", m_appData.device.strDeviceInfo);
			request.AddArgument("ptp", nSystemType);
			request.AddArgument("ptkn", a_strPushToken);
			request.AddArgument("pyn", a_nPushYn);
			request.AddArgument("apiver", AppManager.ApiVer);
			
			if (DEBUG_MODE)
				Debug.Log("UpdatePushInfo => " + request.ToArgumentsString());
		
			AppManager.current.StartCoroutine(request.RequestPost(OnUpdatePushInfoResponse));
		}
		catch (System.Exception)
		{
			if (m_cbUpdatePushInfo != null)
				m_cbUpdatePushInfo(-1);
		}
	}
	
	void OnUpdatePushInfoResponse(WWW a_response)
	{
		try
		{
			HString strData = new HString(Encoding.UTF8.GetString(a_response.bytes));
			if (DEBUG_MODE)
				Debug.Log("OnUpdatePushInfoResponse => " + strData);
			
			int nRcode = -1;
			
			if (strData != null)
			{
				nRcode = strData.ParsingXml("rc", 0, -1).ToAtoi();
			}
		
			if (m_cbUpdatePushInfo != null)
				m_cbUpdatePushInfo(nRcode);
		}
		catch (Exception)
		{
			if (m_cbUpdatePushInfo != null)
				m_cbUpdatePushInfo(-1);
		}
	}
	
	/// <summary>
	/// Adds a_nIncCount to the named counter on the game server, fire-and-forget. tp is a_strType
	/// when it is non-empty, otherwise the system type as text; no type with nSystemType 2 sends
	/// tp=2.
	/// </summary>
	public void ReportStatistics(string a_strReportName, int a_nIncCount = 1, string a_strType = "")
	{
		if(!AppManager.current || a_strReportName == null || a_strReportName.Length < 1 ||!HUtil.IsConnectedInternet())
			return;
		
		try
		{
			string strApiUrl = m_appData.appValue.strGameApiURL;
			
			HURLRequest request = new HURLRequest(strApiUrl);
			request.AddArgument("f", "reportStatistics");
			request.AddArgument("pn", m_appData.appValue.strAppPackageName);
			request.AddArgument("rn", a_strReportName);
			request.AddArgument("tp", a_strType.Length > 0 ? a_strType : HString.ToItoa(DataManager.nSystemType));
			request.AddArgument("ia", a_nIncCount);
			request.AddArgument("apiver", AppManager.ApiVer);
			
			if (DEBUG_MODE)
				Debug.Log("ReportStatistics => " + request.ToArgumentsString());
		
			AppManager.current.StartCoroutine(request.RequestPost(OnReportStatisticsResponse));
		}
		catch (System.Exception)
		{
		}
	}
	
	void OnReportStatisticsResponse(WWW a_response)
	{
		try
		{
			HString strData = new HString(Encoding.UTF8.GetString(a_response.bytes));
			if (DEBUG_MODE)
				Debug.Log("OnReportStatisticsResponse => " + strData);
		}
		catch (Exception)
		{
		}
	}
	
	/// <summary>
	/// The same counter report, sent to the fixed gateway instead, with the argument names n and t
	/// in place of rn and tp.
	/// </summary>
	public void ReportRenletoStatistics(string a_strReportName, int a_nIncCount = 1, string a_strType = "")
	{
		if(!AppManager.current || a_strReportName == null || a_strReportName.Length < 1 ||!HUtil.IsConnectedInternet())
			return;
		
		try
		{
			string strApiUrl = "http://service.example/gateway/common/service_gateway.php";
			
			HURLRequest request = new HURLRequest(strApiUrl);
			request.AddArgument("f", "reportStatistics");
			request.AddArgument("pn", m_appData.appValue.strAppPackageName);
			request.AddArgument("n", a_strReportName);
			request.AddArgument("t", a_strType.Length > 0 ? a_strType : HString.ToItoa(DataManager.nSystemType));
			request.AddArgument("ia", a_nIncCount);
			request.AddArgument("apiver", AppManager.ApiVer);
			
			if (DEBUG_MODE)
				Debug.Log("ReportRenletoStatistics => " + request.ToArgumentsString());
		
			AppManager.current.StartCoroutine(request.RequestPost(OnReportRenletoStatisticsResponse));
		}
		catch (System.Exception)
		{
		}
	}
	
	void OnReportRenletoStatisticsResponse(WWW a_response)
	{
		try
		{
			HString strData = new HString(Encoding.UTF8.GetString(a_response.bytes));
			if (DEBUG_MODE)
				Debug.Log("OnReportRenletoStatisticsResponse => " + strData);
		}
		catch (Exception)
		{
		}
	}
	
	/// <summary>
	/// Pulls the signature and data tags out of a_strArgOrigin and sends them to the gateway's
	/// verify_android_iab function. The package name goes both from appValue and from the Language
	/// table. Only the URL is logged, not the arguments.
	/// </summary>
	public void VerifyIAB(string a_strArgOrigin, CallbackFuncIntString a_cb)
	{
		if(!AppManager.current ||!HUtil.IsConnectedInternet())
			return;
		
		try
		{
			m_cbVerifyIAB = a_cb;
			
			string strSignature = HString.ParsingXml(a_strArgOrigin, "signature", 0, -1).ToString();
			string strData = HString.ParsingXml(a_strArgOrigin, "data", 0, -1).ToString();
			
			string strApiUrl = "http://service.example/gateway/common/service_gateway.php";
			
			HURLRequest request = new HURLRequest(strApiUrl);
			request.AddArgument("f", "verify_android_iab");
			request.AddArgument("pn", m_appData.appValue.strAppPackageName);
			request.AddArgument("signature", strSignature);
			request.AddArgument("data", strData);
			request.AddArgument("pkgname", Language.GetString("APP_PACKAGE_NAME"));
			request.AddArgument("apiver", 2);
			
			if (DEBUG_MODE)
				Debug.Log("VerifyIAB => " + strApiUrl);
		
			AppManager.current.StartCoroutine(request.RequestPost(OnVerifyIABResponse));
		}
		catch (System.Exception)
		{
			if (m_cbVerifyIAB != null)
				m_cbVerifyIAB(-1, string.Empty);
		}
	}
	
	/// <summary>
	/// Passes rc and the full reply to the stored callback.
	/// </summary>
	void OnVerifyIABResponse(WWW a_response)
	{
		try
		{
			HString strData = new HString(Encoding.UTF8.GetString(a_response.bytes));
			if (DEBUG_MODE)
				Debug.Log("OnVerifyIABResponse => " + strData);
			
			int nRcode = -1;
			
			if (strData != null)
			{
				nRcode = strData.ParsingXml("rc", 0, -1).ToAtoi();
			}
		
			m_cbVerifyIAB(nRcode, strData.ToString());
		}
		catch (Exception)
		{
			if (m_cbVerifyIAB != null)
				m_cbVerifyIAB(-1, string.Empty);
		}
	}
	
	/// <summary>
	/// Wraps one file in a list of one; all checks, the callback and the returned request come from
	/// the list overload.
	/// </summary>
	public HURLRequest FileUpload(string a_strFileName, byte[] a_byteImg, string a_strDirName, CallbackFuncResponse a_cb = null)
	{
		List<UploadFileItem> lstFiles = new List<UploadFileItem>();
		lstFiles.Add(new UploadFileItem(a_strFileName, a_byteImg));					
		
		return FileUpload(lstFiles, a_strDirName, a_cb);
	}
	
	/// <summary>
	/// Posts the files to strFileApiURL under directory dn and returns the started request, or null
	/// when nothing was sent. The count check comes first, so an empty list calls back with -1
	/// before the per-file checks run.
	/// </summary>
	public HURLRequest FileUpload(List<UploadFileItem> a_ltFiles, string a_strDirName, CallbackFuncResponse a_cb = null)
	{
		if(!AppManager.current ||!HUtil.IsConnectedInternet() || a_ltFiles.Count < 1)
		{
			if (a_cb != null)
				a_cb(-1, string.Empty);
			return null;
		}
		
		for (int i = 0; i < a_ltFiles.Count; i++)
		{
			if (a_ltFiles[i].strFileName.Length < 1 || a_ltFiles[i].byteData == null)
				return null;
		}
		
		m_cbFileUpload = a_cb;
		
		int nSystemType = DataManager.nSystemType;
		string strApiUrl = m_appData.appValue.strFileApiURL;
		
		HURLRequest request = new HURLRequest(strApiUrl);
		
		try
		{
			request.AddArgument("f", "uploadFile");
			request.AddArgument("pn", m_appData.appValue.strAppPackageName);
			request.AddArgument("dn", a_strDirName);
			request.AddArgument("fc", a_ltFiles.Count);
			request.AddArgument("apiver", AppManager.ApiVer);
			
			for (int i = 0; i < a_ltFiles.Count; i++)
			{
				// Form fields are numbered from 1, so three files go out as file1, file2 and
				// file3, matching fc=3.
				request.AddFile("file" + (i + 1), a_ltFiles[i].strFileName, a_ltFiles[i].byteData);
			}
			
			if (DEBUG_MODE)
				Debug.Log("FileUpload => " + request.ToArgumentsString());
		
			AppManager.current.StartCoroutine(request.RequestPost(OnFileUploadResponse));
		}
		catch (System.Exception)
		{
			if (m_cbFileUpload != null)
				m_cbFileUpload(-1, string.Empty);
			return null;
		}
		
		return request;
	}
	
	void OnFileUploadResponse(WWW a_response)
	{
		try
		{
			HString strData = new HString(Encoding.UTF8.GetString(a_response.bytes));
			if (DEBUG_MODE)
				Debug.Log("OnFileUploadResponse => " + strData);
			
			int nRcode = strData.ParsingXml("rc", 0, -1).ToAtoi();
			
			if (m_cbFileUpload != null)
				m_cbFileUpload(nRcode, strData.ToString());
		}
		catch (Exception)
		{
			if (m_cbFileUpload != null)
				m_cbFileUpload(-1, string.Empty);
		}
	}
	
	/// <summary>
	/// Uploads the serialized game state for a_userNo to the strGameApiHJURL endpoint, along with a
	/// save version.
	/// </summary>
	public void ReportGameData(int a_userNo, CallbackFuncResponse a_bCB = null)
	{
		if(!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1, string.Empty);
			return;	
		}

		m_cbReportGameData = a_bCB;
		
		try
		{
			string strApiUrl = m_appData.appValue.strGameApiHJURL;
			
			HURLRequest request = new HURLRequest(strApiUrl);
			request.AddArgument("f", "ReportGameData");
			request.AddArgument("pn", m_appData.appValue.strAppPackageName);
			request.AddArgument("uno", a_userNo);
			request.AddArgument("data", m_appData.game.ToDataString());
			// saveVersion is incremented before it is sent and stays incremented whatever the
			// reply; GetGameData compares server versions against this counter.
			request.AddArgument("version",++m_appData.user.saveVersion);
			request.AddArgument("apiver", AppManager.ApiVer);
			
			if (DEBUG_MODE)
				Debug.Log("ReportGameData => " + request.ToArgumentsString());
		
			AppManager.current.StartCoroutine(request.RequestPost(ReportGameDataResponse));
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
			if (m_cbReportGameData != null)
				m_cbReportGameData(-1, string.Empty);
		}
	}
	
	void ReportGameDataResponse(WWW a_response)
	{
		try
		{
			HString strData = new HString(Encoding.UTF8.GetString(a_response.bytes));
			if (DEBUG_MODE)
				Debug.Log("ReportGameDataResponse => " + strData);
			
			int nRcode = strData.ParsingXml("rc", 0, -1).ToAtoi();
			if (nRcode == 1)
			{
			}
			
			UnityEngine.Debug.Log ("nRcode : " + nRcode);
			
			if (m_cbReportGameData != null)
				m_cbReportGameData(nRcode, strData.ToString());
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
			if (m_cbReportGameData != null)
				m_cbReportGameData(-1, string.Empty);
		}
	}
	
	/// <summary>
	/// Loads saved game state for a_userNo from the same strGameApiHJURL endpoint;
	/// GetGameDataResponse decides whether to adopt it.
	/// </summary>
	public void GetGameData(int a_userNo, CallbackFuncResponse a_bCB = null)
	{
		if(!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1, string.Empty);
			return;	
		}

		m_cbGetGameData = a_bCB;
		
		try
		{
			string strApiUrl = m_appData.appValue.strGameApiHJURL;
			
			HURLRequest request = new HURLRequest(strApiUrl);
			request.AddArgument("f", "GetGameData");
			request.AddArgument("pn", m_appData.appValue.strAppPackageName);
			request.AddArgument("uno", a_userNo);
			request.AddArgument("pt", DataManager.nSystemType);
			request.AddArgument("apiver", AppManager.ApiVer);
		
			if (DEBUG_MODE)
				Debug.Log("ReportGameData => " + request.ToArgumentsString());
		
			AppManager.current.StartCoroutine(request.RequestPost(GetGameDataResponse));
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
			if (m_cbGetGameData != null)
				m_cbGetGameData(-1, string.Empty);
		}
	}
	
	void GetGameDataResponse(WWW a_response)
	{
		try
		{
			HString strData = new HString(Encoding.UTF8.GetString(a_response.bytes));
			if (DEBUG_MODE)
				Debug.Log("GetGameDataResponse => " + strData);
			string gameData = strData.ParsingXml("result", 0, -1).ToString();
			
			int nRcode = strData.ParsingXml("rc", 0, -1).ToAtoi();
			if (nRcode == 1)
			{
				m_appData.user.FromUserDataString(strData.ToString());
				int version = strData.ParsingXml("version", 0, -1).ToAtoi();
				// Server data replace the local game state only when their version is at least the
				// local counter. Local 5 with server 7 adopts and sets the counter to 7; local 7
				// with server 7 adopts; local 8 with server 7 keeps local data. User data are
				// applied on every rc 1.
				if(m_appData.user.saveVersion <= version)
				{
					m_appData.user.saveVersion = version;
					string gData = strData.ParsingXml("data",0,-1).ToString() ;
					m_appData.game.FromDataString(gData);
					m_appData.game.SaveData(false);
				}
			}
			
			
			if (m_cbGetGameData != null)
				m_cbGetGameData(nRcode, strData.ToString());
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
			if (m_cbGetGameData != null)
				m_cbGetGameData(-1, string.Empty);
		}
	}
	
	/// <summary>
	/// Fetches the current user's gift box; this call and the gift-receive calls send the user
	/// number as UserNo instead of uno.
	/// </summary>
	public void GetGiftList(CallbackFuncResponse a_bCB = null)
	{
		if(!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1, string.Empty);
			return;	
		}
		
		m_cbGetGiftList = a_bCB;
		
		try
		{
			string strApiUrl = m_appData.appValue.strGameApiURL;
			
			        HURLRequest request = new HURLRequest(strApiUrl);
			
			        request.AddArgument("f", "getUserGiftList");
			        request.AddArgument("pn", m_appData.appValue.strAppPackageName);
			        request.AddArgument("UserNo", m_appData.user.nUserNo);
			        request.AddArgument("apiver", AppManager.ApiVer);
			        if (DEBUG_MODE)
			            Debug.Log ("GetGiftList => " + request.ToArgumentsString ());
					
			AppManager.current.StartCoroutine(request.RequestPost(GetGiftListResponse));
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
			if (m_cbGetGiftList != null)
				m_cbGetGiftList(-1, string.Empty);
		}
	}
	/// <summary>
	/// Parses every gift element into a GiftItem whatever rc is, pushes the list to an open gift
	/// popup through SendMessage, then calls back with rc. With no popup open, the parsed list is
	/// dropped.
	/// </summary>
	void GetGiftListResponse (WWW a_response)
	{
		try
		{
			HString strData = new HString (Encoding.UTF8.GetString (a_response.bytes));
			Debug.Log ("GetGiftListResponse => " + strData);

			int nRcode = strData.ParsingXml ("rc", 0, -1).ToAtoi ();
	
			List <HString > lnGiftList = HString.ParsingXmlAllNodes (strData.ToString (), "gift", 0, -1);
			List <GiftItem > GiftItemList = new List <GiftItem >();
			for (int i = 0; i < lnGiftList.Count; i++) {
				GiftItem item = new GiftItem ();

								
				item.GiftID = lnGiftList [i].ParsingXml("UserGiftNo",0,-1).ToAtoi ();
				item.EndTime = lnGiftList [i].ParsingXml("EndDt",0,-1).ToString ();
				item.strMessage = lnGiftList [i].ParsingXml("Message",0,-1).ToString ();
				item.RewardData = lnGiftList [i].ParsingXml("RewardData",0,-1).ToString ();
				item.RewardExtra = lnGiftList [i].ParsingXml("RewardExtra",0,-1).ToString ();
				item.RewardNo = lnGiftList [i].ParsingXml("RewardNo",0,-1).ToAtoi ();
				item.RewardType = lnGiftList [i].ParsingXml("RewardType",0,-1).ToString ();
				item.strSender = lnGiftList [i].ParsingXml("Sender",0,-1).ToString ();

				GiftItemList.Add (item);
			}
			
			// The popup is found by its instance name; Unity names instantiated prefabs with a
			// (Clone) suffix.
			if(GameObject.Find("UIPopupGift(Clone)"))
			{
				GameObject.Find("UIPopupGift(Clone)").SendMessage("SetGiftList",GiftItemList);
			}
			
			if (m_cbGetGiftList != null)
				m_cbGetGiftList (nRcode, strData.ToString ());
			
		
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
			if (m_cbGetGiftList != null)
				m_cbGetGiftList(-1, string.Empty);
		}
	}

	/// <summary>
	/// Claims one gift by its UserGiftNo.
	/// </summary>
	public void RecvGift (int a_giftId, CallbackFuncResponse a_bCB = null)
	{
		if(!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1, string.Empty);
			return;	
		}
		
		m_cbRecvGift = a_bCB;
		
		try
		{
			string strApiUrl = m_appData.appValue.strGameApiURL;

			HURLRequest request = new HURLRequest(strApiUrl);
			
			request.AddArgument("f", "recvGift");
			request.AddArgument("UserNo", m_appData.user.nUserNo);
			request.AddArgument("pn", m_appData.appValue.strAppPackageName);
			request.AddArgument("UserGiftNo", a_giftId);
			request.AddArgument("dvif", m_appData.device.strDeviceInfo);
			request.AddArgument("pt", DataManager.nSystemType);
			request.AddArgument("apiver", AppManager.ApiVer);
			
			if (DEBUG_MODE)
				Debug.Log ("RecvGift => " + request.ToArgumentsString ());
			
			AppManager.current.StartCoroutine(request.RequestPost(RecvGiftResponse));
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
			if (m_cbRecvGift != null)
				m_cbRecvGift(-1, string.Empty);
		}
	}
	
	/// <summary>
	/// Judges success by the Result tag, not rc, and passes Result to the callback. On 1 or 102 it
	/// shows a toast built from RewardExtra plus a fixed Korean suffix, applies the nested UserData
	/// block and refreshes the gift list.
	/// </summary>
	void RecvGiftResponse (WWW a_response)
	{
		try
		{
			HString strData = new HString (Encoding.UTF8.GetString (a_response.bytes));
			Debug.Log ("RecvGiftResponse => " + strData);
			
			int nResult = strData.ParsingXml ("Result", 0, -1).ToAtoi ();
			
			if(nResult == 1 || nResult == 102)
			{
				Debug.Log("RecvGiftResponse");
				
				List<String> toastList = new List<String>();
				toastList.Add(strData.ParsingXml("RewardExtra",0,-1).ToString()+"를 수령하였습니다");
				
				if(GameObject.Find ("UIPopupGift(Clone)"))
				{
					GameObject.Find ("UIPopupGift(Clone)").SendMessage ("ShowToastAnim",toastList);
				}
				
				// Only the UserData tag is applied, unlike most handlers, which pass the whole
				// reply.
				m_appData.user.FromUserDataString(strData.ParsingXml("UserData",0,-1).ToString());
				
				// The refresh passes null, which replaces any callback a pending GetGiftList call
				// had stored; the new list reaches the popup through SendMessage instead.
				GetGiftList(null);
			}

			if (m_cbRecvGift != null)
				m_cbRecvGift (nResult,strData.ToString ());
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
			if (m_cbRecvGift != null)
				m_cbRecvGift(-1, string.Empty);
		}
	}
	
	/// <summary>
	/// Claims every gift in one request; the reply is handled like RecvGift's but may carry many
	/// reward items.
	/// </summary>
	public void RecvGiftAll (CallbackFuncResponse a_bCB = null)
	{
		if(!HUtil.IsConnectedInternet())
		{
			if (a_bCB != null)
				a_bCB(-1, string.Empty);
			return;	
		}
		
		m_cbRecvGiftAll = a_bCB;
		
		try
		{
			string strApiUrl = m_appData.appValue.strGameApiURL;

			HURLRequest request = new HURLRequest(strApiUrl);
			
			request.AddArgument("f", "recvGiftAll");
			request.AddArgument("pn", m_appData.appValue.strAppPackageName);
			request.AddArgument("dvif", m_appData.device.strDeviceInfo);
			request.AddArgument("pt", DataManager.nSystemType);
			request.AddArgument("UserNo", m_appData.user.nUserNo);
			request.AddArgument("apiver", AppManager.ApiVer);
			
			if (DEBUG_MODE)
				Debug.Log ("RecvGiftAll => " + request.ToArgumentsString ());
			
			AppManager.current.StartCoroutine(request.RequestPost(RecvGiftAllResponse));
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
			if (m_cbRecvGiftAll != null)
				m_cbRecvGiftAll(-1, string.Empty);
		}
	}
	
	void RecvGiftAllResponse (WWW a_response)
	{
		try
		{
			HString strData = new HString (Encoding.UTF8.GetString (a_response.bytes));
			Debug.Log ("RecvGiftAllResponse => " + strData);
			
			int nResult = strData.ParsingXml ("Result", 0, -1).ToAtoi ();
			
			if(nResult == 1 || nResult == 102)
			{
				Debug.Log("RecvGiftAllResponse");
			
				
				List <HString > reward = HString.ParsingXmlAllNodes (strData.ToString (), "item", 0, -1);
				List<String> toastList = new List<String>();
				
				for(int i=0;i<reward.Count;i++)
				{
					// One toast line per item element, in reply order, so three items give three
					// lines.
					toastList.Add(reward[i].ParsingXml("RewardExtra",0,-1).ToString()+"를 수령하였습니다");
				}
								
				if(GameObject.Find ("UIPopupGift(Clone)"))
				{
					GameObject.Find ("UIPopupGift(Clone)").SendMessage ("ShowToastAnim",toastList);
				}
			
				m_appData.user.FromUserDataString(strData.ParsingXml("UserData",0,-1).ToString());

				GetGiftList(null);
			}

			if (m_cbRecvGiftAll != null)
				m_cbRecvGiftAll (nResult,strData.ToString ());
		}
		catch (Exception ex)
		{
			Debug.Log(ex.ToString());
			if (m_cbRecvGiftAll != null)
				m_cbRecvGiftAll(-1, string.Empty);
		}
	}

}
