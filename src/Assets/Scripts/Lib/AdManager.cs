using System.Collections.Generic;
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.Advertisements;

/// <summary>
/// Wraps the Admob banner and interstitial ads and rewarded video from Admob and Unity Ads. Video
/// results reach the caller through one CallbackFuncInt.
/// </summary>
public class AdManager : MonoBehaviour
{
    //-------------------------------------------------------
    // Public Members
    public delegate void CallbackFuncInt(int a_nRcode);
    public string UnityAdsKey = string.Empty;
    /// <summary>
    /// The default zone; InitUnityMovieAd overwrites this field and UnityAdsKey.
    /// </summary>
    public string UnityZoneID = "rewardedVideoZone";
    //-------------------------------------------------------
    // Private Members

    // Admob SDK                                             
    private bool m_bUseBanner = false;
    private bool m_bUseFad = false;
    /// <summary>
    /// Becomes true only when the banner's OnAdLoaded fires. It goes false on close or in
    /// HideBanner, so creating the view alone does not set it.
    /// </summary>
    private bool m_bBannerShowing = false;
    private string m_strBannerAdid = string.Empty;
    private string m_strFadAdid = string.Empty;
    private BannerView bannerView;
    private AdRequest adRequestBanner;
    private InterstitialAd interstitialAd;
    private AdRequest adRequestInterstitialAd;
    //-------------------------------------------------------
    // Movie Ad
    private AdRequest adRequestVideoAd;
    private string m_strAdmobMovieAdKey = string.Empty;
    /// <summary>
    /// One pending callback shared by the Admob and Unity video paths. Each show call replaces it,
    /// so only the latest caller hears the result.
    /// </summary>
    private CallbackFuncInt MovieAdCallback = null;

    /// <summary>
    /// The number of not-ready checks OnShowUnityMovieAd makes before it reports -1.
    /// </summary>
    private const int UNITYADS_MAX_RETRY_COUNT = 14;
    private int m_nUnityAdsRetryCount = 0;

    /// <summary>
    /// Network names in rotation order; ShowMovieAd moves the used entry to the back.
    /// </summary>
    private List<string> m_ltMovieAdQueue = new List<string>();
    //-------------------------------------------------------
    // Admob Video Ad
    private bool m_bInitAdmobVideoAd = false;
    /// <summary>
    /// Set when ShowAdmobMovieAd had to start a load, so the OnAdLoaded handler plays the video
    /// once it arrives.
    /// </summary>
    private bool m_bPlayAfterLoadAdmobVideoAd = false;
    //-------------------------------------------------------
    // UnityAds
    private bool m_bInitUnityAd = false;

    /// <summary>
    /// Static access point, assigned in Awake; if several instances exist, the last one to wake
    /// wins.
    /// </summary>
    public static AdManager current = null;



    void Awake()
    {
        current = this;
    }

    void OnApplicationPause(bool pauseStatus)
    {
    }
    /// <summary>
    /// Stores the flags and ad ids. The banner request is rebuilt on every call. The interstitial
    /// is created and starts loading only while interstitialAd is null, so later calls keep the
    /// existing one.
    /// </summary>
    public void InitAds(bool a_bUseBanner, bool a_bUseFad, string a_strBannerAdid, string a_strFadAdid)
    {
        m_bUseBanner = a_bUseBanner;
        m_bUseFad = a_bUseFad;
        m_strBannerAdid = a_strBannerAdid;
        m_strFadAdid = a_strFadAdid;

        if (m_bUseBanner)
        {
            // ADMOB Banner
            Debug.Log("Admob Banner Init - " + m_strBannerAdid);

            // Create an empty ad request.
            AdRequest.Builder builder = new AdRequest.Builder();
            adRequestBanner = builder.Build();
        }
        if (m_bUseFad && interstitialAd == null)
        {
            // ADMOB Interstitial Ad
            Debug.Log("Admob Interstitial Ad Init - " + m_strFadAdid);

            // Create an empty ad request.
            AdRequest.Builder builder = new AdRequest.Builder();
            adRequestInterstitialAd = builder.Build();
            interstitialAd = new InterstitialAd(m_strFadAdid);
            interstitialAd.OnAdClosed += OnFadCloseCB;
            interstitialAd.LoadAd(adRequestInterstitialAd);
        }
    }

