/*
 * Keeps the signed-in user's account, currency and ownership data. Account fields go to and from
 * the DataManager key/value store in LoadData and SaveData. Currencies and the owned item, event
 * and app lists arrive from a server response in FromUserDataString as backtick-separated strings,
 * which are rebuilt into lookup tables. HasItem, HasScene and HasVoice answer ownership questions
 * from those tables and the shop list. The mission methods keep per-mission counters in the store
 * under MISSON_<id>_NOW keys.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public class UserData
{
	/// <summary>
	/// Values stored in nUserAcntType.
	/// </summary>
	public const int ACCOUNT_TYPE_GUEST = 0;
	public const int ACCOUNT_TYPE_GOOGLE = 1;
	public const int ACCOUNT_TYPE_FACEBOOK = 2;

	public const int MISSION_FREE_CHARGE = 15001;
	public const int MISSION_ATT_10_DAY = 15002;
	public const int MISSION_PAGE_PEICE = 15006;

	public int nUserNo = 0;
	public int nUserMSGNo = 0;
	
	public string strUserAcntID = string.Empty;
	public int nUserAcntType = ACCOUNT_TYPE_GUEST;
	
	public bool bLogin = false;
    public string strUserLoginKey = string.Empty;
	
	public int nUserGiftCount = 0;
	public string strUserGiftItems = string.Empty;

	public int nUserGold = 0;
	public int nUserLemon = 0;
	
	public bool bBannerOff = false;
	
	public const int nDefaultSaveSlotCount = 5;
	
	/// <summary>
	/// Lookup forms of the backtick lists below. They are rebuilt by the Update methods and read by
	/// HasItem and HasEvent.
	/// </summary>
	private int[] m_userItems = null;
	private int[] m_userEvents = null;
	private HDecTree m_treeUserItems = null;
	private HDecTree m_treeUserEvents = null;
	

	private string strUserItems = string.Empty;
	private string strUserEvents = string.Empty;
	private string[] m_userApps = null;
	private string strUserApps = string.Empty;

	public int saveVersion = 0;

	public int nNewMessage = 0;

	public int userAttendanceCount = 0;

	public Dictionary<string, bool> isSkipList = new Dictionary<string, bool>();

	public List<AttendanceItem> Attlist = new List<AttendanceItem>();

	public int nUserCur2 = 0;
	public int nUserCur3 = 0;
	public int nLastSelectHero = 1;
	public bool isAttendance;

	/// <summary>
	/// Only the account, save-version and last-hero fields are read. strUserItems is not stored
	/// here, so the rebuild at the end uses whatever list is already in memory, which is empty at
	/// first.
	/// </summary>
	public void LoadData()
	{
		nUserNo = DataManager.GetInt("USER_NO");
		nUserMSGNo = DataManager.GetInt("USER_MSGNO");
		
		strUserAcntID	= DataManager.GetString("USER_ACNT_ID");
		nUserAcntType	= DataManager.GetInt("USER_ACNT_TYPE");
		
		strUserLoginKey	= DataManager.GetString("USER_LOGIN_KEY");
		
		saveVersion = DataManager.GetInt("SAVE_VERSION");
		
		// Defaults to hero 1 when the key was never saved.
		nLastSelectHero = DataManager.GetInt("LAST_SELECTHERO", 1);
		UpdateUserItems();
	}

	/// <summary>
	/// Gold, lemon and the owned lists are not written here; they come back from the server through
	/// FromUserDataString.
	/// </summary>
	public void SaveData()
	{
		DataManager.SetInt("USER_NO", nUserNo);
		DataManager.SetInt("USER_MSGNO", nUserMSGNo);
		
		DataManager.SetString("USER_ACNT_ID", strUserAcntID);
		DataManager.SetInt("USER_ACNT_TYPE", nUserAcntType);
		
		DataManager.SetString("USER_LOGIN_KEY", strUserLoginKey);
		
		DataManager.SetInt("SAVE_VERSION", saveVersion);
		
		DataManager.SetInt("LAST_SELECTHERO",nLastSelectHero);
	}

	public void FromUserDataString(string a_strUserData)
	{
		// An empty response leaves every field unchanged, as does a response with no usdt element.
		if (a_strUserData.Length < 1)
		{
			return;
		}
		
		string strUserData = HString.ParsingXml(a_strUserData, "usdt", 0, -1, string.Empty).ToString();
		if (strUserData.Length > 0)
		{
			// Tag ug fills nUserLemon, ug2 fills nUserCur2 and ug3 fills nUserGold. Missing tags
			// read as 0 through the ToAtoi fallback.
			nUserLemon = HString.ParsingXml(strUserData, "ug", 0, -1, string.Empty).ToAtoi(0);
			
			nUserCur2 = HString.ParsingXml(strUserData, "ug2", 0, -1, string.Empty).ToAtoi(0);
			
			nUserGold = HString.ParsingXml(strUserData, "ug3", 0, -1, string.Empty).ToAtoi(0);
			// The banner is off only when bo is exactly 1.
			bBannerOff = HString.ParsingXml(strUserData, "bo", 0, -1, string.Empty).ToAtoi(0) == 1 ? true : false;
			
			nUserGiftCount = HString.ParsingXml(strUserData, "gc", 0, -1, string.Empty).ToAtoi(0);			
			
			strUserItems = HString.ParsingXml(strUserData, "uis", 0, -1, string.Empty).ToString();			
			strUserEvents = HString.ParsingXml(strUserData, "ues", 0, -1, string.Empty).ToString();			
			strUserApps = HString.ParsingXml(strUserData, "uaps", 0, -1, string.Empty).ToString();
			

			// The lookups are rebuilt before AppManager is told, so its UpdateUserInfo sees the
			// new ownership.
			UpdateUserItems();
			UpdateUserEvents();
			UpdateUserApps();
			
			if (AppManager.current != null) {
				AppManager.current.UpdateUserInfo();
			}
		}
	}


	private void UpdateUserItems()
	{
		// For example, "11001`11002" marks items 11001 and 11002 as owned. An empty list still
		// yields one empty entry, which is parsed with fallback 0.
		string[] list = strUserItems.Split('`');
		m_userItems = new int[list.Length];
		m_treeUserItems = new HDecTree();
		
		for (int i=0; i<list.Length; i++)
		{
			m_userItems[i] = HString.ToAtoi(list[i], 0);
 			m_treeUserItems.Set(true, m_userItems[i]);
		}
	}
	
	public bool HasItem(int a_nItemResNo)
	{
		// Absent numbers give null from the tree and count as not owned.
		if (m_treeUserItems.Get(a_nItemResNo) == null)
		{
			return false;
		}
		return (bool)m_treeUserItems.Get(a_nItemResNo);
	}

	/// <summary>
	/// Scans shop items of type 0 whose parameter is a "min-max" scene range; for example, "1-10"
	/// covers scenes 1 to 10. The first range holding the scene decides: a free item unlocks it,
	/// while a priced one needs that item in the user's lookup. Other formats are skipped, and no
	/// match means false.
	/// </summary>
	public bool HasScene(int a_nSceneNo)
	{
		DataManager.AppData appData = DataManager.shared().appData;
		
		for (int i=0; i<ResManager.shared().AppShopItems.Length; i++)
		{
			AppShopItem item = ResManager.shared().AppShopItems[i];
			
			if (item.nType == 0)
			{
				string[] sceneList = item.strParams.Split('-');
				if (sceneList.Length != 2)
				{
					continue;
				}

				int nMinSceneNo = HString.ToAtoi(sceneList[0], 0);
				int nMaxSceneNo = HString.ToAtoi(sceneList[1], 0);

				if (a_nSceneNo >= nMinSceneNo && a_nSceneNo <= nMaxSceneNo)
				{
					if (item.nPrice == 0)
					{
						return true;
					}
					else 
					{
						return appData.user.HasItem(item.nShopItemNo);
					}
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Same format and parsing as UpdateUserItems, applied to event numbers.
	/// </summary>
	private void UpdateUserEvents()
	{
		string[] list = strUserEvents.Split('`');
		m_userEvents = new int[list.Length];
		m_treeUserEvents = new HDecTree();
		
		for (int i=0; i<list.Length; i++)
		{
 			m_userEvents[i] = HString.ToAtoi(list[i], 0);
 			m_treeUserEvents.Set(true, m_userEvents[i]);
		}
	}
	
	public bool HasEvent(int a_nEventNo)
	{
		if (m_treeUserEvents.Get(a_nEventNo) == null)
		{
			return false;
		}
		return (bool)m_treeUserEvents.Get(a_nEventNo);
	}
	
	private void UpdateUserApps()
	{
		string[] list = strUserApps.Split('`');
		m_userApps = new string[list.Length];
		
		for (int i=0; i<list.Length; i++)
		{
			m_userApps[i] = list[i];
		}
	}

	
	/// <summary>
	/// Returns false before any server data has set the list. Otherwise, a match means CompareTo
	/// returns 0 against some entry.
	/// </summary>
	public bool HasApp(string a_strAppPkgName)
	{
		if (m_userApps == null)
		{
			return false;
		}
		
		for (int i=0; i<m_userApps.Length; i++)
		{
			if (m_userApps[i].CompareTo(a_strAppPkgName) == 0)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Item 14001 unlocks every voice. Otherwise, each owned pack from 14002 to 14006 maps to actor
	/// number pack − 14002 + 1, so 14004 matches actor 3. A matching speaker in nActor[0] returns
	/// true at once.
	/// </summary>
	public bool HasVoice(StorydataItem a_item)
	{
		if (HasItem(14001))
		{
			return true;
		}
		
		// 캐릭터별 보이스 팩 : 화자의 팩, 록산선생님은 두개 이상
		int nPackCount = 0;
		for (int i=(int)DataManager.VoicePackageIndex.GEUNWOO; i<=(int)DataManager.VoicePackageIndex.HANBIT; i++)
		{
			if (HasItem(i))
			{
				if (a_item.nActor[0] == i - (int)DataManager.VoicePackageIndex.GEUNWOO + (int)DataManager.VoiceHeroinIndex.GEUNWOO_OR_JEWUN)
				{
					return true;
				}
				nPackCount++;
			}
		}
		// Actor 11 has no pack of its own. Owning two or more per-character packs unlocks it, for
		// example 14002 and 14005.
		return (a_item.nActor[0] == (int)DataManager.VoiceHeroinIndex.LOXANNE && nPackCount >= 2);
	}
	
	/// <summary>
	/// Grouped missions count owned items in fixed ranges instead of using a stored counter. All
	/// other missions read MISSON_&lt;id&gt;_NOW, defaulting to 0.
	/// </summary>
	public int GetMissionCount(int a_nResNo)
	{
		int nNow = 0;
		
		switch (a_nResNo)
		{
			case 15003											: 
			case 15004											: 
			case 15005											: 
				// Counts how many of items 11001 to 11010 are owned, ten ids in all.
				for (int i=11001; i<=11010; i++)
				{
					if (HasItem(i))
					{
						nNow++;
					}
				}
				break;
			case MISSION_PAGE_PEICE								: 
			case 15007											: 
				// Both missions share the counter saved under 15006's key.
				nNow = DataManager.GetInt("MISSON_" + MISSION_PAGE_PEICE + "_NOW", 0);
				break;
			case 15008											: 
				// Mission 15008 always reports 0.
				break;
			case 15009											: 
			case 15010											: 
				for (int i=30001; i<=30004; i++)
				{
					if (HasItem(i))
					{
						nNow++;
					}
				}
				break;
			case 15011											: 
			case 15012											: 
				for (int i=31001; i<=31005; i++)
				{
					if (HasItem(i))
					{
						nNow++;
					}
				}
				break;
			case 15013											: 
			case 15014											: 
				// Steps by 5, checking 60005, 60010, 60015, 60020 and 60025.
				for (int i=60005; i<=60025; i+=5)
				{
					if (HasItem(i))
					{
						nNow++;
					}
				}
				break;
			default												: 
				nNow = DataManager.GetInt("MISSON_" + a_nResNo + "_NOW", 0);
				break;
			
		}
		
		return nNow;
	}
	
	public int PlusMissionCount(int a_nResNo)
	{
		// Reads the counter, adds one and writes it back, returning the new value; for example, 2
		// becomes 3. The key spelling must match GetMissionCount and ResetMissionCount.
		int nNow = DataManager.GetInt("MISSON_" + a_nResNo + "_NOW", 0) + 1;
		DataManager.SetInt("MISSON_" + a_nResNo + "_NOW", nNow);
		return nNow;
	}

	public void ResetMissionCount(int a_nResNo)
	{
		DataManager.SetInt("MISSON_" + a_nResNo + "_NOW", 0);
	}
	
	/// <summary>
	/// Resets the game save and zeroes the counters for missions 15001 to 15014. It then clears the
	/// account and currency fields and the item and event lookups, and saves the cleared account
	/// fields.
	/// </summary>
	public void ResetData()
	{
		DataManager.shared().appData.game.ResetGameData();
		for (int i=MISSION_FREE_CHARGE; i<=15014; i++)
		{
			ResetMissionCount(i);
		}
		
		nUserNo = 0;
		strUserAcntID = string.Empty;
		nUserAcntType = 0;
		strUserLoginKey = string.Empty;
		nUserGold = 0;
		nUserLemon = 0;
		strUserItems = string.Empty;
		strUserEvents = string.Empty;
		saveVersion = 0;
		m_userItems = null;
		// Fresh empty trees keep HasItem and HasEvent answering false instead of using stale
		// entries.
		m_treeUserItems = new HDecTree();
		m_treeUserEvents = new HDecTree();
		SaveData();
			
	}
}
