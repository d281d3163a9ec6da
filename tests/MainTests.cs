/*
 * These tests drive the running game through text commands sent to Game.Do. They read the screen
 * dump that "look" returns and check both what it shows and the user, game and option data held by
 * DataManager. Each test starts at the main view with Game.ToMain, then clicks, taps popup
 * handlers or calls AppManager directly, and waits for the expected text before asserting. Most
 * money checks read the gold or lemon count first and then assert exact differences, so the tests
 * do not depend on the starting balance.
 */
using UnityEngine;
using Xunit;

// J10-J22: the main view, the serial novel (VzUIGame) and the popups and rooms the main view opens
public class MainTests
{
	/// <summary>
	/// Re-read from DataManager.shared() on every access instead of being cached, so each assertion
	/// sees whatever appData the manager holds at that moment, including after Game.Start
	/// relaunches in J17.
	/// </summary>
	private static DataManager.AppData App
	{
		get { return DataManager.shared().appData; }
	}

	private static string Click(string a_strName)
	{
		string strResult = Game.Do("click " + a_strName);
		// Trimming first tolerates trailing whitespace in the reply. A click the game does not
		// answer with "ok" fails here, at the step that went wrong, rather than at a later
		// assertion.
		Assert.EndsWith("ok", strResult.Trim());
		return strResult;
	}

	private static void Next(int a_nCount)
	{
		// A zero or negative count presses nothing.
		for (int i = 0; i < a_nCount; i++)
			Click("m_btnMessageBarNext");
	}

	private static void BackToMain()
	{
		// Polls until both conditions hold at once: the serial view's static instance is cleared
		// and the view list starts with UIMain.
		Game.WaitFor(() => VzUIGame.current == null && Game.Do("look").StartsWith("views: UIMain"));
	}

	[Fact]
	public void J10_MainViewShowsTheScenesGoldLemonAndBadges()
	{
		Game.ToMain();

		string strScreen = Game.Do("look");
		for (int i = 1; i <= 4; i++)
			Assert.Contains("Scene" + i + "/TextScene: \"" + i + "화\"", strScreen);
		Assert.DoesNotContain("Scene5", strScreen);
		Assert.Equal(1, UIMain.current.m_pageView.nPageCount);
		Assert.Contains("Scene1/SprCheck: \"V\"", strScreen);
		Assert.Contains("m_textGold: \"" + HString.ToMoneyString(App.user.nUserGold) + "\"", strScreen);
		Assert.Contains("m_textLemon: \"" + HString.ToMoneyString(App.user.nUserLemon) + "\"", strScreen);
		Assert.Contains("m_objGiftNew: \"NEW\"", strScreen);
		Assert.Contains("m_objEventNew: \"NEW\"", strScreen);
		// Scenes 1 and 2 start owned and 3 and 4 locked; J11 and J12 both depend on this when they
		// buy scene 3.
		Assert.True(App.user.HasScene(1) && App.user.HasScene(2));
		Assert.False(App.user.HasScene(3) || App.user.HasScene(4));
	}

