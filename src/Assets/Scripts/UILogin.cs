/*
 * Drives the login screen. On start it shows the guest button only when the app settings allow it.
 * If a user number is already stored, it logs in again automatically, or treats the stored account
 * as logged in when there is no internet. The Google, Facebook and guest buttons each start a
 * login through AppManager, and every path ends in OnLoginResult, which requests game data and
 * replaces this view with the download popup or the main view.
 */
using UnityEngine;

public class UILogin : HView {

    public static UILogin current = null;
    public static bool DEBUG_MODE = false;

    public GameObject GuestLoginBtn;

    private DataManager.AppData m_appData = null;

    void Awake()
    {
        m_appData = DataManager.shared().appData;
        // Registers as the shared instance; OnDestroy clears it only while it still points at this
        // view.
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

    void Update()
    {

    }

    void OnInit()
    {
        bool bAllowGuestLogin = m_appData.appValue.bAllowGuestLogin;

        GuestLoginBtn.SetActive(bAllowGuestLogin);

        // A user number above zero means an account is already stored; otherwise the screen waits
        // for a button press.
        if (m_appData.user.nUserNo > 0)
        {
            if (HUtil.IsConnectedInternet())
            {
                AppManager.current.TryAutoLogin(OnLoginResult);
            }
            else
            {
                OnLoginResult(true);
            }
        }

        SoundManager.current.PlayMainBGM();


    }

    public void OnBtnLoginGoogle()
    {
        SuperView.current.ShowPopupLoading(true);
        // Google login starts with a logout, and its callback waits one second on a timer before
        // the actual login attempt.
        NativeManager.CallGoogleLogout(OnGoogleLogoutResult);
    }

    void OnGoogleLogoutResult(string a_strParam) {
        HProcManager.RunTimer(OnTryGoogleLogin, 1f, true, false, "none");
    }

    void OnTryGoogleLogin() {
        AppManager.current.TryGoogleLogin(OnLoginResult);
    }

    public void OnBtnLoginFacebook()
    {
        AppManager.current.TryFacebookLogin(OnLoginResult);
    }

    void OnLoginResult(bool a_bSuccess)
    {
        SuperView.current.HidePopupLoading();

        if (a_bSuccess)
        {
            m_appData.server.GetGameData(m_appData.user.nUserNo, null);

            if (ResManager.shared().NeedFileDownload())
            {
                SuperView.current.PushDownloadPopup(OnDownloadPopupResult);
            }
            else
            {
                SuperView.current.PushMainView();
                SuperView.current.PopView(current, true);
            }

            NativeManager.CallGetPushInfo();
        }
        else {
            SuperView.current.PushPopupAlert(Language.GetString("LOGIN_FAILED"), null, "확인");
        }
    }

    void OnDownloadPopupResult(int a_nResult)
    {
        SuperView.current.PushUpdateView();
        SuperView.current.PopView(current, true);
    }

    public void OnBtnLoginGuest()
    {
        SuperView.current.PushPopupAlert(Language.GetString("LOGIN_GUEST_MESSAGE"), OnLoginGuestPopupResult,
                                         Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"));
    }

    void OnLoginGuestPopupResult(int a_nButtonIndex, object a_objArg)
    {
        // Only button index zero goes on to the guest login; any other index just closes the
        // alert.
        if (a_nButtonIndex == 0)
        {
            AppManager.current.TryGuestLogin(OnLoginResult);
        }
    }
}
