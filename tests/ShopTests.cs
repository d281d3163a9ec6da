using System;
using UnityEngine;
using Xunit;

// J46-J60: purchases, rewards, ads and the back key
public class ShopTests
{
	private static int Gold()
	{
		// Read fresh on every call, so values after a server reply are seen.
		return DataManager.shared().appData.user.nUserGold;
	}

	private static bool Owns(int a_nResNo)
	{
		return DataManager.shared().appData.user.HasItem(a_nResNo);
	}

	// a command, then frames until the screen shows the text; returns what was printed on the way
	private static string DoUntil(string a_strCommand, string a_strScreen)
	{
		string strOut = Game.Do(a_strCommand);
		// A 20-second deadline; on timeout the assert message carries the screen for diagnosis.
		DateTime end = DateTime.Now.AddSeconds(20);
		while (!Game.Do("look").Contains(a_strScreen))
		{
			Assert.True(DateTime.Now < end, "timed out waiting for " + a_strScreen + "; screen:\n" + Game.Do("look"));
			// What each wait prints is kept, so log lines printed during the wait reach the
			// caller.
			strOut += Game.Do("wait 0.1");
		}
		return strOut;
	}

	// paid gold from the store: the test's own call makes the next purchase paid
	private static void BuyGoldPaid(int a_nIndex, string a_strResult)
	{
		Game.Do("tap UIMain.OnChargeGoldBtn");
		// Set after the popup opens and just before the buy, so this purchase is the one paid.
		com.common.appdata.AppDataManager.PayNextPurchase = true;
		DoUntil("tap UIBuyGoldPopup.OnBtnBuy " + a_nIndex, a_strResult);
		Game.Do("tap UIPopupAlert.OnBtnOK");
		Game.Do("tap UIBuyGoldPopup.OnBtnClose");
	}

	private static void OpenShare(int a_nResNo)
	{
		Game.Do("tap SuperView.PushShareEventItemPopup " + a_nResNo);
		Game.Do("wait 0.2");
	}

	// J46: the store stand-in answers unpaid; a purchase the test makes paid goes through the queue, the
	// signature check and procIAB, and the gold arrives once
	[Fact]
	public void InAppPurchaseIsGrantedOnlyWhenPaid()
	{
		Game.ToMain();
		int nGold = Gold();
		Game.Do("tap UIMain.OnChargeGoldBtn");
		Game.Do("wait 0.2");
		Assert.Contains("0) 1,000 골드 (1,100원)", Game.Do("look"));

		Game.Do("tap UIBuyGoldPopup.OnBtnBuy 0");
		// Without the flag the purchase is cancelled: no gold, and nothing left in the queue.
		Assert.Contains("cancelled, not paid", Game.Do("wait 1.5"));
		Assert.Equal(nGold, Gold());
		Assert.Equal(string.Empty, DataManager.GetString("IAB_QUEUE"));

		// a receipt the store did not sign is refused by the server
		Game.Do("tap NativeManager.OnProcessIABResult <rc>0</rc><pid>lovenovel.gold.1000</pid><orderid>GPA.FAKE-1</orderid><signature>c2lnbmVk</signature>"
			+ "<data>{\"orderId\":\"GPA.FAKE-1\",\"productId\":\"lovenovel.gold.1000\",\"purchaseState\":0}</data>");
		Game.Do("wait 1.5");
		Assert.Equal(nGold, Gold());

		com.common.appdata.AppDataManager.PayNextPurchase = true;
		Game.Do("tap UIBuyGoldPopup.OnBtnBuy 0");
		Game.WaitForScreen("1,000 골드가 충전되었어요.");
		Assert.Equal(nGold + 1000, Gold());
		Assert.Contains("m_textGold: \"" + HString.ToMoneyString(nGold + 1000), Game.Do("look"));
		Assert.Equal(string.Empty, DataManager.GetString("IAB_QUEUE"));
		// The granted order moves from the queue to the end list.
		Assert.Contains("GPA.TEST-", DataManager.GetString("IAB_QUEUE_END_LIST"));
	}

