// The start, lobby area: what the lobby's scene and its rooms' prefabs held beyond what the fields name
// (UILobby, UIAttendancePopup, UILovePoint, UISelectHero, UIDate, UIHero, and the share popup after a purchase).
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scene
{
	static partial void WireLobby(SuperView a_superView)
	{
		WireLobbyView(a_superView.m_objViewLobby);
		WireAttendance(a_superView.m_obgAttPopup);
		WireLovePoint(a_superView.m_objViewLovePoint);
		WireSelectHero(a_superView.m_objViewSelectHero);
		WireDate(a_superView.m_objViewDate);
		WireHero(a_superView.m_objViewHero);
		WireShareEventItem(a_superView.m_objViewPopupShareEventItem);
	}

	// the lobby: the player's avatar, the dress shop's buy/wear buttons, the room buttons, the balloon and the folder
	private static void WireLobbyView(UILobby a_lobby)
	{
		Transform root = a_lobby.transform;
		a_lobby.StandingObj = MakeActor(root, "StandingObj");
		a_lobby.MissionIcon = Child(root, "MissionIcon");
		a_lobby.BuyBtn = WiredButton(root, "BuyBtn", a_lobby.BuyDeress).gameObject;
		Child(a_lobby.BuyBtn.transform, "Price").AddComponent<Text>();
		a_lobby.WearBtn = WiredButton(root, "WearBtn", a_lobby.UseDress).gameObject;
		a_lobby.StartBtn = WiredButton(root, "StartBtn", a_lobby.OnStart).gameObject;
		a_lobby.DateBtn = WiredButton(root, "DateBtn", a_lobby.OnDateBtn).gameObject;
		WiredButton(root, "HeroBtn", a_lobby.OnHeroBtn);
		WiredButton(root, "LovePointBtn", a_lobby.ShowLovePointView);
		WiredButton(root, "MissionBtn", a_lobby.ShowMissionPopup);
		WiredButton(root, "GiftBtn", a_lobby.ShowGiftPopup);
		WiredButton(root, "PackageBtn", a_lobby.ShowPackageAdPopup);
		WiredButton(root, "GoldBtn", a_lobby.OnGoldBtn);
		WiredButton(root, "BackBtn", a_lobby.OnBackBtn);
		a_lobby.BalloonOpened = Child(root, "BalloonOpened");
		a_lobby.BalloonClosed = Child(root, "BalloonClosed");
		WiredButton(a_lobby.BalloonOpened.transform, "CloseBalloonBtn", a_lobby.OnCloseBalloonBtn);
		WiredButton(a_lobby.BalloonClosed.transform, "OpenBalloonBtn", a_lobby.OnOpenBalloonBtn);
		a_lobby.BaloonText = Child(a_lobby.BalloonOpened.transform, "BaloonText").AddComponent<Text>();
		GameObject objFolderClosed = Child(root, "ObjFolder0");
		GameObject objFolderOpened = Child(root, "ObjFolder1");
		a_lobby.ObjFolder = new GameObject[] { objFolderClosed, objFolderOpened };
		WiredButton(objFolderClosed.transform, "ShowFolderBtn", a_lobby.OnBtnShowFolder);
		WiredButton(objFolderOpened.transform, "HideFolderBtn", a_lobby.OnBtnHideFolder);

		// the dress carousel: a scroll view with UIShop ("ShopScroll"), its content, the item prefab (a button that
		// previews its dress while pressed) and the sprites of five dresses; the preview is the avatar's body
		a_lobby.ShopObject = Child(root, "ShopObject");
		GameObject objScroll = Child(a_lobby.ShopObject.transform, "ShopScroll");
		UIShop shop = objScroll.AddComponent<UIShop>();
		shop.Scroll = Child(objScroll.transform, "Content");
		objScroll.AddComponent<ScrollRect>().content = (RectTransform)shop.Scroll.transform;
		shop.Item = EngineHost.CreatePrefab("ShopItem");
		GameObject objIcon = Child(shop.Item.transform, "Icon");
		objIcon.AddComponent<Button>();
		objIcon.AddComponent<HScaleAnimation>();
		objIcon.AddComponent<Shopitem>();
		shop.SelectedSprites = new Sprite[5];
		shop.NotSelectedSprites = new Sprite[5];
		shop.Preview = Child(a_lobby.StandingObj.transform, "Body");
	}

	// the attendance board: 10 days (stamp, icon, amount), the reward icons and the toast that tells the reward
	private static void WireAttendance(UIAttendancePopup a_popup)
	{
		a_popup.Rewards = new GameObject[10];
		for (int i = 0; i < a_popup.Rewards.Length; i++)
		{
			a_popup.Rewards[i] = Child(a_popup.transform, "Day" + (i + 1));
			Child(a_popup.Rewards[i].transform, "Mark").AddComponent<HScaleAnimation>();
		}
		a_popup.RewardIcons = new Sprite[4];
		GameObject objToast = EngineHost.CreatePrefab("ImgToastItem");
		objToast.AddComponent<ToastItemManager>().RewardIcons = new Sprite[4];
		Child(objToast.transform, "Text").AddComponent<Text>();
		a_popup.ImgToastItem = objToast;
		WiredButton(a_popup.transform, "OkBtn", a_popup.OkBtn);
	}

	// five hearts of five fills each, with the percent text beside each
	private static void WireLovePoint(UILovePoint a_popup)
	{
		a_popup.LovePointBar = new GameObject[5];
		for (int i = 0; i < a_popup.LovePointBar.Length; i++)
		{
			Transform hero = Child(a_popup.transform, "Hero" + (i + 1)).transform;
			a_popup.LovePointBar[i] = Child(hero, "Bar");
			Child(hero, "Text").AddComponent<Text>();
		}
		WiredButton(a_popup.transform, "BackBtn", a_popup.OnBackBtn);
	}

	// five hero buttons; the ending, date and event panels are hidden until the start button shows one
	private static void WireSelectHero(UISelectHero a_view)
	{
		Transform root = a_view.transform;
		a_view.Btns = new Button[5];
		for (int i = 0; i < a_view.Btns.Length; i++)
			a_view.Btns[i] = WiredButton(root, "Hero" + (i + 1), Bind(a_view, i, a_view.SelectHero));
		a_view.HiddenSprites = new Sprite[2];
		WiredButton(root, "StartBtn", a_view.OnStartBtn);
		WiredButton(root, "BackBtn", a_view.OnBackBtn);
		WiredButton(root, "PlusBtn", a_view.OnPlusBtn);

		a_view.EndingPopup = Panel(root, "EndingPopup", "Ending");
		WiredButton(a_view.EndingPopup.transform, "EndingStartBtn", a_view.StarGame);
		a_view.DatePopup = Panel(root, "DatePopup", "Date");
		Transform avatar = Child(Child(a_view.DatePopup.transform, "Avatar").transform, "Actor").transform;
		Child(avatar, "Body");
		Child(avatar, "Face").AddComponent<HFrameAnimation>();
		WiredButton(a_view.DatePopup.transform, "DateStartBtn", a_view.StarGame);
		a_view.EventPopup = Panel(root, "EventPopup", "Event");
		WiredButton(a_view.EventPopup.transform, "CoupleLookBtn", a_view.UseCoupleItem);
		WiredButton(a_view.EventPopup.transform, "EventStartBtn", a_view.StarGame);
	}

	// the player and the chosen hero (their bodies preview the couple look while its button is pressed), five hero buttons,
	// the couple look's buy/wear/take off, three date replays
	private static void WireDate(UIDate a_view)
	{
		Transform root = a_view.transform;
		a_view.Actor1 = MakeActor(root, "Actor1");
		a_view.Actor2 = MakeActor(root, "Actor2");
		a_view.Previews = new GameObject[] { Child(a_view.Actor1.transform, "Body"), Child(a_view.Actor2.transform, "Body") };
		a_view.CoupleBtn = Child(root, "CoupleBtn");
		a_view.CoupleBtn.AddComponent<CoupleItem>();
		a_view.SelectBtns = new Button[5];
		for (int i = 0; i < a_view.SelectBtns.Length; i++)
			a_view.SelectBtns[i] = WiredButton(root, "Hero" + (i + 1), Bind(a_view, i, a_view.SetHero));
		a_view.SelectBtnSprites = new Sprite[10];
		a_view.CoupleSprites = new Sprite[5];
		a_view.DateSprites = new Sprite[18];
		a_view.BuyBtn = WiredButton(root, "BuyBtn", a_view.BuyDeress).gameObject;
		Child(a_view.BuyBtn.transform, "Price").AddComponent<Text>();
		a_view.WearBtn = WiredButton(root, "WearBtn", a_view.UseDress).gameObject;
		a_view.UnWearBtn = WiredButton(root, "UnWearBtn", a_view.UnUseDress).gameObject;
		a_view.DateBtns = new Button[] { WiredButton(root, "Date1", a_view.OnDate1Btn), WiredButton(root, "Date2", a_view.OnDate2Btn), WiredButton(root, "Date3", a_view.OnDate3Btn) };
		WiredButton(root, "BackBtn", a_view.OnbackBtn);
		WiredButton(root, "PlusBtn", a_view.OnPlusBtn);
	}

	// the hero, five hero buttons, two hero items (buy/wear/take off; pressed, the item shows on the hero) and the two side stories they open
	private static void WireHero(UIHero a_view)
	{
		Transform root = a_view.transform;
		a_view.Actor = MakeActor(root, "Actor");
		WiredButton(root, "Actor", a_view.TouchHero);
		a_view.SelectBtns = new Button[5];
		for (int i = 0; i < a_view.SelectBtns.Length; i++)
			a_view.SelectBtns[i] = WiredButton(root, "Hero" + (i + 1), Bind(a_view, i, a_view.SetHero));
		a_view.SelectBtnSprites = new Sprite[10];
		a_view.ItemBtnSprites = new Sprite[10];
		a_view.StoryBtnSprites = new Sprite[20];
		a_view.ItemBtns = new Button[2];
		a_view.BuyBtns = new Button[2];
		a_view.WearBtns = new Button[2];
		a_view.UnWearBtns = new Button[2];
		a_view.StoryBtns = new Button[2];
		for (int k = 0; k < 2; k++)
		{
			a_view.ItemBtns[k] = Child(root, "Item_" + (k + 1)).AddComponent<Button>();
			a_view.ItemBtns[k].gameObject.AddComponent<StoryItem>();
			a_view.BuyBtns[k] = WiredButton(root, "BuyBtn" + (k + 1), Bind(a_view, k, a_view.BuyDeress));
			Child(a_view.BuyBtns[k].transform, "Price").AddComponent<Text>();
			a_view.WearBtns[k] = WiredButton(root, "WearBtn" + (k + 1), Bind(a_view, k, a_view.UseDress));
			a_view.UnWearBtns[k] = WiredButton(root, "UnWearBtn" + (k + 1), Bind(a_view, k, a_view.UnUseDress));
		}
		a_view.StoryBtns[0] = WiredButton(root, "StoryBtn1", a_view.OnStory1Btn);
		a_view.StoryBtns[1] = WiredButton(root, "StoryBtn2", a_view.OnStory2Btn);
		WiredButton(root, "BackBtn", a_view.OnbackBtn);
		WiredButton(root, "PlusBtn", a_view.OnPlusBtn);
	}

	// the share popup after a purchase: the player and the hero
	private static void WireShareEventItem(UIPopupShareEventItem a_popup)
	{
		a_popup.Actors = new GameObject[] { MakeActor(a_popup.transform, "Actor1"), MakeActor(a_popup.transform, "Actor2") };
	}

	// a panel hidden until the code shows it, with a close button (the inspector's SetActive(false))
	private static GameObject Panel(Transform a_parent, string a_strName, string a_strClose)
	{
		GameObject objPanel = Child(a_parent, a_strName);
		objPanel.SetActive(false);
		ButtonHide hide = objPanel.AddComponent<ButtonHide>();
		hide.Target = objPanel;
		WiredButton(objPanel.transform, a_strClose + "CloseBtn", hide.Call);
		return objPanel;
	}

	// a button's handler with a constant int argument, as the inspector sets it
	private static UnityAction Bind(MonoBehaviour a_target, int a_nArg, Action<int> a_handler)
	{
		ButtonIntArg call = a_target.gameObject.AddComponent<ButtonIntArg>();
		call.Target = a_target;
		call.Arg = a_nArg;
		call.Method = a_handler.Method.Name;
		return call.Call;
	}
}

// stands in for a button's inspector call with an int argument: a serialized target, method and argument (copied by Instantiate)
public class ButtonIntArg : MonoBehaviour
{
	public MonoBehaviour Target;
	public string Method;
	public int Arg;

	public void Call()
	{
		Target.GetType().GetMethod(Method, new Type[] { typeof(int) }).Invoke(Target, new object[] { Arg });
	}
}

// stands in for a button's inspector call GameObject.SetActive(false) on a panel
public class ButtonHide : MonoBehaviour
{
	public GameObject Target;

	public void Call()
	{
		Target.SetActive(false);
	}
}
