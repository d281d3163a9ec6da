/*
 * Tests the story player end to end by sending typed commands through Game ("tap", "click",
 * "type", "key", "wait") and asserting on the screen dump that "look" returns. Most tests reach
 * the story in one of two ways. ToPrologue goes through the main view's start button. ToScene
 * writes a hero's scene and love points into App.game and pushes the game view. NextUntil,
 * Question, Click and NextUntilBacklog move the story on and read the screen. Assertions check the
 * screen text, the DataManager keys, the user's items and gold, and the clips loaded in
 * SoundManager. The last tests build bare GameObjects and step the animation components frame by
 * frame, without the story.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J31-J44: the story player UIGame (prologue, hero scenes, choices, hints, endings)
public class GameTests
{
	/// <summary>
	/// DataManager.shared() is read on every access instead of being cached. Tests such as the hint
	/// and backlog ones restart the game partway through, so each access follows whatever the
	/// restarted game holds.
	/// </summary>
	private static DataManager.AppData App
	{
		get { return DataManager.shared().appData; }
	}

	// new game from the main view: the prologue starts with the name entry
	private static void ToPrologue()
	{
		Game.ToMain();
		Game.Do("tap UIMain.OnStartBtn");
		// The start button may raise an alert first. It is tapped only when the dump lists it, so
		// the helper works whether or not the alert appears.
		if (Game.Do("look").Contains("popups: UIPopupAlert"))
			Game.Do("tap UIPopupAlert.OnBtnOK");
		Game.WaitForScreen("NamePopup/NameBox");
	}

	// a hero's scene as the lobby's hero selection starts it (UISelectHero.StarGame) after the prologue
	private static void ToScene(int a_nHero, int a_nScene, int a_nLovePoint = 0)
	{
		Game.ToMain();
		SaveDataItem game = App.game;
		game.strPlayerName = "지우";
		foreach (HeroInfo hero in game.HeroInfos)
		{
			hero.nScene = a_nScene;
			hero.nLine = 1;
		}
		game.HeroInfos[a_nHero - 1].nLovePoint = a_nLovePoint;
		// isReplay is false, so finishing the scene counts toward the route and moves nScene on.
		game.isReplay = false;
		game.nHeroIndex = a_nHero;
		game.SaveData(false);
		SuperView.current.PushGameView();
		// The game view is ready once the dialog text node appears in the dump.
		Game.WaitForScreen("Dialog/DialogText");
	}

	// taps "next" until the screen shows the text
	private static string NextUntil(string a_strText)
	{
		// Each of the up to 40 rounds reads the screen before tapping. If the text is already
		// showing, nothing is tapped, and the matching dump is returned for the caller to assert
		// on.
		for (int i = 0; i < 40; ++i)
		{
			string strScreen = Game.Do("look");
			if (strScreen.Contains(a_strText))
				return strScreen;
			Game.Do("tap UIGame.OnNextBtn");
			Game.Do("wait 0.1");
		}
		// Assert.Fail throws, so the return below is never reached. The failure message carries
		// the last screen.
		Assert.Fail("never shown: " + a_strText + "\n" + Game.Do("look"));
		return null;
	}

	[Fact]
	public void ProloguePlaysLinesWithNamesBackgroundsAndSoundsToTheLobby()
	{
		ToPrologue();
		Game.Do("type NameBox 지우");
		Game.Do("tap UIGame.SetName");

		// The name typed into NameBox has to appear inside the line, which shows that the player
		// name is substituted into the script.
		string strScreen = NextUntil("나, 지우! 오늘부터 마법학교 1학년이야!");
		Assert.Contains("Dialog/NameText: \"지우\"", strScreen);
		Assert.NotNull(UIGame.current.BG.sprite);
		NextUntil("NameText: \"근우\"");
		// The line is waited for, not read once, because the dialog text is typed out over time
		// (see the TYTPING_SPEED option below).
		Game.WaitForScreen("DialogText: \"신입생 대표가 입학식에 지각이라니. 배짱 한번 좋군.\"", 5f);
		Assert.Equal("bgm1", SoundManager.current.BGM.clip.name);
		Assert.Equal("vp1_05", SoundManager.current.Voice.clip.name);

		// The prologue ends on the hero selection, and backing out of it leads to the lobby. By
		// then every hero is at scene 2.
		NextUntil("views: UISelectHero");
		Game.Do("tap UISelectHero.OnBackBtn");
		NextUntil("views: UILobby");
		Assert.All(App.game.HeroInfos, hero => Assert.Equal(2, hero.nScene));
		Assert.Equal("지우", App.game.strPlayerName);
	}

	// the choice line, typed out, with its answers
	private static string Question(string a_strQuestion)
	{
		// The hint button shows up together with the choice. After it appears, the full question
		// text is waited for, then a short pause follows before the screen is read.
		NextUntil("SelectObj/HintBtn/Btn");
		Game.WaitForScreen("DialogText: \"" + a_strQuestion + "\"", 5f);
		Game.Do("wait 0.3");
		return Screen();
	}

	private static string Screen()
	{
		return Game.Do("look");
	}

	/// <summary>
	/// This index is 0-based over SelectObj's children, while Click's "SelectItem(Clone)#n" is
	/// 1-based. Answer(0) is the button that "#1" clicks, as J43 in LobbyTests shows with nBest +
	/// 1.
	/// </summary>
	private static Button Answer(int a_nIndex)
	{
		return UIGame.current.SelectObj.transform.GetChild(a_nIndex).GetComponent<Button>();
	}

	private static string Click(string a_strName)
	{
		string strOut = Game.Do("click " + a_strName);
		// A command that misses its target does not end in "ok". This makes the test fail right
		// away instead of going on against an unchanged screen.
		Assert.EndsWith("ok", strOut.Trim());
		Game.Do("wait 0.3");
		return Screen();
	}

	[Fact]
	public void NameEntryRefusesAnInvalidNameAndGivesTheDefaultForAnEmptyOne()
	{
		ToPrologue();
		// A name with "!" is refused. The alert appears and the name popup stays up. An empty name
		// then falls back to the default name.
		Game.Do("type NameBox 지우!!");
		Game.Do("tap UIGame.SetName");
		Game.WaitForScreen("8자까지 지을 수 있어요", 2f);
		string strScreen = Screen();
		Assert.Contains("NamePopup/NameBox", strScreen);
		Game.Do("tap UIPopupAlert.OnBtnOK");

		Game.Do("type NameBox ");
		Game.Do("tap UIGame.SetName");
		Assert.Equal("이설", App.game.strPlayerName);
		Assert.DoesNotContain("NamePopup", NextUntil("나, 이설! 오늘부터 마법학교 1학년이야!"));
	}

	[Fact]
	public void AChoiceJumpsToItsLineAndItsLovePointsCountAtTheSceneEnd()
	{
		ToScene(1, 2);
		// The choice is made first, and its love points are checked later.
		App.game.nAttractionPoint = 40;
		Question("검술 대회 파트너, 나랑 해 줄래?");
		Click("SelectItem(Clone)#3");
		Game.WaitForScreen("DialogText: \"떡볶이? …그 정도는 얼마든지.\"", 5f);
		// The chosen answer is recorded at once under HERO1_2SELECT, but the hero's love points
		// stay 0 until the scene ends.
		Assert.Equal("3,6", DataManager.GetString("HERO1_2SELECT"));
		Assert.Equal(0, App.game.HeroInfos[0].nLovePoint);

		NextUntil("StartBtn");
		Click("StartBtn");
		NextUntil("views: UIMain");
		// Only after the scene's end are the 5 points added and the route moved from scene 2 to 3.
		Assert.Equal(5, App.game.HeroInfos[0].nLovePoint);
		Assert.Equal(3, App.game.HeroInfos[0].nScene);
	}

	[Fact]
	public void AHintAndAllHintsAreBoughtWithGoldAndMarkTheBestAnswer()
	{
		// ToScene starts a fresh game each time, so both purchases start from the same gold. The
		// single hint (51001) leaves 1000 and all hints (50002) leave 600, so the all-hints item
		// costs 400 more.
		ToScene(1, 2);
		NextUntil("SelectObj/HintBtn/Btn");
		Click("HintBtn/Btn");
		Game.WaitForScreen("근우가 원하는 답변이 무엇인지", 2f);
		Click("HintPopup/HintBtn");
		Game.WaitFor(() => App.user.HasItem(51001));
		Assert.Equal(1000, App.user.nUserGold);
		// A bought hint marks the best answer, here the first, with HintSprite and leaves the
		// others unmarked.
		Assert.Same(UIGame.current.HintSprite, Answer(0).image.sprite);
		Assert.NotSame(UIGame.current.HintSprite, Answer(1).image.sprite);
		// Once the single hint is owned, the all-hints button is no longer offered.
		Assert.DoesNotContain("HintPopup/HintsBtn", Screen());

		ToScene(2, 2);
		NextUntil("SelectObj/HintBtn/Btn");
		Click("HintBtn/Btn");
		Click("HintPopup/HintsBtn");
		Game.WaitFor(() => App.user.HasItem(50002));
		Assert.Equal(600, App.user.nUserGold);
		Assert.Same(UIGame.current.HintSprite, Answer(0).image.sprite);
		Assert.Contains("UIGame(Clone)/Topbar/GoldText: \"600\"", Screen());
	}

	[Fact]
	public void TheGuaranteedAnswerIsBoughtWithGoldAndTakesTheBestAnswer()
	{
		ToScene(1, 2);
		Question("검술 대회 파트너, 나랑 해 줄래?");
		// Clicking the first answer asks for a purchase confirmation. Confirming buys item 52001,
		// which leaves 800 gold in a fresh game, and plays that answer's line. The backlog then
		// lists that line as a chosen answer.
		Click("SelectItem(Clone)#1");
		Game.WaitForScreen("정말 구매하시겠습니까?", 2f);
		Game.Do("tap UIPopupAlert.OnBtnOK");
		Game.WaitForScreen("DialogText: \"…그래. 그럼 내일 아침 여섯 시에 보자.\"", 5f);
		Assert.True(App.user.HasItem(52001));
		Assert.Equal(800, App.user.nUserGold);
		Game.Do("tap UIGame.ShowBacklog");
		Assert.Contains("BackLogSelectItem(Clone)/GameObject/Message: \"…그래. 그럼 내일 아침 여섯 시에 보자.\"", NextUntilBacklog());
	}

	[Fact]
	public void ARivalBattleIsLostBelowTheRivalsAttractionAndTheShopButtonAsksToLeave()
	{
		ToScene(1, 2);
		Question("검술 대회 파트너, 나랑 해 줄래?");
		Click("SelectItem(Clone)#2");
		// With nAttractionPoint left at 0, the player's 0 % is below the rival's 30 %. The battle
		// is lost, RIVAL_2 stays false and the rival panel closes.
		string strScreen = NextUntil("Canvas/RivalObj(Clone)/StartBtn");
		Assert.Contains("StatusBar/Player: \"내 매력지수: 0 %\"", strScreen);
		Assert.Contains("StatusBar/Rivel: \" 매력지수: 30 %\"", strScreen);
		Click("StartBtn");
		Game.WaitForScreen("DialogText: \"한아름의 화려한 매력에 밀리고 말았다….\"", 5f);
		Assert.False(DataManager.GetBool("RIVAL_2"));
		Assert.DoesNotContain("RivalObj", Screen());
		NextUntil("DialogText: \"다음엔 꼭… 더 예쁘게 차려입고 올 거야.\"");
		Game.Do("tap UIGame.OnNextBtn");
		Game.Do("wait 1");
		// After the losing branch, the next tap must not reach the winning line.
		Assert.DoesNotContain("내 파트너는 처음부터 너였어.", Screen());
	}

	[Fact]
	public void AWonRivalBattleAndTheLovePointsOpenTheHappyEndWithItsCG()
	{
		// 30 love points for hero 1 and an attraction of 40 against the rival's 30 % win the
		// battle. That sets RIVAL_2 and leads on to the confession line, the CG item 11002 and its
		// ILLUST flag.
		ToScene(1, 2, 30);
		App.game.nAttractionPoint = 40;
		Question("검술 대회 파트너, 나랑 해 줄래?");
		Click("SelectItem(Clone)#2");
		NextUntil("Canvas/RivalObj(Clone)/StartBtn");
		Click("StartBtn");
		Game.WaitForScreen("DialogText: \"내 파트너는 처음부터 너였어.\"", 5f);
		Assert.True(DataManager.GetBool("RIVAL_2"));
		NextUntil("DialogText: \"근우의 마음은 과연….\"");
		Game.Do("tap UIGame.ShowBacklog");
		Assert.Contains("BackLogSelectItem(Clone)/GameObject/Message: \"그래. 억지로 시킬 생각은 없어.\"", NextUntilBacklog());
		// The backlog popup is closed before the story can be moved on again.
		Click("BacklogPopup(Clone)/Button");
		NextUntil("DialogText: \"…좋아해. 처음 본 그날부터.\"");
		Game.WaitFor(() => App.user.HasItem(11002));
		Assert.True(DataManager.GetBool("ILLUST_11002"));
		Assert.Equal("illust2", UIGame.current.Iillust.sprite.name);
		NextUntil("popups: UIPopupEnding");
	}

	[Fact]
	public void TheFinalSceneEndsWithTheEndingPopupAndTheEndingReward()
	{
		// Scene 20 with 170 love points reaches the ending. SKIP_SCENE_1_20 is set, hero 1's route
		// is reset to scene 2 with 0 love points, and the game view closes.
		ToScene(1, 20, 170);
		Question("(뭐라고 대답하지?)");
		Click("SelectItem(Clone)#1");
		NextUntil("DialogText: \"…좋아해. 처음 본 그날부터.\"");
		string strScreen = NextUntil("UIEndingReward");
		Assert.Contains("UIPopupEnding", strScreen);
		Assert.True(DataManager.GetBool("SKIP_SCENE_1_20"));
		Assert.Equal(2, App.game.HeroInfos[0].nScene);
		Assert.Equal(0, App.game.HeroInfos[0].nLovePoint);
		Assert.Null(UIGame.current);
	}

	[Fact]
	public void LeavingTheStoryAsksFirstThenSavesTheLineAndPops()
	{
		ToScene(1, 3);
		NextUntil("DialogText: \"어제 일은… 우리 둘만의 비밀이야.\"");
		Game.Do("key escape");
		Game.WaitForScreen("이야기를 멈추고 로비로 돌아가시겠습니까?", 2f);
		Game.Do("tap UIPopupAlert.OnBtnCancel");
		Assert.NotNull(UIGame.current);
		Game.Do("tap UIGame.OnBackBtn");
		Game.Do("tap UIPopupAlert.OnBtnOK");
		Game.WaitFor(() => UIGame.current == null);
		Assert.Equal(2, App.game.HeroInfos[0].nLine);
		Assert.Contains("<nLine>2</nLine>", DataManager.GetString("SAVE_GAME_DATA"));
		Assert.StartsWith("views: UIMain", Screen());
	}

	[Fact]
	public void AutoPlayGoesOnByItselfAndSkipFastForwardsOnlyAFinishedScene()
	{
		ToScene(1, 3);
		// On the first play of a scene the skip button is disabled.
		Assert.Contains("Btns/SkipBtn (disabled)", Screen());
		Game.Do("tap UIGame.OnBtnAutoPlay");
		// The auto-play time button is tapped three times before auto play has to finish the scene
		// by itself within the waits below.
		for (int i = 0; i < 3; ++i)
			Game.Do("tap UIGame.OnBtnAutoPlayTime");
		Game.WaitForScreen("DialogText: \"어제 일은… 우리 둘만의 비밀이야.\"", 6f);
		Game.WaitFor(() => UIGame.current == null, 15f);
		Assert.True(DataManager.GetBool("SKIP_SCENE_1_3"));

		// Finishing the scene moved hero 1 to scene 4. Setting nScene back to 3 replays the same
		// scene, now marked by SKIP_SCENE_1_3, so skip is enabled and jumps to the end.
		App.game.HeroInfos[0].nScene = 3;
		SuperView.current.PushGameView();
		Game.WaitForScreen("Dialog/DialogText", 10f);
		Click("Btns/SkipBtn");
		Game.WaitFor(() => UIGame.current == null, 3f);
		Assert.Equal(4, App.game.HeroInfos[0].nScene);
	}

	[Fact]
	public void TheScenesFinishPromotionOpensTheLovePointView()
	{
		ToScene(1, 3);
		NextUntil("popups: UILovePoint");
		Assert.Equal(4, App.game.HeroInfos[0].nScene);
	}

	[Fact]
	public void TheBacklogReplaysAFreeVoiceAsksForTheVoicePackLaterAndPlaysItOnceBought()
	{
		ToScene(1, 3);
		NextUntil("DialogText: \"…응. 약속.\"");
		Game.Do("tap UIGame.ShowBacklog");
		string strScreen = NextUntilBacklog();
		Assert.Contains("Content/BackLogItem(Clone)/Message: \"어제 일은… 우리 둘만의 비밀이야.\"", strScreen);
		Assert.Contains("Content/BackLogItem(Clone)/Name/Label: \"근우\"", strScreen);
		// The voice is stopped first, so the clip checked afterwards is the one the backlog's
		// Voice button plays.
		SoundManager.current.StopVoice();
		Click("Voice");
		Assert.Equal("va3_02", SoundManager.current.Voice.clip.name);
		Click("BacklogPopup(Clone)/Button");
		Assert.DoesNotContain("BacklogPopup", Screen());

		// Scene 4's voice is not free. The first click asks for the hero's voice pack and leads to
		// the package popup. After the purchase (OnBtnBuy 1 on the voice tab) the same click plays
		// the clip.
		ToScene(1, 4);
		NextUntil("DialogText: \"사람 많다. 손 놓치지 마.\"");
		Game.Do("tap UIGame.ShowBacklog");
		NextUntilBacklog();
		Click("Voice");
		Game.WaitForScreen("근우의 보이스 팩을 구매해야합니다", 2f);
		Game.Do("tap UIPopupAlert.OnBtnOK");
		Game.WaitForScreen("popups: UIPackagePopup", 2f);

		Click("m_btnTabVoice");
		Game.Do("tap UIPackagePopup.OnBtnBuy 1");
		Game.Do("tap UIPopupAlert.OnBtnOK");
		Game.WaitForScreen("근우 보이스 팩 (1,000 골드) (보유 중)", 3f);
		Game.Do("tap UIPackagePopup.OnBtnClose");
		Click("Voice");
		Assert.Equal("va4_02", SoundManager.current.Voice.clip.name);
		Assert.DoesNotContain("보이스 팩을 구매해야합니다", Screen());
	}

	[Fact]
	public void TheFourthScenesFinishOpensThePromotionPopupWhoseBuyAsksForGold()
	{
		ToScene(1, 4);
		Question("뭐부터 할래?");
		// Finishing scene 4 opens the promotion popup. Its buy runs into the not-enough-gold alert
		// in a fresh game, and item 14001 is not granted.
		Click("SelectItem(Clone)#1");
		NextUntil("popups: UIPromotionPopup");
		Click("BtnBuy");
		Game.Do("tap UIPopupAlert.OnBtnOK");
		Game.WaitForScreen("골드가 부족해요.", 5f);
		Assert.False(App.user.HasItem(14001));
	}

	[Fact]
	public void AFirstChoicesLovePointsOpenTheThirdScenesCGAndTheAlbumShowsIt()
	{
		// 5 love points at scene 3 are enough to unlock the scene's CG (11003). The album then
		// opens the ending popup named for that CG instead of the CG list.
		ToScene(1, 3, 5);
		NextUntil("DialogText: \"이 풍경, 너랑 같이 보고 싶었어.\"");
		Game.WaitFor(() => App.user.HasItem(11003));
		Assert.True(DataManager.GetBool("ILLUST_11003"));
		NextUntil("UIPopupEnding");
		Game.Do("tap UILovePoint.OnBackBtn");
		Game.Do("tap UIPopupEnding.OnBtnClose");
		Click("AlbumBtn");
		Click("HeroBtn1");
		Assert.DoesNotContain("CGBtns1", Click("CGBtns2"));
		Game.WaitForScreen("UIPopupEnding(Clone)/m_textName: \"근우 - 단둘이 남은 시간\"", 2f);
	}

	private static string NextUntilBacklog()
	{
		// The backlog's close button is the sign that the popup has opened. The pause lets its
		// items fill in before the screen is read.
		Game.WaitForScreen("Canvas/BacklogPopup(Clone)/Button", 2f);
		Game.Do("wait 0.3");
		return Screen();
	}

	[Fact]
	public void TheOptionsSetTheVolumesAndTheTypingSpeed()
	{
		ToScene(1, 3);
		Click("Btns/OptionBtn");
		// Typing level 1 is stored under TYTPING_SPEED, whose default is 2 when the key is absent.
		// The BGM slider sets the playing volume, and the voice slider's value is stored under
		// VOICE_VALUE.
		Game.Do("click TypingLevelBtn1");
		Game.WaitForScreen("OptionPopup/TestText: \"출력 속도 테스트 텍스트 입니다.\"", 2f);
		Assert.Equal(1, DataManager.GetInt("TYTPING_SPEED", 2));
		Game.Do("type BGMBar 0.25");
		Game.Do("type VoiceBar 0.5");
		Assert.Equal(0.25f, SoundManager.current.BGM.volume);
		Assert.Equal(0.5f, DataManager.GetFloat("VOICE_VALUE", 1f));
		Game.Do("click OptionPopup/CloseBtn");
		Assert.DoesNotContain("OptionPopup", Screen());
	}

	[Fact]
	public void FullScreenHidesTheDialogAndTheButtonsUntilTapped()
	{
		ToScene(1, 3);
		// Full screen removes the dialog and every node under Btns from the dump. Tapping FullBtn
		// brings them back.
		Game.Do("click Btns/FullScreenBtn");
		string strScreen = Screen();
		Assert.DoesNotContain("DialogText", strScreen);
		Assert.DoesNotContain("Btns/", strScreen);
		Click("FullBtn");
		strScreen = Screen();
		Assert.Contains("Dialog/DialogText", strScreen);
		Assert.Contains("Btns/BacklogBtn", strScreen);
		Assert.EndsWith("ok", Game.Do("click TrayBtn").Trim());
	}

	[Fact]
	public void ASideStoryPlaysWithItsVoicesAndLeavesTheRouteAsItWas()
	{
		Game.ToMain();
		// A side story runs from its own SaveDataItem, which holds only the sub-story entry 20001.
		// Afterwards hero 1's scene keeps the fresh game's 1, and SAVE_GAME_DATA stays empty.
		SaveDataItem data = new SaveDataItem();
		data.subStoryItem = ResManager.shared().SubStoryInfoItems.First(item => item.nResNo == 20001);
		SuperView.current.PushGameView(data);
		Game.WaitForScreen("SceneNameText", 5f);
		NextUntil("DialogText: \"이 목검… 내가 처음 검을 잡았을 때 쓰던 거야.\"");
		Assert.Equal("vs20001_02", SoundManager.current.Voice.clip.name);
		NextUntil("views: UIMain");
		Assert.Equal(1, App.game.HeroInfos[0].nScene);
		Assert.Equal(string.Empty, DataManager.GetString("SAVE_GAME_DATA"));
	}

	[Fact]
	public void ADateReplayTakesTheFirstAnswerAndKeepsTheRoute()
	{
		Game.ToMain();
		// A replay of scene 4 runs while the route is at 5. NextUntil only taps next, so the
		// replay has to get past the choice on its own. Afterwards isReplay is cleared, and the
		// scene, the love points and the skip flag are left as they were.
		App.game.HeroInfos[0].nScene = 5;
		App.game.nHeroIndex = 1;
		App.game.isReplay = true;
		App.game.nReplay = 4;
		SuperView.current.PushGameView(null);
		Game.WaitForScreen("Dialog/DialogText", 10f);
		NextUntil("DialogText: \"달다. …너처럼.\"");
		NextUntil("views: UIMain");
		Assert.False(App.game.isReplay);
		Assert.Equal(5, App.game.HeroInfos[0].nScene);
		Assert.Equal(0, App.game.HeroInfos[0].nLovePoint);
		Assert.False(DataManager.GetBool("SKIP_SCENE_1_5"));
	}

	// the story's animations (NextBtn, BG, illustrations, standings, the quake, faces), each on an object of its own
	private static GameObject Animated()
	{
		// EngineHost.Reset runs without Game.Start. The object carries both an Image and a
		// SpriteRenderer, so each alpha animation has a color to change.
		EngineHost.Reset();
		GameObject obj = new GameObject("Animated");
		obj.AddComponent<Image>();
		obj.AddComponent<SpriteRenderer>();
		return obj;
	}

	[Fact]
	public void AnAnimationWithNothingToChangeEndsAndTheNextOneRuns()
	{
		GameObject obj = Animated();
		int nEnded = 0;
		HUAlphaAnimation aniUI = obj.AddComponent<HUAlphaAnimation>();
		// The first animation of each pair starts and ends at the same values, or goes to the
		// origin the object already has. The second is queued behind it. All six callbacks have to
		// fire, and the translate ends at x = 1.
		aniUI.AlphaAnimation(1f, 1f, 1f, 0.1f, 0f, () => nEnded++);
		aniUI.AddAlphaAnimation(1f, 1f, 0f, 0.1f, 0f, () => nEnded++);
		HAlphaAnimation ani = obj.AddComponent<HAlphaAnimation>();
		ani.AlphaAnimation(1f, 1f, 1f, 0.1f, 0f, () => nEnded++);
		ani.AddAlphaAnimation(1f, 1f, 0f, 0.1f, 0f, () => nEnded++);
		HTranslateAnimation aniTrans = obj.AddComponent<HTranslateAnimation>();
		aniTrans.AddGotoAnimation(0f, 0f, 0.1f, true, 0f, 0f, () => nEnded++);
		aniTrans.AddGotoAnimation(1f, 0f, 0.1f, true, 0f, 0f, () => nEnded++);
		for (int i = 0; i < 30; i++)
			EngineHost.Frame();
		Assert.Equal(6, nEnded);
		Assert.False(aniUI.IsAnimating());
		Assert.False(ani.IsAnimating());
		Assert.Equal(1f, obj.transform.localPosition.x);
	}

	[Fact]
	public void AnAnimationOfNoDurationEndsAtOnce()
	{
		GameObject obj = Animated();
		int nEnded = 0;
		// A zero duration must still reach its end values and fire its callback within three
		// frames.
		obj.AddComponent<HUAlphaAnimation>().AlphaAnimation(0.5f, 0.5f, 0.5f, 0f, 0f, () => nEnded++);
		obj.AddComponent<HAlphaAnimation>().AlphaAnimation(0.5f, 0.5f, 0.5f, 0f, 0f, () => nEnded++);
		obj.AddComponent<HScaleAnimation>().ScaleAnimation(1f, 1f, 1f, 0f, 0f, () => nEnded++);
		for (int i = 0; i < 3; i++)
			EngineHost.Frame();
		Assert.Equal(3, nEnded);
		Assert.Equal(0.5f, obj.GetComponent<Image>().color.a);
		Assert.Equal(0.5f, obj.GetComponent<SpriteRenderer>().color.a);
		Assert.Equal(1f, obj.transform.localScale.x);
	}

	[Fact]
	public void AScaleOfTheHeightAloneGrowsToItsTarget()
	{
		GameObject obj = Animated();
		// Only the height goes from 1 to 2 over 0.2 s. It is checked to be midway after three
		// frames and exactly 2 after thirty more.
		obj.AddComponent<HScaleAnimation>().ScaleAnimation(Vector2.one, Vector2.one, new Vector2(1f, 2f), 0.2f);
		for (int i = 0; i < 3; i++)
			EngineHost.Frame();
		Assert.InRange(obj.transform.localScale.y, 1.4f, 1.6f);
		for (int i = 0; i < 30; i++)
			EngineHost.Frame();
		Assert.Equal(2f, obj.transform.localScale.y);
	}

	[Fact]
	public void AFaceShowsTheFrameSetBeforeItPlays()
	{
		EngineHost.Reset();
		GameObject obj = new GameObject("Face");
		HFrameAnimation ani = obj.AddComponent<HFrameAnimation>();
		ani.SpriteImages = new Sprite[] { new Sprite(), new Sprite() };
		// SetFrameIndex has to show frame 1's sprite on the renderer without the animation being
		// played.
		ani.SetFrameIndex(1);
		Assert.Same(ani.SpriteImages[1], obj.GetComponent<SpriteRenderer>().sprite);
	}
}