	// J47: each watched movie pays the server's reward; the sixth of the day is refused
	[Fact]
	public void RewardedMovieAdPaysUpToTheDailyLimit()
	{
		Game.ToMain();
		int nGold = Gold();
		Game.Do("tap UIMain.OnChargeGoldBtn");
		for (int i = 0; i < 5; i++)
		{
			DoUntil("tap UIBuyGoldPopup.OnBtnMovieAd", "영상 시청 보상으로 50 골드를 받았어요!");
			Game.Do("tap UIPopupAlert.OnBtnOK");
		}
		// Five movies at 50 gold each: 250.
		Assert.Equal(nGold + 250, Gold());
		Assert.Contains("UIBuyGoldPopup(Clone)/m_textGold: \"" + HString.ToMoneyString(nGold + 250), Game.Do("look"));

		DoUntil("tap UIBuyGoldPopup.OnBtnMovieAd", "영상은 하루에 5번까지 볼 수 있어요.");
		Game.Do("wait 0.5");
		Assert.Equal(nGold + 250, Gold());
	}

	// J47: a movie that fails to load ends the wait with a message
	[Fact]
	public void MovieAdThatFailsToLoadEndsTheWait()
	{
		Game.ToMain();
		// The ad instance is shared, so finally turns no-fill off again for the tests after this
		// one.
		GoogleMobileAds.Api.RewardBasedVideoAd.Instance.SetNoFill(true);
		try
		{
			Game.Do("tap UIMain.OnChargeGoldBtn");
			// The first movie still plays and pays; the failure shows on the next request.
			DoUntil("tap UIBuyGoldPopup.OnBtnMovieAd", "영상 시청 보상으로 50 골드를 받았어요!");
			Game.Do("tap UIPopupAlert.OnBtnOK");
			string strOut = Game.Do("tap UIBuyGoldPopup.OnBtnMovieAd") + Game.Do("wait 0.5");

			Assert.Contains("지금은 볼 수 있는 영상이 없어요.", strOut);
			// The failure must also take down the loading popup.
			Assert.DoesNotContain("UIPopupLoading", Game.Do("look"));
		}
		finally
		{
			GoogleMobileAds.Api.RewardBasedVideoAd.Instance.SetNoFill(false);
		}
	}

	// J48: an offer wall opens behind the loading popup and comes back (the device's resume) with nothing earned
	[Fact]
	public void FreeChargeOfferWallReturnsWithoutGold()
	{
		Game.ToMain();
		int nGold = Gold();
		Game.Do("tap UIMain.OnChargeGoldBtn");
		Game.Do("tap UIBuyGoldPopup.OnBtnFreeCharge 2");
		Assert.Contains("popups: UIPopupLoading", Game.Do("look"));
		Game.Do("wait 0.5");
		Assert.Contains("popups: UIBuyGoldPopup", Game.Do("look"));
		Assert.Equal(nGold, Gold());
		Assert.Equal(string.Empty, DataManager.GetString("FREE_CHARGE_QUEUE"));
	}

	// J49: a once-only share reward is paid once; the device's counter stops a second request
	[Fact]
	public void EventRewardIsLimitedOnTheDevice()
	{
		Game.ToMain();
		int nGold = Gold();
		OpenShare(30002);
		DoUntil("click BtnPostFacebook", "공유해 주셔서 고마워요!");
		Game.WaitFor(() => Gold() == nGold + 200);
		Game.Do("tap UIPopupAlert.OnBtnOK");

		int nUserNo = DataManager.shared().appData.user.nUserNo;
		// The key's exact form, including the space after the second underscore, must match the
		// one the game writes.
		string strKey = "EVENT_REWARD_STATUS_" + nUserNo + "_ 0_3023";
		Assert.Equal(1, DataManager.GetInt(strKey));
		Game.Do("click BtnPostFacebook");
		// No loading popup means the second request never left the device.
		Assert.DoesNotContain("UIPopupLoading", Game.Do("look"));
		Game.Do("wait 1");
		Assert.Equal(1, DataManager.GetInt(strKey));
		Assert.Equal(nGold + 200, Gold());
	}

