/*
 * Runs the date and dress screen for one selected hero at a time. SetHero is the central refresh:
 * it stores the choice, finds the hero's dress, redraws the tab sprites and avatars, and shows the
 * Buy, Wear or UnWear button and the three date buttons from the user's owned items. A dress is
 * bought through a confirm popup, then BuyItem, then a response that wears it and refreshes. The
 * preview swaps the two preview sprites and remembers the old ones so UnPreviewItem can restore
 * them. Each date button marks a replay in the saved game, opens the game view and closes this
 * screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIDate : HView
{
	public static UIDate current = null;
	private DataManager.AppData m_appData;
	public GameObject Actor1;
	public GameObject Actor2;
	public UnityEngine.UI.Button[] SelectBtns;
	public UnityEngine.Sprite[] SelectBtnSprites;
	public GameObject CoupleBtn;
	public UnityEngine.Sprite[] CoupleSprites;
	public UnityEngine.UI.Button[] DateBtns;
	public UnityEngine.Sprite[] DateSprites;
	private int n_selectHero;
	public GameObject[] Previews;

	/// <summary>
	/// Filled by PreviewItem and read by UnPreviewItem, so UnPreviewItem needs a preview to have
	/// run first.
	/// </summary>
	private ResManager.LoadSpriteItem[] originalItem = new ResManager.LoadSpriteItem[2];
	private ItemShopItem selectItem;
	public GameObject BuyBtn;
	public GameObject WearBtn;
	public GameObject UnWearBtn;
	private ItemShopItem currentItem;
	private ItemShopItem[] items;
	public Image BG;

	/////////
	#region UNITY_FUNC

	void Awake()
	{
		m_appData = DataManager.shared().appData;

		current = this;

		InitCanvas();
		BG.sprite = ResManager.shared().LoadSprite("date_bg").sprite;
		BG.transform.localScale = new Vector3(m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor);
	}

	// Use this for initialization
	void Start()
	{
		m_appData = DataManager.shared().appData;
		items = ResManager.shared().DressShopItems;
		// SetHero reads items, so the first refresh has to come after items is loaded here.
		SetHero(0);
	}

	void OnDestroy()
	{
		if (current == this) current = null;
	}

	public override bool OnBtnEscape()
	{
		return false;
	}

	void Update()
	{

	}
	#endregion
	/////////////////////
	#region Initialize

	#endregion
	#region UI_EVENT
	public void SetHero(int a_num)
	{
		// a_num is 0-based, while nHeroIndex is stored 1-based. The hero's dress is item 31000 +
		// a_num + 1, so hero 0 looks for 31001; if nothing matches, currentItem keeps its earlier
		// value.
		n_selectHero = a_num;
		m_appData.game.nHeroIndex = a_num + 1;
		for (int i = 0; i < items.Length; i++)
		{
			if (items[i].nResNo == (31000 + (n_selectHero + 1)))
			{
				currentItem = items[i];
			}
		}

		for (int i = 0; i < SelectBtns.Length; i++)
		{
			// SelectBtnSprites holds the selected looks first and the unselected ones after them,
			// offset by the number of buttons.
			if (n_selectHero == i)
			{
				SelectBtns[i].GetComponent<Button>().image.sprite = SelectBtnSprites[i];
			}
			else
			{
				SelectBtns[i].GetComponent<Button>().image.sprite = SelectBtnSprites[i + SelectBtns.Length];
			}
		}

		// The first actor always shows avatar 0 and the second shows the selected hero.
		Actor1.GetComponent<PreviewActor>().SetAvatar(0, 4, true);
		Actor2.GetComponent<PreviewActor>().SetAvatar(n_selectHero + 1, 4, true);
		CoupleBtn.GetComponent<Button>().image.sprite = CoupleSprites[n_selectHero];

		if (DataManager.shared().appData.user.HasItem((31000 + (n_selectHero + 1))) == true)
		{
			BuyBtn.SetActive(false);
			// nHeroclothe 0 means no dress is worn, which shows Wear; any other value shows
			// UnWear.
			WearBtn.SetActive((m_appData.game.HeroInfos[n_selectHero].nHeroclothe == 0));
			UnWearBtn.SetActive(!(m_appData.game.HeroInfos[n_selectHero].nHeroclothe == 0));
		}
		else
		{
			BuyBtn.SetActive(true);
			BuyBtn.GetComponentInChildren<Text>().text = currentItem.nPrice.ToString();
			WearBtn.SetActive(false);
			UnWearBtn.SetActive(false);
		}

		// Date items are numbered 60001 + hero * 5 + i. DateSprites holds six entries per date,
		// with entry 0 as the locked look, so hero 0's second date uses index 7 when owned and 6
		// when not.
		for (int i = 0; i < DateBtns.Length; i++)
		{
			if (DataManager.shared().appData.user.HasItem((60001 + n_selectHero * 5 + i)) == true)
			{
				DateBtns[i].image.sprite = DateSprites[(n_selectHero + 1) + i * 6];
				DateBtns[i].interactable = true;
			}
			else
			{
				DateBtns[i].image.sprite = DateSprites[(0) + i * 6];
				DateBtns[i].interactable = false;
			}
			// The third date also opens when the hero's dress is owned, even without its date
			// item.
			if (i == 2 && DataManager.shared().appData.user.HasItem((31000 + (n_selectHero + 1))) == true)
			{
				DateBtns[i].image.sprite = DateSprites[(n_selectHero + 1) + i * 6];
				DateBtns[i].interactable = true;
			}
		}
	}

	public void PreviewItem()
	{
		for (int i = 0; i < Previews.Length; i++)
		{
			string prefix = ((char)('a' + (n_selectHero + 1))).ToString();

			// Preview 0 shows the player's body "a_body" plus (4 + hero), and the other previews
			// show the hero's "_body1" with the same letter prefix as the profile card.
			ResManager.LoadSpriteItem re = (i == 0) ? ResManager.shared().LoadSprite("a_body" + (4 + n_selectHero), 0) : ResManager.shared().LoadSprite(prefix + "_body1", 0);
			if (re != null)
			{
				// The current sprite is reloaded by name to keep its position data for
				// UnPreviewItem. These SpriteRenderer offsets use rcPos divided by 100, unlike the
				// Image placements elsewhere.
				originalItem[i] = ResManager.shared().LoadSprite(Previews[i].GetComponent<SpriteRenderer>().sprite.name, 0);
				Previews[i].transform.GetComponent<SpriteRenderer>().sprite = re.sprite;
				Previews[i].transform.localScale = new Vector3(m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor);
				Previews[i].transform.localPosition = new Vector2(re.rcPos.x / 100, re.rcPos.y / 100);
			}
		}
	}

	public void UnPreviewItem()
	{
		for (int i = 0; i < Previews.Length; i++)
		{
			Previews[i].transform.GetComponentInChildren<SpriteRenderer>().sprite = originalItem[i].sprite;
			Previews[i].transform.localPosition = new Vector2(originalItem[i].rcPos.x / 100, originalItem[i].rcPos.y / 100);
		}
	}

	public void UseDress()
	{
		// Wearing writes the dress both to the hero's info and to the first player item slot,
		// saves, and then refreshes the buttons through SetHero.
		m_appData.game.HeroInfos[n_selectHero].nHeroclothe = currentItem.nResNo;
		m_appData.game.nPlayerItem[0] = currentItem.nResNo;

		SoundManager.current.PlayDressEffect();
		m_appData.game.SaveData(true);
		SetHero(n_selectHero);
	}

	public void UnUseDress()
	{
		m_appData.game.HeroInfos[n_selectHero].nHeroclothe = 0;
		m_appData.game.nPlayerItem[0] = 0;
		m_appData.game.SaveData(true);
		SetHero(n_selectHero);
	}

	public void BuyDeress()
	{
		// The dress number is passed as the popup argument and comes back as a_objArg.
		SuperView.current.PushPopupAlert(Language.GetString("BUY_CONFIRM_MESSAGE"), OnBuyPopupResult, Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"), currentItem.nResNo);
	}

	void OnBuyPopupResult(int a_nButtonIndex, System.Object a_objArg)
	{
		if (a_nButtonIndex == 0)
		{
			int productItemCode = (int)a_objArg;
			for (int i = 0; i < ResManager.shared().DressShopItems.Length; i++)
			{
				if (ResManager.shared().DressShopItems[i].nResNo == productItemCode)
				{
					selectItem = ResManager.shared().DressShopItems[i];
				}
			}
			AppManager.current.BuyItem(productItemCode, 2, OnBuyItemResponse, false);
		}
	}

	void OnBuyItemResponse(int a_nRcode, string a_strData)
	{
		// Codes 1 and 102 are both treated as a completed purchase. UseDress already refreshes
		// once, and the share popup is followed by another SetHero.
		if (a_nRcode == 1 || a_nRcode == 102)
		{
			UseDress();
			SuperView.current.PushShareEventItemPopup(currentItem.nResNo);
			SetHero(n_selectHero);
		}
	}

	public void OnbackBtn()
	{
		SuperView.current.PopView(true);
	}
	public void OnPlusBtn()
	{
		SuperView.current.PushBuyGoldPopup();
	}

	/// <summary>
	/// The three date handlers differ only in the replay number: 4, 9 and 14. Each one saves the
	/// replay state, pushes the game view with no save item and then pops this screen.
	/// </summary>
	public void OnDate1Btn()
	{
		SaveDataItem a = new SaveDataItem();
		m_appData.game.isReplay = true;
		m_appData.game.nReplay = 4;
		m_appData.game.SaveData(false);
		SuperView.current.PushGameView(null);
		SuperView.current.PopView(this);
	}
	public void OnDate2Btn()
	{
		SaveDataItem a = new SaveDataItem();
		m_appData.game.isReplay = true;
		m_appData.game.nReplay = 9;
		m_appData.game.SaveData(false);
		SuperView.current.PushGameView(null);
		SuperView.current.PopView(this);
	}
	public void OnDate3Btn()
	{
		SaveDataItem a = new SaveDataItem();
		m_appData.game.isReplay = true;
		m_appData.game.nReplay = 14;
		m_appData.game.SaveData(false);
		SuperView.current.PushGameView(null);
		SuperView.current.PopView(this);
	}
	#endregion
}