    /// <summary>
    /// Turning off destroys the current banner, but turning on does not show one; ShowBanner must
    /// still be called.
    /// </summary>
    public void SetBannerOn(bool a_bOn)
    {
        m_bUseBanner = a_bOn;
        if (!m_bUseBanner)
        {
            HideBanner();
        }
    }

    /// <summary>
    /// Only changes the flag; an interstitial that is already loaded is kept and simply not shown.
    /// </summary>
    public void SetFadOn(bool a_bOn)
    {
        m_bUseFad = a_bOn;
    }

    public void ShowBanner()
    {
        if (!m_bUseBanner)
        {
            return;
        }
        // A banner is created only when none exists, so repeated calls while one is alive do
        // nothing.
        if (bannerView == null)
        {
            // Create a 320x50 banner at the bottom of the screen.
            bannerView = new BannerView(m_strBannerAdid, AdSize.Banner, AdPosition.Bottom);
            // Load the banner with the request.
            bannerView.LoadAd(adRequestBanner);
            bannerView.OnAdLoaded += OnBannerLoadedCB;
            bannerView.OnAdClosed += OnBannerCloseCB;

        }
    }
    /// <summary>
    /// Destroying and nulling the view means the next ShowBanner builds and loads a new banner.
    /// </summary>
    public void HideBanner()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
            bannerView.Destroy();
            bannerView = null;
        }
        m_bBannerShowing = false;
    }
    public bool IsBannerOn()
    {
        return m_bBannerShowing;
    }

    private void OnBannerLoadedCB(object sender, System.EventArgs args)
    {
        m_bBannerShowing = true;
    }
    private void OnBannerCloseCB(object sender, System.EventArgs args)
    {
        m_bBannerShowing = false;
    }

    /// <summary>
    /// When the interstitial isn't loaded yet, this starts a load and returns without showing; the
    /// caller has to call again later.
    /// </summary>
    public void ShowFad()
    {
        if (!m_bUseFad)
        {
            return;
        }
        if (interstitialAd == null)
        {
            // Lazily creates the interstitial from the stored ids and flags.
            InitAds(m_bUseBanner, m_bUseFad, m_strBannerAdid, m_strFadAdid);
        }
        if (interstitialAd.IsLoaded())
        {
            interstitialAd.Show();
        }
        else
        {
            interstitialAd.LoadAd(adRequestInterstitialAd);
        }
    }

    /// <summary>
    /// Reloads after each close so the next ShowFad can find an ad ready, unless interstitials were
    /// switched off meanwhile.
    /// </summary>
    private void OnFadCloseCB(object sender, System.EventArgs args)
    {
        if (!m_bUseFad)
        {
            return;
        }
        interstitialAd.LoadAd(adRequestInterstitialAd);
    }

    //----------------------------
    // Movie Ad  : Admob Video Ad
    public bool InitAdmobMovieAd(string a_strAdKey)
    {
        // Create an empty ad request.
        AdRequest.Builder builder = new AdRequest.Builder();
        // The handlers are attached to the shared RewardBasedVideoAd singleton. Initialising does
        // not load a video; LoadAdmobMovieAd or ShowAdmobMovieAd starts that.
        adRequestVideoAd = builder.Build();
        // Plays only if a show was deferred; a plain preload just leaves the ad ready.
        RewardBasedVideoAd.Instance.OnAdLoaded += (object sender, System.EventArgs args) =>
        {
            if (m_bPlayAfterLoadAdmobVideoAd)
            {
                m_bPlayAfterLoadAdmobVideoAd = false;
                ShowAdmobMovieAd(MovieAdCallback);
            }
        };
        // Only a deferred show reports -1; a failed preload is silent.
        RewardBasedVideoAd.Instance.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) =>
        {
            if (m_bPlayAfterLoadAdmobVideoAd)
            {
                m_bPlayAfterLoadAdmobVideoAd = false;
                if (MovieAdCallback != null)
                {
                    MovieAdCallback(-1);
                }
                MovieAdCallback = null;
            }
        };
        RewardBasedVideoAd.Instance.OnAdOpening += (object sender, System.EventArgs args) =>
        {
        };
        RewardBasedVideoAd.Instance.OnAdStarted += (object sender, System.EventArgs args) =>
        {
        };
        // Reports -10 whenever a callback is still pending, and it does not clear the callback.
        RewardBasedVideoAd.Instance.OnAdClosed += (object sender, System.EventArgs args) =>
        {
            if (MovieAdCallback != null)
            {
                MovieAdCallback(-10);   // 유저 ad 플레이 취소
            }
        };
        RewardBasedVideoAd.Instance.OnAdLeavingApplication += (object sender, System.EventArgs args) =>
        {
        };
        // A positive reward amount reports 1, otherwise -10. The callback is then cleared and the
        // next video preloaded.
        RewardBasedVideoAd.Instance.OnAdRewarded += (object sender, Reward args) =>
        {
            if (MovieAdCallback != null)
            {
                if (args.Amount > 0.0)
                {
                    MovieAdCallback(1);
                }
                else
                {
                    MovieAdCallback(-10);
                }
            }
            MovieAdCallback = null;

            LoadAdmobMovieAd();
        };

        m_strAdmobMovieAdKey = a_strAdKey;
        m_bInitAdmobVideoAd = true;
        m_bPlayAfterLoadAdmobVideoAd = false;

        return true;
    }
    public void LoadAdmobMovieAd()
    {
        // Does nothing before InitAdmobMovieAd or with an empty key.
        if (!m_bInitAdmobVideoAd || m_strAdmobMovieAdKey.Length < 1)
        {
            return;
        }
        RewardBasedVideoAd.Instance.LoadAd(adRequestVideoAd, m_strAdmobMovieAdKey);
    }
    /// <summary>
    /// Returns true when a video is shown or a load is started for a deferred show. It returns
    /// false without any callback when Admob video is uninitialised, and false with -2 when
    /// offline.
    /// </summary>
    public bool ShowAdmobMovieAd(CallbackFuncInt a_cb = null)
    {
        if (!m_bInitAdmobVideoAd)
        {
            return false;
        }
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (a_cb != null)
            {
                a_cb(-2);   // no network
            }
            return false;
        }
        MovieAdCallback = a_cb;

        if (RewardBasedVideoAd.Instance.IsLoaded())
        {
            RewardBasedVideoAd.Instance.Show();
        }
        else
        {
            m_bPlayAfterLoadAdmobVideoAd = true;
            LoadAdmobMovieAd();
        }

        return true;
    }
    //--------------------------------------------
    // Movie Ad : URP 
    public bool ShowMovieAd(CallbackFuncInt a_cb = null)
    {
        // An empty queue is filled with the initialised networks, Admob first. With both
        // initialised it becomes [AdmobVideoAd, UnityAds]. The first call uses Admob and rotates
        // to [UnityAds, AdmobVideoAd], so the next call uses Unity.
        if (m_ltMovieAdQueue.Count < 1)
        {
            if (m_bInitAdmobVideoAd)
            {
                m_ltMovieAdQueue.Add("AdmobVideoAd");
            }
            if (m_bInitUnityAd)
            {
                m_ltMovieAdQueue.Add("UnityAds");
            }
        }
        // No network is initialised and no priority was set, so no video can be shown.
        if (m_ltMovieAdQueue.Count < 1)
        {
            return false;
        }
        string strAdType = m_ltMovieAdQueue[0];
        m_ltMovieAdQueue.RemoveAt(0);
        m_ltMovieAdQueue.Add(strAdType);

        bool bRet = false;
        switch (strAdType)
        {
            case "UnityAds":
                bRet = ShowUnityMovieAd(a_cb);
                break;
            case "AdmobVideoAd":
                bRet = ShowAdmobMovieAd(a_cb);
                break;
            // "Vungle" and any unrecognised name fall through to Admob.
            case "Vungle":
            default:
                bRet = ShowAdmobMovieAd(a_cb);
                break;
        }
        return bRet;
    }
    /// <summary>
    /// Replaces the rotation with the comma-separated names. Entries are not trimmed, so "UnityAds,
    /// AdmobVideoAd" gives " AdmobVideoAd", which falls through to Admob. An empty string yields
    /// one empty entry, which also goes to Admob. Names are not checked against initialised
    /// networks; a UnityAds entry without Unity initialised makes ShowMovieAd return false.
    /// </summary>
    public void SetMovieAdPriority(string a_strPriodity)
    {
        string[] strPriodity = a_strPriodity.Split(',');
        m_ltMovieAdQueue.Clear();
        for (int i = 0; i < strPriodity.Length; ++i)
        {
            m_ltMovieAdQueue.Add(strPriodity[i]);
        }
    }


    //------------------
    // Movie Ad : Unity 
    public bool InitUnityMovieAd(string a_strAdKey, string a_strZoneID = "rewardedVideoZone")
    {
        // The key and zone are stored even when the platform is unsupported, but the network stays
        // out of the rotation.
        UnityAdsKey = a_strAdKey;
        UnityZoneID = a_strZoneID;
        if (!Advertisement.isSupported)
        {
            return false;
        }
        if (!Advertisement.isInitialized)
        {
            Advertisement.Initialize(UnityAdsKey, false);
        }
        m_bInitUnityAd = true;
        return true;
    }
    /// <summary>
    /// Reflects only Unity Ads; an Admob video playing is not reported here.
    /// </summary>
    public bool isShowingMovieAd
    {
        get
        {
            return Advertisement.isShowing;
        }
    }
    public bool ShowUnityMovieAd(CallbackFuncInt a_cb = null)
    {
        if (!m_bInitUnityAd)
        {
            return false;
        }
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            if (a_cb != null)
            {
                a_cb(-2);   // no network
            }
            return false;
        }
        MovieAdCallback = a_cb;
        // Each show request gets a fresh retry budget.
        m_nUnityAdsRetryCount = 0;
        OnShowUnityMovieAd();
        return true;
    }
    private void OnShowUnityMovieAd()
    {
        // Up to 14 not-ready checks are made; the 14th miss schedules one last check, which then
        // reports -1.
        if (m_nUnityAdsRetryCount < UNITYADS_MAX_RETRY_COUNT)
        {
            if (Advertisement.IsReady(UnityZoneID))
            {
                ShowOptions options = new ShowOptions();
                options.resultCallback = OnUnityMovieAdResultCallback;
                Advertisement.Show(UnityZoneID, options);
            }
            else
            {
                ++m_nUnityAdsRetryCount;
                // Asks HProcManager to run this method again with 0.5f, so the readiness check
                // repeats without blocking.
                HProcManager.RunOnMainThread(OnShowUnityMovieAd, 0.5f, 0, "none");
            }
        }
        else
        {
            if (MovieAdCallback != null)
            {
                MovieAdCallback(-1);
            }
        }
    }
    /// <summary>
    /// Finished reports 1, and Skipped or Failed report 0. The callback is not cleared here, unlike
    /// the Admob reward path.
    /// </summary>
    private void OnUnityMovieAdResultCallback(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            if (MovieAdCallback != null)
            {
                MovieAdCallback(1); // 유저 ad 플레이 완료
            }
        }
        else
        {
            if (MovieAdCallback != null)
            {
                MovieAdCallback(0); // 유저 ad 플레이 취소
            }
        }
    }
}
