using UnityEngine;
using Xunit;

// J01-J09: start, logo and resources, logins, bundle download, ads and push, cloud save
public class BootTests
{
	private static DataManager.AppData App
	{
		get { return DataManager.shared().appData; }
	}

	// J01 J02 J04 J07 J08: launch report, res-info, guest login, bundles, push registration
	[Fact]
	public void GuestLoginReachesTheMainViewWithTheServersGold()
	{
		Game.ToMain();

		string strScreen = Game.Do("look");
		Assert.Contains("views: UIMain", strScreen);
		Assert.True(App.user.nUserGold > 0);
		Assert.Contains("m_textGold: \"" + HString.ToMoneyString(App.user.nUserGold) + "\"", strScreen);
		Assert.Equal(string.Empty, App.dbItem.GetNotReportedLaunchData());
		Assert.Contains("<LAST_SCENE>", DataManager.GetString("LastAppValues", string.Empty));
		Assert.Equal(5, ResManager.shared().HeroInfoItems.Length);
		Assert.NotNull(ResManager.shared().LoadText("p-1"));
		Game.WaitFor(() => DataManager.GetString("PUSH_KEY_NEW", string.Empty) == "test-push-key");
	}

	// J07: a bundle whose download fails leaves the other bundles' assets loadable
	[Fact]
	public void FailedBundleDownloadKeepsTheOtherBundlesLoadable()
	{
		Game.Server.SetFailingBundle("sound");
		try
		{
			Game.ToMain();
		}
		finally
		{
			Game.Server.SetFailingBundle(null);
		}

		Assert.Contains("views: UIMain", Game.Do("look"));
		Assert.NotNull(ResManager.shared().LoadText("p-1"));
	}

	// J08: an interstitial turned on after the ads were set up without it is shown
	[Fact]
	public void InterstitialTurnedOnLaterIsShown()
	{
		Game.Start();
		Game.WaitFor(() => AdManager.current != null);
		AdManager.current.InitAds(false, false, string.Empty, "ca-app-pub-3940256099942544/1033173712");
		AdManager.current.SetFadOn(true);

		Assert.Contains("[interstitial] shown", Game.Do("tap AdManager.ShowFad"));
	}

	// J01: a screen taller than every resource resolution takes the highest one
	[Fact]
	public void TallScreenTakesTheHighestResolution()
	{
		Screen.SetResolution(1440, 2560, true);
		try
		{
			Game.Start();
			Game.WaitFor(() => UILogin.current != null);
		}
		finally
		{
			Screen.SetResolution(450, 800, true);
		}

		Assert.Equal(2, App.appValue.nResFileType);
	}

	// J03: a returning user is logged in again by itself
	[Fact]
	public void ReturningUserLogsInByItself()
	{
		Game.ToMain();
		int nUserNo = App.user.nUserNo;

		Game.Start(EngineHost.PersistentDataPath);
		Game.WaitForScreen("m_textGold");

		Assert.Equal(nUserNo, App.user.nUserNo);
		Assert.Contains("views: UIMain", Game.Do("look"));
	}

	// J04: Cancel on the guest alert stays on the login view, logged out
	[Fact]
	public void CancelOnTheGuestAlertStaysOnLogin()
	{
		Game.Start();
		Game.WaitFor(() => UILogin.current != null);
		Game.Do("tap UILogin.OnBtnLoginGuest");
		Game.Do("tap UIPopupAlert.OnBtnCancel");
		Game.Do("wait 1");

		Assert.Contains("views: UILogin\npopups: \n", Game.Do("look"));
		Assert.Equal(0, App.user.nUserNo);
	}

	// J05 J09: a Google account's save comes back on a new install
	[Fact]
	public void GoogleLoginRestoresTheCloudSave()
	{
		LoginWith("tap UILogin.OnBtnLoginGoogle");
		Assert.Equal(UserData.ACCOUNT_TYPE_GOOGLE, App.user.nUserAcntType);
		Assert.Equal("tester@example.com", App.user.strUserAcntID);
		App.game.strPlayerName = "하늘";
		App.game.SaveData(true);
		int nUserNo = App.user.nUserNo;
		Game.Do("wait 1");

		LoginWith("tap UILogin.OnBtnLoginGoogle");
		Assert.Equal(nUserNo, App.user.nUserNo);
		Game.WaitFor(() => App.game.strPlayerName == "하늘");
	}

	// J06: Facebook login
	[Fact]
	public void FacebookLoginLogsInWithTheFacebookAccount()
	{
		LoginWith("tap UILogin.OnBtnLoginFacebook");

		Assert.Equal(UserData.ACCOUNT_TYPE_FACEBOOK, App.user.nUserAcntType);
		Assert.True(App.user.nUserNo > 0);
	}

	private static void LoginWith(string a_strCommand)
	{
		Game.Start();
		Game.WaitFor(() => UILogin.current != null);
		Game.Do("wait 3");
		Game.Do(a_strCommand);
		Game.WaitFor(() => UIMain.current != null || Game.Do("look").Contains("popups: UIPopupDownload"));
	}
}
