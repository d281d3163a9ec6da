/*
 * Shows the sub-story selection screen and its confirmation modal. SetItemList copies the
 * sub-story list from ResManager and locks or unlocks each button by whether item 60000 + i * 5 is
 * owned. ShowPopup opens the modal for one index and points its OK button at SelectSubStory, which
 * starts the game view with that story and closes this screen. Buying goes through BuySubStory, a
 * confirm popup, BuyItem and then a response that refreshes the list and starts the bought story
 * after 0.5 seconds; m_buyingItem carries the item across those steps.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class UISubStoryPopup : HView
{
	public static UISubStoryPopup current = null;
	private DataManager.AppData m_appData;

	/////////// references //////////
	public Button[] SubStoryBtns;
	public Sprite[] SubStorySprites;
	public GameObject Popup;
	public Image Icon;
	public Sprite[] Icons;
	public Text DiscText;
	public Image BG;

	private List<SubStoryInfoItem> subStoryItems;


	/////////// data //////////
	private SubStoryInfoItem m_buyingItem;


	/////////
	#region UNITY_FUNC

	void Awake()
	{
		m_appData = DataManager.shared().appData;

		current = this;

		InitCanvas();

		BG.sprite = ResManager.shared().LoadSprite("class_bg").sprite;
		BG.transform.localScale = new Vector3(m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor, m_appData.appValue.fSprRenScaleActor);
	}

	// Use this for initialization
	void Start()
	{
		OnInit();
	}

	void OnDestroy()
	{
		if (current == this) current = null;
	}
	#endregion

	/////////////////////
	#region Initialize
	void OnInit()
	{
		SetLocalrize();
		SetItemList();
	}

	#endregion

	//////////
	#region UI_EVENT

	public void OnPopupClosed()
	{
		SuperView.current.PopView(this);
	}

	public void SetItemList()
	{
		// Later calls, such as the one after a purchase, would otherwise remove another child from
		// each button every time.
		bool bFirst = subStoryItems == null;	// 버튼의 첫 자식은 처음 한 번만 지운다
		subStoryItems = new List<SubStoryInfoItem>();
		for (int i = 0; i < ResManager.shared().SubStoryInfoItems.Length; i++)
		{
			subStoryItems.Add(ResManager.shared().SubStoryInfoItems[i]);
		}
		for (int i = 0; i < SubStoryBtns.Length; i++)
		{
			// Button 0 opens only when every other button's item is owned; with five buttons it
			// checks 60005, 60010, 60015 and 60020, and any one missing locks it.
			if (i == 0)
			{
				SubStoryBtns[i].image.sprite = SubStorySprites[i];
				SubStoryBtns[i].interactable = true;
				for (int j = 1; j < SubStoryBtns.Length; j++)
				{
					if (!DataManager.shared().appData.user.HasItem((60000 + j * 5)))
					{
						// SubStorySprites holds the unlocked looks first and the locked ones
						// offset by the number of buttons.
						SubStoryBtns[i].image.sprite = SubStorySprites[i + SubStoryBtns.Length];
						SubStoryBtns[i].interactable = false;
					}
				}
				if (bFirst) Destroy(SubStoryBtns[i].transform.GetChild(0).gameObject);
			}
			else
			{
				if (DataManager.shared().appData.user.HasItem((60000 + i * 5)))
				{
					SubStoryBtns[i].image.sprite = SubStorySprites[i];
					SubStoryBtns[i].interactable = true;
				}
				else
				{
					SubStoryBtns[i].image.sprite = SubStorySprites[i + SubStoryBtns.Length];
					SubStoryBtns[i].interactable = false;
				}
				if (bFirst) Destroy(SubStoryBtns[i].transform.GetChild(0).gameObject);
			}
		}
	}

	public void BuySubStory(SubStoryInfoItem a_item)
	{
		// Hero 5's story can't be bought while actor 5 is hidden; that path shows a lock message
		// with a single button and no callback.
		if (a_item.nHeroNo == 5)
		{
			if (AppManager.current.IsActor5Hidden() == false)
			{
				m_buyingItem = a_item;
				SuperView.current.PushPopupAlert(Language.GetString("BUY_CONFIRM_MESSAGE"), OnBuyPopupResult, Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"));
			}
			else
			{
				SuperView.current.PushPopupAlert(Language.GetString("HERO_5_LOCK"), null, "확인", string.Empty);
			}
		}
		else
		{
			m_buyingItem = a_item;
			SuperView.current.PushPopupAlert(Language.GetString("BUY_CONFIRM_MESSAGE"), OnBuyPopupResult, Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"));
		}
	}

	void OnBuyPopupResult(int a_nButtonIndex, System.Object a_objArg)
	{
		if (a_nButtonIndex == 0)
		{
			// m_buyingItem was set by BuySubStory before the popup opened.
			AppManager.current.BuyItem(m_buyingItem.nResNo, 2, OnBuySubStoryResponse);
		}
	}

	void OnBuySubStoryResponse(int a_nRcode, string a_strData)
	{
		if (a_nRcode == 1 || a_nRcode == 102)
		{
			SoundManager.current.PlaySubStoryEffect();
			SetItemList();

			// Starting the bought story is delayed 0.5 seconds on the main thread, after the list
			// has been refreshed.
			HProcManager.RunOnMainThread(OnSelectBuyingSubStory, 0.5f);
		}
	}


	void OnSelectBuyingSubStory()
	{
		SelectSubStory(m_buyingItem);
	}

	private void SelectSubStory(SubStoryInfoItem a_item)
	{
		// The save item carries only the chosen story.
		SaveDataItem a_data = new SaveDataItem();
		a_data.subStoryItem = a_item;

		SuperView.current.PushGameView(a_data);
		SuperView.current.PopView(this);
	}

	///////// modal
	public void ShowPopup(int a_Index)
	{
		// For a nonzero index the profile string needs a seventh part, which names the item in the
		// message; index 0 uses the player's name instead.
		string[] m_strings = Language.GetString("HERO" + a_Index + "_PROFILE").Split('/');
		this.Popup.SetActive(true);
		this.Icon.sprite = Icons[a_Index];
		this.Icon.SetNativeSize();

		if (a_Index != 0)
		{
			this.DiscText.text = m_strings[0] + "의 " + m_strings[6] + "\n사용하시겠습니까?";
		}
		else
		{
			this.DiscText.text = m_appData.game.strPlayerName + "의 마법지팡이를\n사용하시겠습니까?";
		}

		SubStoryInfoItem selectItem = null;
		for (int i = 0; i < subStoryItems.Count; i++)
		{
			// Index 0 matches story 20006 and any other index matches 20000 + index, so 3 finds
			// 20003; for index 0 the found item's nHeroNo is set to 0.
			if (subStoryItems[i].nResNo == (a_Index == 0 ? 20006 : (20000 + a_Index)))
			{
				selectItem = subStoryItems[i];
				if (a_Index == 0)
				{
					selectItem.nHeroNo = 0;
				}
			}
		}
		// Listeners are cleared on each open, so if no story matched, OK does nothing.
		Popup.transform.FindChild("OKBtn").GetComponent<Button>().onClick.RemoveAllListeners();
		if (selectItem != null)
		{
			// A local copy is captured, so the listener keeps the item found on this open.
			SubStoryInfoItem item = selectItem;

			Popup.transform.FindChild("OKBtn").GetComponent<Button>().onClick.AddListener(() => { SelectSubStory(item); });
		}

	}
	public void UnShowPopup()
	{
		this.Popup.SetActive(false);
	}
	#endregion

	private void SetLocalrize()
	{
	}
}
