/*
 * Previews a purchased shop item on avatars and lets the player share it to Facebook, Twitter or
 * Kakao Story, or open a Facebook link, each tied to a reward event. UpdateAvatar needs
 * SelectedItem set. It reads three post event ids from the item's extra data, places the avatars
 * and builds m_strShareFilename, which each share path appends to the CDN URL. Until it runs, the
 * ids keep their initial values and the file name is empty. Every share button first looks up its
 * gold event and shows a not-active alert when the event is missing or its extra data is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIPopupShareEventItem : HPopup {
	public GameObject[]			Actors;
	public Text					TextItemInfo;
	public ItemShopItem			SelectedItem;
	public GameObject[]			HideObjects;

	private DataManager.AppData	m_appData;
	public Image BG;

	private string		m_strShareFilename = string.Empty;

	private int			POST_TWITTER_EVENT_RES_ID = 3025;
	private int			POST_FACEBOOK_EVENT_RES_ID = 3023;
	private int			POST_KAKAO_STORY_EVENT_RES_ID = 3026;
	private int			LINK_FACEBOOK_EVENT_RES_ID = 3024;

	//------------------------------------------------------------------------------------
	// common functions
	//------------------------------------------------------------------------------------
	private void Awake()
	{
		m_appData = DataManager.shared().appData;

		InitCanvas();

		BG.sprite = ResManager.shared().LoadSprite("item_buy_bg").sprite;
	}

	void Start()
	{
		OnInit();
	}

	public override bool OnBtnEscape()
	{
		return false;
	}

	private void OnInit()
	{
		UpdateView();
	}

	public void OnBtnClose()
	{
		SuperView.current.PopView(this);
	}

	private void UpdateView()
	{
	}

	public void UpdateAvatar()
	{
		// EventResNo holds comma-separated ids in the order Twitter, Facebook, Kakao Story; fewer
		// than three entries make the indexing below throw, and the link event id is never
		// replaced here.
		string strEventResNo = HString.ParsingXml(SelectedItem.strExtra, "EventResNo").ToString();
		string[] aryEventResNo = strEventResNo.Split(',');
		POST_TWITTER_EVENT_RES_ID = HString.ToAtoi(aryEventResNo[0], 0);
		POST_FACEBOOK_EVENT_RES_ID = HString.ToAtoi(aryEventResNo[1], 0);
		POST_KAKAO_STORY_EVENT_RES_ID = HString.ToAtoi(aryEventResNo[2], 0);

		// Items with nResNo from 31001 to 31005 show both avatars side by side: Actors[0] with
		// avatar 0 at x 0.8 and the item's hero at x -0.9. Any other item shows only the hero,
		// centred at x 0.
		if (SelectedItem.nResNo >= 31001 && SelectedItem.nResNo <= 31005)
		{
			Actors[0].SetActive(true);
			Actors[0].GetComponent<PreviewActor>().SetAvatar(0, 4);
			Actors[1].GetComponent<PreviewActor>().SetAvatar(SelectedItem.nHeroNo, 4);
			Actors[0].transform.position = new Vector3(0.8f, -0.22f, 0f);
			Actors[1].transform.position = new Vector3(-0.9f, -0.22f, 0f);
		}
		else
		{
			Actors[0].SetActive(false);
			Actors[1].GetComponent<PreviewActor>().SetAvatar(SelectedItem.nHeroNo, 4);
			Actors[1].transform.position = new Vector3(0.0f, -0.22f, 0f);
		}

		OnUpdateShareFileName();
	}

	private void OnUpdateShareFileName()
	{
		TextItemInfo.text = SelectedItem.strName + " 구입!";

		// Items without a hero use the bare resource number, e.g. nResNo 5001 gives 5001.jpg.
		if (SelectedItem.nHeroNo == 0)
		{
			m_strShareFilename = SelectedItem.nResNo + ".jpg";
		}
		else
		{
			int nHeroIndex = 0;
			char[] szCheck = new char[5];
			for (int i = 0; i < szCheck.Length; i++)
			{
				szCheck[i] = '0';
			}

			// nHeroNo counts from 1, so HeroInfos is indexed at nHeroNo - 1.
			nHeroIndex = SelectedItem.nHeroNo - 1;

			if (SelectedItem.nResNo >= 31001 && SelectedItem.nResNo <= 31005)
			{ 
				szCheck[0] = '1';
			}

			if (m_appData.game.HeroInfos[nHeroIndex].nHeroclothe > 0)		// 복장(+1)
			{ 
				szCheck[1] = '1';
			}

			if (m_appData.game.HeroInfos[nHeroIndex].nHeroItem[0] == 1)		// 무기 (+2)
			{ 
				szCheck[2] = '1';
			}

			if (m_appData.game.HeroInfos[nHeroIndex].nHeroItem[1] == 1)		// 코스튬 (+3)
			{ 
				szCheck[3] = '1';
			}

			// The four flag digits are: the 31001 to 31005 range, a nonzero nHeroclothe, and the
			// first and second nHeroItem entries equal to 1. For nResNo 31002 with only clothes
			// set, this gives 31002_1100.jpg.
			m_strShareFilename = SelectedItem.nResNo + "_" + szCheck[0] + szCheck[1] + szCheck[2] + szCheck[3] + ".jpg";
		}

		Debug.Log("m_strShareFilename = " + m_strShareFilename);

	}

	public void OnBtnPostFacebook()
	{
		// 이벤트 유효성 체크
		GoldEventInfoItem goldEvent = ResManager.shared().GetGoldEventItem(POST_FACEBOOK_EVENT_RES_ID);

		if (goldEvent == null || goldEvent.strExtra.Length < 1)
		{
			SuperView.current.PushPopupAlert(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"), null);
			return;
		}

		
		string strExtra = HString.ParsingXml(goldEvent.strExtra, "params").ToString();

		// The event's params carry an [IMAGE_URL] placeholder that is swapped for the share image
		// on the CDN before the feed share.
		strExtra = strExtra.Replace("[IMAGE_URL]",  m_appData.appValue.strAppCDNUrl + "res/img/shareitem/" + m_strShareFilename);

		SocialManager.share().FacebookFeedShare(strExtra, OnPostFacebookResult);
	}

	private void OnPostFacebookResult(string a_strData, object	a_obj)
	{
		// The reward is requested only when the result's rc tag is 1; any other result is dropped
		// without a message.
		int rcode = HString.ParsingXml(a_strData, "rc").ToAtoi();

		if (rcode == 1)
		{
			AppManager.current.EventReward(POST_FACEBOOK_EVENT_RES_ID, null, false);
			SuperView.current.PushPopupAlert(Language.GetString("LAUNCHING_EVENT_MESSAGE"), null);
		}
	}

	public void OnBtnPostTwitter()
	{
		// 이벤트 유효성 체크
		GoldEventInfoItem goldEvent = ResManager.shared().GetGoldEventItem(POST_TWITTER_EVENT_RES_ID);

		if (goldEvent == null || goldEvent.strExtra.Length < 1)
		{
			SuperView.current.PushPopupAlert(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"), null);
			return;
		}


		string strImageURL = m_appData.appValue.strAppCDNUrl + "/res/img/shareitem/" + m_strShareFilename;

		string strPostText = HString.ParsingXml(goldEvent.strExtra, "text").ToString();

		// Text, image URL and the gold event go to PushPostTwitterPopup, and its result comes back
		// through OnPostTwitterResult with the same rc check as Facebook.
		SuperView.current.PushPostTwitterPopup(strPostText, strImageURL, goldEvent, OnPostTwitterResult);
	}

	private void OnPostTwitterResult(string a_strData, object	a_obj)
	{
		int rcode = HString.ParsingXml(a_strData, "rc").ToAtoi();

		if (rcode == 1)
		{
			AppManager.current.EventReward(POST_TWITTER_EVENT_RES_ID, null, false);
			SuperView.current.PushPopupAlert(Language.GetString("LAUNCHING_EVENT_MESSAGE"), null);
		}
	}

	public void OnBtnFacebookLink()
	{
		GoldEventInfoItem goldEvent = ResManager.shared().GetGoldEventItem(LINK_FACEBOOK_EVENT_RES_ID);

		if (goldEvent == null || goldEvent.strExtra.Length < 1)
		{
			SuperView.current.PushPopupAlert(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"), null);
			return;
		}

		string strURL = HString.ParsingXml(goldEvent.strExtra, "url").ToString();

		// An event whose extra data has no url tag is treated as inactive too.
		if (strURL.Length < 1)
		{
			SuperView.current.PushPopupAlert(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"), null);
			return;
		}

		Application.OpenURL(strURL);
		// No result comes back from the opened URL, so the reward is requested right after opening
		// it, and the completion alert is queued through RunOnMainThread rather than tied to any
		// response.
		AppManager.current.EventReward(LINK_FACEBOOK_EVENT_RES_ID, null, false);

		HProcManager.RunOnMainThread(OnFacebookLinkResult, 7.0f);
	}

	private void OnFacebookLinkResult()
	{
		// 완료 메시지
		SuperView.current.PushPopupAlert(Language.GetString("LAUNCHING_EVENT_MESSAGE"), null);
	}

	public void OnBtnKakaoStoryPost()
	{
		GoldEventInfoItem goldEvent = ResManager.shared().GetGoldEventItem(POST_KAKAO_STORY_EVENT_RES_ID);

		if (goldEvent == null || goldEvent.strExtra.Length < 1)
		{
			SuperView.current.PushPopupAlert(Language.GetString("EVENT_NOT_ACTIVE_MESSAGE"), null);
			return;
		}

		string strParams = HString.ParsingXml(goldEvent.strExtra, "params").ToString();

		strParams = strParams.Replace("[IMAGE_URL]",  m_appData.appValue.strAppCDNUrl + "/res/img/shareitem/" + m_strShareFilename);

		NativeManager.CallKakaoStory(strParams);

		// 이벤트 보상
		AppManager.current.EventReward(POST_KAKAO_STORY_EVENT_RES_ID, null, false);

		HProcManager.RunOnMainThread(OnKakaoStoryPostResult, 7.0f);
	}

	private void OnKakaoStoryPostResult()
	{
		// 완료 메시지
		SuperView.current.PushPopupAlert(Language.GetString("LAUNCHING_EVENT_MESSAGE"), null);
	}
}
