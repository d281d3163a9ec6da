/*
 * Bridges the game and Android native code. Static Call* methods queue a native function name with
 * an optional string argument, and Update on the single NativeManager instance drains that queue
 * in order. Each item calls the same-named static method of com.common.appdata.AppDataManager
 * through AndroidJavaClass, and on other platforms items are removed and dropped. The public On*
 * methods take one string from native code and either store it in DataManager's app data, forward
 * it to AppManager or SuperView, or invoke a stored callback. The file also holds ResLoader, which
 * loads a sprite into an Image or SpriteRenderer, and AnimationCallback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.IO.Compression;

public class NativeManager : MonoBehaviour
{
    private static NativeManager m_instance = null;
	private static GameObject m_container = null;

	/// <summary>
	/// When false, queued items are still removed each frame but no Java method is called.
	/// </summary>
	public static bool CallExternFunc = true;

	public class NativeManagerItem
	{
		public string strFuncName = string.Empty;
		public string strParam;

        public NativeManagerItem(string a_strFuncName)
        {
			this.strFuncName = a_strFuncName;
            this.strParam = null;
        }

        public NativeManagerItem(string a_strFuncName, string a_strParam)
        {
			this.strFuncName = a_strFuncName;
            this.strParam = a_strParam;
        }
    }
    
    /// <summary>
    /// Static, so Call* methods can queue work before any instance exists. However, OnInit clears
    /// it, so items queued before the instance's Start are discarded.
    /// </summary>
    private static List<NativeManagerItem> m_ltNativeItems = new List<NativeManagerItem> ();

	public static NativeManager Init( )
	{
        return NativeManager.share();
	}

    /// <summary>
    /// Creates the hosting GameObject on first use. Its name "NativeManager" matters, because
    /// CallYesNoAlert sends that name to native code along with the method that receives the
    /// answer.
    /// </summary>
    public static NativeManager share()
    {
        if (m_instance == null)
        {
            m_container = new GameObject();
            m_container.name = "NativeManager";
            m_instance = m_container.AddComponent(typeof(NativeManager)) as NativeManager;
        }
        return m_instance;
    }

    void Awake()
    {
    }

	// Use this for initialization
	void Start ()
	{
		this.OnInit ();
	}

    void OnDestroy()
    {
        // Only the live instance clears the statics, so destroying a different NativeManager
        // leaves the singleton intact.
        if (m_instance == this)
        {
            m_instance = null;
            m_container = null;
        }
    }

    DataManager.AppData m_appData;

    bool m_bPaused = false;

	void OnInit ()
	{
		m_appData = DataManager.shared ().appData;
		// Clearing before adding CallGameLoadComplete makes that the first native call after
		// startup.
		m_ltNativeItems.Clear ();

		NativeManager.CallGameLoadComplete ();
	}


	// Update is called once per frame
	void Update ()
	{
		if (m_ltNativeItems.Count < 1 )
			return;

		// Items are taken from the front, so native calls happen in the order they were queued.
		// All of them run within one frame.
		while (m_ltNativeItems.Count > 0)
		{
			NativeManagerItem item = m_ltNativeItems[0];
			m_ltNativeItems.RemoveAt(0);
			// An empty function name is skipped rather than passed to Java.
			if (item.strFuncName.Length > 0)
			{
				// A null parameter selects the no-argument Java overload. An empty string is still
				// passed as an argument.
				if( item.strParam != null )
					CallNative( item.strFuncName, item.strParam );
				else
					CallNative( item.strFuncName );
			}
		}
	}

//===================================================================
//  Native Callbacks
//===================================================================

    public void OnPushInfo(string a_arg)
    {
        if( a_arg != null && a_arg.Length > 0)
        {
            // Expects XML-like text with enable, key and uuid elements. Only an exact "Y" enables
            // push. Empty or null input is ignored.
            bool bEnable = HString.ParsingXml (a_arg, "enable", 0, -1, string.Empty).ToString().CompareTo("Y") == 0 ? true : false;
            string strKey = HString.ParsingXml (a_arg, "key", 0, -1, string.Empty).ToString();
            string strUUID = HString.ParsingXml (a_arg, "uuid", 0, -1, string.Empty).ToString();

			AppManager.current.OnPushInfo (bEnable, strKey, strUUID);
		}
	}

	public void OnHomeDirPath (string a_arg)
	{
        // These setters write into m_appData, which OnInit sets, so they depend on Start having
        // run.
        this.m_appData.device.strHomeDirPath = a_arg;
	}

    public void OnCaptureDirPath(string a_arg)
    {
        this.m_appData.device.strCaptureDirPath = a_arg;
    }

    public void OnAppVersion(string a_arg)
    {
        this.m_appData.appValue.strAppVer = a_arg;
    }

    public void OnDiskFreeSpace(string a_arg)
    {
        // A value that HString.ToAtol cannot read is stored as whatever ToAtol returns for it.
        m_appData.device.lDiskFreeSpace = HString.ToAtol(a_arg);
    }

    public void OnProcessIABResult(string a_arg)
	{
        // The native text is wrapped in <root> so AppManager receives one root element even when
        // several elements arrive.
        AppManager.current.OnReceiveIAB("<root>" + a_arg + "</root>");
    }

    public void OnProcessIABReport(string a_arg)
    {
        AppManager.current.OnReceiveIABReport("<root>" + a_arg + "</root>");
    }
    
    public void OnReceiveFreeCash(string a_strParam)
    {
		AppManager.current.OnReceiveFreeCash("<root>" + a_strParam + "</root>");
	}


	public void OnRecCode( string a_arg )
    {
		this.m_appData.device.strRecCode = a_arg;
	}

    public void OnPause(string a_arg)
    {
        if(SuperView.current != null)
        {
            SuperView.current.OnPause();
        }

        m_bPaused = true;
    }

    public void OnResume(string a_arg)
    {
        // Queued before the views resume and does nothing unless CHECK_CHEAT_APP is true.
        NativeManager.CallCheckCheat();

        if(SuperView.current != null)
        {
            SuperView.current.OnResume();
        }

        if(AppManager.current != null)
        {
            AppManager.current.OnResume();
        }

        m_bPaused = false;
    }

    public void OnShowLoadingPopup( string a_strParam )
    {
        // Only the exact string "1" shows the popup; any other value hides it.
        bool bShow = (a_strParam.CompareTo("1") == 0) ? true : false;

        if (bShow == true)
        {
            // 로딩팝업 보여주기
            SuperView.current.ShowPopupLoading(true);
        }
        else
        {
            // 로딩팝업 숨기기
            SuperView.current.HidePopupLoading();
        }
    }

    public void OnReceivePush(string a_strParam)
    {
        // Forwarded through HProcManager.RunOnMainThread rather than called directly.
        HProcManager.RunOnMainThread(AppManager.current.OnReceivePush, a_strParam, 0.0f, 0, "none");
    }

    public void OnReceiveStartPush()
    {
    }
    
	public static void CallGameLoadComplete()
    {
        m_ltNativeItems.Add (new NativeManagerItem ("CallGameLoadComplete"));
	}

    /// <summary>
    /// Off by default, which makes CallCheckCheat a no-op.
    /// </summary>
    public static bool CHECK_CHEAT_APP = false;

    public static void CallCheckCheat()
    {
        if (CHECK_CHEAT_APP == false)
            return;

        m_ltNativeItems.Add (new NativeManagerItem ("CallCheckCheat"));
	}

    #region Callback

    public delegate void CallbackFunc();

    #endregion

    /*
    /////// Game's Public Functions From Somewhere ////////////////////////////
    /// 
    */

    public static void CallSetPushEnable ( bool a_bEnable )
	{
		// The boolean crosses to Java as the string "Y" or "N".
		m_ltNativeItems.Add (new NativeManagerItem ("CallSetPushEnable", a_bEnable ? "Y" : "N") );
	}

	public static void CallCheckIabInventory ()
	{
		m_ltNativeItems.Add (new NativeManagerItem ("CallCheckIabInventory") );
    }
    public static void CallCheckFreeChargeReward()
    {
		m_ltNativeItems.Add (new NativeManagerItem ("CallCheckFreeChargeReward") );
	}
    
    public static void CallUserLogin(string a_string)
    {
		m_ltNativeItems.Add (new NativeManagerItem ("CallUserLogin", a_string) );
    }

    public static void CallAdPOPcorn()
    {
		m_ltNativeItems.Add (new NativeManagerItem ("CallAdPOPcorn") );
    }

    public static void CallTNK()
    {
		m_ltNativeItems.Add (new NativeManagerItem ("CallTNK") );
    }


    public static void CallNAS()
    {
		m_ltNativeItems.Add (new NativeManagerItem ("CallNAS") );
    }


    public static void CallTapjoy()
    {
		m_ltNativeItems.Add (new NativeManagerItem ("CallTapjoy") );
    }

    public static void CallToast(string a_string)
    {
		m_ltNativeItems.Add (new NativeManagerItem ("CallToast", a_string) );
    }

    public static void CallSimpleAlert(string a_string)
    {
		m_ltNativeItems.Add (new NativeManagerItem ("CallSimpleAlert", a_string) );
    }

    #region Callback
    public delegate void CallbackFuncBool(bool a_bBool);
    #endregion
    
    private static CallbackFuncBool m_cbYesNoAlert = null;

	/// <summary>
	/// Only one answer callback is kept, so a second alert opened before the first is answered
	/// replaces it.
	/// </summary>
	public static void CallYesNoAlert(string a_string, string a_strYes, string a_strNo, CallbackFuncBool a_cb)
    {
        m_cbYesNoAlert = a_cb;

		// The parameters are joined with backticks in this order: receiver object, receiver
		// method, yes label, no label, message. For example, ("Quit?", "OK", "Cancel") gives
		// "NativeManager`OnReceiveYesNoAlert`OK`Cancel`Quit?".
		string strParams = "NativeManager`OnReceiveYesNoAlert`" + a_strYes + "`" + a_strNo + "`" + a_string;

		m_ltNativeItems.Add (new NativeManagerItem ("CallYesNoAlert", strParams) );
    }


    /// <summary>
    /// "1" means yes and anything else means no. The callback is not cleared, so it fires again if
    /// native code answers again.
    /// </summary>
    public void OnReceiveYesNoAlert(string a_strParam)
    {
        if (m_cbYesNoAlert != null)
        {
            bool bYes = (a_strParam.CompareTo("1") == 0) ? true : false;
            m_cbYesNoAlert(bYes);
        }
    }

    public static void CallBackButtonInMain()
    {
		m_ltNativeItems.Add (new NativeManagerItem ("CallBackButtonInMain"));
	}

	/*
     * 
     * Kakao 인터페이스 연동
     * 
     */


	#region Callback

	public delegate void CallbackFuncString(string a_strParam);

	#endregion

    /// <summary>
    /// Builds a &lt;Root&gt; document from the arguments inserted as they are. For example, width
    /// 100 gives "&lt;ImageWidth&gt;100&lt;/ImageWidth&gt;". Only the string overload below reports
    /// KAKAO_LINK_TOTAL.
    /// </summary>
    public static void CallKakaoLink(string a_strMessage, string a_strImageURL, int a_nImageWidth, int a_nImageHeight,
                                       string a_strExecuteParam = "", string a_strMarketParam = "")
    {
		string strRoot = "<Root>";

		strRoot = strRoot + "<Message>" + a_strMessage + "</Message>";

		strRoot = strRoot + "<ImageURL>" + a_strImageURL + "</ImageURL>";

		strRoot = strRoot + "<ImageWidth>" + a_nImageWidth + "</ImageWidth>";

		strRoot = strRoot + "<ImageHeight>" + a_nImageHeight + "</ImageHeight>";

		strRoot = strRoot + "<ExecuteParam>" + a_strExecuteParam + "</ExecuteParam>";

		strRoot = strRoot + "<MarketParam>" + a_strMarketParam + "</MarketParam>";

        strRoot = strRoot + "</Root>";

		m_ltNativeItems.Add (new NativeManagerItem ("CallKakaoLink", strRoot));

    }

    public static void CallKakaoLink(string a_strParams)
    {
        DataManager.ReportStatistics("KAKAO_LINK_TOTAL", 1, string.Empty);

		m_ltNativeItems.Add (new NativeManagerItem ("CallKakaoLink", a_strParams));
    }

    public static void CallKakaoStory(string a_strMessage, string a_strImageURL)
    {
        DataManager.ReportStatistics("KAKAO_STORY_TOTAL", 1, string.Empty);

        string strRoot = "<Root>";

		strRoot = strRoot + "<Message>" + a_strMessage + "</Message>";

		strRoot = strRoot + "<ImageURL>" + a_strImageURL + "</ImageURL>";

        strRoot = strRoot + "</Root>";

		m_ltNativeItems.Add (new NativeManagerItem ("CallKakaoStory", strRoot));
    }

    public static void CallKakaoStory(string a_strParams)
    {
        DataManager.ReportStatistics("KAKAO_STORY_TOTAL", 1, string.Empty);

		m_ltNativeItems.Add (new NativeManagerItem ("CallKakaoStory", a_strParams));
	}


	private static CallbackFuncString m_cbKakaoLogin = null;

	/// <summary>
	/// This callback and the Google ones below are one-shot: the matching On*Result clears it after
	/// calling it, and a new call replaces any pending one.
	/// </summary>
	public static void CallKakaoLogin(CallbackFuncString a_cb)
    {
		m_cbKakaoLogin = a_cb;

		m_ltNativeItems.Add (new NativeManagerItem ("CallKakaoLogin"));
    }


	private static CallbackFuncString m_cbTwitterLink = null;

	private static CallbackFuncString m_cbGoogleLogin = null;

	public static void CallGoogleLogin(CallbackFuncString a_cb)
    {
		m_cbGoogleLogin = a_cb;

		m_ltNativeItems.Add (new NativeManagerItem ("CallGoogleLogin"));
    }

	private static CallbackFuncString m_cbGoogleLogout = null;

	public static void CallGoogleLogout(CallbackFuncString a_cb)
	{
		m_cbGoogleLogout = a_cb;

		m_ltNativeItems.Add (new NativeManagerItem ("CallGoogleLogout"));
	}
    
	private static CallbackFuncString m_cbGoogleWithdraw = null;
    
	public static void CallGoogleWithdraw(CallbackFuncString a_cb)
	{
		m_cbGoogleWithdraw = a_cb;

		m_ltNativeItems.Add (new NativeManagerItem ("CallGoogleWithdraw"));
	}

    /// <summary>
    /// Calls the stored callback and then clears it, so a repeated native reply is ignored.
    /// </summary>
    public void OnKakaoLoginInfo(string a_arg)
    {
        if(m_cbKakaoLogin != null)
        {
            m_cbKakaoLogin(a_arg);
            m_cbKakaoLogin = null;
        }
    }
    
	public void OnTwitterLinkResult(string a_arg)
	{
        if (m_cbTwitterLink != null)
        {
            m_cbTwitterLink(a_arg);
            m_cbTwitterLink = null;
        }
	}

	public void OnGoogleLoginResult(string a_arg)
	{
        if (m_cbGoogleLogin != null)
        {
            m_cbGoogleLogin(a_arg);
            m_cbGoogleLogin = null;
        }
    }
    
	public void OnGoogleLogoutResult(string a_arg)
	{
        if (m_cbGoogleLogout != null)
        {
            m_cbGoogleLogout(a_arg);
            m_cbGoogleLogout = null;
        }
	}
    
	public void OnGoogleWithdrawResult(string a_arg)
	{
        if (m_cbGoogleWithdraw != null)
        {
            m_cbGoogleWithdraw(a_arg);
            m_cbGoogleWithdraw = null;
        }
    }
    
	public static void CallGetPushInfo()
	{
        m_ltNativeItems.Add(new NativeManagerItem("CallGetPushInfo"));
    }

    public static void CallBuyItemIAB(string a_strItemID)
    {
        m_ltNativeItems.Add(new NativeManagerItem("CallBuyItemIAB", a_strItemID ));
    }

    public static void CallMediaScanFile(string a_strScanPath)
    {
        m_ltNativeItems.Add(new NativeManagerItem("CallMediaScanFile", a_strScanPath ));
    }

	public static void CallSetClipboardText(string a_strText, string a_strLabel = "", string a_strToast = "")
	{
		string strRoot = "<root>" +
										 "<Text>" + a_strText + "</Text>" +
										 "<Label>" + a_strLabel + "</Label>" +
										 "<Toast>" + a_strToast + "</Toast>" +
										 "</root>";

		m_ltNativeItems.Add (new NativeManagerItem ("CallSetClipboardText", strRoot));
	}

    /// <summary>
    /// With a null callback nothing is queued. The parameter is a sequence of elements without a
    /// root element, and zero is sent for any size or crop value not given.
    /// </summary>
    public static void CallSelectImage(CallbackFuncString a_cb, int a_nWidth = 0, int a_nHeight = 0, int a_nCropX = 0, int a_nCropY = 0, int a_nImageIndex = 0)
    {
        if (a_cb == null)
            return;

        m_cbSelectImage = a_cb;

        string strRoot = "<w>" + a_nWidth + "</w>" +
                         "<h>" + a_nHeight + "</h>" +
                         "<cx>" + a_nCropX + "</cx>" +
                         "<cy>" + a_nCropY + "</cy>" +
                         "<iidx>" + a_nImageIndex + "</iidx>";


        m_ltNativeItems.Add(new NativeManagerItem("CallSelectImage", strRoot));
    }
    static CallbackFuncString m_cbSelectImage = null;

    public void OnSelectImage(string a_arg)
    {
        // Only the p element is passed on. The callback is kept, so later selections reuse it.
        string strPath = HString.ParsingXml(a_arg, "p", 0, -1, string.Empty).ToString();

        if(m_cbSelectImage != null)
        {
            m_cbSelectImage(strPath);
        }
    }

    /// <summary>
    /// Not queued: the URL is opened directly through Unity.
    /// </summary>
    public static void CallImageView( string a_string )
	{
		Application.OpenURL( a_string );
    }

    static CallbackFuncString m_cbGetDeviceID = null;

    /// <summary>
    /// The static Java method must exist with this exact name and take no arguments. The
    /// AndroidJavaClass is disposed after each call.
    /// </summary>
    static void CallNative(string a_strFuncName)
    {
        
	    if (DataManager.bIsAndroid == true && CallExternFunc == true) {
			using (AndroidJavaClass cls = new AndroidJavaClass ("com.common.appdata.AppDataManager")) {
				cls.CallStatic (a_strFuncName);
			}
		}
	}


    static void CallNative(string a_strFuncName, string a_strArgument)
    {
        if (DataManager.bIsAndroid == true && CallExternFunc == true)
        {
            using (AndroidJavaClass cls = new AndroidJavaClass("com.common.appdata.AppDataManager"))
            {
                cls.CallStatic(a_strFuncName, a_strArgument);
            }
        }
    }
}

