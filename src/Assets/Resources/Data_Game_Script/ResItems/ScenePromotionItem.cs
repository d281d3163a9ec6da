/*
 * Parses one backtick-separated record for a promotion tied to a hero's scene and the action it
 * triggers. strHeroName resolves the hero name through ResManager.
 */
using UnityEngine;

public class ScenePromotionItem : ResItem
{
	public const int SCENE_PROMOTION_RES_NO_START = 200000;

	public int nPromotionItemNo;

	public int nHeroNo;
	
	public string strName = string.Empty;

	public string strHeroName	
	{
		get {
			return ResManager.shared().HeroInfoItems[nHeroNo].strName;
		}
	}
	
	public int nSceneNo;
		
	public int nCheckType;
	
	public ScenePromotionItemAction action;
	
	public int nSubIndex;	//sub story 액션인 경우 유저가 선택한 항목
	
	public ScenePromotionItem()
	{
		strResType = "ScenePromotionItem";
	}
	
	public void FromDataString( string a_strData )
	{
		string[] strData = a_strData.Split('`');
		if (strData.Length > 0)
		{
			// Here field 0 is the promotion number, not the resource number; nResNo is derived
			// from it at the end.
			nPromotionItemNo = HString.ToAtoi(strData[0], 0);
			nHeroNo = HString.ToAtoi(strData[1], 0);
			nSceneNo = HString.ToAtoi(strData[2], 0);
			nCheckType = HString.ToAtoi(strData[3], 0);
			strName = strData[4];
			action = (ScenePromotionItemAction)HString.ToAtoi(strData[5], 0);
			nSubIndex = HString.ToAtoi(strData[6], 0);
			// For example, promotion 12 gives nResNo 200012.
			nResNo = nPromotionItemNo + SCENE_PROMOTION_RES_NO_START;
		}
	}
	
	public enum ScenePromotionItemAction
	{
		NONE = 0,
		PROMOTION_POPUP = 1,
		REVIEW_POPUP,
		LOVEPOINT_VIEW,
		/// <summary>
		/// The numbering jumps here, so SIDE_STORY_POPUP_VIEW is 11.
		/// </summary>
		PACKAGE_VOICE_VIEW = 10,
		SIDE_STORY_POPUP_VIEW,
	}
}
