/// <summary>
/// 아이템 번호 등 상수
/// </summary>
public class ConstValue
{
	// 아이템 번호: 일러스트 아이템 11001~, 5번 캐릭터의 첫 일러스트 = 11017 (배경 162 + 10855)
	public enum E_ITEM_NO { ILLUST_05_01 = 11017 }

	// 아이템 묶음 (아이템 번호 / 1000): 서브 스토리 60005~60025
	public enum E_ITEM_PACK { SCENE_STORY_PACK = 60 }

	// 미션 번호
	public enum E_CURRENCY_MID { FREE_CHARGE = UserData.MISSION_FREE_CHARGE }
}

// 구매 재화 (buyItem 의 ci) : 0 = 레몬(ug), 1 = 캐시(ug2), 2 = 골드(ug3)
public enum E_CURRENCY_INFO { CASH = 1, GOLD = 2 }

// 다운로드 항목 종류 (ResManager.LoadItem)
public enum E_DOWNLOAD_FROM { IMAGE = 0, AUDIO = 1 }

// 이벤트 제한 종류 (AppEventItem.nLimitType)
public enum E_LIMIT_TYPE { DAY = 2 }

// 계정 종류 (UserData.ACCOUNT_TYPE_*)
public enum E_LOGIN_TYPE { GUEST = 0, GOOGLE = 1, FACEBOOK = 2 }

// 앱 상점 아이템 종류 (AppShopItem.nType)
public enum E_SHOP_ITEM_TYPE { SCENE = 0 }

// 장면 프로모션 확인 시점 (ScenePromotionItem.nCheckType) : 1 = 장면 시작, 2 = 장면 끝
public enum REPEAT_TYPE { START = 1, FINISH = 2 }

// 팝업 버튼 번호
public enum PopupButtonIndex { Ok = 0 }

// 서버 응답코드 (rc)
public enum ResultCode { Success = 1, ShopAlreadyBuy = 102 }
