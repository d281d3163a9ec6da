/*
 * Runs the intro screen in three stages: it fades in and then plays the intro voice. Once the
 * voice ends, it polls every half second until the resource manager has no caches left to prepare.
 * It then fades out, starts the main music, pushes the login view and pops itself. A ten-second
 * timer in Update forces the fade-out if that poll never finishes. Both paths set
 * m_fNextTimerDelay to zero before fading out, so only one of them starts the fade.
 */
using UnityEngine;

public class UIIntro : HView
{
	#region DEBUG
	public static bool DEBUG_MODE = false;
	#endregion
	
	public static UIIntro	current = null;
	
	public HUAlphaAnimation m_aniAlpha = null;
	
	private DataManager.AppData	m_appData = null;

	private float			m_fNextTimerCur = 0f;
	/// <summary>
	/// Seconds before Update forces the fade-out; zero means a fade-out has already begun.
	/// </summary>
	private float			m_fNextTimerDelay = 10f;
	private bool			m_bIntroVoiceEnd = false;

	// Use this for initialization
	void Awake()
	{
		m_appData = DataManager.shared().appData;
		
		current = this;
		
		InitCanvas();
	}

	void Start()
	{
		OnInit();
	}
	
	void OnDestroy()
	{
		if (current == this)
		{
			current = null;
		}
	}
	
	public override bool OnBtnEscape()
	{
		return false;
	}
	
	// Update is called once per frame
	void Update()
	{
		m_fNextTimerCur += Time.deltaTime;

		// Zeroing the delay first stops this firing again and makes OnCheckPreloadFiles stop
		// polling.
		if (m_fNextTimerDelay > 0f && m_fNextTimerCur >= m_fNextTimerDelay)
		{
			m_fNextTimerDelay = 0f;
			m_aniAlpha.AlphaAnimation(1.0f, 1.0f, 0.0f, 1.0f, 1.0f, OnFadeOutEnd);
		}
	}
	
	//===============================
	// Self Method
	//===============================
	
	void OnInit()
	{
		m_aniAlpha.AlphaAnimation(0.0f, 0.0f, 1.0f, 1.0f, 0.0f, OnFadeInEnd);
	}

	void OnInitFailedPopupResponse(int a_nPopupResult, object a_objArg)
	{
		NativeManager.CallBackButtonInMain();
	}

	void OnFadeInEnd()
	{
		SoundManager.current.PlayIntroSound(OnIntroVoiceEnd);
	}

	void OnIntroVoiceEnd(object a_objArg = null)
	{
		m_bIntroVoiceEnd = true;
        HProcManager.RunOnMainThread(OnCheckPreloadFiles, 0.5f);
	}

	void OnCheckPreloadFiles()
	{
		// The timeout in Update already started the fade-out, so polling ends here.
		if (m_fNextTimerDelay <= 0f)
		{
			return;
		}

		// Both the caches and the voice must be done; otherwise the check is scheduled again 0.5
		// seconds later.
		if (m_appData.resManager.GetPreparingCacheCount() > 0 || m_bIntroVoiceEnd == false)
		{
            HProcManager.RunOnMainThread(OnCheckPreloadFiles, 0.5f);

            return;
		}
		
		SuperView.current.HidePopupLoading();
		
		m_fNextTimerDelay = 0f;
		m_aniAlpha.AlphaAnimation(1.0f, 1.0f, 0.0f, 1.0f, 1.0f, OnFadeOutEnd);
	}


	void OnFadeOutEnd()
	{
		OnNextView();
	}
	
	void OnNextView()
	{
        Debug.Log("Sprite Cache Size = " + m_appData.resManager.GetSpriteCacheSize());
        
        GameObject obj = GameObject.Find("2CatsManager");
		if(obj)
		{
			GameObject.Find("2CatsManager").SendMessage("GetStartFad");
			GameObject.Find("2CatsManager").SendMessage("GetStartQad");
		}
		SoundManager.current.PlayMainBGM ();
        SuperView.current.PushLoginView();
		
		// The login view is pushed before this view is popped, so the stack never runs empty.
		SuperView.current.PopView(current, true);
	}
}
