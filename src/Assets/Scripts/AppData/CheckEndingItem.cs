/*
 * Holds one ending-check record for a hero's scene, filled by splitting a backtick-separated
 * string into fixed positions; the constructor sets the resource type string inherited from
 * ResItem.
 */
using System;
using UnityEngine;

/// <summary>
/// 정답페이지 항목정보 아이템.
/// </summary>
public class CheckEndingItem : ResItem {
	// 식별번호
	public int nCheckEndingItemNo;
	// 영웅식별번호
	public int nHeroNo;
	// 장면번호
	public int nScene;
	public int nLineCheckEnding;
	public int nLineHappyEnding;
	public int nLineBadEnding;
	public int nLineNormalEnding;

	public CheckEndingItem() {
		strResType = "CheckEndingItem";
	}

	/// <summary>
	/// 데이터 문자열로부터 설정.
	/// </summary>
	/// <param name="a_strData">데이터</param>
	public void FromDataString(string a_strData) {
		string[] strItemSets = a_strData.Split('`');
		if(strItemSets.Length <= 0) {
			return;
		}
		// Fields are read by position: 0 resource number, 1 item number, 2 hero, 3 scene, then 4
		// to 7 the check, happy, bad and normal ending lines.
		nResNo = HString.ToAtoi(strItemSets[0]);
		nCheckEndingItemNo = HString.ToAtoi(strItemSets[1]);
		nHeroNo = HString.ToAtoi(strItemSets[2]);
		nScene = HString.ToAtoi(strItemSets[3]);
		nLineCheckEnding = HString.ToAtoi(strItemSets[4]);
		nLineHappyEnding = HString.ToAtoi(strItemSets[5]);
		nLineBadEnding = HString.ToAtoi(strItemSets[6]);
		nLineNormalEnding = HString.ToAtoi(strItemSets[7]);
	}
}
