// Stand-in for the game's server, CDN and 2Cats house-ad API: the game API, answering by the form field f from its own state (users, balances, owned items, events, saves, gifts),
// kept in memory, and in a state file when one is given (GAME_SERVER_STATE) so that it lasts from run to run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace GameServer
{
	public class GameApi
	{
		private class User
		{
			public int nUserNo;
			public string strAcntID = string.Empty;
			public int nAcntType;
			public string strLoginKey = string.Empty;
			public int nLemon;
			public int nCash;
			public int nGold;
			public bool bBannerOff;
			public List<int> ltItems = new List<int>();
			public List<int> ltEvents = new List<int>();
			public Dictionary<string, int> dicEventCounts = new Dictionary<string, int>();
			public string strMovieAdDate = string.Empty;
			public int nMovieAdCount;
			public string strAttendDate = string.Empty;
			public int nAttendDays;
			public string strSaveData;
			public int nSaveVersion;
			public List<Gift> ltGifts = new List<Gift>();
			public List<string> ltCoupons = new List<string>();
			public string strPushToken = string.Empty;
		}

		private class Gift
		{
			public int nGiftNo;
			public int nRewardType;
			public int nAmount;
			public string strMessage;
			public string strSender;
			public string strEndDt;
		}

		private class EventInfo
		{
			public int nEventNo;
			public string strName;
			public string strCategory;
			public int nRewardGold;
			public int nLimitType;
			public int nLimitCount;
		}

		// 상태 파일에 남기는 것
		private class State
		{
			public int nNextUserNo = 1;
			public int nNextGiftNo = 1;
			public Dictionary<int, User> dicUsers = new Dictionary<int, User>();
			public List<string> ltVerifiedPurchases = new List<string>();
			public List<string> ltProcessedOrders = new List<string>();
		}

		private class IabInfo
		{
			public int nGold;
			public List<int> ltItems = new List<int>();
		}

		// 화보 묶음: 상품번호, 시작 화, 끝 화, 가격(골드)
		private static readonly int[,] SCENE_PACKS = { { 1001, 1, 2, 0 }, { 1002, 3, 4, 300 } };
		// 주인공별 힌트 묶음 (50000 + 주인공 번호)
		private const int HINT_PACK_BASE = 50000;
		private const int HINT_PACK_PRICE = 200;
		// 출석 10일 보상: 종류(0 레몬, 2 골드), 양
		private static readonly int[,] ATTENDANCE = { { 2, 100 }, { 0, 10 }, { 2, 100 }, { 0, 10 }, { 2, 200 }, { 0, 20 }, { 2, 200 }, { 0, 20 }, { 2, 300 }, { 2, 1000 } };
		private static readonly int[] REQUIRED_EVENTS = { 10000, 3023, 3024, 3025, 3026 };
		private const int CHARGE_EVENT_NO = 9001;
		private const int MOVIE_AD_MAX_COUNT_PER_DAY = 5;
		private const int MOVIE_AD_REWARD = 50;
		private const int START_GOLD = 1000;
		private const int START_LEMON = 100;
		// 구매 데이터 서명 키: 기기(스토어) 흉내와 이 서버만 안다 (stubs/Android/AppDataManager.cs)
		private const string STORE_SIGNING_KEY = "store-stand-in-7f3a9c2e51d84b06";
		private static readonly Dictionary<string, int> COUPONS = new Dictionary<string, int>() { { "WELCOME2026", 500 } };
		// 아이템 쿠폰: 번호 → 아이템 (응답의 유저 데이터 uis 로 받는다)
		private static readonly Dictionary<string, int> ITEM_COUPONS = new Dictionary<string, int>() { { "SIDESTORY2026", 60005 } };
		// 2Cats 하우스 광고: 번호, 이름, 패키지
		private static readonly string[,] HOUSE_ADS = { { "1", "달콤한 고백", "com.example.sweetconfession" }, { "2", "별빛 로맨스", "com.example.starlightromance" }, { "3", "카페 라떼 러브", "com.example.cafelattelove" } };

		private object m_objLock = new object();
		private string m_strBaseUrl;
		private string m_strStatePath;
		private State m_state = new State();
		private Dictionary<int, int> m_dicPrices = new Dictionary<int, int>();	// 아이템 번호 → 가격 (-1: 인앱 결제 전용)
		private Dictionary<int, EventInfo> m_dicEvents = new Dictionary<int, EventInfo>();
		private List<int> m_ltEventOrder = new List<int>();
		private Dictionary<string, IabInfo> m_dicIabs = new Dictionary<string, IabInfo>();
		private int m_nIabItemCount = 0;
		private string m_strShopItems;
		private string m_strEvents;

		private static readonly JsonSerializerOptions STATE_JSON = new JsonSerializerOptions() { IncludeFields = true };

		// a_strStatePath: 상태 파일 (없으면 메모리에만)
		public GameApi(int a_nPort, string a_strResInfo, string a_strStatePath = null)
		{
			m_strBaseUrl = "http://127.0.0.1:" + a_nPort;
			LoadShopData(a_strResInfo);
			m_strStatePath = a_strStatePath;
			if (m_strStatePath != null && File.Exists(m_strStatePath))
			{
				m_state = JsonSerializer.Deserialize<State>(File.ReadAllText(m_strStatePath), STATE_JSON);
			}
		}

		public void SetBannerOff(int a_nUserNo, bool a_bOff)
		{
			lock (m_objLock)
			{
				User user = FindUser(a_nUserNo);
				if (user != null)
				{
					user.bBannerOff = a_bOff;
				}
			}
		}

		public void SetAttendance(int a_nUserNo, int a_nDays, string a_strDate)
		{
			lock (m_objLock)
			{
				User user = FindUser(a_nUserNo);
				if (user != null)
				{
					user.nAttendDays = a_nDays;
					user.strAttendDate = a_strDate;
				}
			}
		}

		public string Call(string a_strF, Dictionary<string, string> a_dicArgs)
		{
			string strResult;
			lock (m_objLock)
			{
				switch (a_strF)
				{
					case "getAppData": strResult = GetAppData(); break;
					case "userAppLaunch": strResult = UserAppLaunch(a_dicArgs); break;
					case "login": strResult = Login(a_dicArgs); break;
					case "GetGameData": strResult = GetGameData(a_dicArgs); break;
					case "ReportGameData": strResult = ReportGameData(a_dicArgs); break;
					case "buyItem": strResult = BuyItem(a_dicArgs); break;
					case "eventReward": strResult = EventReward(a_dicArgs); break;
					case "movieAdReward": strResult = MovieAdReward(a_dicArgs); break;
					case "checkCoupon": strResult = CheckCoupon(a_dicArgs); break;
					case "getUserGiftList": strResult = GetUserGiftList(a_dicArgs); break;
					case "recvGift": strResult = RecvGift(a_dicArgs); break;
					case "recvGiftAll": strResult = RecvGiftAll(a_dicArgs); break;
					case "verify_android_iab": strResult = VerifyIAB(a_dicArgs); break;
					case "procIAB": strResult = ProcIAB(a_dicArgs); break;
					case "reportIAB": strResult = "<rc>1</rc>"; break;
					case "updatePushInfo": strResult = UpdatePushInfo(a_dicArgs); break;
					case "writeLog": strResult = WriteLog(a_dicArgs); break;
					case "GetFadData": strResult = GetHouseAds(a_dicArgs, Arg(a_dicArgs, "pkgname")); break;
					case "GetQadData": strResult = GetHouseAds(a_dicArgs, string.Empty); break;
					default: strResult = "<rc>0</rc>"; break;
				}
				SaveState();
			}

			Match match = Regex.Match(strResult, "<(rc|Result)>(-?\\d+)</");
			Console.Error.WriteLine("f=" + a_strF + " uno=" + Arg(a_dicArgs, "uno", Arg(a_dicArgs, "UserNo", Regex.Match(strResult, "<uno>(\\d+)</uno>").Groups[1].Value)) + " -> " + match.Groups[2].Value);
			return strResult;
		}

		private void SaveState()
		{
			if (m_strStatePath != null)
			{
				File.WriteAllText(m_strStatePath + ".tmp", JsonSerializer.Serialize(m_state, STATE_JSON));
				File.Move(m_strStatePath + ".tmp", m_strStatePath, true);
			}
		}

		#region Shop data (res-info)

		private void LoadShopData(string a_strResInfo)
		{
			StringBuilder sb = new StringBuilder("<AppShopItems>");
			for (int i = 0; i < SCENE_PACKS.GetLength(0); i++)
			{
				sb.Append("<asitem><ShopItemNo>" + SCENE_PACKS[i, 0] + "</ShopItemNo><Name>" + SCENE_PACKS[i, 1] + "~" + SCENE_PACKS[i, 2] + "화</Name><Price>" + SCENE_PACKS[i, 3]
					+ "</Price><NeedItems></NeedItems><Type>0</Type><Params>" + SCENE_PACKS[i, 1] + "-" + SCENE_PACKS[i, 2] + "</Params></asitem>");
				m_dicPrices[SCENE_PACKS[i, 0]] = SCENE_PACKS[i, 3];
			}
			for (int nHero = 1; nHero <= 5; nHero++)
			{
				sb.Append("<asitem><ShopItemNo>" + (HINT_PACK_BASE + nHero) + "</ShopItemNo><Name>힌트 모음 " + nHero + "</Name><Price>" + HINT_PACK_PRICE
					+ "</Price><NeedItems></NeedItems><Type>1</Type><Params></Params></asitem>");
				m_dicPrices[HINT_PACK_BASE + nHero] = HINT_PACK_PRICE;
			}
			m_strShopItems = sb.Append("</AppShopItems>").ToString();

			// 이벤트: goldevent 항목 그대로, 그 밖에 아래에서 클라이언트가 보상을 요청할 수 있는 번호들 (기본 보상)
			foreach (string[] ar in Items(a_strResInfo, "goldevent"))
			{
				for (int i = 1; i >= 0; i--)
				{
					AddEvent(ToInt(Field(ar, i)), Field(ar, 2), ToInt(Field(ar, 3)), ToInt(Field(ar, 4)), ToInt(Field(ar, 5)));
				}
			}

			// 가격이 있는 res-info 항목들
			foreach (string[] ar in Items(a_strResInfo, "substory"))
			{
				m_dicPrices[ToInt(Field(ar, 0))] = ToInt(Field(ar, 5));
			}
			foreach (string strSection in new string[] { "dressshopitems", "voiceshopitems", "dresssetitems", "voicesetitems" })
			{
				foreach (string[] ar in Items(a_strResInfo, strSection))
				{
					int nResNo = ToInt(Field(ar, 0));
					int nPrice = ToInt(Field(ar, 4));
					string strIabID = Field(ar, 7);
					bool bIab = strIabID.Length > 0 && strIabID != "N" && strIabID != "0";
					m_dicPrices[nResNo] = (nPrice <= 0 && bIab) ? -1 : nPrice;
					if (bIab)
					{
						GetIab(strIabID).ltItems.Add(nResNo);
					}
					foreach (Match match in Regex.Matches(Field(ar, 9), "<EventResNo>(.*?)</EventResNo>"))
					{
						foreach (string strNo in match.Groups[1].Value.Split(','))
						{
							AddEvent(ToInt(strNo), null, 0, 0, 1);
						}
					}
				}
			}
			foreach (string[] ar in Items(a_strResInfo, "hintitems"))
			{
				m_dicPrices[ToInt(Field(ar, 0))] = ToInt(Field(ar, 5));
			}
			foreach (string[] ar in Items(a_strResInfo, "illuansweritems"))
			{
				m_dicPrices[ToInt(Field(ar, 0))] = ToInt(Field(ar, 6));
			}
			foreach (string[] ar in Items(a_strResInfo, "illustitems"))
			{
				m_dicPrices[ToInt(Field(ar, 0))] = 0;	// 앨범 등록 (무료)
				for (int i = 5; i <= 7; i++)
				{
					AddEvent(ToInt(Field(ar, i)), null, 0, 0, 1);
				}
			}
			foreach (string[] ar in Items(a_strResInfo, "iab"))
			{
				IabInfo iab = GetIab(Field(ar, 4));
				iab.nGold = ToInt(Field(ar, 2));
				foreach (string strNo in Field(ar, 5).Split(','))
				{
					if (ToInt(strNo) > 0)
					{
						iab.ltItems.Add(ToInt(strNo));
					}
				}
				m_nIabItemCount++;
			}

			foreach (string[] ar in Items(a_strResInfo, "promotionpopupitems"))
			{
				Match match = Regex.Match(Field(ar, 5), "<eno>(\\d+)</eno>");
				int nAction = ToInt(Field(ar, 4));
				AddEvent(match.Success ? ToInt(match.Groups[1].Value) : (nAction >= 3 && nAction <= 6 ? ToInt(Field(ar, 3)) : 0), null, 0, 0, 1);
			}
			foreach (int nEventNo in REQUIRED_EVENTS)
			{
				AddEvent(nEventNo, null, 0, 0, 1);
			}
			AddEvent(CHARGE_EVENT_NO, "첫 충전 이벤트", 500, 0, 1);
			m_dicEvents[CHARGE_EVENT_NO].strCategory = "ChargeEvent";

			sb = new StringBuilder("<AppEvents>");
			foreach (int nEventNo in m_ltEventOrder)
			{
				EventInfo ev = m_dicEvents[nEventNo];
				sb.Append("<aeitem><EventNo>" + ev.nEventNo + "</EventNo><Name>" + ev.strName + "</Name><Category>" + ev.strCategory + "</Category><Type>1</Type><IconUrl>[CDN_URL]/ads/event" + ev.nEventNo
					+ ".png</IconUrl><Params></Params><RewardGold>" + ev.nRewardGold + "</RewardGold><LimitType>" + ev.nLimitType + "</LimitType><LimitCount>" + ev.nLimitCount
					+ "</LimitCount><Fixed>0</Fixed><Extra></Extra></aeitem>");
			}
			m_strEvents = sb.Append("</AppEvents>").ToString();
		}

		// 이름이 없으면(참조만 된 번호) 기본 보상 100골드, 1회
		private void AddEvent(int a_nEventNo, string a_strName, int a_nRewardGold, int a_nLimitType, int a_nLimitCount)
		{
			if (a_nEventNo <= 0 || m_dicEvents.ContainsKey(a_nEventNo))
			{
				return;
			}
			EventInfo ev = new EventInfo();
			ev.nEventNo = a_nEventNo;
			ev.strName = a_strName != null ? a_strName : "이벤트 보상";
			ev.strCategory = (a_nEventNo >= 15001 && a_nEventNo <= 15999) ? "Mission" : "GoldEvent";
			ev.nRewardGold = a_strName != null ? a_nRewardGold : 100;
			ev.nLimitType = a_nLimitType;
			ev.nLimitCount = Math.Max(1, a_nLimitCount);
			m_dicEvents[a_nEventNo] = ev;
			m_ltEventOrder.Add(a_nEventNo);
		}

		private IabInfo GetIab(string a_strIabID)
		{
			IabInfo iab;
			if (!m_dicIabs.TryGetValue(a_strIabID, out iab))
			{
				iab = new IabInfo();
				m_dicIabs[a_strIabID] = iab;
			}
			return iab;
		}

		private static List<string[]> Items(string a_strResInfo, string a_strSection)
		{
			List<string[]> ltItems = new List<string[]>();
			Match section = Regex.Match(a_strResInfo, "<" + a_strSection + ">(.*?)</" + a_strSection + ">", RegexOptions.Singleline);
			if (section.Success)
			{
				foreach (Match item in Regex.Matches(section.Groups[1].Value, "<item>(.*?)</item>", RegexOptions.Singleline))
				{
					ltItems.Add(item.Groups[1].Value.Split('`'));
				}
			}
			return ltItems;
		}

		#endregion

		#region Requests

		private string GetAppData()
		{
			return "<rc>1</rc><AppValues><API_URL>" + m_strBaseUrl + "/api</API_URL><CDN_URL>" + m_strBaseUrl + "/cdn</CDN_URL><FILE_URL>" + m_strBaseUrl + "/file</FILE_URL></AppValues>";
		}

		private string UserAppLaunch(Dictionary<string, string> a_dicArgs)
		{
			string[,] arValues = {
				{ "RES_FILE_RESOLUTION", "450,720,1080" },
				{ "RES_FILE_SCALE_BG", "2.0,1.25,1.25" },
				{ "RES_FILE_SCALE_ACTOR", "2.0,1.25,1.0" },
				{ "RES_FILE_SCALE_EXTRA", "2.0,1.25,1.25" },
				{ "RES_FILE_SCALE_ILLUST", "2.0,1.25,1.0" },
				{ "RES_FILE_SPRITE_CACHE_SIZE", "10000000,20000000,30000000" },
				{ "RES_FILE_AUDIO_CACHE_SIZE", "1000000,1000000,1000000" },
				{ "RES_FILE_PRELOAD_LINE_COUNT", "2,6,10" },
				{ "APP_LATEST_VER", "1.0" },
				{ "LAST_SCENE", SCENE_PACKS[SCENE_PACKS.GetLength(0) - 1, 2].ToString() },
				{ "MOVIEADS_SCENE_COUNT", "0" },
				{ "BUY_GOLD_POPUP_TEXT", "레몬 1개는 골드 10개로 바꿀 수 있어요." },
				{ "USE_ASSET_BUNDLE", "1" },
				{ "ALLOW_GUEST_LOGIN", "1" },
				{ "USE_FAD_POPUP", "1" },
				{ "USE_QUIT_POPUP", "1" },
				{ "ADMOB_USE_BANNER", "1" },
				{ "ADMOB_USE_FAD", "1" },
				{ "ADMOB_BANNER_ADID", "ca-app-pub-3940256099942544/6300978111" },
				{ "ADMOB_FAD_ADID", "ca-app-pub-3940256099942544/1033173712" },
				{ "ADMOB_VIDEO_ADID", "ca-app-pub-3940256099942544/5224354917" },
				{ "ADMOB_BANNER_HEIGHT", "50" },
				{ "UNITY_ADS_KEY", "1234567" },
				{ "UNITY_ADS_ZONE_ID", "rewardedVideo" },
				{ "MOVIE_AD_PRIORITY", "UnityAds,AdmobVideoAd" },
				{ "RES_INFO_URL", "[CDN_URL]/resinfo.xml" },
				{ "RES_INFO_KEY", "" },
				{ "APP_INFO_URL", "[CDN_URL]/appinfo.db" },
				{ "APP_INFO_KEY", "" },
				{ "ASSET_BUNDLE_URL", "[CDN_URL]/bundles" },
				{ "APP_CDN_URL", "[CDN_URL]/" },
				{ "APP_FILE_URL", "[FILE_URL]/" },
				{ "MARKET_URL_AND", "market://details?id=[PKG_NAME]" },
				{ "MOVIE_AD_MAX_COUNT_PER_DAY", MOVIE_AD_MAX_COUNT_PER_DAY.ToString() },
				{ "MOVIE_AD_REWARD", MOVIE_AD_REWARD.ToString() },
				{ "LOBBY_BUBBLE_MESSAGE", "오늘도 와 줬구나!`보고 싶었어. 오늘은 어떤 이야기를 들려줄 거야?`새 이야기가 기다리고 있어!" },
				{ "IAB_ITEM_COUNT", (m_nIabItemCount > 0 ? m_nIabItemCount : 4).ToString() }
			};

			StringBuilder sb = new StringBuilder("<rc>1</rc><AppValues>");
			for (int i = 0; i < arValues.GetLength(0); i++)
			{
				sb.Append("<" + arValues[i, 0] + ">" + arValues[i, 1] + "</" + arValues[i, 0] + ">");
			}
			return sb.Append("</AppValues>").Append(m_strShopItems).Append(m_strEvents).ToString();
		}

		private string Login(Dictionary<string, string> a_dicArgs)
		{
			string strAcntID = Arg(a_dicArgs, "ui");
			if (strAcntID.Length < 1)
			{
				return "<rc>0</rc>";
			}

			// 게스트는 매번 새 사용자, 자동 로그인은 받은 uid를 다시 보냄
			User user = null;
			foreach (User item in m_state.dicUsers.Values)
			{
				if (strAcntID != "guest" && item.strAcntID == strAcntID)
				{
					user = item;
				}
			}
			if (user == null)
			{
				user = NewUser(ToInt(Arg(a_dicArgs, "uat")));
				user.strAcntID = (strAcntID == "guest" || strAcntID.StartsWith("guest-")) ? "guest-" + user.nUserNo : strAcntID;
			}
			user.strLoginKey = Guid.NewGuid().ToString("N");

			StringBuilder sb = new StringBuilder("<rc>1</rc><uno>" + user.nUserNo + "</uno><uid>" + user.strAcntID + "</uid><uat>" + user.nAcntType + "</uat><ulk>" + user.strLoginKey + "</ulk><gifts>");
			foreach (Gift gift in user.ltGifts)
			{
				sb.Append(GiftXml(gift));
			}
			sb.Append("</gifts>");

			// 그날의 첫 로그인: 출석 (10일 주기)
			string strToday = DateTime.Now.ToString("yyyyMMdd");
			if (user.strAttendDate != strToday)
			{
				user.strAttendDate = strToday;
				user.nAttendDays = user.nAttendDays % 10 + 1;
				Credit(user, ATTENDANCE[user.nAttendDays - 1, 0], ATTENDANCE[user.nAttendDays - 1, 1]);

				sb.Append("<Result>1</Result>");
				for (int nDay = 1; nDay <= 10; nDay++)
				{
					sb.Append("<item>" + AttendanceXml(nDay) + "</item>");
				}
				sb.Append("<att><AttRewardInfo>" + AttendanceXml(user.nAttendDays) + "</AttRewardInfo></att>");
			}
			else
			{
				sb.Append("<Result>0</Result>");
			}
			return sb.Append(UserDataXml(user)).ToString();
		}

		private string GetGameData(Dictionary<string, string> a_dicArgs)
		{
			User user = FindUser(ToInt(Arg(a_dicArgs, "uno")));
			if (user == null || user.strSaveData == null)
			{
				return "<rc>0</rc>";
			}
			return "<rc>1</rc>" + UserDataXml(user) + "<version>" + user.nSaveVersion + "</version><data>" + user.strSaveData + "</data>";
		}

		private string ReportGameData(Dictionary<string, string> a_dicArgs)
		{
			User user = FindUser(ToInt(Arg(a_dicArgs, "uno")));
			if (user == null)
			{
				return "<rc>0</rc>";
			}
			user.strSaveData = Arg(a_dicArgs, "data");
			user.nSaveVersion = ToInt(Arg(a_dicArgs, "version"));
			return "<rc>1</rc>";
		}

		private string BuyItem(Dictionary<string, string> a_dicArgs)
		{
			User user = FindUser(ToInt(Arg(a_dicArgs, "uno")));
			int nItemNo = ToInt(Arg(a_dicArgs, "sino"));
			int nCurrency = ToInt(Arg(a_dicArgs, "ci"));
			int nPrice;
			if (user == null)
			{
				return "<rc>0</rc>";
			}
			if (!m_dicPrices.TryGetValue(nItemNo, out nPrice) || nPrice < 0)
			{
				return "<rc>100</rc>";
			}
			if (nCurrency < 0 || nCurrency > 2)
			{
				return "<rc>103</rc>";
			}
			if (user.ltItems.Contains(nItemNo))
			{
				return "<rc>102</rc><sino>" + nItemNo + "</sino>" + UserDataXml(user);
			}
			if (Balance(user, nCurrency) < nPrice)
			{
				return "<rc>101</rc>";
			}

			Credit(user, nCurrency, -nPrice);
			user.ltItems.Add(nItemNo);
			return "<rc>1</rc><sino>" + nItemNo + "</sino>" + UserDataXml(user);
		}

		private string EventReward(Dictionary<string, string> a_dicArgs)
		{
			User user = FindUser(ToInt(Arg(a_dicArgs, "uno")));
			if (user == null || user.strLoginKey != Arg(a_dicArgs, "ulk"))
			{
				return "<rc>101</rc>";
			}
			EventInfo ev;
			if (!m_dicEvents.TryGetValue(ToInt(Arg(a_dicArgs, "evno")), out ev))
			{
				return "<rc>103</rc>";
			}

			// 한도: 0 한 번, 1 할 때마다, 2 매일, 3 매주, 4 매월
			string strPeriod = ev.nLimitType == 2 ? DateTime.Now.ToString("yyyyMMdd")
				: ev.nLimitType == 3 ? DateTime.Now.Year + "W" + ISOWeek.GetWeekOfYear(DateTime.Now)
				: ev.nLimitType == 4 ? DateTime.Now.ToString("yyyyMM") : "all";
			string strKey = ev.nEventNo + "_" + strPeriod;
			int nCount;
			user.dicEventCounts.TryGetValue(strKey, out nCount);
			if (ev.nLimitType != 1 && nCount >= ev.nLimitCount)
			{
				return "<rc>102</rc><et>" + ev.nLimitType + "</et><elc>" + ev.nLimitCount + "</elc>";
			}

			user.dicEventCounts[strKey] = nCount + 1;
			user.nGold += ev.nRewardGold;
			if (!user.ltEvents.Contains(ev.nEventNo))
			{
				user.ltEvents.Add(ev.nEventNo);
			}
			return "<rc>1</rc><ag>" + ev.nRewardGold + "</ag>" + UserDataXml(user);
		}

		private string MovieAdReward(Dictionary<string, string> a_dicArgs)
		{
			User user = FindUser(ToInt(Arg(a_dicArgs, "uno")));
			if (user == null || user.strLoginKey != Arg(a_dicArgs, "ulk"))
			{
				return "<rc>101</rc>";
			}
			string strToday = DateTime.Now.ToString("yyyyMMdd");
			if (user.strMovieAdDate != strToday)
			{
				user.strMovieAdDate = strToday;
				user.nMovieAdCount = 0;
			}
			if (user.nMovieAdCount >= MOVIE_AD_MAX_COUNT_PER_DAY)
			{
				return "<rc>102</rc>";
			}

			user.nMovieAdCount++;
			user.nGold += MOVIE_AD_REWARD;
			return "<rc>1</rc><ag>" + MOVIE_AD_REWARD + "</ag>" + UserDataXml(user);
		}

		private string CheckCoupon(Dictionary<string, string> a_dicArgs)
		{
			User user = FindUser(ToInt(Arg(a_dicArgs, "uno")));
			string strCode = Arg(a_dicArgs, "ccd").Trim().ToUpperInvariant();
			int nGold;
			int nItemNo;
			if (user == null)
			{
				return "<rc>0</rc>";
			}
			bool bItem = ITEM_COUPONS.TryGetValue(strCode, out nItemNo);
			if (!COUPONS.TryGetValue(strCode, out nGold) && !bItem)
			{
				return "<rc>100</rc>";
			}
			if (user.ltCoupons.Contains(strCode))
			{
				return "<rc>102</rc>";
			}

			user.ltCoupons.Add(strCode);
			user.nGold += nGold;
			if (bItem)
			{
				Credit(user, 10, nItemNo);
			}
			return "<rc>1</rc><giftcnt>0</giftcnt><ag>" + nGold + "</ag>" + UserDataXml(user);
		}

		private string GetUserGiftList(Dictionary<string, string> a_dicArgs)
		{
			User user = FindUser(ToInt(Arg(a_dicArgs, "UserNo")));
			if (user == null)
			{
				return "<rc>0</rc>";
			}
			StringBuilder sb = new StringBuilder("<rc>1</rc>");
			foreach (Gift gift in user.ltGifts)
			{
				sb.Append(GiftXml(gift));
			}
			return sb.ToString();
		}

		private string RecvGift(Dictionary<string, string> a_dicArgs)
		{
			User user = FindUser(ToInt(Arg(a_dicArgs, "UserNo")));
			if (user == null)
			{
				return "<Result>0</Result>";
			}
			Gift gift = user.ltGifts.Find(item => item.nGiftNo == ToInt(Arg(a_dicArgs, "UserGiftNo")));
			if (gift == null)
			{
				return "<Result>102</Result><UserData>" + UserDataXml(user) + "</UserData>";	// 이미 받음
			}

			Credit(user, gift.nRewardType, gift.nAmount);
			user.ltGifts.Remove(gift);
			return "<Result>1</Result><RewardExtra>" + RewardText(gift.nRewardType, gift.nAmount) + "</RewardExtra><UserData>" + UserDataXml(user) + "</UserData>";
		}

		private string RecvGiftAll(Dictionary<string, string> a_dicArgs)
		{
			User user = FindUser(ToInt(Arg(a_dicArgs, "UserNo")));
			if (user == null)
			{
				return "<Result>0</Result>";
			}
			StringBuilder sb = new StringBuilder("<Result>" + (user.ltGifts.Count > 0 ? 1 : 102) + "</Result>");
			foreach (Gift gift in user.ltGifts)
			{
				Credit(user, gift.nRewardType, gift.nAmount);
				sb.Append("<item><RewardExtra>" + RewardText(gift.nRewardType, gift.nAmount) + "</RewardExtra></item>");
			}
			user.ltGifts.Clear();
			return sb.Append("<UserData>" + UserDataXml(user) + "</UserData>").ToString();
		}

		// 서명이 구매 데이터의 서명과 맞고, 데이터가 아는 상품을 가리키면 구매 기록으로 남김
		private string VerifyIAB(Dictionary<string, string> a_dicArgs)
		{
			string strData = Arg(a_dicArgs, "data");
			byte[] byteSignature = Encoding.UTF8.GetBytes(Arg(a_dicArgs, "signature"));
			byte[] byteExpected = Encoding.UTF8.GetBytes(Convert.ToBase64String(HMACSHA256.HashData(Encoding.UTF8.GetBytes(STORE_SIGNING_KEY), Encoding.UTF8.GetBytes(strData))));
			if (strData.Length < 1 || !CryptographicOperations.FixedTimeEquals(byteSignature, byteExpected))
			{
				return "<rc>0</rc>";
			}
			foreach (string strIabID in m_dicIabs.Keys)
			{
				if (strData.Contains(strIabID))
				{
					m_state.ltVerifiedPurchases.Add(strData);
					return "<rc>1</rc>";
				}
			}
			return "<rc>0</rc>";
		}

		// 검증된 구매 기록(상품 ID와 주문 번호를 담은 데이터)이 있을 때만, 주문마다 한 번 지급
		private string ProcIAB(Dictionary<string, string> a_dicArgs)
		{
			User user = FindUser(ToInt(Arg(a_dicArgs, "uno")));
			string strPid = Arg(a_dicArgs, "pid");
			string strOid = Arg(a_dicArgs, "oid");
			if (m_state.ltProcessedOrders.Contains(strOid))
			{
				return "<rc>102</rc>";
			}
			IabInfo iab;
			if (user == null || strPid.Length < 1 || strOid.Length < 1 || !m_dicIabs.TryGetValue(strPid, out iab)
				|| !m_state.ltVerifiedPurchases.Exists(item => item.Contains(strPid) && item.Contains(strOid)))
			{
				return "<rc>0</rc>";
			}

			m_state.ltProcessedOrders.Add(strOid);
			user.nGold += iab.nGold;
			foreach (int nItemNo in iab.ltItems)
			{
				if (!user.ltItems.Contains(nItemNo))
				{
					user.ltItems.Add(nItemNo);
				}
			}
			return "<rc>1</rc><agamt>" + iab.nGold + "</agamt>" + UserDataXml(user);
		}

		private string UpdatePushInfo(Dictionary<string, string> a_dicArgs)
		{
			User user = FindUser(ToInt(Arg(a_dicArgs, "uno")));
			if (user == null)
			{
				return "<rc>0</rc>";
			}
			user.strPushToken = Arg(a_dicArgs, "pyn") == "1" ? Arg(a_dicArgs, "ptkn") : string.Empty;
			return "<rc>1</rc>";
		}

		private string WriteLog(Dictionary<string, string> a_dicArgs)
		{
			Console.Error.WriteLine("writeLog [" + Arg(a_dicArgs, "tag") + "] " + Arg(a_dicArgs, "text"));
			return "<rc>1</rc>";
		}

		// 2Cats 하우스 광고 목록 (요청한 앱 자신은 뺌)
		private string GetHouseAds(Dictionary<string, string> a_dicArgs, string a_strExceptPackage)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < HOUSE_ADS.GetLength(0); i++)
			{
				if (HOUSE_ADS[i, 2] == a_strExceptPackage)
				{
					continue;
				}
				sb.Append("<result><rc>1</rc><no>" + HOUSE_ADS[i, 0] + "</no><name>" + HOUSE_ADS[i, 1] + "</name><actAnd>1</actAnd><actIos>1</actIos><imgUrl>" + m_strBaseUrl + "/cdn/ads/ad" + HOUSE_ADS[i, 0]
					+ ".png</imgUrl><andUrl>market://details?id=" + HOUSE_ADS[i, 2] + "</andUrl><iosUrl>https://apps.example/" + HOUSE_ADS[i, 2] + "</iosUrl><reg>2026-01-01</reg></result>");
			}
			return sb.Length > 0 ? sb.ToString() : "<result><rc>0</rc></result>";
		}

		#endregion

		#region Users

		private User NewUser(int a_nAcntType)
		{
			User user = new User();
			user.nUserNo = m_state.nNextUserNo++;
			user.nAcntType = a_nAcntType;
			user.nGold = START_GOLD;
			user.nLemon = START_LEMON;
			user.ltGifts.Add(NewGift(2, 300, "가입을 환영해요! 선물을 받아 주세요."));
			user.ltGifts.Add(NewGift(0, 30, "첫 만남 기념 레몬이에요."));
			m_state.dicUsers[user.nUserNo] = user;
			return user;
		}

		private Gift NewGift(int a_nRewardType, int a_nAmount, string a_strMessage)
		{
			Gift gift = new Gift();
			gift.nGiftNo = m_state.nNextGiftNo++;
			gift.nRewardType = a_nRewardType;
			gift.nAmount = a_nAmount;
			gift.strMessage = a_strMessage;
			gift.strSender = "운영자";
			gift.strEndDt = DateTime.Now.AddDays(30).ToString("yyyy-MM-dd HH:mm:ss");
			return gift;
		}

		private User FindUser(int a_nUserNo)
		{
			User user;
			return m_state.dicUsers.TryGetValue(a_nUserNo, out user) ? user : null;
		}

		// 0 레몬(ug), 1 캐시(ug2), 2 골드(ug3), 10 아이템
		private static int Balance(User a_user, int a_nCurrency)
		{
			return a_nCurrency == 0 ? a_user.nLemon : a_nCurrency == 1 ? a_user.nCash : a_user.nGold;
		}

		private static void Credit(User a_user, int a_nType, int a_nAmount)
		{
			switch (a_nType)
			{
				case 0: a_user.nLemon += a_nAmount; break;
				case 1: a_user.nCash += a_nAmount; break;
				case 2: a_user.nGold += a_nAmount; break;
				case 10:
					if (!a_user.ltItems.Contains(a_nAmount))
					{
						a_user.ltItems.Add(a_nAmount);
					}
					break;
			}
		}

		private static string RewardText(int a_nType, int a_nAmount)
		{
			return a_nType == 0 ? "레몬 " + a_nAmount + "개" : a_nType == 1 ? "캐시 " + a_nAmount : a_nType == 2 ? "골드 " + a_nAmount + "개" : "아이템";
		}

		private string UserDataXml(User a_user)
		{
			return "<usdt><ug>" + a_user.nLemon + "</ug><ug2>" + a_user.nCash + "</ug2><ug3>" + a_user.nGold + "</ug3><bo>" + (a_user.bBannerOff ? 1 : 0) + "</bo><gc>" + a_user.ltGifts.Count
				+ "</gc><uis>" + string.Join("`", a_user.ltItems) + "</uis><ues>" + string.Join("`", a_user.ltEvents) + "</ues><uaps></uaps></usdt>";
		}

		private static string GiftXml(Gift a_gift)
		{
			return "<gift><UserGiftNo>" + a_gift.nGiftNo + "</UserGiftNo><EndDt>" + a_gift.strEndDt + "</EndDt><Message>" + a_gift.strMessage + "</Message><RewardData>" + a_gift.nAmount
				+ "</RewardData><RewardExtra>" + RewardText(a_gift.nRewardType, a_gift.nAmount) + "</RewardExtra><RewardNo>0</RewardNo><RewardType>" + a_gift.nRewardType + "</RewardType><Sender>" + a_gift.strSender + "</Sender></gift>";
		}

		private static string AttendanceXml(int a_nDay)
		{
			int nType = ATTENDANCE[a_nDay - 1, 0];
			int nAmount = ATTENDANCE[a_nDay - 1, 1];
			return "<DayNo>" + a_nDay + "</DayNo><RewardType>" + nType + "</RewardType><RewardData>" + nAmount + "</RewardData><RewardExtra>" + RewardText(nType, nAmount) + "</RewardExtra>";
		}

		#endregion

		private static string Arg(Dictionary<string, string> a_dicArgs, string a_strKey, string a_strDefault = "")
		{
			string strValue;
			return a_dicArgs.TryGetValue(a_strKey, out strValue) ? strValue : a_strDefault;
		}

		private static string Field(string[] a_arFields, int a_nIndex)
		{
			return a_nIndex < a_arFields.Length ? a_arFields[a_nIndex].Trim() : string.Empty;
		}

		private static int ToInt(string a_str)
		{
			int nValue;
			return int.TryParse(a_str.Trim(), out nValue) ? nValue : 0;
		}
	}
}
