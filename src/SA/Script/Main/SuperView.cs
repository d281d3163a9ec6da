/*
 * Root screen controller. It keeps a static current instance, and each Push method instantiates
 * one of its prefab fields and hands the copy to the base view stack or popup stack. On every
 * frame it spawns a touch particle for each new touch or mouse click. It also hides itself while a
 * movie ad plays and routes Escape presses to the top popup, the top view, or a quit prompt. The
 * base class reports view and popup changes, and each one triggers a banner check, so the ad
 * banner follows whatever screen is on top.
 */
using UnityEngine;

using UnityEngine.UI;


public class SuperView : HSuperView
{
	/// <summary>
	/// Prefab templates set up outside this code. Every Push method instantiates a fresh copy
	/// rather than pushing the field itself, except PushPopupEnding, which can reuse a live
	/// instance.
	/// </summary>
	public UILogo m_objViewLogo = null;
	public UILogin m_objViewLogin = null;
	public UIUpdate m_objViewUpdate = null;
	public UIAlbum m_objViewAlbum = null;
	public UIGame m_objViewGame = null;
	public UILobby m_objViewLobby = null;
	public UILovePoint m_objViewLovePoint = null;
	public UIMain m_objViewMain = null;
	public UISelectHero m_objViewSelectHero = null;
	public UIReview m_objViewReview= null;
	public UIDate m_objViewDate = null;
	public UIHero m_objViewHero = null;
	
	public UIPopupBuyConfirm m_objViewPopupBuyConfirm = null;
	public UIPopupDownload m_objViewPopupDownload = null;
	public UIPopupCoupon m_objViewPopupCoupon = null;
	
	public UIBuyGoldPopup m_objViewPopupBuyGold = null;

	public UIPopupEnding m_objViewPopupEnding = null;
	
	public UIPopupOption m_objViewPopupOption = null;
	public UIPackagePopup m_objViewPopupPackage = null;
	public UIPromotionPopup m_objViewPopupPromotion = null;
	public UISubStoryPopup m_objViewpopupSubStory = null;
	public UIMissionPopup m_objMission = null;
	public UIGiftPopup  m_objGift = null;

	public UIAttendancePopup m_obgAttPopup = null;
	public UIEndingReward m_objEnddingPopup = null;

	public UIFADManager m_objViewPopupFad = null;
	public UIQuitAdPopup m_objViewPopupQad = null;
	
	public UIPopupPostTwitter m_objViewPostTwitter = null;
	
	public UIPopupShareEventItem m_objViewPopupShareEventItem = null;
	
	public UIPopupQuit m_objViewPopupQuit = null;
	public UIPopupDev m_objViewPopupDev = null;
	
	public VzUIGame m_objViewVzUIGame = null;
	public VzUIPopupEnding m_objViewVzPopupEnding = null;
	
	public GameObject m_objTouchParticle = null;
	
	public Transform m_tranTouchParticleParent = null;
	
	private DataManager.AppData m_appData;
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy only if it still points at this instance, so
	/// destroying an older SuperView does not wipe out a newer one.
	/// </summary>
	public static SuperView current = null;
	
	void Awake()
	{
		m_appData = DataManager.shared().appData;
		
		current = this;
		
		// Runs in Awake, so the logo view is on the stack before the first Update.
		StartFirstView();
	}
	
	void OnDestroy()
	{
		if (current == this)
			current = null;
	}
	
