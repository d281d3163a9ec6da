/*
 * Drives the hero profile screen. SetHero is the central refresh: it redraws the selection
 * buttons, avatar and profile text, and the two dress slots of the chosen hero. Each slot shows
 * buy, wear or unwear buttons from ownership and from the worn flag in HeroInfos. Buying goes from
 * BuyDeress to a confirm popup, then AppManager.BuyItem, then OnBuyItemResponse, which wears the
 * item. Wearing saves game data and calls SetHero again. The story buttons push a game view for
 * the matching sub-story and pop this view.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIHero : HView
{
	public static UIHero current = null;
	public GameObject Actor;
	public Button[] SelectBtns;
	public Sprite[] SelectBtnSprites;
	public Button[] ItemBtns;
	public Sprite[] ItemBtnSprites;
	public Button[] BuyBtns;
	public Button[] WearBtns;
	public Button[] UnWearBtns;
	public Button[] StoryBtns;
	public Sprite[] StoryBtnSprites;
	public Text AnswerText;
	public Text NameText;
	public Text AgeText;
	public Text LikeText;
	public Text CVText;
	public GameObject ItemLayer;
	/// <summary>
	/// Zero-based hero index; the resource-number formulas and sprite offsets below are all derived
	/// from it.
	/// </summary>
	int n_selectHero = 0;
	ItemShopItem[] items;
	/// <summary>
	/// The two dress items of the selected hero, filled by SetHero; slot 0 and slot 1 map to
	/// buttons at the same index.
	/// </summary>
	ItemShopItem[] currentItems = new ItemShopItem[2];
	/// <summary>
	/// Slot index kept from BuyDeress until the purchase callback, which wears that slot.
	/// </summary>
	int currentNum;

	public Image BG;
	private DataManager.AppData m_appData = null;
	List<SubStoryInfoItem> subStoryItems;
	// Use this for initialization
	void Awake ()
	{
		m_appData = DataManager.shared ().appData;

		current = this;
		
		InitCanvas ();
		
		// OnInit must run before SetHero, because SetHero reads items.
		OnInit ();
		SetStory();
		SetHero (0);
		BG.sprite = ResManager.shared().LoadSprite("hero_bg", 1).sprite;
		BG.transform.localScale = new Vector3(m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor);
	}
	
	void OnDestroy ()
	{
		if (current == this)
		{
			current = null;
		}
	}
	
	public override bool OnBtnEscape ()
	{
		return false;
	}
	
	void OnInit()
	{
		m_appData = DataManager.shared().appData;
		items = ResManager.shared().DressShopItems;
		
	}
	
	void Update ()
	{
	}
	void SetStory()
	{
		subStoryItems = new List<SubStoryInfoItem>();
		for (int i = 0; i < ResManager.shared().SubStoryInfoItems.Length; i++) 
		{
			subStoryItems.Add(ResManager.shared().SubStoryInfoItems[i]);
		}
	}
	public void SetHero(int a_num)
	{
		if (a_num < 0 || a_num >= SelectBtns.Length) return;
		SoundManager.current.PlayTouchVoice (a_num);
		n_selectHero = a_num;
		for (int i = 0; i < SelectBtns.Length; i++)
		{
			if (n_selectHero == i)
			{
				// SelectBtnSprites holds the selected sprites first and the unselected ones after
				// them; with 5 buttons and hero 2 chosen, button 2 uses index 2 and button 0 uses
				// index 5.
				SelectBtns[i].GetComponent<Button>().image.sprite = SelectBtnSprites[i];
			}
			else
			{
				SelectBtns[i].GetComponent<Button>().image.sprite = SelectBtnSprites[i + SelectBtns.Length];
			}
		}
		// The avatar number is one-based, so hero index 0 is avatar 1.
		Actor.GetComponent<PreviewActor>().SetAvatar (n_selectHero + 1, 4, true);

		string strKey = string.Format ("HERO{0}_PROFILE", n_selectHero + 1);
		// The profile string has '/'-separated fields: name, age, answer, likes, CV; fewer than
		// five fields throws here.
		string[] strSplit = Language.GetString (strKey).Split ('/');
		NameText.text = strSplit [0];
		AgeText.text = strSplit [1];
		AnswerText.text = strSplit [2];
		LikeText.text = strSplit [3];
		if (n_selectHero == 2 || n_selectHero == 4) {
			CVText.transform.localPosition = new Vector2 (47, 222);
		} else {
			CVText.transform.localPosition = new Vector2 (80, 222);
		}
		CVText.text = "(CV." + strSplit [4] + ")";
		// Hero n owns items 32001+2n and 32002+2n; hero 1 gets 32003 and 32004. A slot with no
		// match keeps whatever it held before.
		for (int i = 0; i < items.Length; i++)
		{
			if (items[i].nResNo == 32001 + n_selectHero * 2)
			{
				currentItems[0] = items[i];
			}
			else if (items[i].nResNo == 32001 + n_selectHero * 2 + 1)
			{
				currentItems[1] = items[i];
			}
		}
		
		ItemBtns[0].image.sprite = ItemBtnSprites[n_selectHero];
		// Slot 1 sprites start five entries after slot 0 sprites.
		ItemBtns[1].image.sprite = ItemBtnSprites[n_selectHero + 5];
		
		if (!DataManager.shared().appData.user.HasItem(currentItems[0].nResNo))
		{
			// StoryBtnSprites has four per hero: locked slot 0, locked slot 1, owned slot 0, owned
			// slot 1; hero 1 uses indices 4 to 7.
			StoryBtns[0].image.sprite = StoryBtnSprites[n_selectHero * 4];
			StoryBtns[0].interactable = false;
			BuyBtns[0].gameObject.SetActive(true);
			BuyBtns[0].GetComponentInChildren<Text>().text = currentItems[0].nPrice.ToString();
			WearBtns[0].gameObject.SetActive(false);
			UnWearBtns[0].gameObject.SetActive(false);
		}
		else
		{
			StoryBtns[0].image.sprite = StoryBtnSprites[2 + n_selectHero * 4];
			StoryBtns[0].interactable = true;
			BuyBtns[0].gameObject.SetActive(false);
			
			// A nonzero nHeroItem entry means the item is worn, so only the unwear button shows.
			if (m_appData.game.HeroInfos[n_selectHero].nHeroItem[0] != 0)
			{
				WearBtns[0].gameObject.SetActive(false);
				UnWearBtns[0].gameObject.SetActive(true);
			}
			else
			{

				WearBtns[0].gameObject.SetActive(true);
				UnWearBtns[0].gameObject.SetActive(false);
			}

		}
		
		if (!DataManager.shared().appData.user.HasItem(currentItems[1].nResNo))
		{
			StoryBtns[1].image.sprite = StoryBtnSprites[1 + n_selectHero * 4];
			StoryBtns[1].interactable = false;
			BuyBtns[1].gameObject.SetActive(true);
			BuyBtns[1].GetComponentInChildren<Text>().text = currentItems[1].nPrice.ToString();
			WearBtns[1].gameObject.SetActive(false);
			UnWearBtns[1].gameObject.SetActive(false);
		}
		else
		{
			StoryBtns[1].image.sprite = StoryBtnSprites[3 + n_selectHero * 4];
			StoryBtns[1].interactable = true;
			BuyBtns[1].gameObject.SetActive(false);
			if (m_appData.game.HeroInfos[n_selectHero].nHeroItem[1] != 0)
			{
				WearBtns[1].gameObject.SetActive(false);
				UnWearBtns[1].gameObject.SetActive(true);
			}
			else
			{
				WearBtns[1].gameObject.SetActive(true);
				UnWearBtns[1].gameObject.SetActive(false);
				
			}
		}
		// Resolves to the saved flag "SKIP_SCENE_5_5"; until it is true the fifth hero cannot be
		// selected.
		if (!DataManager.GetBool("SKIP_SCENE_" + 5 + "_" + 5, false))
		{
			SelectBtns[4].GetComponent<Button>().interactable = false;
		}
	}
	
	public void PreviewItem(int a_num)
	{
		ItemLayer.GetComponent<SpriteRenderer>().sprite = null;
		ItemLayer.SetActive(true);
		// The letter is one past the hero index from 'a', so hero 0 gives "b" and a sprite name
		// such as "b_objet1".
		string prefix = ((char)('a' + (n_selectHero + 1))).ToString();
		ResManager.LoadSpriteItem spriteItem = ResManager.shared().LoadSprite(prefix + "_objet" + a_num, 0);
		// For hero index 4 and item 2, the variant depends on whether slot 0 is worn and on
		// nHeroclothe: worn gives _2 or _4, unworn gives _1 or _3, with clothe 0 taking the lower
		// number.
		if (n_selectHero == 4 && a_num == 2)
		{
			if (m_appData.game.HeroInfos[n_selectHero].nHeroItem[0] == 1)
			{
				if (m_appData.game.HeroInfos[n_selectHero].nHeroclothe == 0)
				{
					spriteItem = ResManager.shared().LoadSprite(prefix + "_objet2_2", 1);
				}
				else
				{
					spriteItem = ResManager.shared().LoadSprite(prefix + "_objet2_4", 1);
				}
			}
			else if (m_appData.game.HeroInfos[n_selectHero].nHeroItem[0] == 0)
			{
				if (m_appData.game.HeroInfos[n_selectHero].nHeroclothe == 0)
				{
					spriteItem = ResManager.shared().LoadSprite(prefix + "_objet2_1", 1);
				}
				else
				{
					spriteItem = ResManager.shared().LoadSprite(prefix + "_objet2_3", 1);
				}
			}
		}
		if(spriteItem != null)
		{		
			ItemLayer.transform.GetComponent<SpriteRenderer>().sprite = spriteItem.sprite;
			ItemLayer.transform.localScale = new Vector3(m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor);
			// rcPos is divided by 100 to turn it into local units.
			ItemLayer.transform.localPosition = new Vector2(spriteItem.rcPos.x / 100, spriteItem.rcPos.y / 100);
		}
	}
	public void UnPreviewItem ()
	{
		ItemLayer.SetActive(false);
	}
	public void ShowStory ()
	{
		var storyItems = ResManager.shared().SubStoryInfoItems;
		Debug.Log(storyItems);
		SubStoryInfoItem subStory = null;

		SaveDataItem saveDataItem = new SaveDataItem();
		// The game view gets a SaveDataItem whose sub-story is null.
		saveDataItem.subStoryItem = subStory;
		SuperView.current.PushGameView(saveDataItem);
		SuperView.current.PopView(this, true);
	}


	
	public void OnbackBtn()
	{
		SuperView.current.PopView(true);
	}
	
	public void OnPlusBtn()
	{
		SuperView.current.PushBuyGoldPopup();
	}
	
	public void UseDress(int a_num)
	{
		currentNum = a_num;
		// A value of 1 marks the slot worn; SetHero then swaps wear for unwear.
		m_appData.game.HeroInfos[n_selectHero].nHeroItem[a_num] = 1;
		SoundManager.current.PlayDressEffect ();
		m_appData.game.SaveData(true);
		SetHero(n_selectHero);
	}
	public void UnUseDress(int a_num)
	{
		currentNum = a_num;
		m_appData.game.HeroInfos[n_selectHero].nHeroItem[a_num] = 0;
		m_appData.game.SaveData(true);
		SetHero(n_selectHero);
	}	
	public void BuyDeress(int a_num)
	{
		currentNum = a_num;
		// The item's resource number rides along as the popup argument and is cast back to int in
		// OnBuyPopupResult.
		SuperView.current.PushPopupAlert(Language.GetString("BUY_CONFIRM_MESSAGE"), OnBuyPopupResult, Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"), currentItems[currentNum].nResNo);
	}
		
	void OnBuyPopupResult(int a_nButtonIndex, object a_objArg)
	{
		if (a_nButtonIndex == (int)PopupButtonIndex.Ok)
		{
			int a_nResNo = (int)a_objArg;
			AppManager.current.BuyItem(a_nResNo, 2, OnBuyItemResponse, false, false);
		}
	}
	
	void OnBuyItemResponse(int a_nRcode, string a_strData)
	{
		// An already-bought result is handled like success, so the item is still worn and the
		// share popup shown.
		if (a_nRcode == (int)ResultCode.Success || a_nRcode == (int)ResultCode.ShopAlreadyBuy)
		{			
			UseDress(currentNum);
			SuperView.current.PushShareEventItemPopup(currentItems[currentNum].nResNo);
			SetHero(n_selectHero);
		}
	}

	public void  OnStory1Btn()
	{
		for (int i = 0; i < subStoryItems.Count; i++) 
		{
			// The slot 0 story is 20012+2n and the slot 1 story is 20013+2n; hero 2 maps to 20016
			// and 20017. With no match, nothing happens.
			if(subStoryItems[i].nResNo == 20012+n_selectHero * 2)
			{
				SaveDataItem saveDataItem = new SaveDataItem();
				saveDataItem.subStoryItem = subStoryItems[i];
				SuperView.current.PushGameView(saveDataItem);
				SuperView.current.PopView(this, true);
			}
		}

	}

	public void OnStory2Btn()
	{
		for (int i = 0; i < subStoryItems.Count; i++) {
			if (subStoryItems [i].nResNo == 20013 + n_selectHero * 2) {
				SaveDataItem saveDataItem = new SaveDataItem ();
				saveDataItem.subStoryItem = subStoryItems [i];
				SuperView.current.PushGameView (saveDataItem);
				SuperView.current.PopView (this, true);
			}
		}
	}
	public void TouchHero()
	{
		// Plays the lobby voice of the selected hero when the actor is touched.
		SoundManager.current.PlayLobbyVoice (n_selectHero);
	}

}
