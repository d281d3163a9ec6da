using System;
using UnityEngine;

/// <summary>
/// 홈화면 배너 아이템.
/// </summary>
public class EventBannerItem : ResItem {
	// 이벤트배너식별번호
	public int nEventBannerNo;
	// 이름
	public string strName = string.Empty;
	// 플래그(1:표시, 10:안드로이드만 표시, 20:ios만 표시)
	public bool bActive;
	// 파라미터
	public string strParams = string.Empty;

	public EventBannerItem() {
		strResType = "EventBannerItem";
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
		nResNo = HString.ToAtoi(strItemSets[0]);
		nEventBannerNo = HString.ToAtoi(strItemSets[1]);
		strName = strItemSets[2];
        strParams = strItemSets[4];
        int nActive = HString.ToAtoi(strItemSets[3], 0);
		if(nActive == 1) {
			bActive = true;
		} else if(DataManager.bIsAndroid && nActive == 10) {
			bActive = true;
		} else if(DataManager.bIsIOS && nActive == 20) {
			bActive = true;
		}
	}
}
