// The start: what the Unity scene held for the main view and the serial-novel player (VzUIGame)
// beyond what the fields name.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
	// the main view: its buttons call UIMain's handlers; the gift and event badges show "NEW"
	static partial void WireMain(SuperView a_superView)
	{
		UIMain main = a_superView.m_objViewMain;
		main.m_objCouponBtn = WiredButton(main.transform, "m_objCouponBtn", main.OnCodeBtn).gameObject;
		main.m_objAdBtn = WiredButton(main.transform, "m_objAdBtn", main.OnAdsBtn).gameObject;
		WiredButton(main.transform, "StartBtn", main.OnStartBtn);
		WiredButton(main.transform, "ContinueBtn", main.OnContinueBtn);
		WiredButton(main.transform, "OptionBtn", main.OnOptionBtn);
		WiredButton(main.transform, "GiftBtn", main.OnGiftBtn);
		WiredButton(main.transform, "ChargeGoldBtn", main.OnChargeGoldBtn);
		WiredButton(main.transform, "AlbumBtn", main.ShowAlbumView);
		WiredButton(main.transform, "SubStoryBtn", main.ShowSubStoryPopup);
		main.m_objGiftNew = Child(main.transform, "m_objGiftNew");
		main.m_objGiftNew.AddComponent<Text>().text = "NEW";
		main.m_objEventNew = Child(main.transform, "m_objEventNew");
		main.m_objEventNew.AddComponent<Text>().text = "NEW";

		// the album: five hero buttons, six voice buttons and the back button, the hero page (hidden until a hero is picked), five CG buttons with the open and locked thumbnails of five heroes, the hidden hero's two sprites
		UIAlbum album = a_superView.m_objViewAlbum;
		for (int i = 1; i <= 5; i++)
			WiredButton(album.transform, "HeroBtn" + i, Bind(album, i, album.Selecthero));
		album.VoiceBtns = new Button[6];
		for (int i = 0; i < album.VoiceBtns.Length; i++)
			album.VoiceBtns[i] = WiredButton(album.transform, "VoiceBtns" + i, Bind(album, i, album.PlayVoice));
		WiredButton(album.transform, "BackBtn", album.OnBackBtn);
		album.CGBtns = new Button[5];
		album.AlbumSumnail = new Sprite[25];
		album.AlbumSumnailLock = new Sprite[25];
		album.HiddenSprites = new Sprite[2];
		album.CharaImage = Child(album.transform, "CharaImage");
		album.CharaImage.SetActive(false);

		// the side-story room: the confirm panel (hidden), the wand and five heroes' buttons (open and locked sprites) that open it, their icons
		UISubStoryPopup subStory = a_superView.m_objViewpopupSubStory;
		subStory.SubStoryBtns = new Button[6];
		for (int i = 0; i < subStory.SubStoryBtns.Length; i++)
			subStory.SubStoryBtns[i] = WiredButton(subStory.transform, "SubStoryBtns" + i, Bind(subStory, i, subStory.ShowPopup));
		subStory.SubStorySprites = new Sprite[12];
		subStory.Icons = new Sprite[6];
		subStory.Popup = Child(subStory.transform, "Popup");
		subStory.Popup.SetActive(false);
	}

	// the serial-novel player: the actor prefab with its animations, the message bar (speech box, name, message and
	// the next button), the sprite buttons (HButton, touched where they are on the screen: next at the bar's bottom
	// right, show-message-bar in its place while the bar is hidden, capture and leave/back in the corners) and the four
	// answer bars, one under the other
	static partial void WireVzGame(SuperView a_superView)
	{
		VzUIGame game = a_superView.m_objViewVzUIGame;
		game.m_objVzActor.gameObject.SetActive(false);
		GameObject objActor = EngineHost.CreatePrefab("VzActor");
		objActor.AddComponent<HAlphaAnimation>();
		objActor.AddComponent<HScaleAnimation>();
		objActor.AddComponent<HTranslateAnimation>();
		game.m_objVzActor = objActor.AddComponent<VzActor>();

		game.m_objMessageBar = Child(game.transform, "m_objMessageBar");
		game.m_sprRenSpeechBox = Child(game.m_objMessageBar.transform, "m_sprRenSpeechBox").AddComponent<SpriteRenderer>();
		game.m_textMessageBarName = Child(game.m_objMessageBar.transform, "m_textMessageBarName").AddComponent<TMPro.TextMeshProUGUI>();
		game.m_textMessageBarMessage = Child(game.m_objMessageBar.transform, "m_textMessageBarMessage").AddComponent<TMPro.TextMeshProUGUI>();
		game.m_btnMessageBarNext.transform.SetParent(game.m_objMessageBar.transform);
		WireVzButton(game.m_btnMessageBarNext, 2.2f, -4.2f);
		WireVzButton(game.m_btnShowMessageBar, 2.2f, -4.2f);
		WireVzButton(game.m_btnCaptureBG, -2.2f, -4.2f);
		WireVzButton(game.m_btnLeave, 2.3f, 4.5f);
		WireVzButton(game.m_btnBack, -2.3f, 4.5f);

		game.m_objSelectBar = Child(game.transform, "m_objSelectBar");
		game.m_objSelectBarItems = new GameObject[VzStoryData.MAX_ANSWER_COUNT];
		game.m_btnSelectBar = new HButton[VzStoryData.MAX_ANSWER_COUNT];
		game.m_textSelectBarMessage = new TMPro.TextMeshProUGUI[VzStoryData.MAX_ANSWER_COUNT];
		for (int i = 0; i < VzStoryData.MAX_ANSWER_COUNT; i++)
		{
			game.m_objSelectBarItems[i] = Child(game.m_objSelectBar.transform, "Select" + (i + 1));
			game.m_objSelectBarItems[i].transform.localPosition = new Vector3(0f, 1.2f - 0.8f * i, 0f);
			game.m_btnSelectBar[i] = Child(game.m_objSelectBarItems[i].transform, "Button").AddComponent<HButton>();
			WireVzButton(game.m_btnSelectBar[i], 0f, 0f);
			game.m_textSelectBarMessage[i] = Child(game.m_objSelectBarItems[i].transform, "Text").AddComponent<TMPro.TextMeshProUGUI>();
		}
	}

	// an HButton: blank normal and pressed sprites (the normal one's size is its touch area) and its place in world units
	private static void WireVzButton(HButton a_button, float a_fX, float a_fY)
	{
		a_button.SpriteImages = new Sprite[2];
		for (int i = 0; i < a_button.SpriteImages.Length; i++)
			a_button.SpriteImages[i] = Sprite.Create(new Texture2D(1, 1, TextureFormat.RGBA32, false), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
		a_button.transform.localPosition = new Vector3(a_fX, a_fY, 0f);
	}
}