	// J50: the share popup for a couple look: both avatars, the share file, Facebook link and Kakao story rewards
	[Fact]
	public void ItemSharePopupLinksAndPostsForRewards()
	{
		Game.ToMain();
		int nGold = Gold();
		OpenShare(31001);
		string strScreen = Game.Do("look");
		Assert.Contains("views: UIPopupShareEventItem, UIMain", strScreen);
		Assert.Contains("TextItemInfo: \"근우 커플룩 구입!\"", strScreen);
		UIPopupShareEventItem share = GameObject.Find("UIPopupShareEventItem(Clone)").GetComponent<UIPopupShareEventItem>();
		Assert.True(share.Actors[0].activeSelf && share.Actors[1].activeSelf);

		Assert.Contains("OpenURL http://lovenovel.example/facebook", Game.Do("click BtnFacebookLink"));
		Game.WaitFor(() => Gold() == nGold + 100);
		Game.Do("click BtnKakaoStoryPost");
		Assert.Contains("[kakao story] http://127.0.0.1:" + Game.Server.Port + "/cdn//res/img/shareitem/31001_1000.jpg", Game.Do("wait 0.5"));
		// The link pays 100 and the story post 200: 300 in all.
		Game.WaitFor(() => Gold() == nGold + 300);

		Game.Do("click BtnClose");
		Assert.Contains("views: UIMain\n", Game.Do("look"));
	}

	// J51: the Twitter popup posts the event's text with the item's image, then the reward comes
	[Fact]
	public void TwitterPostPopupPostsWithTheImage()
	{
		Game.ToMain();
		int nGold = Gold();
		OpenShare(30002);
		Game.Do("click BtnPostTwitter");
		Game.Do("wait 0.2");
		Assert.Contains("m_textTwitterText: \"마법학교에서 새 옷을 샀어요! #러브노벨\"", Game.Do("look"));
		Game.Do("wait 1");
		DoUntil("click UIPopupPostTwitter(Clone)/BtnPostTwitter", "공유해 주셔서 고마워요!");
		Assert.DoesNotContain("UIPopupPostTwitter", Game.Do("look"));
		Game.WaitFor(() => Gold() == nGold + 200);
	}

	// J52: the promotion popup sells its item for gold once, then stays away
	[Fact]
	public void PromotionPopupSellsItsItemOnce()
	{
		Game.ToMain();
		// 12,000 bought gold makes sure the 3,000-gold promotion item is affordable.
		BuyGoldPaid(2, "12,000 골드가 충전되었어요.");
		int nGold = Gold();
		Game.Do("tap SuperView.PushPromotionPopup 1");
		Game.Do("wait 0.2");
		Game.Do("click BtnBuy");
		DoUntil("tap UIPopupAlert.OnBtnOK", "구매가 완료되었어요!");
		Assert.True(Owns(14001));
		Assert.Equal(nGold - 3000, Gold());
		Assert.DoesNotContain("UIPromotionPopup", Game.Do("look"));

		Game.Do("tap SuperView.PushPromotionPopup 1");
		Game.Do("wait 0.2");
		// Once the item is owned, the popup does not open again.
		Assert.DoesNotContain("UIPromotionPopup", Game.Do("look"));
	}

	// J53: the review popup opens the market page
	[Fact]
	public void ReviewPopupOpensTheMarket()
	{
		Game.ToMain();
		Game.Do("tap SuperView.PushReviewView");
		Assert.Contains("popups: UIReview", Game.Do("look"));
		Assert.Contains("OpenURL market://details?id=com.example.lovenovel", Game.Do("click BtnReview"));
		Game.Do("click BtnClose");
		Assert.Contains("popups: \n", Game.Do("look"));
	}

