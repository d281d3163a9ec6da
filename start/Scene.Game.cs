// The start, story player area: what UIGame's prefab held beyond its fields' placeholders
// (the game's own components on its parts, array lengths, template prefabs, buttons wired to handlers).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scene
{
	/// <summary>
	/// Builds UIGame's parts, templates and button wiring under its transform. It ends by posting a
	/// replacement for EngineHost.ScreenObjects that also lists the scene Canvas's children while a
	/// game is current.
	/// </summary>
	static partial void WireGame(SuperView a_superView)
	{
		UIGame game = a_superView.m_objViewGame;
		Transform root = game.transform;

		// parts that carry the game's own components
		game.View = Part(root, "View", typeof(HTranslateAnimation));
		game.SceneInfo = Part(root, "SceneInfo", typeof(Animator), typeof(SceneInfoManager));
		// TitleImgs gets five empty slots. The other sprite arrays below also get only their
		// lengths, with null entries.
		SceneInfoManager sceneInfo = game.SceneInfo.GetComponent<SceneInfoManager>();
		sceneInfo.TitleImgs = new Sprite[5];
		game.BG = Part(root, "BG", typeof(SpriteRenderer), typeof(HAlphaAnimation)).GetComponent<SpriteRenderer>();
		game.Iillust = Part(root, "Iillust", typeof(SpriteRenderer), typeof(HAlphaAnimation)).GetComponent<SpriteRenderer>();
		game.StadingObj = Part(root, "StadingObj", typeof(HAlphaAnimation), typeof(HScaleAnimation));
		// StadingObj holds the Left and Right actors and a Shadow. The player's own actor is made
		// with the root as parent and gets its own alpha animation.
		MakeActor(game.StadingObj.transform, "Left");
		MakeActor(game.StadingObj.transform, "Right");
		Part(game.StadingObj.transform, "Shadow");
		game.PlayerStanding = MakeActor(root, "PlayerStanding");
		game.PlayerStanding.AddComponent<HAlphaAnimation>();
		// NextBtn is made under the root and moved under Dialog once Dialog exists further down.
		game.NextBtn = Part(root, "NextBtn", typeof(Image), typeof(HUAlphaAnimation)).GetComponent<Image>();
		game.Topbar = Part(root, "Topbar", typeof(TopViewManager));
		game.Topbar.GetComponent<TopViewManager>().GoldText = Part(game.Topbar.transform, "GoldText", typeof(Text)).GetComponent<Text>();

		// sprite sets (on, off / time modes / name boxes / voice icons / speed buttons / skip)
		game.AutoPlaySprites = new Sprite[2];
		game.AutoPlayTimeSprites = new Sprite[4];
		game.NameBoxImgs = new Sprite[4];
		game.Icons = new Sprite[2];
		game.SpeedSprites = new Sprite[10];
		game.SkipSprites = new Sprite[2];
		game.MsgImages = new Sprite[2];
		game.Calleffects = new Sprite[3];

		// effects: templates, except the past-scene overlay (10) that is a part of the view
		game.Effects = new GameObject[11];
		for (int i = 0; i < 10; ++i)
			game.Effects[i] = EngineHost.CreatePrefab("Effect" + i);
		// Prefab names follow the index, so Effects[6] is the Effect6 prefab and gets
		// PrologProfileManager.
		game.Effects[6].AddComponent<PrologProfileManager>();
		game.Effects[10] = Part(root, "PastEffect");
		game.Effects[10].SetActive(false);

		// templates that UIGame instantiates
		game.SelectItem = EngineHost.CreatePrefab("SelectItem");
		// The template carries a Button, so the copies UIGame instantiates from it carry one too.
		game.SelectItem.AddComponent<Button>();
		game.IllustObj = EngineHost.CreatePrefab("IllustObj");
		game.RivalObj = EngineHost.CreatePrefab("RivalObj");
		game.PlusEffect = EngineHost.CreatePrefab("PlusEffect");
		game.KatalkObj = EngineHost.CreatePrefab("KatalkObj");
		game.BackLogPopup = EngineHost.CreatePrefab("BacklogPopup");
		Part(game.BackLogPopup.transform, "Button", typeof(Button));
		// Each Part call returns its object, so the nesting builds Scroll View, then Viewport,
		// then Content with a vertical layout.
		Part(Part(Part(game.BackLogPopup.transform, "Scroll View", typeof(ScrollRect)).transform, "Viewport").transform, "Content", typeof(VerticalLayoutGroup));
		// Both backlog line templates share BacklogLine's name row. The plain one adds a Message
		// text directly. The select one nests its Message in a layout group with size fitters.
		game.BackLogItem = BacklogLine("BackLogItem");
		Part(game.BackLogItem.transform, "Message", typeof(Text));
		game.BackLogSelectItem = BacklogLine("BackLogSelectItem");
		Part(Part(game.BackLogSelectItem.transform, "GameObject", typeof(VerticalLayoutGroup), typeof(ContentSizeFitter)).transform, "Message", typeof(Text), typeof(ContentSizeFitter));

		// what the parts hold, and the buttons wired in the scene
		game.SceneNameText = Part(game.SceneInfo.transform, "SceneNameText", typeof(Text)).GetComponent<Text>();
		game.SceneNumText = Part(game.SceneInfo.transform, "SceneNumText", typeof(Text)).GetComponent<Text>();
		game.Dialog = Part(root, "Dialog");
		game.NameText = Part(game.Dialog.transform, "NameText", typeof(Text)).GetComponent<Text>();
		game.DialogText = Part(game.Dialog.transform, "DialogText", typeof(Text)).GetComponent<Text>();
		game.NameBoxImg = Part(game.Dialog.transform, "NameBoxImg", typeof(Image)).GetComponent<Image>();
		// SetParent keeps world position by default, so the move does not shift the button on
		// screen.
		game.NextBtn.transform.SetParent(game.Dialog.transform);
		// ShowNextButtons has a single entry, the ShowNextBtn button, which calls OnNextBtn.
		game.ShowNextButtons = new Button[] { WiredButton(root, "ShowNextBtn", game.OnNextBtn) };

		game.NamePopup = Part(root, "NamePopup");
		game.NameBox = Part(game.NamePopup.transform, "NameBox", typeof(InputField)).GetComponent<InputField>();
		WiredButton(game.NamePopup.transform, "NameOKBtn", game.SetName);
		// The popup is hidden only after its children are made, so they exist inside the inactive
		// popup. The panels below follow the same order.
		game.NamePopup.SetActive(false);

		game.SelectObj = Part(root, "SelectObj", typeof(VerticalLayoutGroup));
		game.SelectObj.SetActive(false);
		game.HintBtn = Part(root, "HintBtn");
		Part(game.HintBtn.transform, "Btn", typeof(Image), typeof(Button));
		game.HintBtn.SetActive(false);
		game.HintPopup = Part(root, "HintPopup");
		Part(game.HintPopup.transform, "Message", typeof(Text));
		Part(game.HintPopup.transform, "HintBtn", typeof(Button));
		Part(game.HintPopup.transform, "HintsBtn", typeof(Button));
		WiredButton(game.HintPopup.transform, "CloseBtn", game.UnShowHintPopup);
		game.HintPopup.SetActive(false);

		game.Btns = Part(root, "Btns", typeof(Animator));
		game.AutoPlayBtn = WiredButton(game.Btns.transform, "AutoPlayBtn", game.OnBtnAutoPlay);
		game.AutoPlayTimeBtn = WiredButton(game.Btns.transform, "AutoPlayTimeBtn", game.OnBtnAutoPlayTime);
		// SkipBtn and FullBtn store the button's GameObject, not the Button component.
		game.SkipBtn = WiredButton(game.Btns.transform, "SkipBtn", game.SetSkip).gameObject;
		WiredButton(game.Btns.transform, "BacklogBtn", game.ShowBacklog);
		WiredButton(game.Btns.transform, "OptionBtn", game.ShowOptionPopup);
		WiredButton(game.Btns.transform, "FullScreenBtn", game.ShowFullScreen);
		WiredButton(game.Btns.transform, "BackBtn", game.OnBackBtn);
		WiredButton(root, "TrayBtn", game.ShowBtns);
		WiredButton(game.Topbar.transform, "PlusBtn", game.OnPlusBtn);
		game.FullBtn = WiredButton(root, "FullBtn", game.UnShowFullScreen).gameObject;
		game.FullBtn.SetActive(false);

		game.OptionPopup = Part(root, "OptionPopup");
		game.TypingLevelBtns = new GameObject[5];
		for (int i = 0; i < game.TypingLevelBtns.Length; ++i)
		{
			// Each pass makes a fresh copy of the level for the lambda to capture, so button k
			// calls SetTypingLevel(k + 1); TypingLevelBtn3 sets level 3. Capturing the shared loop
			// variable i would see its final value, 5, and pass 6 for every button. The call goes
			// through UIGame.current, not game.
			int nLevel = i + 1;
			game.TypingLevelBtns[i] = WiredButton(game.OptionPopup.transform, "TypingLevelBtn" + nLevel, () => UIGame.current.SetTypingLevel(nLevel)).gameObject;
		}
		game.BGMBar = Part(game.OptionPopup.transform, "BGMBar", typeof(Slider)).GetComponent<Slider>();
		game.BGMBar.onValueChanged.AddPersistentListener(game.SetBGMVolume);
		game.VoiceBar = Part(game.OptionPopup.transform, "VoiceBar", typeof(Slider)).GetComponent<Slider>();
		game.VoiceBar.onValueChanged.AddPersistentListener(game.SetVoiceVolume);
		game.FXBar = Part(game.OptionPopup.transform, "FXBar", typeof(Slider)).GetComponent<Slider>();
		game.FXBar.onValueChanged.AddPersistentListener(game.SetFXVolume);
		game.TestText = Part(game.OptionPopup.transform, "TestText", typeof(Text)).GetComponent<Text>();
		WiredButton(game.OptionPopup.transform, "VoiceSampleBtn", game.OnVoiceSample);
		WiredButton(game.OptionPopup.transform, "CloseBtn", game.UnShowOptionPopup);
		game.OptionPopup.SetActive(false);

		game.MiniIllu = Part(root, "MiniIllu");
		Part(game.MiniIllu.transform, "Image", typeof(Image), typeof(Button), typeof(Animator));
		game.MiniIllu.SetActive(false);
		game.UpDialog = Part(root, "UpDialog");
		Part(game.UpDialog.transform, "Line1", typeof(Image), typeof(Text));
		Part(game.UpDialog.transform, "Line2", typeof(Image), typeof(Text));
		Part(game.UpDialog.transform, "Line3", typeof(Image), typeof(Text));
		game.UpDialog.SetActive(false);

		// UIGame puts its overlays (rival battle, backlog, prologue profiles) on the scene's "Canvas": shown with the story
		EngineHost.Post(() =>
		{
			// The earlier ScreenObjects delegate is kept and called first, so any wrapper already
			// installed still applies.
			Func<List<GameObject>> shown = EngineHost.ScreenObjects;
			EngineHost.ScreenObjects = () =>
			{
				List<GameObject> ltShown = shown();
				GameObject objCanvas = GameObject.Find("Canvas");
				// Canvas children are added only while UIGame.current is set and GameObject.Find
				// finds a Canvas. GameObject.Find returns only active objects.
				if (UIGame.current != null && objCanvas != null)
				{
					// Each child is inserted at index 0, so the Canvas's children come before the
					// earlier list in reverse order: children A, B, C give C, B, A, then the rest.
					for (int i = 0; i < objCanvas.transform.childCount; ++i)
						ltShown.Insert(0, objCanvas.transform.GetChild(i).gameObject);
				}
				return ltShown;
			};
		});
	}

	// a backlog line: its name box (name, voice replay button)
	private static GameObject BacklogLine(string a_strName)
	{
		// Creates the named template with a Name row that holds a Label text and a Voice image
		// button. The callers add their own Message parts.
		GameObject obj = EngineHost.CreatePrefab(a_strName);
		GameObject objName = Part(obj.transform, "Name", typeof(HorizontalLayoutGroup));
		Part(objName.transform, "Label", typeof(Text));
		Part(objName.transform, "Voice", typeof(Image), typeof(Button));
		return obj;
	}

	/// <summary>
	/// Adds each listed component type, in the given order, to the object Child returns for the
	/// name. With no types it just returns that object.
	/// </summary>
	private static GameObject Part(Transform a_parent, string a_strName, params Type[] a_types)
	{
		GameObject obj = Child(a_parent, a_strName);
		foreach (Type type in a_types)
			obj.AddComponent(type);
		return obj;
	}
}
