/*
 * Keeps one game save: player-level fields plus five per-hero HeroInfo records, each serialised as
 * a tag string. OptionData is separate; it keeps the volume and push settings under their own
 * keys. SaveData builds the whole string through ToDataString, nesting each HeroInfo.ToDataString
 * inside heroitem tags, and stores it under one key. LoadData reads that key back, and
 * FromDataString reverses the steps. Both methods do nothing and return false while subStoryItem
 * is set. Tag names must match exactly between the writing and parsing methods.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class HeroInfo
{
	public int nHeroNo = 0;
	public int nLovePoint = 0;

	public int nHeroclothe = 0;
	
	public int nScene = 1;
	
	public int nLine = 1;
	
	public int nBG = 1;
	
 	public int nBGM = 1;

	/// <summary>
	/// Fixed at two slots. ToDataString joins them with commas, so {3,7} is written as "3,7".
	/// </summary>
	public int[] nHeroItem = new int[2];

	public HeroInfo(){}
	
	public void Reset()
	{
		nHeroNo = 0;
		nScene = 1;
		nLine = 1;
		nBG = 1;
		nBGM = 1;
		nLovePoint = 0;
		nHeroclothe = 0;

		// Replaces the array with a new zeroed one. Scene, line, BG and BGM go back to 1, matching
		// the field initialisers.
		nHeroItem = new int[2];
	}
	
	//int값을 스트링으로 변환
	public string ToDataString()
	{
		string strData = string.Empty;
		strData += "<nHeroNo>" + nHeroNo + "</nHeroNo>";
		strData += "<nScene>" + nScene + "</nScene>";
		strData += "<nLine>" + nLine + "</nLine>";
		strData += "<nBG>" + nBG + "</nBG>";
		strData += "<nBGM>" + nBGM + "</nBGM>";
		strData += "<nLovePoint>" + nLovePoint + "</nLovePoint>";
		string strTemp = string.Empty;
		for (int i = 0; i < nHeroItem.Length; i++)
		{
			if (i > 0)
				strTemp += ",";
			strTemp += nHeroItem[i].ToString();
		}
		strData += "<nHeroItem>" + strTemp + "</nHeroItem>";
		// Clothing is written under the tag "nHeroCloth", not under the field's own name, and
		// FromDataString reads the same tag.
		strData += "<nHeroCloth>" + nHeroclothe + "</nHeroCloth>";

		return strData;
	}
	//스트링을 int값으로 변환한다.
	public void FromDataString(string a_strData)
	{

		nHeroNo = HString.ParsingXml(a_strData, "nHeroNo", 0).ToAtoi();
		nScene = HString.ParsingXml(a_strData, "nScene", 0).ToAtoi();
		nLine = HString.ParsingXml(a_strData, "nLine", 0).ToAtoi();
		nBG = HString.ParsingXml(a_strData, "nBG", 0).ToAtoi();
		nBGM = HString.ParsingXml(a_strData, "nBGM", 0).ToAtoi();
		nLovePoint = HString.ParsingXml(a_strData, "nLovePoint", 0).ToAtoi();
		string strTemp = HString.ParsingXml(a_strData, "nHeroItem", 0).ToString();
		string[] strTempArr = strTemp.Split(',');
		// The new array starts at zero. A list with fewer than two parts fills only the leading
		// slots, so "5" becomes {5,0}, and any parts past the second are ignored.
		nHeroItem = new int[2];
		for (int i = 0; i < nHeroItem.Length; i++)
		{
			if (strTempArr.Length > i)
				nHeroItem[i] = HString.ToAtoi(strTempArr[i]);
		}
		nHeroclothe = HString.ParsingXml(a_strData, "nHeroCloth", 0).ToAtoi();
	}
}

public class OptionData
{
	
	public float BGMVolume = 1.0f;
	
	public float EffectVolume = 1.0f;
	
	public float VoiceVolume = 1.0f;
	
	public bool bPushEnable = true;
	
	public OptionData() {}
	
	public void LoadData()
	{
		// LoadData and SaveData use the same four keys. When nothing is stored, the passed
		// fallbacks give full volume and push enabled.
		BGMVolume = DataManager.GetFloat("BGM_VALUE", 1.0f);
		
		EffectVolume = DataManager.GetFloat("EFFECT_VALUE", 1.0f);
		
		VoiceVolume = DataManager.GetFloat("VOICE_VALUE", 1.0f);
		
		bPushEnable = DataManager.GetBool("PUSH_ON", true);
	}
	
	public void SaveData()
	{
		DataManager.SetFloat("BGM_VALUE", BGMVolume);
		
		DataManager.SetFloat("EFFECT_VALUE", EffectVolume);
		
		DataManager.SetFloat("VOICE_VALUE", VoiceVolume);
		
		DataManager.SetBool("PUSH_ON", bPushEnable);
	}
}

public class SaveDataItem
{
	/// <summary>
	/// Only gates the Debug.Log output of the saved or loaded string.
	/// </summary>
	bool DEBUG_MODE = false;
	
	public string strPlayerName = string.Empty;
	
	public int nHeroIndex = 1;
	
	public int nItemIndex = 0;

	public int nMovieAdsSceneCountCur = 0;

	public int nAttractionPoint = 0;
	
	public int nSceneNo = 1;
	
	public int nReplay = 1;
	
	public SubStoryInfoItem subStoryItem = null;
	
	public string strDate = string.Empty;

	public int[] nPlayerItem = new int[1];

	public bool isReplay;
	
	/// <summary>
	/// The constructor fills all five slots. The love-point methods index this array directly by
	/// hero number, so that number must be 0 to 4.
	/// </summary>
	public HeroInfo[] HeroInfos = new HeroInfo[5];

	public SaveDataItem()
	{
		for (int i = 0; i < HeroInfos.Length; i++)
		{
			HeroInfos[i] = new HeroInfo();
		}
	}
	
	public int GetLovePoint(int a_nHeroNo, bool a_bIncludeDressPoint=true)
	{
		// There is no range check, so an index outside 0 to 4 throws IndexOutOfRangeException.
		return HeroInfos[a_nHeroNo].nLovePoint;
	}
	
	public void AddLovePoint(int a_nHeroNo, int a_nLovePoint)
	{
		HeroInfos[a_nHeroNo].nLovePoint += a_nLovePoint;
	}

	public void SetLovePoint (int a_nHeroNo, int a_nLovePoint)
	{
		HeroInfos[a_nHeroNo].nLovePoint = a_nLovePoint;
	}

	public int GetAtrractionPoint(bool a_bIncludeDressPoint=true)
	{
		return nAttractionPoint;
	}

	public void SetAtrractionPoint (int a_nAttractionPoint)
	{
		nAttractionPoint = a_nAttractionPoint;
	}
	
	public void ResetGameData()
	{
		for (int i = 0; i < HeroInfos.Length; i++)
		{
			if (HeroInfos[i] != null)
			{
				HeroInfos[i].Reset();
			}
		}
		// Only the first player item slot is cleared. Player-level fields such as nSceneNo and
		// strPlayerName are left as they are.
		nPlayerItem[0] = 0;
	}
	
	public bool SaveData( bool isServer = false)
	{
		/* Sub Story 인 경우에는 저장하지 않음 */

		if (subStoryItem != null)
			return false;

      
		// The save is stamped with the current local date in year.month.day form, and that date
		// becomes part of the saved string.
		strDate = System.DateTime.Now.ToString("yyyy.MM.dd");
		string strData = ToDataString();
		DataManager.SetString("SAVE_GAME_DATA", strData);

		if (DEBUG_MODE)
			Debug.Log("SaveSlot => " + strData);

		// The server report is sent only after the local write, using the current user number.
		if (isServer)
			DataManager.shared().appData.server.ReportGameData(DataManager.shared().appData.user.nUserNo, null);

		return true;
	}
	
	public bool LoadData()
	{
		/* Sub Story 인 경우에는 불러오기 하지 않음 */

		if (subStoryItem != null)
			return false;

		string strData = DataManager.GetString("SAVE_GAME_DATA");

		// An empty stored string makes LoadData return false, leaving every field unchanged.
		if (strData.Length < 1)
			return false;

		FromDataString(strData);
		
		if (DEBUG_MODE)
			Debug.Log("LoadData => " + strData);

		return true;
	}

	//int값을 스트링으로 변환
	public string ToDataString()
	{
		// Player-level tags come first, then one pitmN tag per player item (for one item,
		// "<pitm0>…</pitm0>"), then every hero wrapped in heroitems.
		string strData = "<idx>" + nItemIndex.ToString() + "</idx><pnm>" + strPlayerName + "</pnm><hidx>" + nHeroIndex.ToString() + "</hidx><scidx>" + nSceneNo.ToString() + "</scidx><apt>" + nAttractionPoint.ToString() + "</apt><macc>" + nMovieAdsSceneCountCur.ToString() + "</macc><date>" + strDate + "</date>";

		for (int i = 0; i < nPlayerItem.Length; i++)
		{
			strData += "<pitm" + i + ">" + nPlayerItem[i] + "</pitm" + i + ">";
		}
		
		strData += "<heroitems>";

		for (int i = 0; i < HeroInfos.Length; i++)
		{
			// Writing stops at the first null slot, so heroes after it are not saved.
			if (HeroInfos[i] == null) break;

			strData += ("<heroitem>" + HeroInfos[i].ToDataString() + "</heroitem>");
		}

		strData += "</heroitems>";
		
		return strData;
	}

	//스트링을 int값으로 변환한다.
	public void FromDataString(string a_strData)
	{
		nItemIndex = HString.ParsingXml(a_strData, "idx", 0).ToAtoi();
		strPlayerName = HString.ParsingXml(a_strData, "pnm", 0).ToString();
		// A parsed hero index below 1 is raised to 1, so a stored 0 loads as 1.
		nHeroIndex = Mathf.Max(1, HString.ParsingXml(a_strData, "hidx", 0).ToAtoi());
		nSceneNo = HString.ParsingXml(a_strData, "scidx", 0).ToAtoi(1);
		nAttractionPoint = HString.ParsingXml(a_strData, "apt", 0).ToAtoi();
		nMovieAdsSceneCountCur = HString.ParsingXml(a_strData, "macc", 0).ToAtoi();
		strDate = HString.ParsingXml(a_strData, "date").ToString();
		
		for (int i = 0; i < nPlayerItem.Length; i++)
		{
			nPlayerItem[i] = HString.ParsingXml(a_strData, "pitm" + i, 0).ToAtoi();
		}
		
		string strTemp = HString.ParsingXml(a_strData, "heroitems", 0).ToString();
		List<HString> listTemp = HString.ParsingXmlAllNodes(strTemp, "heroitem", 0);
		
		// A fresh array is made on every load, so each slot gets a new HeroInfo. Slots beyond the
		// saved hero count keep their defaults, and heroitem nodes past the fifth are ignored.
		HeroInfos = new HeroInfo[5];
		for (int i = 0; i < HeroInfos.Length; i++)
		{
			if (HeroInfos[i] == null)
				HeroInfos[i] = new HeroInfo();

			if(i < listTemp.Count)
				HeroInfos[i].FromDataString( listTemp[i].ToString() );
		}
	}
}
