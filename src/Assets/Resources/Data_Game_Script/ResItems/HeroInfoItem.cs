/*
 * Parses one backtick-separated hero record into resource number, hero number, name, happy and sad
 * end points, and last scene.
 */
using UnityEngine;

public class HeroInfoItem : ResItem
{
	public int nHeroNo;
	
	public string strName = string.Empty;
	
	public int nHappyEndPoint;
	
	public int nSadEndPoint;
	
	public int nLastScene = 20;	//사는쪽만
	
	public HeroInfoItem()
	{
		strResType = "HeroInfoItem";
	}
	
	public void FromDataString( string a_strData )
	{
		// Fields are read by fixed positions 0 to 5, so a record needs at least six fields.
		string[] strData = a_strData.Split('`');
		if (strData.Length > 0)
		{
			nResNo = HString.ToAtoi(strData[0], 0);
			nHeroNo = HString.ToAtoi(strData[1], 0);
			strName = strData[2];
			nHappyEndPoint = HString.ToAtoi(strData[3], 0);
			nSadEndPoint = HString.ToAtoi(strData[4], 0);
			nLastScene = HString.ToAtoi(strData[5], 0);
		}
	}
}