	[Fact]
	public void J11_SerialScenesPlayWithChoicesPointsSceneChangeAndTheEndingPopup()
	{
		Game.ToMain();

		// 1화: next, a leave cancelled, the choice worth 10 points to ending 1
		Click("Scene1");
		Game.WaitForScreen("윤하, 방학 숙제 다 했어? 나 좀 보여 주라.");
		Click("m_btnLeave");
		Game.WaitForScreen("popups: UIPopupAlert");
		// Cancelling the leave alert keeps the scene running, so the next clicks still reach the
		// message bar.
		Game.Do("tap UIPopupAlert.OnBtnCancel");
		// the next button turned 45 degrees, with its own touch area (a square round its centre): a touch at its centre goes on
		HButton btnNext = VzUIGame.current.m_btnMessageBarNext;
		// A 40 by 40 square whose corners, with VectorTouchAreaFromCenter, are offsets from the
		// button's centre. UpdateTouchRect runs after SetRotate(45) so the area follows the turn.
		// The centre (0,0) stays inside the rotated square, so the three clicks below still
		// advance.
		btnNext.VectorTouchArea = new Vector2[] { new Vector2(-20f, -20f), new Vector2(20f, -20f), new Vector2(20f, 20f), new Vector2(-20f, 20f) };
		btnNext.VectorTouchAreaFromCenter = true;
		btnNext.SetRotate(45f);
		btnNext.UpdateTouchRect();
		Next(3);
		string strScreen = Game.Do("look");
		Assert.Contains("Select1/Text: \"숙제는 같이 하면 금방이야!\"", strScreen);
		Assert.Contains("Select2/Text: \"도현이는 혼자서도 잘해.\"", strScreen);
		// The next button is hidden while choices are up, so only a Select click can move the
		// scene on.
		Assert.False(VzUIGame.current.m_btnMessageBarNext.gameObject.activeInHierarchy);
		Click("Select1");
		Assert.Contains("같이? …진짜지? 약속했다.", Game.Do("look"));
		Next(2);
		BackToMain();
		// Scene 1's points are stored as the string "10" under a key that carries the scene
		// number.
		Assert.Equal("10", PlayerPrefs.GetString("GAME_POINT_9001_1"));
		Assert.Equal(2, App.game.nSceneNo);
		Assert.Contains("Scene2/SprCheck: \"V\"", Game.Do("look"));

		// 3화 is locked: a scene change to it leaves the check mark on 2화
		AppManager.current.OnSceneChanged(3);
		Assert.Equal(2, App.game.nSceneNo);

		// 3화 (bought): with 2화's 10 points (its choice as 1화's), 20 points reach the happy ending and its popup
		PlayerPrefs.SetString("GAME_POINT_9001_2", "10");
		// The first click on the locked scene opens the purchase popup. Only after buying and
		// closing the alert does a second click start the scene.
		Click("Scene3");
		Click("m_btnGold");
		Game.WaitForScreen("구매가 완료되었어요!");
		Game.Do("tap UIPopupAlert.OnBtnOK");
		Click("Scene3");
		Game.WaitForScreen("윤하, 불꽃놀이 시작한다!");
		Next(2);
		Click("Select2");
		Next(1);
		Assert.Contains("좋아해. 계속, 너만 보고 있었어.", Game.Do("look"));
		Next(1);
		Game.WaitForScreen("popups: VzUIPopupEnding");
		Assert.Contains("[해피 엔딩] 그해 여름, 우리는 연인이 되었다.", Game.Do("look"));
		// After the ending popup, scene 1's points key reads back as empty, so the stored points
		// are cleared.
		Assert.Equal("", PlayerPrefs.GetString("GAME_POINT_9001_1"));
		Click("m_btnClose");
		BackToMain();
		Assert.Equal(3, App.game.nSceneNo);
	}

	[Fact]
	public void J11_AnIllustrationBackgroundIsSavedToThePictureFolder()
	{
		Game.ToMain();

		Click("Scene1");
		Game.WaitForScreen("윤하, 방학 숙제 다 했어? 나 좀 보여 주라.");
		// The capture button is hidden at the start of the scene and only becomes clickable after
		// the choice below.
		Assert.False(VzUIGame.current.m_btnCaptureBG.gameObject.activeInHierarchy);
		Next(3);
		Click("Select2");
		Click("m_btnCaptureBG");
		string strFile = Application.persistentDataPath + "/Pictures/9001-1-6.png";
		Assert.True(System.IO.File.Exists(strFile));
		// The output printed during the wait must include a media scan line for exactly the saved
		// file's path.
		Assert.Contains("[media scan] " + strFile, Game.Do("wait 0.2"));
	}

	// J11: a serial line naming two actors and one face shows the first and leaves out the second
	[Fact]
	public void J11_ALineWithMoreActorsThanFacesLeavesOutTheActorWithoutAFace()
	{
		VzStoryData.StoryItem item = new VzStoryData.StoryItem();
		// Field F lists two actors while only one face is given.
		item.FromDataString("<A>2</A><B>1</B><C></C><D>1</D><E>0</E><F>1,0</F><G>서진</G><H>안녕.</H><I>1</I><J></J><K></K><L></L><M></M><N></N><O></O><P></P><Q></Q><R></R><S></S><T></T><U></U><V></V><W></W><X></X><Y></Y><Z></Z><AA></AA><AB></AB>");

		// The actor without a face is stored as -1, not dropped, so the array keeps its length of
		// two.
		Assert.Equal(new int[] { 1, -1 }, item.nVzActor);
		Assert.Equal("안녕.", item.strTalk);
	}

