/*
 * Holds the app-wide singleton that owns the app's data objects, plus display and platform
 * constants. shared() creates the instance on first use and sets the platform flags once. The
 * static Get/Set helpers and statistics calls all go through shared(), so any of them can trigger
 * that creation. Key/value reads and writes are forwarded to the DBItem store inside AppData.
 * AppData.LoadData and SaveData then fan out to the user, option and game objects in a fixed
 * order.
 */
using System;
using UnityEngine;



public class DataManager
{
	public const float			fCameraSize = 4.0f;
	public const float			fDevScreenWidth = 450.0f;
	public const float			fDevScreenHeight = 800.0f;
	public const bool			bFullScreenMode = true;
	
	public const int			STORE_TYPE = 0;
	
	public const int			HERO_COUNT	= 5;
	public const bool			bCheckMouse = true;
	public const bool			bCheckKeyboard = false;
	
	/// <summary>
	/// Created lazily by shared(). Stays null until the first call to shared() or to any static
	/// helper that uses it.
	/// </summary>
	private static DataManager	m_instance = null;
	
	/// <summary>
	/// Built together with the instance. Its constructor hands itself to the server object, so that
	/// link exists before any caller can reach appData.
	/// </summary>
	public AppData appData = new AppData();
	
	public static int nSystemType { get; private set; }
	public static bool bIsAndroid { get; private set; }
	public static bool bIsIOS { get; private set; }
	public static bool bIsWindows { get; private set; }
	public static bool bIsWebPlayer { get; private set; }

	private static Font fontDefault = null;
	private static Font fontBold = null;
	private static AudioClip audioButtonSound = null;
	
	public static float realtimeSinceStartup = 0.0f;

	// 대사 배우 번호 (주인공 0, 동료 1~5, 6 이상 특수캐릭터)
	public enum VoiceHeroinIndex { GEUNWOO_OR_JEWUN = 1, YOONSUNG_OR_SUMMER = 2, JAIE_OR_KEYWARD = 3, SEJUN_OR_TEACHER = 4, HANBIT_OR_ADMINSTRATER = 5, LOXANNE = 11 }
	// 캐릭터별 보이스 팩 아이템 번호 (14001 = 전체 보이스 팩)
	public enum VoicePackageIndex { GEUNWOO = 14002, YOONSUNG = 14003, JAIE = 14004, SEJUN = 14005, HANBIT = 14006 }

	/// <summary>
	/// Creation and CheckOS run once, on the first call. Later calls return the same instance.
	/// </summary>
	public static DataManager shared()
	{
		if (m_instance == null)
		{
			m_instance = new DataManager();
			
			// CheckOS runs after m_instance is assigned, so anything it triggers that calls
			// shared() gets this instance rather than building another.
			CheckOS();
		}
		return m_instance;
	}
	
	/// <summary>
	/// Clears all four platform flags, then sets the system type to 10 and the Android flag
	/// whatever OS is reported.
	/// </summary>
	private static void CheckOS()
	{	
		bIsAndroid = false;
		bIsIOS = false;
		bIsWindows = false;
		bIsWebPlayer = false;

		nSystemType = 0;

		nSystemType = 10;
			
		bIsAndroid = true;
		// The OS description is lowercased so the search for "windows" ignores case. On a match,
		// native extern calls are turned off.
		HString strSystemString = new HString(SystemInfo.operatingSystem.ToLower());

		if (strSystemString.Find("windows", 0, false) >= 0)
		{
			NativeManager.CallExternFunc = false;
		}
	}
	
	/// <summary>
	/// Loads the clip from Resources on the first call and caches it. If the load finds nothing,
	/// the field stays null and the next call tries again.
	/// </summary>
	public static AudioClip GetDefaultButtonSound ()
	{
		if (audioButtonSound == null) 
		{
			audioButtonSound = Resources.Load("Sounds/button", typeof(AudioClip)) as AudioClip;
		}
		return audioButtonSound;
	}
	/// <summary>
	/// The typed Get/Set pairs below all forward to appData.dbItem through shared(). Each Get
	/// passes its default value straight through to DBItem.
	/// </summary>
	public static bool SetString(string a_strKey, string a_strValue)
	{
		return shared().appData.dbItem.SetString(a_strKey, a_strValue);
	}
	
	public static string GetString(string a_strKey, string a_strDefaultValue = "")
	{
		return shared().appData.dbItem.GetString(a_strKey, a_strDefaultValue);
	}

	public static bool SetInt(string a_strKey, int a_nValue)
	{
		return shared().appData.dbItem.SetInt(a_strKey, a_nValue);
	}
	
	public static int GetInt(string a_strKey, int a_nDefaultValue = 0)
	{
		return shared().appData.dbItem.GetInt(a_strKey, a_nDefaultValue);
	}

	public static bool SetFloat(string a_strKey, float a_fValue)
	{
		return shared().appData.dbItem.SetFloat(a_strKey, a_fValue);
	}
	
	public static float GetFloat(string a_strKey, float a_fDefaultValue = 0.0f)
	{
		return shared().appData.dbItem.GetFloat(a_strKey, a_fDefaultValue);
	}

	public static bool SetBool(string a_strKey, bool a_bValue)
	{
		return shared().appData.dbItem.SetBool(a_strKey, a_bValue);
	}
	
	public static bool GetBool(string a_strKey, bool a_bDefaultValue = false)
	{
		return shared().appData.dbItem.GetBool(a_strKey, a_bDefaultValue);
	}
	
	/// <summary>
	/// Forwards to the server object, with an increment of 1 and an empty type unless they are
	/// given.
	/// </summary>
	public static void ReportStatistics(string a_strReportName, int a_nIncCount = 1, string a_strType = "")
	{
		shared().appData.server.ReportStatistics(a_strReportName, a_nIncCount, a_strType);
	}
	
	public static void ReportBcatsStatistics(string a_strReportName, int a_nIncCount = 1, string a_strType = "")
	{
		
		// Routes to the server's ReportRenletoStatistics, not to ReportStatistics.
		shared().appData.server.ReportRenletoStatistics(a_strReportName, a_nIncCount, a_strType);
	}
	
	/// <summary>
	/// Container for the data objects. All except resManager are created with it; resManager is
	/// left null here.
	/// </summary>
	public class AppData
	{
		public ResManager resManager;
		public AppValues appValue = new AppValues();
		public UserData user = new UserData();
		public OptionData option = new OptionData();
		public DeviceData device = new DeviceData();
		public SaveDataItem game = new SaveDataItem();
		public TmpData tmp = new TmpData();
		
		public ServerData server = new ServerData();
		
		public DBItem dbItem = new DBItem();		

		public AppData()
		{
			server.SetAppData(this);
		}
		
		/// <summary>
		/// Loads user, then option, then game. Server, device, tmp and dbItem are not loaded here.
		/// </summary>
		public void LoadData()
		{
			user.LoadData();
			option.LoadData();
			game.LoadData();
			
		}
		
		public void SaveData()
		{
			user.SaveData();
			option.SaveData();
			// game.SaveData takes false here, as it does in ResetGameData.
			game.SaveData(false);
		}

		/// <summary>
		/// Swaps in a fresh SaveDataItem and saves it at once, so the stored game data is
		/// overwritten too. Code that kept a reference to the old game object still sees that old
		/// object.
		/// </summary>
		public void ResetGameData()
		{
			game = new SaveDataItem();
			game.SaveData(false);
		}
	}
}
