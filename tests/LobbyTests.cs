/*
 * Tests the lobby and its rooms the way a returning player reaches them. The game is started, a
 * save is written into DataManager under SAVE_GAME_DATA, and the main view's continue button is
 * pressed. ToLobby can also set the server's attendance record for the logged-in user and restart
 * the game on the same data directory. Buy and BuyWithoutGold wrap the confirm-alert-share
 * sequence of a purchase and check its outcome. Each test then drives a room with click, press,
 * release and drag, and asserts on the screen dump, the user's items and gold, and the fields of
 * App.game.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J23-J30: the lobby and its rooms, reached the way a returning player reaches it: main view → Continue with a save past the prologue
public class LobbyTests
{
	/// <summary>
	/// Read anew on every access because ToLobby may restart the game.
	/// </summary>
	private static DataManager.AppData App
	{
		get { return DataManager.shared().appData; }
	}

	// the device's save as the game writes it: every hero's scene (the prologue's end leaves them at 2) and love points
	// a_nAttendedDays: the server's user has attended that many days, the last one yesterday, and the game is launched again
	private static void ToLobby(int[] a_nScenes, int[] a_nLovePoints, bool a_bCloseAttendance = true, int a_nAttendedDays = 0)
	{
		Game.ToMain();
		if (a_nAttendedDays > 0)
		{
			// The user from the first login is given a_nAttendedDays days, the last one yesterday.
			// The game is then restarted on the same persistent data path, so the device keeps its
			// account, and the main view is reached again.
			Game.Server.SetAttendance(App.user.nUserNo, a_nAttendedDays, System.DateTime.Now.AddDays(-1).ToString("yyyyMMdd"));
			Game.Start(EngineHost.PersistentDataPath);
			Game.WaitForScreen("m_textGold");
		}
		// a_nScenes and a_nLovePoints are indexed up to HeroInfos.Length, so callers pass one
		// entry per hero (five here). Heroes are numbered from 1.
		SaveDataItem save = new SaveDataItem();
		for (int i = 0; i < save.HeroInfos.Length; i++)
		{
			save.HeroInfos[i].nHeroNo = i + 1;
			save.HeroInfos[i].nScene = a_nScenes[i];
			save.HeroInfos[i].nLovePoint = a_nLovePoints[i];
		}
		DataManager.SetString("SAVE_GAME_DATA", save.ToDataString());
		Game.Do("tap UIMain.OnContinueBtn");
		Game.WaitForScreen("views: UILobby");
		Game.Do("wait 0.2");
		// By default the day's attendance board and any UIFADManager popup are closed, so tests
		// start on a bare lobby.
		if (a_bCloseAttendance)
		{
			Game.Do("tap UIAttendancePopup.OkBtn");
			if (Game.Do("look").Contains("UIFADManager"))
				Game.Do("tap UIFADManager.OnBtnClose");
		}
	}

	private static void ToLobby()
	{
		// All heroes at scene 2 with 0 love points, the state the prologue's end leaves.
		ToLobby(new int[] { 2, 2, 2, 2, 2 }, new int[5]);
	}

	// confirm the purchase, then close the "bought" alert and the share popup
	private static void Buy(string a_strButton, string a_strShared)
	{
		// Clicking the buy button must show the confirmation. After OK, the completed alert and
		// the share popup with a_strShared follow, and both are closed.
		Assert.Contains("ok", Game.Do("click " + a_strButton));
		Game.Do("wait 0.1");
		Assert.Contains("정말 구매하시겠습니까?", Game.Do("look"));
		Game.Do("tap UIPopupAlert.OnBtnOK");
		Game.WaitForScreen("구매가 완료되었어요!");
		Assert.Contains("views: UIPopupShareEventItem", Game.Do("look"));
		Assert.Contains(a_strShared, Game.Do("look"));
		Game.Do("tap UIPopupAlert.OnBtnOK");
		Game.Do("tap UIPopupShareEventItem.OnBtnClose");
		Game.Do("wait 0.2");
	}

	// a purchase the gold does not cover: the code's "not enough gold" answer, nothing bought
	private static void BuyWithoutGold(string a_strButton, int a_nResNo)
	{
		// The gold is recorded before the click, so the test can check that the refused purchase
		// leaves it unchanged and grants no item. The optional buy-gold popup is closed when it
		// appears.
		int nGold = App.user.nUserGold;
		Game.Do("click " + a_strButton);
		Game.Do("tap UIPopupAlert.OnBtnOK");
		Game.WaitForScreen("골드가 부족해요");
		Assert.False(App.user.HasItem(a_nResNo));
		Assert.Equal(nGold, App.user.nUserGold);
		Game.Do("tap UIPopupAlert.OnBtnOK");
		Game.Do("wait 0.2");
		if (Game.Do("look").Contains("popups: UIBuyGoldPopup"))
			Game.Do("tap UIBuyGoldPopup.OnBtnClose");
	}

	[Fact]
	public void J23_LobbyShowsAttractionBalloonFolderGiftAndMissionIcons()
	{
		ToLobby();

		string strScreen = Game.Do("look");
		// A fresh lobby shows 0% attraction, one of three balloon lines and no mission icon.
		Assert.Contains("UserPointText: \"0%\"", strScreen);
		Assert.Matches("BaloonText: \"(오늘도 와 줬구나!|보고 싶었어.*|새 이야기가 기다리고 있어!)\"", strScreen);
		Assert.False(UILobby.current.MissionIcon.activeSelf);

		// the lobby updates again with the mission icon hidden
		Assert.DoesNotContain("error:", Game.Do("click CloseBalloonBtn"));
		// Closing the balloon hides its text. The gift badge shows the user's gift count, which is
		// above 0.
		Assert.DoesNotContain("BaloonText", Game.Do("look"));
		Assert.Contains("GiftNum: \"" + App.user.nUserGiftCount + "\"", Game.Do("look"));
		Assert.True(App.user.nUserGiftCount > 0);
		Game.Do("click OpenBalloonBtn");
		Assert.Contains("BaloonText", Game.Do("look"));

		Game.Do("click ShowFolderBtn");
		// The folder's open state is stored under SHOW_LOBBY_FOLDER.
		Assert.True(DataManager.GetBool("SHOW_LOBBY_FOLDER", false));
		Assert.Contains("HideFolderBtn", Game.Do("look"));
		Game.Do("click HideFolderBtn");
		Assert.Contains("ShowFolderBtn", Game.Do("look"));

		Game.Do("click BackBtn");
		Game.Do("wait 0.2");
		Assert.Contains("views: UIMain", Game.Do("look"));
	}

	[Fact]
	public void J24_FirstLoginOfTheDayShowsTheAttendanceBoardOnce()
	{
		// The attendance board is left open. Day 1 is stamped (mark alpha 1) and day 2 is not. The
		// gift badge already shows one more than App.user's count.
		ToLobby(new int[] { 2, 2, 2, 2, 2 }, new int[5], false);

		string strScreen = Game.Do("look");
		Assert.Contains("popups: UIAttendancePopup", strScreen);
		Assert.Contains("Day1/Text: \"100\"", strScreen);
		Assert.Contains("Day10/Text: \"1000\"", strScreen);
		Assert.Contains("GiftNum: \"" + (App.user.nUserGiftCount + 1) + "\"", strScreen);
		UIAttendancePopup popup = GameObject.Find("UIPopupAttendance(Clone)").GetComponent<UIAttendancePopup>();
		Assert.Equal(1f, popup.Rewards[0].transform.FindChild("Mark").GetComponent<Image>().color.a);
		Assert.Equal(0f, popup.Rewards[1].transform.FindChild("Mark").GetComponent<Image>().color.a);
		Game.WaitForScreen("골드 100개을 획득했습니다!", 3f);
		Assert.Empty(App.user.Attlist);

		// Once closed, the board does not return when the lobby is entered again on the same day.
		Game.Do("tap UIAttendancePopup.OkBtn");
		Assert.DoesNotContain("UIAttendancePopup", Game.Do("look"));
		if (Game.Do("look").Contains("UIFADManager"))
			Game.Do("tap UIFADManager.OnBtnClose");
		Game.Do("click BackBtn");
		Game.Do("wait 0.2");
		Game.Do("tap UIMain.OnContinueBtn");
		Game.WaitForScreen("views: UILobby");
		Game.Do("wait 0.2");
		Assert.DoesNotContain("UIAttendancePopup", Game.Do("look"));
	}

	// the 10th day's stamp counts for the 10-day attendance mission, not for the free charge
	[Fact]
	public void J24_TheTenthDayCountsForTheTenDayAttendanceMission()
	{
		// Nine days attended, the last yesterday, makes today the tenth: Rewards[9] is stamped.
		// That day counts once for MISSION_ATT_10_DAY and not for MISSION_FREE_CHARGE.
		ToLobby(new int[] { 2, 2, 2, 2, 2 }, new int[5], false, 9);

		UIAttendancePopup popup = GameObject.Find("UIPopupAttendance(Clone)").GetComponent<UIAttendancePopup>();
		Assert.Equal(1f, popup.Rewards[9].transform.FindChild("Mark").GetComponent<Image>().color.a);
		Assert.Equal(1, App.user.GetMissionCount(UserData.MISSION_ATT_10_DAY));
		Assert.Equal(0, App.user.GetMissionCount(UserData.MISSION_FREE_CHARGE));
	}

	[Fact]
	public void J25_DressShopWearsBuysAndSharesDresses()
	{
		ToLobby();
		int nGold = App.user.nUserGold;

		// Drags scroll the shop by the given offset. Pressing an item's icon previews its body on
		// the standing figure until release.
		Game.Do("drag ShopScroll -220");
		Assert.Contains("ItemText: \"여름 교복\"", Game.Do("look"));
		Assert.Contains("BuyBtn/Price: \"300\"", Game.Do("look"));
		Game.Do("press ShopItem_3/Icon");
		Assert.Contains("StandingObj/Body: a_body2", Game.Do("look"));
		Game.Do("release");
		Assert.Contains("StandingObj/Body: a_body0", Game.Do("look"));
		Buy("BuyBtn", "여름 교복 구입!");
		// A bought dress is worn at once. Both purchases together cost 800, so after the 300
		// uniform the second dress costs 500. Owning them raises the attraction to 45% and lights
		// one mission.
		Assert.Equal(30001, App.game.nPlayerItem[0]);
		Game.Do("drag ShopScroll -220");
		Buy("BuyBtn", "무도회 드레스 구입!");
		Assert.Equal(30002, App.game.nPlayerItem[0]);
		Assert.Equal(nGold - 800, App.user.nUserGold);
		Assert.True(App.user.HasItem(30001) && App.user.HasItem(30002));
		string strScreen = Game.Do("look");
		Assert.Contains("UserPointText: \"45%\"", strScreen);
		Assert.Contains("MissionIcon: \"1\"", strScreen);

		Game.Do("drag ShopScroll 660");
		BuyWithoutGold("BuyBtn", 30004);

		Game.Do("drag ShopScroll -440");
		Game.Do("click WearBtn");
		Assert.Equal(30001, App.game.nPlayerItem[0]);
		Game.Do("drag ShopScroll 220");
		Game.Do("click WearBtn");
		// The last wear click leaves nPlayerItem[0] at 0, so no dress is worn.
		Assert.Equal(0, App.game.nPlayerItem[0]);
	}

	[Fact]
	public void J26_StartOffersARestartOnlyForTheCurrentHerosFinishedRoute()
	{
		// hero 1 finished the route (past the last scene), hero 2 is at scene 5
		ToLobby(new int[] { 21, 5, 2, 2, 2 }, new int[5]);

		// the date room makes hero 2 current; hero 2's route is not finished: on to the hero selection
		Game.Do("click DateBtn");
		Game.Do("wait 0.2");
		Game.Do("click Hero2");
		Game.Do("click BackBtn");
		Game.Do("wait 0.2");
		Game.Do("click StartBtn");
		Game.Do("wait 0.2");
		Assert.Contains("views: UISelectHero", Game.Do("look"));
		Assert.Equal(5, App.game.HeroInfos[1].nScene);
		Game.Do("click BackBtn");
		Game.Do("wait 0.2");

		// hero 1 current: restart offered; cancel keeps the route, OK resets it and starts the story
		Game.Do("click DateBtn");
		Game.Do("wait 0.2");
		Game.Do("click Hero1");
		Game.Do("click BackBtn");
		Game.Do("wait 0.2");
		Game.Do("click StartBtn");
		Game.Do("wait 0.1");
		Assert.Contains("새로 시작하시겠습니까?", Game.Do("look"));
		Game.Do("tap UIPopupAlert.OnBtnCancel");
		// Cancel keeps hero 1 at 21. OK resets only hero 1 to scene 1 and starts the story, and
		// hero 2 stays at 5.
		Assert.Equal(21, App.game.HeroInfos[0].nScene);
		Game.Do("click StartBtn");
		Game.Do("tap UIPopupAlert.OnBtnOK");
		Game.WaitForScreen("views: UIGame");
		Assert.Equal(1, App.game.HeroInfos[0].nScene);
		Assert.Equal(5, App.game.HeroInfos[1].nScene);
	}

	[Fact]
	public void J27_SelectHeroShowsEndingDateAndEventPanelsAndStartsTheEpisode()
	{
		// Each hero's start opens the panel its scene calls for: the ending panel for hero 1 at
		// 20, the date panel for hero 2 at 6, the couple-look event for hero 3 at 14, and the
		// episode for hero 4 at 3.
		ToLobby(new int[] { 20, 6, 14, 3, 2 }, new int[] { 85, 0, 0, 0, 0 });
		Game.Do("click StartBtn");
		Game.Do("wait 0.2");

		Game.Do("click StartBtn");
		// 85 love points show as 50%, on the same scale J28 checks.
		Assert.Contains("EndingPopup/LovePoint: \"호감도 50%\"", Game.Do("look"));
		Game.Do("click EndingCloseBtn");
		Game.Do("click Hero2");
		Game.Do("click StartBtn");
		string strScreen = Game.Do("look");
		Assert.Contains("DatePopup/Okay: \"필요 마력 : 30%\"", strScreen);
		Assert.Contains("DatePopup/Now: \"현재 마력 : 0%\"", strScreen);
		Game.Do("click DateCloseBtn");
		Game.Do("click Hero3");
		Game.Do("click StartBtn");
		Assert.Contains("EventPopup/Text: \"재이와 커플룩을 입고\\n이야기를 진행하시겠습니까?\"", Game.Do("look"));
		Game.Do("click EventCloseBtn");

		Game.Do("click Hero4");
		Assert.Contains("TitleTxt: \"3화:둘만의 비밀\"", Game.Do("look"));
		Game.Do("click StartBtn");
		Game.WaitForScreen("views: UIGame");
		Assert.DoesNotContain("UISelectHero", Game.Do("look"));
		Assert.Equal(4, App.game.nHeroIndex);
		Assert.False(App.game.isReplay);
	}

	[Fact]
	public void J28_LovePointsShowEachHerosShareOfTheHappyEndingCappedAt100()
	{
		// The shown share is love points over 170, capped at 100. 85 shows 50%, 34 shows 20%, 17
		// shows 10%, and 200 is capped at 100%.
		ToLobby(new int[] { 2, 2, 2, 2, 2 }, new int[] { 85, 34, 200, 0, 17 });

		Game.Do("click LovePointBtn");
		Game.Do("wait 0.1");
		string strScreen = Game.Do("look");
		Assert.Contains("popups: UILovePoint", strScreen);
		Assert.Contains("Hero1/Text: \"50%\"", strScreen);
		Assert.Contains("Hero2/Text: \"20%\"", strScreen);
		Assert.Contains("Hero3/Text: \"100%\"", strScreen);
		Assert.Contains("Hero4/Text: \"0%\"", strScreen);
		Assert.Contains("Hero5/Text: \"10%\"", strScreen);
		Game.Do("click BackBtn");
		Assert.DoesNotContain("UILovePoint", Game.Do("look"));
	}

	[Fact]
	public void J29_DateRoomBuysAndWearsACoupleLookAndReplaysTheDate()
	{
		ToLobby();
		Game.Do("click DateBtn");
		Game.Do("wait 0.2");
		string strScreen = Game.Do("look");
		// The couple look costs 800, and Date3 is disabled until it is worn. Pressing the couple
		// button previews the hero's body until release.
		Assert.Contains("BuyBtn/Price: \"800\"", strScreen);
		Assert.Contains("Date3 (disabled)", strScreen);
		Game.Do("press CoupleBtn");
		Assert.Contains("Actor2/Body: b_body1", Game.Do("look"));
		Game.Do("release");
		Assert.Contains("Actor2/Body: b_body0", Game.Do("look"));

		Game.Do("click Hero2");
		Buy("BuyBtn", "윤성 커플룩 구입!");
		Assert.True(App.user.HasItem(31002));
		// Buying hero 2's couple look (31002) wears it on both hero 2 and the player. That
		// disables Date1 and enables Date3. UnWear and Wear toggle nHeroclothe between 0 and
		// 31002.
		Assert.Equal(31002, App.game.HeroInfos[1].nHeroclothe);
		Assert.Equal(31002, App.game.nPlayerItem[0]);
		strScreen = Game.Do("look");
		Assert.Contains("UnWearBtn", strScreen);
		Assert.Contains("Date1 (disabled)", strScreen);
		Assert.DoesNotContain("Date3 (disabled)", strScreen);
		Game.Do("click UnWearBtn");
		Assert.Equal(0, App.game.HeroInfos[1].nHeroclothe);
		Game.Do("click WearBtn");
		Assert.Equal(31002, App.game.HeroInfos[1].nHeroclothe);

		Game.Do("click Hero3");
		BuyWithoutGold("BuyBtn", 31003);

		Game.Do("click Hero2");
		// Date3 replays scene 14 as hero 2, with isReplay set.
		Game.Do("click Date3");
		Game.WaitForScreen("views: UIGame");
		Assert.True(App.game.isReplay);
		Assert.Equal(14, App.game.nReplay);
		Assert.Equal(2, App.game.nHeroIndex);
	}

	[Fact]
	public void J30_HeroRoomShowsProfilesBuysHeroItemsAndOpensTheirSideStories()
	{
		ToLobby();
		Game.Do("click HeroBtn");
		Game.Do("wait 0.2");
		string strScreen = Game.Do("look");
		// Hero 1's profile lists two items priced 400 and 600. Its side stories are disabled, and
		// so is hero 5.
		Assert.Contains("NameText: \"강근우\"", strScreen);
		Assert.Contains("CVText: \"(CV.김도윤)\"", strScreen);
		Assert.Contains("BuyBtn1/Price: \"400\"", strScreen);
		Assert.Contains("BuyBtn2/Price: \"600\"", strScreen);
		Assert.Contains("StoryBtn1 (disabled)", strScreen);
		Assert.Contains("Hero5 (disabled)", strScreen);
		Game.Do("press Item_2");
		Assert.Contains("ItemLayer: b_objet2", Game.Do("look"));
		Game.Do("release");
		Assert.DoesNotContain("ItemLayer", Game.Do("look"));

		Buy("BuyBtn1", "은빛 목검 구입!");
		Buy("BuyBtn2", "검술부 도복 구입!");
		// Owning both items sets both nHeroItem entries to 1 and enables both side stories.
		// UnWearBtn1 clears only the first entry.
		Assert.True(App.user.HasItem(32001) && App.user.HasItem(32002));
		Assert.Equal(new int[] { 1, 1 }, App.game.HeroInfos[0].nHeroItem);
		strScreen = Game.Do("look");
		Assert.DoesNotContain("StoryBtn1 (disabled)", strScreen);
		Assert.DoesNotContain("StoryBtn2 (disabled)", strScreen);
		Game.Do("click UnWearBtn1");
		Assert.Equal(0, App.game.HeroInfos[0].nHeroItem[0]);
		Assert.Contains("WearBtn1", Game.Do("look"));

		Game.Do("click Hero2");
		strScreen = Game.Do("look");
		Assert.Contains("NameText: \"서윤성\"", strScreen);
		Assert.Contains("StoryBtn1 (disabled)", strScreen);
		BuyWithoutGold("BuyBtn2", 32004);

		Game.Do("click Hero1");
		Game.Do("click StoryBtn2");
		Game.WaitForScreen("views: UIGame");
		// The second story button starts side story 20013 in the game view.
		Assert.Equal(20013, UIGame.current.gameData.subStoryItem.nResNo);
	}

	// J43: the route's end as a player reaches it from the lobby: every scene of hero 1 has its script; scenes 15-19
	// with the hinted answers (the date panel at 16), then the final scene's panel, past scene 20 to the ending reward
	[Fact]
	public void J43_TheRoutePlaysFromTheLobbyPastScene20ToTheEndingReward()
	{
		// the love of the best answers of scenes 2-14 with no date passed
		ToLobby(new int[] { 15, 2, 2, 2, 2 }, new int[] { 110, 0, 0, 0, 0 });
		// Every scene of hero 1's route, 2 to 20, has to load before the run starts. Typing speed
		// 1 then keeps each scene within the loop's 30 rounds.
		for (int n = 2; n <= 20; n++)
			Assert.NotNull(StoryManager.LoadStory(n, 1));
		DataManager.SetInt("TYTPING_SPEED", 1);
		for (int nScene = 15; nScene <= 20; nScene++)
		{
			Game.Do("click UILobby(Clone)/StartBtn");
			Game.Do("wait 0.2");
			Game.Do("click UISelectHero(Clone)/StartBtn");
			if (nScene == 16)
			{
				// Scene 16 opens the date panel, which needs 90%. Scene 20 opens the ending panel,
				// whose love share comes from the answers taken in scenes 15 to 19.
				Assert.Contains("DatePopup/Okay: \"필요 마력 : 90%\"", Game.Do("look"));
				Game.Do("click DateStartBtn");
			}
			if (nScene == 20)
			{
				Assert.Contains("EndingPopup/LovePoint: \"호감도 94%\"", Game.Do("look"));
				Game.Do("click EndingStartBtn");
			}
			Game.WaitForScreen("Dialog/DialogText");
			for (int i = 0; i < 30 && UIGame.current != null; i++)
			{
				// An answer whose sprite is HintSprite is taken as the best and clicked,
				// converting the 0-based child index to the 1-based "#n". When no answer is marked
				// or the choice is hidden, the story moves on instead. The round loop ends when
				// the game view closes.
				Transform select = UIGame.current.SelectObj.transform;
				int nBest = -1;
				for (int k = 0; k < 4 && select.gameObject.activeSelf; k++)
					if (select.GetChild(k).GetComponent<Button>().image.sprite == UIGame.current.HintSprite)
						nBest = k;
				Game.Do(nBest < 0 ? "click ShowNextBtn" : "click SelectItem(Clone)#" + (nBest + 1));
				Game.Do("wait 0.1");
			}
			Assert.Null(UIGame.current);
			// Every finished scene below 20 moves hero 1 on by one. After scene 20 the route is
			// reset instead.
			if (nScene < 20)
				Assert.Equal(nScene + 1, App.game.HeroInfos[0].nScene);
		}
		string strScreen = Game.Do("look");
		Assert.Contains("UIEndingReward(Clone)/m_textMessage: \"근우 해피 엔딩 달성을 축하해요!", strScreen);
		Assert.Contains("UIPopupEnding(Clone)/m_textName: \"근우 - 졸업 무도회\"", strScreen);
		// The ending reward returns hero 1 to scene 2 with 0 love points, as in GameTests'
		// final-scene test.
		Assert.Equal(2, App.game.HeroInfos[0].nScene);
		Assert.Equal(0, App.game.HeroInfos[0].nLovePoint);
	}
}
