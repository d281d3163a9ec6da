using UnityEngine;
using System;

/// <summary>
/// 앱 이벤트 데이터
/// </summary>
public class AppEventItem {
	// 이벤트 번호
	public int nEventNo;
	// 이름
	public string strName = string.Empty;
	// 분류
	public string strCategory = string.Empty;
	// 종류, 1:버튼(유니티내 처리), 2: 웹페이지 링크(브라우져), 3: 텍스트
	public int nType;
	// 보상 골드
	public int nRewardGold;
	// 아이콘 URL
	private string m_strIconUrl = string.Empty;
	public string strIconUrl { get { return DataManager.shared().appData.appValue.ConvertUrl(m_strIconUrl); } }
	// 종류에 따른 파라미터, 외부사용
	public string strParams = string.Empty;
	// 종류에 따른 파라미터, 내부처리
	public string strExtra = string.Empty;
	// 누구나 1회 제한(0), 할때마다(1), 매일(2), 매주(3), 매월(4)
	public int nLimitType;
	// 한도
	public int nLimitCount;
	// 고정항목여부
	public bool bFixed;

	/// <summary>
	/// 데이터 문자열로부터 설정.
	/// </summary>
	/// <param name="a_strData">데이터</param>
	public void FromDataString(string a_strData) {
		nEventNo = HString.ParsingXml(a_strData, "EventNo").ToAtoi(0);
		strName = HString.ParsingXml(a_strData, "Name").ToString();
		strCategory = HString.ParsingXml(a_strData, "Category").ToString();
		nType = HString.ParsingXml(a_strData, "Type").ToAtoi(0);
		m_strIconUrl = HString.ParsingXml(a_strData, "IconUrl").ToString();
		strParams = HString.ParsingXml(a_strData, "Params").ToString();
		nRewardGold = HString.ParsingXml(a_strData, "RewardGold").ToAtoi(0);
		nLimitType = HString.ParsingXml(a_strData, "LimitType").ToAtoi(0);
		nLimitCount = HString.ParsingXml(a_strData, "LimitCount").ToAtoi(0);
		bFixed = (HString.ParsingXml(a_strData, "Fixed").ToAtoi(0)==0?false:true);
		strExtra = HString.ParsingXml(a_strData, "Extra").ToString();
	}
}