	[Fact]
	public void J12_AScenepackIsBoughtWithGoldAndRefusedWithoutCash()
	{
		Game.ToMain();
		int nGold = App.user.nUserGold;

		Click("Scene3");
		// The doubled backslash matches a literal backslash-n in the look output, not a line
		// break.
		Game.WaitForScreen("3화부터 4화까지\\n300 골드로 열 수 있어요.");
		Click("m_btnCash");
		Game.WaitForScreen("골드가 부족해요.");
		Game.Do("tap UIPopupAlert.OnBtnOK");
		// Confirming the refusal alert leads on to the gold shop, and scene 3 stays unbought.
		Game.WaitForScreen("popups: UIBuyGoldPopup");
		Assert.False(App.user.HasScene(3));
		Game.Do("tap UIBuyGoldPopup.OnBtnClose");

		// Scene 4 belongs to the same pack as scene 3. One 300-gold purchase unlocks both, as the
		// exact 300 drop and the two HasScene checks show.
		Click("Scene4");
		Click("m_btnGold");
		Game.WaitForScreen("구매가 완료되었어요!");
		Assert.Equal(nGold - 300, App.user.nUserGold);
		Assert.Contains("m_textGold: \"" + HString.ToMoneyString(nGold - 300) + "\"", Game.Do("look"));
		Assert.True(App.user.HasScene(3) && App.user.HasScene(4));
	}

	[Fact]
	public void J13_BuyItemAnswersEachResultCode()
	{
		Game.ToMain();
		int nGold = App.user.nUserGold;

		// Currency 0 is refused. Confirming the alert opens the gold shop, which is closed again
		// so the next alert can be matched.
		AppManager.current.BuyItem(50001, 0, null);
		Game.WaitForScreen("레몬이 부족해요.");
		Game.Do("tap UIPopupAlert.OnBtnOK");
		Game.Do("tap UIBuyGoldPopup.OnBtnClose");

		AppManager.current.BuyItem(50001, (int)E_CURRENCY_INFO.GOLD, null);
		Game.WaitForScreen("구매가 완료되었어요!");
		Game.Do("tap UIPopupAlert.OnBtnOK");
		Assert.Equal(nGold - 500, App.user.nUserGold);
		Assert.True(App.user.HasItem(50001));

		// A second purchase of an owned item, an unknown item number and currency 5 each bring
		// their own alert. The final gold check proves only the first purchase, costing 500, was
		// charged.
		AppManager.current.BuyItem(50001, (int)E_CURRENCY_INFO.GOLD, null);
		Game.WaitForScreen("이미 가지고 있는 아이템이에요.");
		Game.Do("tap UIPopupAlert.OnBtnOK");
		AppManager.current.BuyItem(99999, (int)E_CURRENCY_INFO.GOLD, null);
		Game.WaitForScreen("지금은 구매할 수 없는 아이템이에요.");
		Game.Do("tap UIPopupAlert.OnBtnOK");
		AppManager.current.BuyItem(50002, 5, null);
		Game.WaitForScreen("판매가 끝난 아이템이에요.");
		Assert.Equal(nGold - 500, App.user.nUserGold);
	}

	[Fact]
	public void J14_NewGameAsksFirstThenStartsTheStory()
	{
		Game.ToMain();
		// Setting scene 3 makes the reset to 1 observable; the cancel path must leave it
		// untouched.
		App.game.nSceneNo = 3;

		Click("StartBtn");
		Game.WaitForScreen("처음부터 다시 시작하면");
		Game.Do("tap UIPopupAlert.OnBtnCancel");
		Assert.Equal(3, App.game.nSceneNo);
		Assert.StartsWith("views: UIMain", Game.Do("look"));

		Click("StartBtn");
		Game.Do("tap UIPopupAlert.OnBtnOK");
		Game.WaitForScreen("views: UIGame, UIMain");
		Assert.Equal(1, App.game.nSceneNo);
	}