	// J54: a mission met (a dress owned) is claimed once for the server's reward
	[Fact]
	public void MissionRewardIsClaimedOnce()
	{
		Game.ToMain();
		// Owning a dress meets mission 7.
		AppManager.current.BuyItem(30001, 2, null);
		Game.WaitForScreen("구매가 완료되었어요!");
		Game.Do("tap UIPopupAlert.OnBtnOK");
		int nGold = Gold();

		Game.Do("tap SuperView.PushMissionPopup");
		Game.Do("wait 0.2");
		Assert.Contains("7) 옷 1벌 구매하기 1/1 보상 받기", Game.Do("look"));
		DoUntil("tap UIMissionPopup.OnBtnClaim 7", "이벤트 보상으로 100 골드를 받았어요!");
		Assert.Equal(nGold + 100, Gold());
		Game.Do("tap UIPopupAlert.OnBtnOK");
		Assert.Contains("7) 옷 1벌 구매하기 1/1 완료", Game.Do("look"));

		// A second claim of mission 7 and a claim of an unmet mission 8 pay nothing.
		Game.Do("tap UIMissionPopup.OnBtnClaim 7");
		Game.Do("tap UIMissionPopup.OnBtnClaim 8");
		Game.Do("wait 1");
		Assert.Equal(nGold + 100, Gold());
	}

	// J55: the voice-pack tab sells packs for gold; the in-app pack stays unowned when the store does not pay
	[Fact]
	public void PackagePopupSellsVoicePacks()
	{
		Game.ToMain();
		int nGold = Gold();
		Game.Do("tap SuperView.PushPackagePopup 1");
		Game.Do("wait 0.2");
		Assert.Contains("0) 전체 보이스 팩 (5,500원)\\n1) 근우 보이스 팩 (1,000 골드)\\n", Game.Do("look"));

		Game.Do("tap UIPackagePopup.OnBtnBuy 1");
		DoUntil("tap UIPopupAlert.OnBtnOK", "근우 보이스 팩 (1,000 골드) (보유 중)");
		Assert.Equal(nGold - 1000, Gold());

		Game.Do("tap UIPopupAlert.OnBtnOK");
		Game.Do("tap UIPackagePopup.OnBtnBuy 0");
		Assert.Contains("lovenovel.voice.all: cancelled, not paid", Game.Do("wait 1"));
		Assert.False(Owns(14001));
		Game.Do("click m_btnTabPackage");
		Assert.Contains("0) 커플룩 세트 (3,500 골드)", Game.Do("look"));
	}

	// J56: the daily house ad shows after login; "not today" keeps it away on the next launch
	[Fact]
	public void DailyHouseAdShowsOncePerDay()
	{
		Game.ToMain();
		string strDir = EngineHost.PersistentDataPath;
		Game.Do("tap UIMain.OnAdsBtn");
		Game.Do("wait 0.2");
		Assert.Same(Common2catManager.current.m_fadFileSprite, GameObject.Find("UIFADManager(Clone)").GetComponent<UIFADManager>().m_imgAd.sprite);
		Assert.Contains("OpenURL " + Common2catManager.current.fad.LinkUrl, Game.Do("click m_btnAd"));
		Game.Do("click m_btnNotToday");
		Assert.Contains("popups: \n", Game.Do("look"));

		Game.Start(strDir);
		Game.WaitForScreen("m_textGold", 30f);
		Game.Do("wait 1.5");
		Assert.Contains("popups: \n", Game.Do("look"));

		// "not today" on this day of the month a year ago: the ad shows again
		DataManager.SetString("FAD_TIME", DateTime.Now.AddYears(-1).ToString());
		Game.Start(strDir);
		Game.WaitForScreen("m_textGold", 30f);
		Game.WaitForScreen("popups: UIFADManager", 3f);
	}