/// <summary>
/// Loads one sprite, chosen by name or by URL, into an Image, a SpriteRenderer or both on the same
/// object. It either loads synchronously or asynchronously with retries, and falls back to
/// SpriteDefault or ResManager.EmptySprite.
/// </summary>
public class ResLoader : MonoBehaviour
{
    public bool DEBUG_MODE = false;
    
	public UnityEngine.UI.Image ImageTarget = null;
	public SpriteRenderer SpriteRendererTarget = null;

    public Sprite SpriteDefault = null;

	public string ResourceName;

	public string[] ResourceUrl;

    /// <summary>
    /// Passed unchanged to ResManager as its cache setting.
    /// </summary>
    public int UseCache = 1;

	public bool AsyncLoad = false;
	public bool AutoLoadImage = true;

    public bool ReplaceWebImgUrlPath = true;

    /// <summary>
    /// Extra attempts after a failed asynchronous load. With 1 there are two attempts in total. The
    /// counter is reset only in Start.
    /// </summary>
    public int RetryCount = 1;
    int m_nRetroyCountCur = 0;

    bool m_bLoaded = false;

    // Use this for initialization
    void Start()
    {
        // The URLs are rewritten in place, so this happens once per Start, before the first load.
        if (this.ReplaceWebImgUrlPath == true && this.ResourceUrl != null && this.ResourceUrl.Length > 0)
        {
            for (int i = 0; i < this.ResourceUrl.Length; i++)
                this.ResourceUrl[i] = DataManager.shared().appData.appValue.ConvertUrl(this.ResourceUrl[i]);
        }

        if (this.AutoLoadImage == true)
        {
            if (m_bLoaded == false)
            {
                m_nRetroyCountCur = 0;
                LoadImage();
            }
        }
    }

