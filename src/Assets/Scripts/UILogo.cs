/*
 * Plays the logo sequence: the logo fades in, resource loading starts when the fade ends, and the
 * end of the logo sound starts a fade out, after which the login view replaces this one. A seven
 * second timer in Update also moves on to the login view, so the screen advances even if the sound
 * or fade callbacks come late. Resource failures show an alert whose answer calls the native
 * back-button handler.
 */
using UnityEngine;

public class UILogo : HView {
    public static UILogo current = null;
    public static bool DEBUG_MODE = false;

    public HUAlphaAnimation m_aniAlpha = null;

    private DataManager.AppData m_appData = null;

    private float m_fNextTimerCur = 0f;
    private float m_fNextTimerDelay = 7f;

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

    void Update()
    {
        m_fNextTimerCur += Time.deltaTime;
        // Setting the delay to zero makes this fire once, because the check fails on every later
        // frame.
        if (m_fNextTimerDelay > 0f && m_fNextTimerCur >= m_fNextTimerDelay) {
            m_fNextTimerDelay = 0f;
            OnNextView();
        }
    }

    void OnInit()
    {
        m_aniAlpha.AlphaAnimation(0f, 0f, 1f, 1f, 0f, OnFadeInEnd);

        SoundManager.current.PlayLogoSound(OnLogoSoundEnd);
    }

    public void OnInitResource(int a_nResult, object a_obj)
    {
        // Zero is success; minus one and minus two get their own messages, and every other code
        // gets the generic message.
        if (a_nResult == 0)
        {
        }
        else if (a_nResult == -1)
        {
            SuperView.current.PushPopupAlert(Language.GetString("INIT_RES_ERROR_1"), OnInitFailedPopupResponse, "확인");
        }
        else if (a_nResult == -2)
        {
            SuperView.current.PushPopupAlert(Language.GetString("INIT_RES_ERROR_2"), OnInitFailedPopupResponse, "확인");
        }
        else
        {
            SuperView.current.PushPopupAlert(Language.GetString("INIT_RESOURCE_FAILED"), OnInitFailedPopupResponse, "확인");
        }
    }

    private void OnInitFailedPopupResponse(int a_nPopupResult, object a_objArg)
    {
        NativeManager.CallBackButtonInMain();
    }

    void OnFadeInEnd() {
        ResManager.shared().Init(OnInitResource);
    }

    void OnLogoSoundEnd(object a_objArg = null) {
        m_aniAlpha.AlphaAnimation(1f, 1f, 0f, 1f, 0f, OnFadeOutEnd);
    }

    void OnFadeOutEnd()
    {
        OnNextView();
    }

    void OnNextView()
    {
        GameObject.Find("2CatsManager").GetComponent<Common2catManager>().GetStartFad();
        GameObject.Find("2CatsManager").GetComponent<Common2catManager>().GetQADData(null);

        SuperView.current.PushLoginView();
        SuperView.current.PopView(current, true);
    }
}