	void Update()
	{
		// Only the registered instance handles input and Escape, so a second SuperView stays idle.
		if (current != this)
			return;
			
		if (Input.touchCount > 0)
		{
			for (int i = 0; i < Input.touchCount; ++i)
			{
				if (Input.GetTouch(i).phase.Equals(TouchPhase.Began)) 
				{
					Vector3 vtPos = Vector3.zero;
					// Maps a screen position to world units centered on the screen, where a
					// 450x800 reference screen spans 4.5 by 8 units. For example, on a 1080-wide
					// screen fScale_x is about 0.4167, and a touch at x=1080 gives
					// (1080-540)/100*0.4167 = 2.25, the right edge.
					float fScale_x = 450f / Screen.width;
					float fScale_y = 800f / Screen.height;
					
					vtPos.x = (Input.GetTouch(i).position.x - (float)Screen.width / 2f) / 100f * fScale_x;
					vtPos.y = (Input.GetTouch(i).position.y - (float)Screen.height / 2f) / 100f * fScale_y;
					
					OnTouchParticle(vtPos);
				}
			}
		}
		else if (Input.GetMouseButtonDown(0))
		{
			Vector3 vtPos = Vector3.zero;
			float fScale_x = 450f / Screen.width;
			float fScale_y = 800f / Screen.height;
			
			vtPos.x = (Input.mousePosition.x - (float)Screen.width / 2f) / 100f * fScale_x;
			vtPos.y = (Input.mousePosition.y - (float)Screen.height / 2f) / 100f * fScale_y;
			
			OnTouchParticle(vtPos);
		}
		
		
		// While a movie ad is showing, the whole view is deactivated. It is reactivated on the
		// first frame after the ad ends.
		if (IsShowOtherPopup())
		{
			if (IsActive())
				SetActive(false);
		}
		
		else
		{
			if (!IsActive())
				SetActive(true);

			if (Input.GetKeyDown(KeyCode.Escape))
			{
				// Escape presses within 0.2 seconds of the last one recorded in HUtil are ignored,
				// so one press can't pop more than one screen.
				float fTimeElapsed = Time.realtimeSinceStartup - HUtil.GetLastEscapedTime();
				
				if (fTimeElapsed > 0.2f)
				{
					HUtil.SetLastEscapedTime(Time.realtimeSinceStartup);
						
					OnBtnEscape();
				}
			}
		}
	}
	
	/// <summary>
	/// Keeps the current width and sets a windowed height for a 450:800 portrait ratio. For
	/// example, width 1080 gives ratio 2.4 and a height of 1920.
	/// </summary>
	public void CheckResolution()
	{
		float fRatio = (float)Screen.width / 450f;

		Screen.SetResolution(Screen.width, (int)(800f * fRatio), false);
	}
	
	public void OnPause()
	{
		
	}
	
	/// <summary>
	/// Lets the top view redraw its buttons after the app comes back to the foreground.
	/// </summary>
	public void OnResume()
	{
		HView objCurView = GetCurView();
		
		if (objCurView != null)
			objCurView.RefreshButtons();
	}
	
