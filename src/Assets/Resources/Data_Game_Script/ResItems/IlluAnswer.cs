/*
 * Parses one backtick-separated record that ties a hero, scene, line and answer index to a price
 * and an illustration number.
 */
using UnityEngine;

public class IlluAnswer : ResItem
{
	public int nIlluAnswerNo;
	public int nHeroNo;
	public int nScene;
	public int nLine;
	public int nAnswerIndex;
	public int nPrice;
	public int nIllustNo;
	
	public IlluAnswer()
	{
		strResType = "IlluAnswer";
	}
	
	public void FromDataString(string a_strData)
	{
		// Eight fields are read by position 0 to 7, so the field order in the data must match
		// these assignments.
		string[] strData = a_strData.Split('`');
		if (strData.Length > 0)
		{
			nResNo = HString.ToAtoi(strData[0], 0);
			nIlluAnswerNo = HString.ToAtoi(strData[1], 0);
			nHeroNo = HString.ToAtoi(strData[2], 0);
			nScene = HString.ToAtoi(strData[3], 0);
			nLine = HString.ToAtoi(strData[4], 0);
			nAnswerIndex = HString.ToAtoi(strData[5], 0);
			nPrice = HString.ToAtoi(strData[6], 0);
			nIllustNo = HString.ToAtoi(strData[7], 0);
		}
	}

}
