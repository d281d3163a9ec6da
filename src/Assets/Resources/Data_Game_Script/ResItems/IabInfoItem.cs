/*
 * Parses one backtick-separated purchase record, including a comma-separated list of shop item
 * numbers and a separate iOS price string.
 */
using UnityEngine;

public class IabInfoItem : ResItem
{
	public int nIabNo;
	
	public string strIabID = string.Empty;
	
	public int nRewardGold;
	
	public int nPrice;
	
	public int[] nShopItemNo;
	
	public string strPriceIOS;
	
	public IabInfoItem()
	{
		strResType = "IabInfoItem";
	}
	
	public void FromDataString( string a_strData )
	{
		// Seven fields are read at fixed positions 0 to 6.
		string[] strData = a_strData.Split('`');
		if (strData.Length > 0)
		{
			nResNo = HString.ToAtoi(strData[0], 0);
			nIabNo = HString.ToAtoi(strData[1], 0);
			nRewardGold = HString.ToAtoi(strData[2], 0);
			nPrice = HString.ToAtoi(strData[3], 0);
			strIabID = strData[4];
			
			string strTemp = strData[5];

			// An empty field or "N" leaves nShopItemNo as it was, which is null on a new item.
			// Otherwise "3,7" yields {3, 7}.
			if (strTemp.Length > 0 && strTemp.CompareTo("N") != 0)
			{
				string[] strItemNoArray = strTemp.Split(',');
				nShopItemNo = new int[strItemNoArray.Length];
	
				for (int i = 0; i < strItemNoArray.Length; i++)
				{
					nShopItemNo[i] = HString.ToAtoi(strItemNoArray[i], 0);
				}
			}
			
			strPriceIOS = strData[6];
		}
	}
}