	public bool IsShowOtherPopup()
	{
		if (AdManager.current != null && AdManager.current.isShowingMovieAd )
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Popups take priority over views. A view is popped only when more than one is stacked, and
	/// the child's OnBtnEscape returning true is what allows the pop. At the root view, the quit-ad
	/// popup is shown when the app settings enable it and the device is online; otherwise the plain
	/// quit popup is shown.
	/// </summary>
	private void OnBtnEscape()
	{
		if (GetPopupCount() > 0)
		{
			HView objCurPopup = GetCurPopup();
			
			if (objCurPopup.OnBtnEscape())
				PopPopup();
		}
		else if (GetViewCount() > 1)
		{
			HView objCurView = GetCurView();
			
			if (objCurView.OnBtnEscape())
				PopView();
		}
		else
		{
			if (m_appData.appValue.bUseQuitPopup && HUtil.IsConnectedInternet())
			{
				current.PushQADPopup();
			}
			else
			{
				PushQuitPopup();
			}
		}
	}
	
	/// <summary>
	/// A result of 0 hands the back action to native code; any other result leaves the app running.
	/// </summary>
	private void OnQuitPopupResult(int a_nResult, object a_objArg)
	{
		// bye-bye !!
		if (a_nResult == 0)
		{
			NativeManager.CallBackButtonInMain();
		}
	}
	
	
	/// <summary>
	/// With no current view, the banner is left as it is. The banner is shown only on the main view
	/// or the Vz game view with no popup open, and only if the user has not turned banners off;
	/// every other case hides it.
	/// </summary>
	private void OnCheckBanner()
	{
		HView objCurView = GetCurView();
		HPopup objCurPopup = GetCurPopup();

		if (objCurView == null)
		{
			return;
		}
		Debug.Log( "Cur View = " + objCurView.ToString() );
		if ((objCurView == UIMain.current && objCurPopup == null) || (objCurView == VzUIGame.current && objCurPopup == null) )
		{
			if( !m_appData.user.bBannerOff )
				AdManager.current.ShowBanner();
			else
			{
				AdManager.current.HideBanner();
			}
		}
		else
		{
			AdManager.current.HideBanner();
		}
	}

	protected override void OnViewChanged(HView a_curView)
	{
		OnCheckBanner();
	}

	protected override void OnPopupVisible(HView a_curView) 
	{
		OnCheckBanner();
	}

	protected override void OnPopupInvisible(HView a_curView)
	{
		OnCheckBanner();
	}
	
	/// <summary>
	/// Unused assets are unloaded first so that the garbage collection that follows can also
	/// reclaim what they held.
	/// </summary>
	protected override void OnCleanMemory()
	{
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	/// <summary>
	/// The particle is drawn on the PopupUI sorting layer at order 32767, the highest 16-bit value,
	/// so it appears above popups on that layer. It is activated only after its parent and position
	/// are set.
	/// </summary>
	private void OnTouchParticle(Vector3 a_vtPos)
	{
		if (m_objTouchParticle == null)
			return;
			
		GameObject objItem = Instantiate(m_objTouchParticle) as GameObject;
		objItem.transform.SetParent(m_tranTouchParticleParent);
		
		objItem.transform.position = a_vtPos;
		
		ParticleSystem[] objParticles = objItem.GetComponentsInChildren<ParticleSystem>(true);
		
		if (objParticles != null)
		{
			for (int i = 0; i < objParticles.Length; ++i)
			{
				Renderer objRenderer = objParticles[i].GetComponent<Renderer>();
				
				objRenderer.sortingLayerName = "PopupUI";
				objRenderer.sortingOrder = 32767;
			}
		}
		
		objItem.SetActive(true);
	}
	
	public void StartFirstView()
	{
		// Clears every view before pushing the logo, so the logo view is always the only view on
		// the stack.
		PopViewAll();
		PushLogoView();
	}
	
	public void PopToLoginView()
	{
		// Clears popups, views, the loading overlay and the popup background before pushing login,
		// so nothing from the previous session stays on screen.
		PopPopupAll();		
		PopViewAll();
		HidePopupLoading();
		HidePopupBG();
		
		PushLoginView();
	}
	
	public void PushLogoView()
	{
		UILogo objViewLogo = Instantiate(m_objViewLogo) as UILogo;
		
		PushView(objViewLogo);
	}
	
	public void PushLoginView()
	{
		UILogin objViewLogin = Instantiate(m_objViewLogin) as UILogin;
		
		PushView(objViewLogin);
	}
	
	public void PushUpdateView()
	{
		UIUpdate objViewUpdate = Instantiate(m_objViewUpdate) as UIUpdate;
		
		PushView(objViewUpdate);
	}
	
	public void PushAlbumView()
	{
		UIAlbum objViewAlbum = Instantiate(m_objViewAlbum) as UIAlbum;
		
		PushView(objViewAlbum);
	}
	
	public void PushGameView(SaveDataItem a_gameData = null)
	{
		// The cache is cleared with false here and with true in PushVzGameView. The game data
		// passes through the next-frame call as an object and is cast back in OnPushGameView, so a
		// null stays null.
		m_appData.resManager.ClearCache(false);
		
		// ClearCache 보다 우선 실행되어 버리는 경우가 발생하여, PushGameView가 ClearCache보다 이후에 실행되도록 변경
		HProcManager.RunNextFrameOnMainThread(OnPushGameView, a_gameData);	
	}
	
    private void OnPushGameView(System.Object a_obj)
    {
        UIGame objViewGame = Instantiate(m_objViewGame) as UIGame;
		
        objViewGame.gameData = (SaveDataItem)a_obj;

        PushView(objViewGame);
    }
	
	public void PushVzGameView(VzNovelSerialItem a_novelSerialItem = null)
	{
		// Same deferral as PushGameView, but the cache is cleared with true before the Vz game
		// view is created.
		m_appData.resManager.ClearCache(true);
		
		HProcManager.RunNextFrameOnMainThread(OnPushVzGameView, a_novelSerialItem);
	}
	
	private void OnPushVzGameView(System.Object a_obj)
	{
		VzUIGame objViewGame = Instantiate(m_objViewVzUIGame) as VzUIGame;
		objViewGame.novelSerialItem = (VzNovelSerialItem)a_obj;
		
		PushView(objViewGame);
	}
	
	public void PushLobbyView()
    {
		// UILobby는 UIMain을 부모로 같고있음
		if (UIMain.current == null)
			PushMainView();
		
		UILobby objViewLobby = Instantiate(m_objViewLobby) as UILobby;
		
		PushView(objViewLobby);
	}

    public void PushLovePointView()
    {
        UILovePoint objViewLovePoint = Instantiate(m_objViewLovePoint) as UILovePoint;

       // Although it is named a view, the love point screen goes onto the popup stack.
       PushPopup(objViewLovePoint);
    }


    public void PushMainView()
	{
		UIMain objViewMain = Instantiate(m_objViewMain) as UIMain;
		
		PushView(objViewMain);
	}

	public void PushSelectHeroView()
	{
		UISelectHero objViewSelectHero = Instantiate(m_objViewSelectHero) as UISelectHero;
		PushView(objViewSelectHero);
	}

	public void PushReviewView()
	{
		UIReview objViewReview = Instantiate(m_objViewReview) as UIReview;
		// The review screen goes onto the popup stack, not the view stack.
		PushPopup(objViewReview);
	}

	public void PushDateView()
	{
		UIDate objViewDate = Instantiate(m_objViewDate) as UIDate;
		PushView(objViewDate);
	}

    public void PushHeroView(int a_nStartHeroIndex = 0)
    {
        UIHero objViewHero = Instantiate(m_objViewHero) as UIHero;

        // The index passed in is one-based, so the default 0 passes -1 to SetHero. For example,
        // a_nStartHeroIndex 3 becomes SetHero(2).
        objViewHero.SetHero(a_nStartHeroIndex - 1);

        PushView(objViewHero);
    }
    
	public void PushBuyConfirmPopup(string a_strMessage, UIPopupBuyConfirm.CallbackFunc a_cb, object a_argObj = null)
	{
		UIPopupBuyConfirm objViewBuyConfirm = Instantiate(m_objViewPopupBuyConfirm) as UIPopupBuyConfirm;
		// The message, callback and argument are all set on the popup before it is pushed.
		objViewBuyConfirm.Callback = a_cb;
		objViewBuyConfirm.AlertMessage = a_strMessage;
		objViewBuyConfirm.ObjArg = a_argObj;
		
		PushPopup(objViewBuyConfirm);
	}
	
	public void PushDownloadPopup(UIPopupDownload.CallbackFuncInt a_cb)
	{
		UIPopupDownload objViewDownload = Instantiate(m_objViewPopupDownload) as UIPopupDownload;
		
		objViewDownload.Callback = a_cb;
		
		PushPopup(objViewDownload);
	}
	
	public void PushCouponPopup()
	{
		UIPopupCoupon objViewCoupon = Instantiate(m_objViewPopupCoupon) as UIPopupCoupon;
	
		PushPopup(objViewCoupon);		
	}
	
	public void PushBuyGoldPopup()
	{
		UIBuyGoldPopup objViewBuyGold = Instantiate(m_objViewPopupBuyGold) as UIBuyGoldPopup;

		PushPopup(objViewBuyGold);		
	}
	
	public void PushEndingPopup(IllustItem a_illustItem)
	{
		UIPopupEnding objViewEnding = Instantiate(m_objViewPopupEnding) as UIPopupEnding;
		objViewEnding.EndingResName = a_illustItem;

		PushPopup(objViewEnding);
	}
	
	public void PushOptionPopup()
	{
		UIPopupOption objViewOption = Instantiate(m_objViewPopupOption) as UIPopupOption;
	
		PushPopup(objViewOption);
	}
	
	public void PushPromotionPopup(int a_nPopupNo = -1)
	{
		UIPromotionPopup objViewPromotion = Instantiate(m_objViewPopupPromotion) as UIPromotionPopup;
		objViewPromotion.PopupNo = a_nPopupNo;
	
		PushPopup(objViewPromotion);		
	}
	
	public void PushPackagePopup(int a_nTabIndex = 0)
	{
		UIPackagePopup objViewPackage = Instantiate(m_objViewPopupPackage) as UIPackagePopup;
		// The starting tab is selected on the new instance before it is pushed.
		objViewPackage.OnBtnTab(a_nTabIndex);
		
		PushPopup(objViewPackage);
	}
	
	public void PushSubStoryPopup()
    {
        UISubStoryPopup objViewSubStory = Instantiate(m_objViewpopupSubStory) as UISubStoryPopup;

        // Although it is named a popup, the sub story screen goes onto the view stack.
        PushView(objViewSubStory);

    }
	
	public void PushAttPopup()
	{
		UIAttendancePopup objViewAtt = Instantiate(m_obgAttPopup) as UIAttendancePopup;
	
		PushPopup(objViewAtt);
	}

    public void PushEndingrewardPopup()
	{
		UIEndingReward objViewEnding = Instantiate(m_objEnddingPopup) as UIEndingReward;
        
        PushPopup(objViewEnding);
	}
	
	public void PushFADPopup()
	{
		UIFADManager objViewFAD = Instantiate(m_objViewPopupFad) as UIFADManager;
	
		PushPopup(objViewFAD);
	}
	
	public void PushQADPopup()
	{
		UIQuitAdPopup objViewQAD = Instantiate(m_objViewPopupQad) as UIQuitAdPopup;
	
		PushPopup(objViewQAD);
	}
	
	public void PushPostTwitterPopup(string a_strPostText, string a_strUploadImageUrl, object a_objArg, UIPopupPostTwitter.CallbackFuncResult a_cb)
	{
		UIPopupPostTwitter objViewPostTwitter = Instantiate(m_objViewPostTwitter) as UIPopupPostTwitter;
		objViewPostTwitter.PostText = a_strPostText;
		objViewPostTwitter.UploadImageURL = a_strUploadImageUrl;
		objViewPostTwitter.ObjArg = a_objArg;
		objViewPostTwitter.Callback = a_cb;
		
		PushPopup(objViewPostTwitter);
	}
	
	public void PushQuitPopup()
	{
		UIPopupQuit objViewPopupQuit = Instantiate(m_objViewPopupQuit) as UIPopupQuit;
		
		PushPopup(objViewPopupQuit);
	}
	
	
	public void PushShareEventItemPopup(int a_nItemResNo)
	{
		ItemShopItem objDress = null;
		
		// Takes the first dress shop item whose nResNo matches. If nothing matches, no screen is
		// pushed, and the caller gets no signal.
		for (int i = 0; i < m_appData.resManager.DressShopItems.Length; ++i)
		{
			if (m_appData.resManager.DressShopItems[i].nResNo == a_nItemResNo)
			{
				objDress = m_appData.resManager.DressShopItems[i];
				break;
			}
		}
		
		if (objDress != null)
		{
			// The avatar is updated from the selected item before the screen is pushed onto the
			// view stack.
			UIPopupShareEventItem objViewPopup = Instantiate(m_objViewPopupShareEventItem) as UIPopupShareEventItem;
			objViewPopup.SelectedItem = objDress;
			objViewPopup.UpdateAvatar();
			
			PushView(objViewPopup);
		}		
	}
	
	public void PushDevPopup()
	{
	}

	public void PushMissionPopup()
	{
		UIMissionPopup objMission = Instantiate(m_objMission) as UIMissionPopup;
		PushPopup(objMission);
	}

	public void PushGiftPopup()
	{
		UIGiftPopup objGift = Instantiate(m_objGift) as UIGiftPopup;
		PushPopup(objGift);
	}	
	
	public void PushPopupEnding(VzNovelSerialItem a_novelSerialItem, int a_nEndingIndex, VzUIPopupEnding.CallbackFunc a_cb)
	{
		// Returns without showing anything if the item is null or the index is outside
		// ENDING_ILLUST_URL. For example, with 3 URLs only indices 0 to 2 pass.
		if (a_novelSerialItem == null || a_nEndingIndex < 0 || a_nEndingIndex >= a_novelSerialItem.storyData.ENDING_ILLUST_URL.Length)
		{
			return;
		}
		
		VzUIPopupEnding objViewEnding = null;
		
		// An ending popup that already exists is reused and gets its fields overwritten, instead
		// of a second one being created.
		if (VzUIPopupEnding.current == null)
		{
			objViewEnding = Instantiate(m_objViewVzPopupEnding) as VzUIPopupEnding;
		}
		else
		{
			objViewEnding = VzUIPopupEnding.current;
		}
		
		objViewEnding.novelSerialItem = a_novelSerialItem;
		objViewEnding.EndingIndex = a_nEndingIndex;
		objViewEnding.Callback = a_cb;
		
		PushPopup(objViewEnding);
	}
}
