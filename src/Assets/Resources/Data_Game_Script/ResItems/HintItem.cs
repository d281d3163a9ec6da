/*
 * Parses one backtick-separated hint record into resource number, hint number, hero, scene, line
 * and price, in that order.
 */
using UnityEngine;

public class HintItem : ResItem
	{
	public int nHintItemNo;
	public int nHeroNo;
	public int nScene;
	public int nLine;
	public int nPrice;
	
	public HintItem()
	{
		strResType = "HintItem";
	}

	public void FromDataString(string a_strData)
	{
		// Positions 0 to 5 are read unconditionally, so the record must have six fields.
		string[] strData = a_strData.Split('`');
		if (strData.Length > 0)
		{
			nResNo = HString.ToAtoi(strData[0], 0);
			nHintItemNo = HString.ToAtoi(strData[1], 0);
			nHeroNo = HString.ToAtoi(strData[2], 0);
			nScene = HString.ToAtoi(strData[3], 0);
			nLine = HString.ToAtoi(strData[4], 0);
			nPrice = HString.ToAtoi(strData[5], 0);

		}
	}
}
