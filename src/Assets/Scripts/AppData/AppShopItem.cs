using UnityEngine;
using System;

/// <summary>
/// 앱 인앱상품 데이터
/// </summary>
public class AppShopItem {
	// 상품 번호
	public int nShopItemNo;
	// 이름
	public string strName = string.Empty;
	// 결제 가격
	public int nPrice;
	// 해당상품 구매에 필요한 상품번호들
	public string strNeedItems = string.Empty;
	// 종류, 1:버튼(유니티내 처리), 2: 웹페이지 링크(외부브라우져)
	public int nType;
	// 종류에 따른 파라미터, 외부사용
	public string strParams = string.Empty;

	/// <summary>
	/// 데이터 문자열로부터 설정.
	/// </summary>
	/// <param name="a_strData">데이터</param>
	public void FromDataString(string a_strData) {
		nShopItemNo = HString.ParsingXml(a_strData, "ShopItemNo").ToAtoi(0);
		strName = HString.ParsingXml(a_strData, "Name").ToString();
		nPrice = HString.ParsingXml(a_strData, "Price").ToAtoi(0);
		strNeedItems = HString.ParsingXml(a_strData, "NeedItems").ToString();
		nType = HString.ParsingXml(a_strData, "Type").ToAtoi(0);
		strParams = HString.ParsingXml(a_strData, "Params").ToString();
	}
}
