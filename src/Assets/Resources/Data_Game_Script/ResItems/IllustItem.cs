/*
 * Parses one backtick-separated illustration record: number, display name, resource name, type and
 * three social event resource numbers.
 */
using UnityEngine;

public class IllustItem : ResItem
{
	public int nIllustNo;
	
	public string strName = string.Empty;
	
	public string strResName = string.Empty;

	public int nIllustType;

	public int nKakaoStoryEventResNo;
	public int nTwitterEventResNo;
	public int nFacebookEventResNo;

	/// <summary>
	/// FromDataString never sets delayTime or nIllustCount, so they keep these defaults of 2.0 and
	/// 1.
	/// </summary>
	public float delayTime = 2.0f;
	public int nIllustCount = 1;
	
	public IllustItem()
	{
		strResType = "IllustItem";
	}
	
	public void FromDataString( string a_strData )
	{
		// Eight fields are read at fixed positions 0 to 7.
		string[] strData = a_strData.Split('`');
		if (strData.Length > 0)
		{
			nResNo = HString.ToAtoi(strData[0], 0);
			nIllustNo = HString.ToAtoi(strData[1], 0);
			strName = strData[2];
			strResName = strData[3];
			nIllustType = HString.ToAtoi(strData[4], 0);
			nKakaoStoryEventResNo = HString.ToAtoi(strData[5], 0);
			nTwitterEventResNo = HString.ToAtoi(strData[6], 0);
			nFacebookEventResNo = HString.ToAtoi(strData[7], 0);
		}
	}
}