	// J57: the back key at the root opens the quit-ad popup; the quit popup's Kakao link pays its event,
	// and quitting ends the game
	[Fact]
	public void BackKeyQuitAdsKakaoLinkAndQuit()
	{
		Game.ToMain();
		int nGold = Gold();
		Game.Do("key escape");
		Game.Do("wait 0.2");
		string strScreen = Game.Do("look");
		Assert.Contains("popups: UIQuitAdPopup", strScreen);
		Assert.Contains("Item(Clone)/Text: \"별빛 로맨스\"", strScreen);
		Assert.Contains("OpenURL market://details?id=com.example.starlightromance", Game.Do("tap UIQuitAdPopup.ShowURL 1"));
		Game.Do("key escape");
		Game.Do("wait 0.2");
		Assert.Contains("popups: \n", Game.Do("look"));

		Game.Do("tap SuperView.PushQuitPopup");
		Assert.Contains("[kakao link] <text>마법학교에서 같이 설레 볼래?", Game.Do("click BtnKakaoLink") + Game.Do("wait 0.2"));
		Game.WaitForScreen("이벤트 보상으로 100 골드를 받았어요!", 10f);
		Assert.Equal(nGold + 100, Gold());
		Game.Do("tap UIPopupAlert.OnBtnOK");
		// a res-info without the link event: the link says the event is not on
		foreach (GoldEventInfoItem item in ResManager.shared().GoldEventInfoItems)
			if (item.nResNo == 10000)
				item.nResNo = 0;
		Game.Do("click BtnKakaoLink");
		Game.WaitForScreen("지금은 진행 중인 이벤트가 아니에요.", 3f);
		Game.Do("tap UIPopupAlert.OnBtnOK");

		Game.Do("click BtnQuit");
		Game.Do("wait 0.2");
		// Quitting is seen through EngineHost.IsQuit.
		Assert.True(EngineHost.IsQuit);
	}

	// J58: the banner shows on the bare main view, hides under a popup, and stays off for a remove-ads user
	[Fact]
	public void BannerShowsOnlyOnTheBareMainView()
	{
		Game.ToMain();
		Game.Do("wait 0.2");
		Assert.True(AdManager.current.IsBannerOn());
		Game.Do("tap UIMain.OnChargeGoldBtn");
		Assert.False(AdManager.current.IsBannerOn());
		// The "shown" line is printed during the wait after the popup closes.
		Assert.Contains("[banner] shown", Game.Do("tap UIBuyGoldPopup.OnBtnClose") + Game.Do("wait 0.2"));
		Assert.True(AdManager.current.IsBannerOn());

		// With banners off on the server, a server call is made and the popup closed before the
		// banner is checked.
		Game.Server.SetBannerOff(DataManager.shared().appData.user.nUserNo, true);
		Game.Do("tap UIMain.OnChargeGoldBtn");
		DoUntil("tap UIBuyGoldPopup.OnBtnMovieAd", "영상 시청 보상으로");
		Game.Do("tap UIPopupAlert.OnBtnOK");
		Game.Do("tap UIBuyGoldPopup.OnBtnClose");
		Game.Do("wait 0.2");
		Assert.False(AdManager.current.IsBannerOn());
	}

	// J59: the device's own loading-popup callback shows and hides it (its resume closing an offer wall's
	// loading popup: J48)
	[Fact]
	public void NativeLoadingPopupCallback()
	{
		Game.ToMain();
		Game.Do("tap NativeManager.OnShowLoadingPopup 1");
		Assert.Contains("popups: UIPopupLoading", Game.Do("look"));
		Game.Do("tap NativeManager.OnShowLoadingPopup 0");
		Assert.Contains("popups: \n", Game.Do("look"));
	}

	// J60: a touch makes a particle that goes away; a button click plays the button sound
	[Fact]
	public void TouchParticleAndButtonSound()
	{
		Game.ToMain();
		Transform parent = SuperView.current.m_tranTouchParticleParent;
		Game.Do("touch");
		Game.Do("wait 0.1");
		// The particle exists after 0.1 s and is gone by about 1.3 s.
		Assert.Equal(1, parent.childCount);
		Game.Do("wait 1.2");
		Assert.Equal(0, parent.childCount);

		Game.Do("tap UIMain.OnChargeGoldBtn");
		Game.Do("click m_btnClose");
		// The close click's sound is the last effect played.
		Assert.Equal("button", SoundManager.current.Effect.clip.name);
	}
}
