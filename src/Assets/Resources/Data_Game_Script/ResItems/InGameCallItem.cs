/*
 * Parses one backtick-separated call record: the hero, the scene, the start and end lines of the
 * call, and two actor numbers.
 */
using UnityEngine;

public class InGameCallItem : ResItem
{
	public int nIngameCallItemNo;

	public int nHeroNo;

	public int nScene;	//화면 인덱스

	public int nStartLine;	//시작 라인

	public int nEndLine;	//끝 라인

	/// <summary>
	/// The array always has two slots, filled from fields 6 and 7. FromDataString writes into this
	/// array rather than replacing it.
	/// </summary>
	public int[] nActorNo = new int[2];	//전화 그림
	
	public InGameCallItem()
	{
		strResType = "InGameCallItem";
	}
	
	public void FromDataString(string a_strData)
	{
		string[] strData = a_strData.Split('`');
		if (strData.Length > 0)
		{
			nResNo = HString.ToAtoi(strData[0], 0);
			nIngameCallItemNo = HString.ToAtoi(strData[1], 0);
			nHeroNo = HString.ToAtoi(strData[2], 0);
			nScene = HString.ToAtoi(strData[3], 0);
			nStartLine = HString.ToAtoi(strData[4], 0);
			nEndLine = HString.ToAtoi(strData[5], 0);
			nActorNo[0] = HString.ToAtoi(strData[6], 0);
			nActorNo[1] = HString.ToAtoi(strData[7], 0);
		}
	}
}
