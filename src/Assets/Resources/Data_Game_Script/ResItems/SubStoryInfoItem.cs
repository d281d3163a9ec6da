/*
 * Parses one backtick-separated sub-story record: hero, name, info text, price, an extra string
 * and the tab it belongs to. strHeroName looks up the hero's name in ResManager.
 */
using UnityEngine;

public class SubStoryInfoItem : ResItem
{
	public int nSubStoryNo;
	
	public int nHeroNo;

	public string strHeroName
	{
		get {
			// This requires a HeroInfoItems entry for nHeroNo.
			return ResManager.shared().HeroInfoItems[nHeroNo].strName;
		}
	}
	
	public string strName = string.Empty;

	public string strInfo = string.Empty;

	public int nPrice;

	public string strExtra = string.Empty;

	public int nTabIndex;	//어느 탭 항목에 포함되는지

	public SubStoryInfoItem()
	{
		strResType = "SubStoryInfoItem";
	}
	
	public void FromDataString( string a_strData )
	{
		// Eight fields are read at positions 0 to 7, and nTabIndex comes from the last one.
		string[] strData = a_strData.Split('`');
		if (strData.Length > 0)
		{
			nResNo = HString.ToAtoi(strData[0], 0);
			nSubStoryNo = HString.ToAtoi(strData[1], 0);
			nHeroNo = HString.ToAtoi(strData[2], 0);
			strName = strData[3];
			strInfo = strData[4];
			nPrice = HString.ToAtoi(strData[5], 0);
			strExtra = strData[6];
			nTabIndex = HString.ToAtoi(strData[7], 0);
		}
	}
	
	public bool IsOpened ()
	{
		if (nSubStoryNo == 0)
		{
		}
		
		return false;
	}
}