	public void LoadImage()
	{
		OnLoadImage ();
    }

    /// <summary>
    /// Uses the same path choice as OnLoadImage but passes no callback, so it only prepares the
    /// sprite in ResManager for a later load.
    /// </summary>
    public void PreLoadImage()
    {
        int nResFileType = DataManager.shared().appData.appValue.nResFileType;
        string strPath = string.Empty;

        // Choice order: a non-empty ResourceName, then a single non-empty URL, then the URL at
        // index nResFileType. For example, with three URLs and nResFileType 1 it uses
        // ResourceUrl[1]. If none applies, the path stays empty and nothing is loaded.
        if (ResourceName.Length > 0)
        {
            strPath = ResourceName;
        }
        else if (ResourceUrl.Length == 1 && ResourceUrl[0].Length > 0)
        {
            strPath = ResourceUrl[0];
        }
        else if (nResFileType < ResourceUrl.Length)
        {
            strPath = ResourceUrl[nResFileType];
        }

        if (strPath.Length > 0)
        {
            ResManager.shared().PrepareSprite(strPath, null, null, 0, this.UseCache);
        }
    }

	void OnLoadImage()
	{
		// Check img or sprite or both
        if (m_bTargetChecked == false)
        {
            m_bTargetChecked = true;

            if (this.ImageTarget == null)
                this.ImageTarget = this.gameObject.GetComponent<UnityEngine.UI.Image>();

            if (this.SpriteRendererTarget == null)
                this.SpriteRendererTarget = this.gameObject.GetComponent<SpriteRenderer>();

            if (this.SpriteRendererTarget != null)
            {
                m_vtDefaultSpriteRandererLocalScale = this.SpriteRendererTarget.transform.localScale;
            }
        }
        
		int nResFileType = DataManager.shared().appData.appValue.nResFileType;
		string strPath = string.Empty;

		if (ResourceName.Length > 0) {
			strPath = ResourceName;
		}
		else if( ResourceUrl.Length == 1 && ResourceUrl[ 0 ].Length > 0 ) 
        {
			strPath = ResourceUrl[0];
		} 
        else if( nResFileType < ResourceUrl.Length )
        {
			strPath = ResourceUrl[nResFileType];
		}

		// Without either target nothing loads, even if a path was found.
		if( this.ImageTarget != null || this.SpriteRendererTarget != null )
        {
			if (strPath.Length > 0)
            {
				if (AsyncLoad == true)
                {
                    ResManager.shared().PrepareSprite(strPath, OnLoadImageEnd, null, 0, this.UseCache);
				}
				else
				{
                    ResManager.LoadSpriteItem item = ResManager.shared().LoadSprite( strPath, this.UseCache );

					if (item != null && item.sprite != null)
					{
                        if (ImageTarget != null)
						{
                            ImageTarget.sprite = item.sprite;
                            m_bLoaded = true;
						}

                        if (SpriteRendererTarget != null)
						{
                            this.SpriteRendererTarget.sprite = item.sprite;

                            float fLocalScale = DataManager.shared().appData.appValue.fSprRenScaleBG;
                            // Scaling multiplies the recorded base scale, not the current one. For
                            // example, a base of 2 with fSprRenScaleBG 1.5 gives 3 on every load
                            // instead of growing.
                            Vector3 vtLocalScale = m_vtDefaultSpriteRandererLocalScale * fLocalScale;
                            this.SpriteRendererTarget.transform.localScale = vtLocalScale;

                            m_bLoaded = true;
						}

                        if (DEBUG_MODE == true)
                            Debug.Log("ResImageLoader : " + ResourceName + " sprite loaded!");
					}

					// The synchronous path has no retry and applies the fallback sprite at once.
					// m_bLoaded is never reset, so after an earlier success a failed load leaves
					// the old sprite.
					if (m_bLoaded == false)
					{
						if (ImageTarget != null)
							ImageTarget.sprite = SpriteDefault == null ? ResManager.shared ().EmptySprite : SpriteDefault;
						if (SpriteRendererTarget != null)
							this.SpriteRendererTarget.sprite = SpriteDefault == null ? ResManager.shared ().EmptySprite : SpriteDefault;
					}
				}
			}
		}
	}

