/*
 * Holds one alarm entry filled from a backtick-separated record; the hero name is looked up in the
 * resource manager's hero table by hero number each time it is read.
 */
using System;
using UnityEngine;

/// <summary>
/// 알람정보 아이템.
/// </summary>
public class AlarmInfoItem : ResItem {

	// 알람식별번호
	public int nAlarmNo;
	// 영웅식별번호
	public int nHeroNo;
	// 이름
	public string strName = string.Empty;
	// 가격
	public int nPrice;
	// 영웅이름
	public string strHeroName {
		get {
			return ResManager.shared().HeroInfoItems[nHeroNo].strName;
		}
	}
	// 음성리소스명
	public string strVoiceResName = string.Empty;

	public AlarmInfoItem() {
		strResType = "AlarmInfoItem";
	}

	/// <summary>
	/// 데이터 문자열로부터 설정.
	/// </summary>
	/// <param name="a_strData">데이터</param>
	public void FromDataString(string a_strData) {
		string[] strItemSets = a_strData.Split('`');
		// Records with fewer than six fields leave every field unchanged, because indexes 0
		// through 5 are read below.
		if(strItemSets.Length < 6) {
			return;
		}
		nResNo = HString.ToAtoi(strItemSets[0]);
		nAlarmNo = HString.ToAtoi(strItemSets[1]);
		nHeroNo = HString.ToAtoi(strItemSets[2]);
		strName = strItemSets[3];
		nPrice = HString.ToAtoi(strItemSets[4]);
		strVoiceResName = strItemSets[5];
	}
}
