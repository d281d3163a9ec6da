using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEditor;
#endif

public class UIUpdate : HView
{
    public delegate void CallbackFunc();

    public HUGauge m_gauge;
    public Text m_textMessage;
    public Text m_textProgress;
    public static UIUpdate current;

    private DataManager.AppData m_appData;
    private float m_fDownloadingTime = 0;
    private float m_fProgressUpdateInterVal = 0.1f;
    private float m_fProgressUpdateTimeCur = 0;
    private List<string> m_ltLoadTexts = new List<string>();
    private string m_strProcMessageCur = string.Empty;
    string[] m_arrLoadingMessage;
    float m_fProgressPercentCur = 0f;
    public static bool DEBUG_MODE = false;
    bool m_bDownloadEnd = false;

    void Awake()
    {
        m_appData = DataManager.shared().appData;
        current = this;
        InitCanvas();
    }

    // Use this for initialization
    void Start()
    {
        OnInit();
    }

    void OnDestroy()
    {
        ResManager.shared().ClearUsedCache(2);
        if (current == this)
            current = null;
    }

    public override bool OnBtnEscape()
    {
        return false;
    }

    // Update is called once per frame
    void Update()
    {
        m_fDownloadingTime += Time.deltaTime;
        if ( ResManager.shared().IsDownloadingAssetBundles() )
        {
            m_fProgressUpdateTimeCur += Time.deltaTime;
            if ( m_fProgressUpdateTimeCur >= m_fProgressUpdateInterVal )
            {
                m_fProgressUpdateTimeCur = 0;
                OnCheckProgress();
            }
        }
    }

    private void OnInit()
    {
        m_gauge.CurrentGauge = 0f;
        m_textProgress.text = string.Empty;
        m_arrLoadingMessage = Language.GetString("DOWNLOAD_LOADING_MESSAGE").Split('`');

        ResManager.shared().StartDownloadAssetBundles();
    }

    public void OnCheckProgress()
    {
        if (m_bDownloadEnd)
            return;

        m_fProgressPercentCur = ResManager.shared().GetAssetBundleDownloadProgress();

        if (m_fProgressPercentCur < 0f)
        {
            m_bDownloadEnd = true;
            Debug.Log("OnProgress Error => " + m_fProgressPercentCur);
            SuperView.current.PushPopupAlert(Language.GetString("UPDATE_FAILED_MESSAGE"), this.OnFailedPopupAlert, "확인", string.Empty);
            return;
        }
        m_gauge.CurrentGauge = m_fProgressPercentCur / 100.0f;
        m_textProgress.text = ResManager.shared().GetAssetBundleProgressString();
        if (m_fProgressPercentCur >= 100f )
        {
            m_bDownloadEnd = true;
            Debug.Log("Sprite Cache Size = " + m_appData.resManager.GetSpriteCacheSize());
            SuperView.current.PushMainView();
            SuperView.current.PopView(this);
            SuperView.current.PushPopupAlert(Language.GetString("DOWNLOAD_COMPLETE_POPUP_MESSAGE"));
        }
    }

    public void OnFailedPopupAlert( int a_nButtonIndex, object a_objArg )
    {
        NativeManager.CallBackButtonInMain();
    }

}
