/*
 * Parses one backtick-separated shop record. strHeroName looks up the hero's name in ResManager's
 * HeroInfoItems using nHeroNo.
 */
using UnityEngine;

public class ItemShopItem : ResItem
{
	public int nShopItemNo;
	
	public int nHeroNo;
	
	public string strName = string.Empty;

	public string strHeroName
	{
		get {
			// The lookup is indexed by nHeroNo, so HeroInfoItems must hold an entry for that hero
			// number when this is read.
			return ResManager.shared().HeroInfoItems[nHeroNo].strName;
		}
	}
	
	public int nPrice;

	public int nLovePoint;

	public int nAttraction;	//새로운 매력 포인트

	public string strIabID = string.Empty;

	public int nIabPrice;

	public string strExtra = string.Empty;
	
	public ItemShopItem()
	{
		strResType = "ItemShopItem";
	}
	
	public void FromDataString( string a_strData )
	{
		string[] strData = a_strData.Split('`');
		if (strData.Length > 0)
		{
			nResNo = HString.ToAtoi(strData[0], 0);
			nShopItemNo = HString.ToAtoi(strData[1], 0);
			nHeroNo = HString.ToAtoi(strData[2], 0);
			strName = strData[3];
			nPrice = HString.ToAtoi(strData[4], 0);
			nLovePoint = HString.ToAtoi(strData[5], 0);
			nAttraction = HString.ToAtoi(strData[6], 0);
			strIabID = strData[7];
			nIabPrice = HString.ToAtoi(strData[8], 0);

			// The tenth field is optional: a nine-field record keeps strExtra empty.
			if (strData.Length >= 10)
				strExtra = strData[9];
		}
	}
}