	[Fact]
	public void J15_ContinueOpensTheStoryOrTheLobbyBySavedScene()
	{
		Game.ToMain();

		// a saved game past the first scene goes on in the lobby
		App.game.HeroInfos[0] = new HeroInfo();
		App.game.HeroInfos[0].nScene = 2;
		// The save holds scene 2 while memory is set back to 1. Seeing 2 after Continue proves
		// Continue reloads the saved data.
		App.game.SaveData(false);
		App.game.HeroInfos[0].nScene = 1;
		Click("ContinueBtn");
		Game.WaitForScreen("views: UILobby, UIMain");
		Assert.Equal(2, App.game.HeroInfos[0].nScene);
		Assert.Equal(2, App.game.HeroInfos[1].nHeroNo);
		Game.Do("tap UILobby.OnBackBtn");
		Game.WaitForScreen("views: UIMain");

		// a saved game at the first scene goes on in the story
		App.game.HeroInfos[0].nScene = 1;
		App.game.SaveData(false);
		Click("ContinueBtn");
		Game.WaitForScreen("views: UIGame, UIMain");
	}

	[Fact]
	public void J16_CouponIsAskedForRefusedAndAccepted()
	{
		Game.ToMain();
		int nGold = App.user.nUserGold;

		Click("m_objCouponBtn");
		Game.WaitForScreen("popups: UIPopupCoupon");
		Click("m_btnOK");
		// An empty code is rejected before any lookup. The invalid code after it leaves gold
		// unchanged, and only the valid code adds 500.
		Game.WaitForScreen("UIPopupAlert(Clone)/m_textMessage: \"쿠폰 번호를 입력해 주세요.\"");
		Game.Do("tap UIPopupAlert.OnBtnOK");

		Game.Do("type m_inputCode NOPE123");
		Click("m_btnOK");
		Game.WaitForScreen("사용할 수 없는 쿠폰이에요.");
		Game.Do("tap UIPopupAlert.OnBtnOK");
		Assert.Equal(nGold, App.user.nUserGold);

		Game.Do("type m_inputCode welcome2026");
		Click("m_btnOK");
		Game.WaitForScreen("쿠폰이 등록되었어요!");
		Assert.Equal(nGold + 500, App.user.nUserGold);
		Assert.Contains("m_textGold: \"" + HString.ToMoneyString(nGold + 500) + "\"", Game.Do("look"));
	}

	[Fact]
	public void J17_OptionsPopupTogglesPushAndSetsVolumes()
	{
		Game.ToMain();
		bool bPush = App.option.bPushEnable;

		Click("OptionBtn");
		Game.WaitForScreen("popups: UIPopupOption");
		// Snapshot of the popup before the toggle; the screen must differ afterwards.
		string strPush = Game.Do("look");
		Click("m_btnPush");
		Assert.Equal(!bPush, App.option.bPushEnable);
		Assert.NotEqual(strPush, Game.Do("look"));
		// A slider value of 0 sets both the stored option and the live BGM source volume.
		Game.Do("tap UIPopupOption.OnSliderBGM 0");
		Assert.Equal(0f, App.option.BGMVolume);
		Assert.Equal(0f, SoundManager.current.BGM.volume);
		Click("m_btnClose");
		// An empty popup list prints as "popups:" followed directly by a newline.
		Assert.Contains("popups: \n", Game.Do("look"));

		// the next launch keeps it: the device answers what the game set
		Game.Do("wait 0.5");
		// Relaunching on the same persistent data path shows the push setting survives a restart.
		Game.Start(EngineHost.PersistentDataPath);
		Game.WaitForScreen("m_textGold");
		Game.Do("wait 2");
		Assert.Equal(!bPush, App.option.bPushEnable);
	}

	[Fact]
	public void J18_GiftBoxListsAndReceivesOneThenAll()
	{
		Game.ToMain();
		int nGold = App.user.nUserGold;
		int nLemon = App.user.nUserLemon;

		Click("GiftBtn");
		Game.WaitForScreen("1) 운영자 : 첫 만남 기념 레몬이에요. (레몬 30개)");
		Assert.Contains("0) 운영자 : 가입을 환영해요! 선물을 받아 주세요. (골드 300개)", Game.Do("look"));
		// Receiving entry 0 pays 300 gold. The wait below holds until the list is redrawn without
		// an entry at index 1.
		Game.Do("tap UIGiftPopup.OnBtnReceive 0");
		Game.WaitForScreen("골드 300개를 수령하였습니다");
		Assert.Equal(nGold + 300, App.user.nUserGold);
		Game.WaitFor(() => !Game.Do("look").Contains("1) 운영자"));

		// Receive-all takes the remaining lemon gift, leaving the empty-box message and, once
		// closed, no NEW badge on main.
		Click("m_btnReceiveAll");
		Game.WaitForScreen("아직 받은 선물이 없어요.");
		Assert.Equal(nLemon + 30, App.user.nUserLemon);
		Click("m_btnClose");
		Assert.DoesNotContain("m_objGiftNew", Game.Do("look"));
	}

