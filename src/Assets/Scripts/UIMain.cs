/*
 * Runs the main screen. Awake sets FAD_ON so one FAD popup may appear, and OnInit splits all
 * scenes into pages of 21 for the page view. OnInit then schedules UpdateView and starts
 * OnCheckFad, which waits until the FAD sprite exists before applying the same daily gate the
 * lobby uses. UpdateView shows currencies, jumps to the page holding the current scene, shifts for
 * the banner, and sets the gift and event badges. The start button resets all game data after a
 * confirm, while continue reloads saved data and opens the game or the lobby.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIMain : HView {
    public static UIMain current = null;
    public static bool DEBUG_MODE = false;

    public RectTransform TransBannerShift = null;

    public GameObject m_objCouponBtn = null;
    public GameObject m_objAdBtn = null;

    public HPageView m_pageView = null;

    public Text m_textGold = null;
    public Text m_textLemon = null;

	public GameObject m_objGiftNew;
    public GameObject m_objEventNew;

    private DataManager.AppData m_appData = null;

    private const int PageSceneCount = 21;
    private List<MainPageViewDataItem> m_ltPageItems = new List<MainPageViewDataItem>();

    void Awake()
    {
        m_appData = DataManager.shared().appData;
        current = this;
        InitCanvas();
        // Raised on every Awake and cleared once a FAD popup is pushed, so each new main screen
        // allows at most one popup.
        DataManager.SetBool("FAD_ON", true);
    }

    void Start()
    {
        OnInit();

        SoundManager.current.PlayIntroSound();
    }

    void OnDestroy()
    {
        if (current == this)
        {
            current = null;
        }
    }

    public override void OnViewVisible()
    {
        SoundManager.current.PlayMainBGM();
        SoundManager.current.StopVoice();
        SoundManager.current.StopEffect();
        UpdateView();
    }

    void OnInit()
    {
        m_objCouponBtn.SetActive(true);
        m_objAdBtn.SetActive(false);

        m_pageView.ltItemList.Clear();
        m_ltPageItems.Clear();

        // Rounds up, e.g. a last scene of 50 gives 50 / 21 = 2 plus 1 for the remainder 8, so
        // three pages: 1-21, 22-42 and 43-50. A last scene of 0 gives no pages.
        int nPageSize = m_appData.appValue.nAppLastScene / PageSceneCount +
              (m_appData.appValue.nAppLastScene % PageSceneCount == 0 ? 0 : 1);

        for (int i = 0; i < nPageSize; i++)
        {
            int nSceneNoFrom = i * PageSceneCount + 1;
            int nSceneNoTo = i * PageSceneCount + PageSceneCount;
            if (nSceneNoTo > m_appData.appValue.nAppLastScene)
            {
                nSceneNoTo = m_appData.appValue.nAppLastScene;
            }

            m_ltPageItems.Add(new MainPageViewDataItem(nSceneNoFrom, nSceneNoTo));
        }

        for (int i = 0; i < m_ltPageItems.Count; i++)
        {
            m_pageView.ltItemList.Add(m_ltPageItems[i]);
        }

        m_pageView.InitPageView(0);
        m_pageView.cbPageChanged = OnCallbackFuncPageChanged;

        // UpdateView runs one frame later, after InitPageView, because UpdateView calls SetPage.
        HProcManager.RunNextFrameOnMainThread(UpdateView, "none", 1);

        
        OnCheckFad();
    }
    void OnCheckFad()
    {
        // Retries every 0.2 seconds until the sprite is loaded, with no limit on retries.
        if(Common2catManager.current.m_fadFileSprite == null)
        {
            HProcManager.RunOnMainThread(OnCheckFad, 0.2f);
            return;
        }

        if (m_appData.appValue.bUseFad && HUtil.IsConnectedInternet())
        {
            if(DataManager.GetString("FAD_TIME", string.Empty) == string.Empty)
            {
                DataManager.SetString("FAD_TIME", System.DateTime.Now.ToString());
            }
            else if (System.DateTime.Parse(DataManager.GetString("FAD_TIME", string.Empty)).Date != System.DateTime.Now.Date)
            {
                DataManager.SetBool("FAD_OFF", false);
            }
            Debug.Log(DataManager.GetBool("FAD_OFF", false));
            if (!DataManager.GetBool("FAD_OFF", false) && DataManager.GetBool("FAD_ON", false))
            {
                SuperView.current.PushFADPopup();
                DataManager.SetBool("FAD_ON", false);
            }
        }
    }

    public void OnCallbackFuncPageChanged(int a_nPageIndex) {
        if (m_pageView.curScrollListItem != null) {
            MainPageViewItem item = m_pageView.curScrollListItem as MainPageViewItem;
            item.OnUpdateItem();
        }
    }

    public void UpdateView()
    {
        m_textGold.text = HString.ToMoneyString(m_appData.user.nUserGold);
        m_textLemon.text = HString.ToMoneyString(m_appData.user.nUserLemon);

        // Scene numbers below 1 are raised to 1 and written back, so the page index below is never
        // negative.
        if (m_appData.game.nSceneNo <= 1) {
            m_appData.game.nSceneNo = 1;
        }

        // E.g. scene 22 gives (22 - 1) / 21 = 1, the second page.
        int nPageIndex = (m_appData.game.nSceneNo - 1) / PageSceneCount;
        
        m_pageView.SetPage(nPageIndex, false);

        if (m_pageView.curScrollListItem != null)
        {
            MainPageViewItem item = m_pageView.curScrollListItem as MainPageViewItem;
            item.OnUpdateItem();
        }

        if (!m_appData.user.bBannerOff)
        {
            // The banner height string is parsed with a default of 0 when it cannot be read; with
            // banners off, no shift is applied.
            TransBannerShift.localPosition = new Vector3(0, HString.ToAtof(m_appData.appValue.strAdmobBannerHeight, 0f), 0);
        }
        else
        {
            TransBannerShift.localPosition = new Vector3(0, 0, 0);
        }

		if(m_appData.user.nUserGiftCount > 0)
		{
			m_objGiftNew.SetActive(true);
		}
		else
		{
			m_objGiftNew.SetActive(false);
		}

        OnCheckNewEvent();
    }

    /// <summary>
    /// The badge lights when any "ChargeEvent" item is not yet recorded for the user; the scan
    /// stops at the first such item.
    /// </summary>
    private void OnCheckNewEvent() {
        bool bNewEvent = false;

        List<AppEventItem> ltItems = ResManager.shared().GetAppEventItems("ChargeEvent");
        for (int i = 0; i < ltItems.Count; i++) {
            if (!m_appData.user.HasEvent(ltItems[i].nEventNo)) {
                bNewEvent = true;
                break;
            }
        }

        if (bNewEvent) {
            m_objEventNew.SetActive(true);
        }
        else {
            m_objEventNew.SetActive(false);
        }
    }

    public void OnStartBtn()
    {
        SoundManager.current.StopVoice();

        // Ask for confirmation only when a hero is already chosen, because ResetStart wipes all
        // game data; otherwise reset at once as if OK were pressed.
        if (m_appData.game.nHeroIndex > 0)
        {
            SuperView.current.PushPopupAlert(Language.GetString("START_POPUP_MESSAGE"), ResetStart,
                                             Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"));
        }
        else {
            ResetStart(0, null);
        }
    }

    /// <summary>
    /// Reloads saved data, then fills any null HeroInfos entry and numbers heroes from 1. A missing
    /// player name gets the default one. If the first hero is still at scene 1, the game view opens
    /// next frame; otherwise the lobby opens.
    /// </summary>
    public void OnContinueBtn()
    {
        SoundManager.current.StopVoice();

        m_appData.game.LoadData();

        HeroInfo temp = new HeroInfo();

        Debug.Log(temp);

        for (int i = 0; i < m_appData.game.HeroInfos.Length; i++)
        {
            if (m_appData.game.HeroInfos[i] == null) {
                m_appData.game.HeroInfos[i] = new HeroInfo();
            }
            m_appData.game.HeroInfos[i].nHeroNo = i + 1;
        }

        if (m_appData.game.strPlayerName == string.Empty)
        {
            m_appData.game.strPlayerName = Language.GetString("HEROIN_DEFAULT_NAME");
        }

        if (m_appData.game.HeroInfos[0].nScene == 1)
        {
            HProcManager.RunNextFrameOnMainThread(PushGameView, "none", 1);
        }
        else
        {
            SuperView.current.PushLobbyView();
        }
    }

    public void OnLoadBtn()
    {
    }

    public void OnOptionBtn()
    {
        SuperView.current.PushOptionPopup();
    }

    public void OnCodeBtn()
    {
        if (!HUtil.IsConnectedInternet()){
            // Offline, only an alert is shown and the coupon popup is not opened.
            SuperView.current.PushPopupAlert(Language.GetString("CHECK_INTERNET"), null, "확인");

            return;
        }

        SuperView.current.PushCouponPopup();
    }

    public void OnAdsBtn()
    {
        SuperView.current.PushFADPopup();
    }

    public void OnDevPopupBtn() {
        SuperView.current.PushDevPopup();
    }

	public void OnGiftBtn()
	{
		SuperView.current.PushGiftPopup();
	}

    public void OnChargeGoldBtn()
    {
        SuperView.current.PushBuyGoldPopup();
    }

    /// <summary>
    /// Button index 0 is OK: all game data is reset and the game view is pushed on the next frame.
    /// </summary>
    void ResetStart(int a_btnIndex, object a_objArg)
    {
        if (a_btnIndex == 0)
        {
            m_appData.ResetGameData();
            HProcManager.RunNextFrameOnMainThread(PushGameView, "none", 1);
        }
    }

    void PushGameView()
    {
        SuperView.current.PushGameView(null);
    }

    public void ShowAlbumView()
    {
        SoundManager.current.StopVoice(); 
        SuperView.current.PushAlbumView();
    }

    public void ShowSubStoryPopup()
    {
        SoundManager.current.StopVoice();
        SuperView.current.PushSubStoryPopup();
    }

}
