/*
 * Shows the character album. Selecthero switches from the title to one hero's page, fills the
 * profile labels from a '/'-separated localized string and shows that hero's five illustration
 * thumbnails as unlocked or locked by whether each illustration has been added. Each thumbnail
 * button then opens the illustration popup. The back button first returns from a hero page to the
 * title, and a second press closes the view. PlayVoice depends on the hero chosen last in
 * Selecthero.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAlbum : HView
{
	/// <summary>
	/// Set in Awake; OnDestroy clears it only if no newer album has replaced it.
	/// </summary>
	public static UIAlbum current = null;
	private DataManager.AppData m_appData;

	/////////// references
	public Button[] CGBtns;
	public Button[] VoiceBtns;
	public Sprite[] CharaImages;
	public Sprite[] AlbumSumnail;
	public Sprite[] AlbumSumnailLock;
	public Sprite[] VoiceImages;
	public GameObject CharaImage;
	public GameObject Title;
	public Text NameText;
	public Text AgeText;
	public Text AnswerText;
	public Text LikeText;
	public Text CVText;
	public Text DiscText;

	public Image BG;

	public Button HiddenBtn;
	public Sprite[] HiddenSprites;

	/////////// data
	private int photoCount = 5;
	private int m_nSelHeroNo;

	public static bool DEBUG_MODE = false;

	/////////
	#region UNITY_FUNC

	void Awake()
	{
		m_appData = DataManager.shared().appData;

		current = this;

		InitCanvas();

		SetLocalrize();
		BG.sprite = ResManager.shared().LoadSprite("library_bg").sprite;
	}

	// Use this for initialization
	void Start()
	{
		// The hidden button unlocks from the saved flag "SKIP_SCENE_5_5": HiddenSprites[0] is the
		// locked look and [1] the open one.
		if (!DataManager.GetBool("SKIP_SCENE_" + 5 + "_" + 5))
		{
			HiddenBtn.interactable = false;
			HiddenBtn.image.sprite = HiddenSprites[0];
		}
		else
		{
			HiddenBtn.interactable = true;
			HiddenBtn.image.sprite = HiddenSprites[1];
		}
	}

	void OnDestroy()
	{
		if (current == this) current = null;
	}

	// Update is called once per frame
	void Update()
	{

	}
	#endregion


	#region UI_EVENT
	public void Selecthero(int a_heroNum)
	{
		CharaImage.SetActive(true);
		Title.SetActive(false);
		// The profile string needs at least six '/'-separated parts: name, age, answer, specialty,
		// voice cast and description, in that order.
		string[] m_strings = Language.GetString("HERO" + a_heroNum + "_PROFILE").Split('/');
		NameText.text = m_strings[0];
		AgeText.text = "나이 : " + m_strings[1];
		AnswerText.text = m_strings[2];
		LikeText.text = "특기 : " + m_strings[3];
		// Heroes 3 and 5 put the CV label at x 290 instead of 338.
		if (a_heroNum == 3 || a_heroNum == 5)
		{
			CVText.transform.localPosition = new Vector2(290f, 508f);
		}
		else
		{
			CVText.transform.localPosition = new Vector2(338f, 508f);
		}
		CVText.text = "(CV." + m_strings[4] + ")";
		DiscText.text = m_strings[5];

		int i = 0;
        
		if (i == 0)
		{
			m_nSelHeroNo = a_heroNum;
			CharaImage.GetComponent<Image>().sprite = ResManager.shared().LoadSprite("library_hbg0" + a_heroNum).sprite;

			IllustItem[] illustitems = ResManager.shared().IllustItems;
			// Illustrations are stored five per hero in order, so hero 2 takes IllustItems 5 to 9;
			// the thumbnail arrays use the same layout through photoCount.
			IllustItem[] curillusts = new IllustItem[] {
				illustitems[(m_nSelHeroNo - 1) * 5],
				illustitems[ 1 + (m_nSelHeroNo - 1) * 5],
				illustitems[2+(m_nSelHeroNo - 1) * 5],
				illustitems[3+(m_nSelHeroNo - 1) * 5],
				illustitems[4+(m_nSelHeroNo - 1) * 5]
			};
			for (int j = 0; j < curillusts.Length; j++)
			{
				if (AppManager.current.IsAddedIllust(curillusts[j].nResNo) == true)
				{
					CGBtns[j].image.sprite = AlbumSumnail[j + (m_nSelHeroNo - 1) * photoCount];
					// Disabling the Button component keeps locked thumbnails from reacting to
					// clicks.
					CGBtns[j].enabled = true;
				}
				else
				{
					CGBtns[j].image.sprite = AlbumSumnailLock[j + (m_nSelHeroNo - 1) * photoCount];
					CGBtns[j].enabled = false;
				}
			}
			curillusts[4].nIllustCount = 2;

			for (int j = 0; j < CGBtns.Length; j++)
			{
				// The copy gives each listener its own index; capturing j directly would leave
				// every button with the loop's final value. RemoveAllListeners keeps listeners
				// from piling up when another hero is chosen.
				var temp = j;
				CGBtns[j].onClick.RemoveAllListeners();
				CGBtns[j].onClick.AddListener(() => { ShowImage(curillusts[temp]); });
			}
		}
	}

	void ShowImage(IllustItem a_illustItem)
	{
		SuperView.current.PushEndingPopup(a_illustItem);
	}

	public void OnBackBtn()
	{
		if (CharaImage.activeSelf == true)
		{
			CharaImage.SetActive(false);
			Title.SetActive(true);
		}
		else
		{
			SuperView.current.PopView(this);
		}
		// The voice is stopped on both back paths.
		SoundManager.current.StopVoice();
	}

	public void PlayVoice(int a_num)
	{
		// Each hero has six clip numbers starting at 1001: hero 2 with a_num 0 plays "ppv1007".
		ResManager.shared().PlayAudioClipVoice("ppv" + (1001 + ((m_nSelHeroNo - 1) * 6) + a_num), 0, null, 0.5f, null);
	}
	#endregion

	private void SetLocalrize()
	{
	}
}