	[Fact]
	public void J19_BuyGoldPopupShowsTheMoneyAndTheGoldItems()
	{
		Game.ToMain();

		Click("ChargeGoldBtn");
		Game.WaitForScreen("UIBuyGoldPopup(Clone)/m_textItems");
		string strScreen = Game.Do("look");
		// The gold shop repeats the user's gold in its own text field, formatted the same way as
		// on main.
		Assert.Contains("UIBuyGoldPopup(Clone)/m_textGold: \"" + HString.ToMoneyString(App.user.nUserGold) + "\"", strScreen);
		Assert.Contains("0) 1,000 골드 (1,100원)", strScreen);
		Assert.Contains("3) 3,000 골드 (5,500원)", strScreen);
		Click("m_btnClose");
	}

	[Fact]
	public void J21_AlbumShowsProfilesLockedAndOpenCGsAndVoices()
	{
		Game.ToMain();

		Click("AlbumBtn");
		Game.WaitForScreen("views: UIAlbum");
		Click("HeroBtn2");
		string strScreen = Game.Do("look");
		Assert.Contains("NameText: \"서윤성\"", strScreen);
		Assert.Contains("CVText: \"(CV.박지훈)\"", strScreen);
		// Before any illustration is owned, hero 2's page shows no CG buttons at all.
		Assert.DoesNotContain("CGBtns", strScreen);

		AppManager.current.AddIllust(11001);
		// Ownership is waited for rather than asserted straight away, since AddIllust is not
		// checked synchronously here.
		Game.WaitFor(() => App.user.HasItem(11001));
		Click("HeroBtn1");
		strScreen = Game.Do("look");
		Assert.Contains("CGBtns0", strScreen);
		Assert.DoesNotContain("CGBtns1", strScreen);
		Click("CGBtns0");
		Game.WaitForScreen("popups: UIPopupEnding");
		Game.Do("tap UIPopupEnding.OnBtnClose");

		Click("VoiceBtns1");
		// Waits until the voice source actually holds the expected clip, checking for null before
		// reading its name.
		Game.WaitFor(() => SoundManager.current.Voice.clip != null && SoundManager.current.Voice.clip.name == "vppv1002");
		Click("BackBtn");
		Assert.StartsWith("views: UIAlbum", Game.Do("look"));
		// Back from the hero page stays in the album; a second back returns to main.
		Click("BackBtn");
		Assert.StartsWith("views: UIMain", Game.Do("look"));
	}

	[Fact]
	public void J22_SideStoryRoomOpensOnlyOwnedStories()
	{
		Game.ToMain();

		Click("SubStoryBtn");
		// Before the coupon, side story 1 is disabled.
		Game.WaitForScreen("SubStoryBtns1 (disabled)");
		Game.Do("tap UISubStoryPopup.OnPopupClosed");

		Click("m_objCouponBtn");
		Game.Do("type m_inputCode sidestory2026");
		Click("m_btnOK");
		Game.WaitForScreen("쿠폰이 등록되었어요!");
		Game.Do("tap UIPopupAlert.OnBtnOK");
		Assert.True(App.user.HasItem(60005));
		Click("SubStoryBtn");
		Game.WaitForScreen("SubStoryBtns2 (disabled)");
		string strScreen = Game.Do("look");
		// The trailing newline ensures side story 1 is listed with no "(disabled)" suffix once
		// item 60005 is owned, while story 2 stays disabled.
		Assert.Contains("[button] UISubStoryPopup(Clone)/SubStoryBtns1\n", strScreen);
		Assert.Contains("SubStoryBtns2 (disabled)", strScreen);
		Click("SubStoryBtns1");
		Assert.Contains("DiscText: \"강근우의 은빛 목검\\n사용하시겠습니까?\"", Game.Do("look"));
		// Confirming use of the item starts the story view over main.
		Click("Popup/OKBtn");
		Game.WaitForScreen("views: UIGame, UIMain");
	}
}
