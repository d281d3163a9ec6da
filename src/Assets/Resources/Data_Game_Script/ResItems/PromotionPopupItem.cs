/*
 * Parses one backtick-separated popup record and turns its fifth field into a
 * PromotionPopupItemAction, the popup's button type.
 */
using UnityEngine;

public class PromotionPopupItem : ResItem
{
	public int nPopupNo;

	public string strName = string.Empty;

	public int nItemResNo;

	public PromotionPopupItemAction action;
	
	public string strExtra = string.Empty;
	
	public PromotionPopupItem()
	{
		strResType = "PromotionPopupItem";
	}
	
	public void FromDataString( string a_strData )
	{
		string[] strData = a_strData.Split('`');
		if (strData.Length > 0)
		{
			nResNo = HString.ToAtoi(strData[0], 0);
			nPopupNo = HString.ToAtoi(strData[1], 0);
			strName = strData[2];
			nItemResNo = HString.ToAtoi(strData[3], 0);
			// The integer is cast directly, so 1 gives BUY_ITEM_GOLD and 100 gives LINK_URL.
			// Values with no matching member are kept as plain numbers.
			action = (PromotionPopupItemAction)HString.ToAtoi(strData[4], 0);
			strExtra = strData[5];
		}
	}

	//팝업 버튼 타입
	public enum PromotionPopupItemAction
	{
		NONE = 0,
		BUY_ITEM_GOLD = 1,
		BUY_ITEM_IAB = 2,
		EVENT_REWARD_GOLD_FACEBOOK = 3,
		/// <summary>
		/// These members are numbered implicitly as 4, 5 and 6, following 3.
		/// </summary>
		EVENT_REWARD_GOLD_TWITTER,
		EVENT_REWARD_GOLD_KAKAOLINK,
		EVENT_REWARD_GOLD_KAKAOSTORY,
		LINK_URL = 100
	}
}