	void OnLoadImageEnd( ResManager.LoadSpriteItem a_sprite, ResManager.LoadSpriteItem.LoadSpriteItemCallback a_cbInfo )
	{
        ResManager.LoadSpriteItem item = a_sprite;

		if (item != null && item.sprite != null) 
		{
            if (ImageTarget != null)
			{
                ImageTarget.sprite = item.sprite;
                m_bLoaded = true;
			}

            if (SpriteRendererTarget != null)
			{
				SpriteRendererTarget.sprite = item.sprite;

				float fLocalScale = DataManager.shared().appData.appValue.fSprRenScaleBG;
				Vector3 vtLocalScale = m_vtDefaultSpriteRandererLocalScale * fLocalScale;
				this.SpriteRendererTarget.transform.localScale = vtLocalScale;

				m_bLoaded = true;
			}

            if(DEBUG_MODE == true)
                Debug.Log("ResImageLoader : " + ResourceName + " sprite loaded!");
		}

		if (m_bLoaded == false)
		{
            // Retries go back through LoadImage and so repeat the same path choice and load mode.
            if (m_nRetroyCountCur < this.RetryCount)
            {
                m_nRetroyCountCur ++;
                LoadImage();
            }
            else
            {
				if (ImageTarget != null)
                    ImageTarget.sprite = SpriteDefault == null ? ResManager.shared().EmptySprite : SpriteDefault;
				if (SpriteRendererTarget != null)
					this.SpriteRendererTarget.sprite = SpriteDefault == null ? ResManager.shared().EmptySprite : SpriteDefault;
            }
		}
	}
    
    bool m_bTargetChecked = false;
    
    Vector3 m_vtDefaultSpriteRandererLocalScale = Vector3.one;
}

/// <summary>
/// Forwards a string event to CallbackFunc and does nothing when no delegate is set.
/// </summary>
public class AnimationCallback : MonoBehaviour
{
    public delegate void AnimationCallbackFunc(string a_strParam);

    public AnimationCallbackFunc CallbackFunc;

	/// <summary>
	/// Private, so it can only be reached by name through Unity messaging, such as an animation
	/// event.
	/// </summary>
	void OnAnimationCallback(string a_strParam)
    {
        if (this.CallbackFunc != null)
            this.CallbackFunc.Invoke(a_strParam);
	}
}
