/*
 * Describes one gold-reward event resource, filled from a single line of seven backtick-separated
 * fields.
 */
using UnityEngine;

public class GoldEventInfoItem : ResItem
{
	public int nEventNo;
	
	public string strName = string.Empty;
	
	public int nRewardGold;
	
	public int nEventType;
	
	public int nLimitCount;
	
	public string strExtra = string.Empty;
	
	public GoldEventInfoItem()
	{
		strResType = "GoldEventInfoItem";
	}
	
	public void FromDataString( string a_strData )
	{
		string[] strData = a_strData.Split('`');
		// A line with fewer than seven fields leaves every value unchanged, and fields after the
		// seventh are ignored.
		if (strData.Length >= 7)
		{
			nResNo = HString.ToAtoi(strData[0], 0);
			nEventNo = HString.ToAtoi(strData[1], 0);
			strName = strData[2];
			nRewardGold = HString.ToAtoi(strData[3], 0);
			nEventType = HString.ToAtoi(strData[4], 0);
			nLimitCount = HString.ToAtoi(strData[5], 0);
			// A literal backslash-n in the text becomes a real line break.
			strExtra = strData[6].Replace("\\n", "\n");
		}
	}
}
