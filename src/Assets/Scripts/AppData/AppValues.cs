using System;
using UnityEngine;

/// <summary>
/// 이 앱의 데이터값들을 정의합니다.
/// </summary>
public class AppValues {

    #region Const values
    /// <summary>
    ///RENLETO 기본 주소. 
    /// </summary>
    public const string RenletoApiUrl = "https://api.vn-platform.example/api/common/platform_api.php";
    #endregion

    #region Values from DB
    /// <summary>
    /// 앱버전.
    /// </summary>
    private float m_fAppVer = 1f;
    /// <summary>
    /// 앱버전 문자열.
    /// </summary>
    public string strAppVer = "1.0";
    /// <summary>
    /// 최신 앱버전.
    /// </summary>
    public string strAppVerLatest = "0.5";
    /// <summary>
    /// 비주얼노벨 식별자.
    /// </summary>
    public string strVizuNovelNo = string.Empty;
    /// <summary>
    /// 앱 이름.
    /// </summary>
    public string strAppName = string.Empty;
    /// <summary>
    /// 앱 패키지명.
    /// </summary>
    public string strAppPackageName = string.Empty;
    /// <summary>
    /// 마지막 처리된 장면번호
    /// </summary>
    public int nAppLastScene;
    /// <summary>
    /// 동영상 광고가 나올 장면 수
    /// </summary>
    public int nMovieAdsSceneCount;
    /// <summary>
    /// IOS 앱번호
    /// </summary>
    public string strIosAppNo = string.Empty;
    /// <summary>
    /// 에셋번들을 사용(true)/사용하지 않음(false)
    /// </summary>
    public bool bUseAssetBundle;
    /// <summary>
    /// 게스트로그인 허용하는지 여부
    /// </summary>
    public bool bAllowGuestLogin;
    /// <summary>
    /// 현재 리소스 파일 타입
    /// </summary>
    public int nResFileType;

    // RENLETO 기본 URL
    private string m_strRenletoApiBaseURL = string.Empty;     // API기본주소
    /// <summary>
    /// These raw values may hold placeholders such as [API_URL] or [PKG_NAME]. The public
    /// properties return them only after ConvertUrl has replaced those.
    /// </summary>
    private string m_strRenletoCdnBaseURL = string.Empty;     // CDN기본주소
    private string m_strRenletoFileBaseURL = string.Empty;    // 파일서버기본주소
    private string m_strRenleToApiHJURL = string.Empty;       // RENLETO apiHJ URL/
    private string m_strGameApiURL = string.Empty;          // 게임API주소
    private string m_strGameApiHJURL = string.Empty;        // 게임 apiHJ URL
    private string m_strMSGApiURL = string.Empty;           // msgAPI주소
    private string m_strFileApiURL = string.Empty;          // 파일API 주소
    private string m_strUploadFileURL = string.Empty;       // 파일 업로드 주소
    private string m_strAssetbundleURL = string.Empty;      // 에셋번들 URL
    private string m_strAppCDNUrl = string.Empty;           // 앱 CDN URL
    private string m_strAppFileUrl = string.Empty;          // 파일 서버 URL
    private string m_strResInfoUrl = string.Empty;          // 리소스정보 URL
    private string m_strAppInfoUrl = string.Empty;          // 앱정보 URL
    private string m_strMarketUrlAnd = string.Empty;        // 안드로이드용 마켓 URL
    private string m_strMarketUrlIos = string.Empty;        // ios용 마켓 URL
    public string strUpdatePopupMessage = string.Empty;     // 업데이트팝업 메시지

    // 리소스 파일 관련 기본값들
    public int[] nResFileResolutionDev = new int[3] { 450, 720, 900 };
    /// <summary>
    /// Each array has one entry per resource tier, indexed by nResFileType. For example, at tier 1
    /// the background scale is 1.25 and the sprite cache is 20000000. OnParsingResFile may replace
    /// all of them with server values of a different length.
    /// </summary>
    public int[] nResFileResolution = new int[3] { 450, 720, 1080 };
    public float[] fResFileScaleBG = new float[3] { 2.0f, 1.25f, 1.25f };
    public float[] fResFileScaleActor = new float[3] { 2.0f, 1.25f, 1.0f };
    public float[] fResFileScaleExtra = new float[3] { 2.0f, 1.25f, 1.25f };
    public float[] fResFileScaleIllust = new float[3] { 2.0f, 1.25f, 1.0f };
    public long[] lResFileSpriteCacheSize = new long[3] { 10000000, 20000000, 30000000 };
    public long[] lResFileAudioCacheSize = new long[3] { 1000000, 1000000, 1000000 };
    /// <summary>
    /// This is how many log lines ahead to preload voice files for each tier: 2, 6 or 10.
    /// </summary>
    public int[] nResFilePreloadLineCount = new int[3] { 2, 6, 10 };
    public string strResInfoKey = string.Empty;     // 리소스정보 암호화키
    public string strAppInfoKey = string.Empty;     // 앱정보 암호화키

    public string strFacebookAppId = string.Empty;  // 페이스북 app ID
    public int nMovieAdMaxCountPerDay = 5;          // 동영상 광고 당일 최대수
    public int nMovieAdRewardAmount = 300;          // 동영상 광고 시청시 보상량(하트 수)
    public string[] strLobbyBubbleMessages = null;  // 로비에서의 말풍선 메시지들.
    /// <summary>
    /// These are the defaults for slots 1 to 4. FromDataString overwrites each slot, and the length
    /// stays at four.
    /// </summary>
    public int[] nFreeChargeIndex = new int[4] { 1, 2, 3, 4 }; // 매일받기 무료보상 인덱스
    public int nFreeChargeMainIndex = 1; // 매일받기 메인 무료보상 인덱스

    public bool bUseAdmobBanner = false;            // 어드몹 배너 사용여부
    public bool bUseAdmobFad = false;               // 어드몹 팝업광고 사용여부
    public bool bUseFad = true;                     // 일반 팝업광고 사용여부
    public bool bUseQuitPopup = true;               // 종료시 광고 등 종료팝업 노출여부
    public string strAdmobBannerAdid = string.Empty; // 어드몹 배너 광고 ID
    public string strAdmobFadAdid = string.Empty;   // 어드몹 팝업광고 ID
    public string strAdmobVideoAdid = string.Empty; // 어드몹 동영상 광고 ID
    public string strAdmobBannerHeight = string.Empty; // 어드몹 배너 광고 높이
    public string strUnityAdsKey = string.Empty;    // 유니티 광고 키
    public string strUnityAdsZoneID = string.Empty; // 유니티 광고 ZONE ID
    public string strVungleAppKey = string.Empty;   // 벙글 동영상광고 APP KEY
    public string strVunglePlacementIDs = string.Empty; // 벙글 동영상광고 PLACEMENT IDS
    public string strMovieAdPriority = string.Empty;// 동영상 광고 우선순위

    public string strBuyGoldPopupText = string.Empty; // 골드 구입창의 환전안내 메시지
    public int nInAppItemCount = 4;                 // 골드구입 항목개수
    #endregion


    #region Properties
    /// <summary>
    /// 안드로이드/공용 마켓 URL
    /// </summary>
    public string strMarketUrlAnd { get { return ConvertUrl(m_strMarketUrlAnd); } }

    /// <summary>
    /// iOS 마켓 URL
    /// </summary>
    public string strMarketUrlIos { get { return ConvertUrl(m_strMarketUrlIos); } }

    /// <summary>
    /// 앱 버전을 반환합니다.
    /// </summary>
    public float fAppVer { get { return HString.ToAtof(strAppVer); } }
    /// <summary>
    /// 최신 앱 버전을 반환합니다.
    /// </summary>
    public float fAppVerLatest { get { return HString.ToAtof(strAppVerLatest); } }

    /// <summary>
    /// 리소스 파일 타입에 따른 스케일 값을 반환합니다.
    /// </summary>
    public float fSprRenScaleBG { get { return fResFileScaleBG[nResFileType]; } }
    /// <summary>
    /// These throw if nResFileType is outside the current array length. They are valid once
    /// OnParsingResFile has chosen a type for the arrays it built.
    /// </summary>
    public float fSprRenScaleActor { get { return fResFileScaleActor[nResFileType]; } }
    public float fSprRenScaleExtra { get { return fResFileScaleExtra[nResFileType]; } }
    public float fSprRenScaleIllust { get { return fResFileScaleIllust[nResFileType]; } }

    /// <summary>
    /// 리소스 파일 타입에 따른 캐시 사이즈 값을 반환합니다.
    /// </summary>
    public long lSpriteCacheSize { get { return lResFileSpriteCacheSize[nResFileType]; } }
    public long lAudioCacheSize { get { return lResFileAudioCacheSize[nResFileType]; } }

    /// <summary>
    /// 리소스 파일 타입에 따른 로그라인에서 선행로딩할 음성파일 개수를 반환
    /// </summary>
    public int nPreloadLineCount { get { return nResFilePreloadLineCount[nResFileType]; } }

    /// <summary>
    /// API 기본 URL
    /// </summary>
    public string strRenletoApiBaseURL { get { return m_strRenletoApiBaseURL; } }
    /// <summary>
    /// CDN 서버 URL
    /// </summary>
    public string strRenletoCdnBaseURL { get { return m_strRenletoCdnBaseURL; } }
    /// <summary>
    /// 파일 서버 URL
    /// </summary>
    public string strRenletoFileBaseURL { get { return m_strRenletoFileBaseURL; } }
    /// <summary>
    /// RENLETO HJ URL
    /// </summary>
    public string strRenleToApiHJURL { get { return ConvertUrl(m_strRenleToApiHJURL); } }
    /// <summary>
    /// 메시지 API 서버 URL
    /// </summary>
    public string strMSGApiURL { get { return ConvertUrl(m_strMSGApiURL); } }
    /// <summary>
    /// 게임 API 서버 URL
    /// </summary>
    public string strGameApiURL { get { return ConvertUrl(m_strGameApiURL); } }
    /// <summary>
    /// 게임 API HJ URL
    /// </summary>
    public string strGameApiHJURL { get { return ConvertUrl(m_strGameApiHJURL); } }
    /// <summary>
    /// 파일 API 서버 URL
    /// </summary>
    public string strFileApiURL { get { return ConvertUrl(m_strFileApiURL); } }
    /// <summary>
    /// 파일 업로드 서버 URL
    /// </summary>
    public string strUploadFileURL { get { return ConvertUrl(m_strUploadFileURL); } }
    /// <summary>
    /// 에셋번들 URL
    /// </summary>
    public string strAssetbundleURL { get { return ConvertUrl(m_strAssetbundleURL); } }
    /// <summary>
    /// 앱 CDN URL
    /// </summary>
    public string strAppCDNUrl { get { return ConvertUrl(m_strAppCDNUrl); } }
    /// <summary>
    /// 앱 파일서버 URL
    /// </summary>
    public string strAppFileUrl { get { return ConvertUrl(m_strAppFileUrl); } }
    /// <summary>
    /// 리소스정보 URL
    /// </summary>
    public string strResInfoUrl { get { return ConvertUrl(m_strResInfoUrl); } }
    /// <summary>
    /// 앱정보 URL
    /// </summary>
    public string strAppInfoUrl { get { return ConvertUrl(m_strAppInfoUrl); } }
    #endregion


    #region Constructors
    /// <summary>
    /// 정적인 값들을 초기화합니다.
    /// </summary>
    public AppValues()
    {
        // These come from the Language table, not the server. The URLs among them may still
        // contain placeholders, which are resolved when read.
        strAppName = Language.GetString("APP_NAME");                    // 앱 이름
        strAppPackageName = Language.GetString("APP_PACKAGE_NAME");     // 앱 패키지명
        m_strRenleToApiHJURL = Language.GetString("RENLETO_API_HJ_URL");        // RENLETO HJ URL
        m_strGameApiURL = Language.GetString("GAME_API_URL");           // 게임 API URL
        m_strGameApiHJURL = Language.GetString("GAME_API_HJ_URL");          // 게임 API HJ URL
        m_strFileApiURL = Language.GetString("FILE_API_URL");           // 파일 API URL
        m_strUploadFileURL = Language.GetString("UPLOAD_FILE_URL");     // 파일 업로드 URL
        strVizuNovelNo = Language.GetString("VIZU_NOVEL_NO");           // 비주얼노벨 번호

        strUpdatePopupMessage = Language.GetString("UPDATE_POPUP_MESSAGE"); // 업데이트팝업 메시지
    }
    #endregion


    #region Action methods
    /// <summary>
    /// RENLETO 기본 데이터를 문자열로부터 생성합니다.
    /// </summary>
    /// <param name="a_strData">기본정보를 가지는 문자열</param>
    public void FromRenletoDataString(string a_strData) {
        // Each tag may hold several hosts separated by backticks.
        m_strRenletoApiBaseURL = HString.ParsingXml(a_strData, "API_URL").ToString();    // API기본주소
        m_strRenletoCdnBaseURL = HString.ParsingXml(a_strData, "CDN_URL").ToString();    // CDN기본주소
        m_strRenletoFileBaseURL = HString.ParsingXml(a_strData, "FILE_URL").ToString();  // 파일서버기본주소

        string[] arURLs = m_strRenletoApiBaseURL.Split('`');
        // Random.Range with int bounds excludes the maximum, so the index is always in [0,
        // Length). For example, "a`b`c" picks one of three. The chosen host is fixed for every
        // later ConvertUrl call until this method runs again.
        m_strRenletoApiBaseURL = arURLs[UnityEngine.Random.Range(0, arURLs.Length)];

        arURLs = m_strRenletoCdnBaseURL.Split('`');
        m_strRenletoCdnBaseURL = arURLs[UnityEngine.Random.Range(0, arURLs.Length)];

        arURLs = m_strRenletoFileBaseURL.Split('`');
        m_strRenletoFileBaseURL = arURLs[UnityEngine.Random.Range(0, arURLs.Length)];
    }

    /// <summary>
    /// 문자열 안에 포함된 기본 URL값을 IP(URL)으로 변환합니다.
    /// </summary>
    /// <param name="a_strUrl">치환 대상 URL</param>
    /// <returns>치환된 URL</returns>
    public string ConvertUrl(string a_strUrl) {
        // An empty string is returned as is, without the placeholder replacements.
        if(a_strUrl.Length < 1) {
            return a_strUrl;
        }

        string strNewURL = a_strUrl;
        // The base URLs are empty until FromRenletoDataString has run. Converting earlier replaces
        // [API_URL], [CDN_URL] and [FILE_URL] with nothing.
        strNewURL = strNewURL.Replace("[API_URL]", m_strRenletoApiBaseURL);
        strNewURL = strNewURL.Replace("[CDN_URL]", m_strRenletoCdnBaseURL);
        strNewURL = strNewURL.Replace("[FILE_URL]", m_strRenletoFileBaseURL);
        strNewURL = strNewURL.Replace("[PKG_NAME]", strAppPackageName);

        // This table has exactly three entries, so nResFileType must be 0 to 2 here, whatever
        // length nResFileResolution has.
        string[] arResType = new string[] { "450", "720", "900" };
        string strRes = arResType[nResFileType];
        strNewURL = strNewURL.Replace("[RESOLUTION]", strRes);
        strNewURL = strNewURL.Replace("[IOS_APP_NO]", strIosAppNo);

        return strNewURL;
    }

    /// <summary>
    /// DB에서 수신된 데이터를 기반으로 데이터를 생성합니다.
    /// </summary>
    /// <param name="a_strData">데이터</param>
    public void FromDataString(string a_strData) {
        // With empty data every field keeps its default or constructor value.
        if(a_strData.Length > 0) {
            // This must come first because it sets nResFileType. The asset bundle path below and
            // the ConvertUrl calls in the log lines depend on it.
            OnParsingResFile(a_strData);

            strAppVerLatest = HString.ParsingXml(a_strData, "APP_LATEST_VER").ToString();  // 최신 앱버전
            strIosAppNo = HString.ParsingXml(a_strData, "IOS_APP_NO").ToString();          // IOS 앱번호
            nAppLastScene = HString.ParsingXml(a_strData, "LAST_SCENE").ToAtoi(0);      // 마지막 처리된 장면
            nMovieAdsSceneCount = HString.ParsingXml(a_strData, "MOVIEADS_SCENE_COUNT").ToAtoi(0); // 동영상 광고 표출 회수
            strBuyGoldPopupText = HString.ParsingXml(a_strData, "BUY_GOLD_POPUP_TEXT").ToString(); // 골드 구입창의 환전안내 메시지
            // Any nonzero value counts as true. A missing tag falls back to 0, which means false.
            bUseAssetBundle = (HString.ParsingXml(a_strData, "USE_ASSET_BUNDLE").ToAtoi(0)==0?false:true);  // 에셋번들사용여부
            bAllowGuestLogin = (HString.ParsingXml(a_strData, "ALLOW_GUEST_LOGIN").ToAtoi(0)==0?false:true);  // 게스트로그인 허용여부

            bUseFad = (HString.ParsingXml(a_strData, "USE_FAD_POPUP").ToAtoi(0)==0?false:true);        // 일반팝업광고 사용여부
            bUseQuitPopup = (HString.ParsingXml(a_strData, "USE_QUIT_POPUP").ToAtoi(0)==0?false:true); // 종료시 광고 등 종료팝업 노출여부
            bUseAdmobBanner = (HString.ParsingXml(a_strData, "ADMOB_USE_BANNER").ToAtoi(0)==0?false:true);  // 어드몹배너 사용여부
            bUseAdmobFad = (HString.ParsingXml(a_strData, "ADMOB_USE_FAD").ToAtoi(0)==0?false:true);        // 어드몹팝업광고 사용여부
            strAdmobBannerAdid = HString.ParsingXml(a_strData, "ADMOB_BANNER_ADID").ToString();        // 어드몹배너광고 ID
            strAdmobFadAdid = HString.ParsingXml(a_strData, "ADMOB_FAD_ADID").ToString();              // 어드몹팝업광고 ID
            strAdmobVideoAdid = HString.ParsingXml(a_strData, "ADMOB_VIDEO_ADID").ToString();          // 어드몹동영상광고 ID
            strAdmobBannerHeight = HString.ParsingXml(a_strData, "ADMOB_BANNER_HEIGHT").ToString();    // 어드몹배너광고 높이
            strUnityAdsKey = HString.ParsingXml(a_strData, "UNITY_ADS_KEY").ToString();                // 유니티광고 키
            strUnityAdsZoneID = HString.ParsingXml(a_strData, "UNITY_ADS_ZONE_ID").ToString();        // 유니티광고 ZONE ID
            // An empty zone ID falls back to a fixed placement name.
            if(strUnityAdsZoneID.Length < 1) {
                strUnityAdsZoneID = "rewardedVideo";
            }
            strVungleAppKey = HString.ParsingXml(a_strData, "VUNGLE_APP_KEY").ToString();              // 벙글광고 App Key
            strVunglePlacementIDs = HString.ParsingXml(a_strData, "VUNGLE_PLACEMENT_IDS").ToString();  // 벙글광고 Placement IDs
            strMovieAdPriority = HString.ParsingXml(a_strData, "MOVIE_AD_PRIORITY").ToString();        // 동영상 광고 우선순위

            m_strResInfoUrl = HString.ParsingXml(a_strData, "RES_INFO_URL").ToString();            // 리소스정보 URL
            strResInfoKey = HString.ParsingXml(a_strData, "RES_INFO_KEY").ToString();              // 리소스정보 암호화키
            m_strMarketUrlAnd = HString.ParsingXml(a_strData, "MARKET_URL_AND").ToString();        // 안드로이드용 마켓 URL
            m_strMarketUrlIos = HString.ParsingXml(a_strData, "MARKET_URL_IOS").ToString();        // iOS용 마켓 URL

            strFacebookAppId = HString.ParsingXml(a_strData, "FACEBOOK_APP_ID").ToString();        // 페이스북 app ID            
            // These fallbacks match the field initializers, so a missing tag keeps the default
            // behaviour.
            nMovieAdMaxCountPerDay = HString.ParsingXml(a_strData, "MOVIE_AD_MAX_COUNT_PER_DAY").ToAtoi(5);  // 동영상 광고 당일 최대수 
            nMovieAdRewardAmount = HString.ParsingXml(a_strData, "MOVIE_AD_REWARD").ToAtoi(300);        // 동영상 광고 시청시 보상량(하트)
            string strLobbyBubbleMsg = HString.ParsingXml(a_strData, "LOBBY_BUBBLE_MESSAGE").ToString(); // 로비에서의 말풍선 메시지들.
            nInAppItemCount = HString.ParsingXml(a_strData, "IAB_ITEM_COUNT").ToAtoi(4); // 골드구입 항목개수
            // Splitting an empty string yields one empty element, so this array is never null
            // after a parse.
            strLobbyBubbleMessages = strLobbyBubbleMsg.Split('`');
            // iOS reads its own keys with the _IOS infix. Other platforms read the plain keys.
            nFreeChargeMainIndex = HString.ParsingXml(a_strData, (DataManager.bIsIOS)?"FREE_CHARGE_MAIN_INDEX_IOS" : "FREE_CHARGE_MAIN_INDEX").ToAtoi(1); // 매일받기 메인 무료보상 인덱스
            for(int i = 0; i < nFreeChargeIndex.Length; i++) {
                // Key suffixes are 1-based. For example, i = 0 reads FREE_CHARGE_INDEX_1 and falls
                // back to 1.
                nFreeChargeIndex[i] = HString.ParsingXml(a_strData, (DataManager.bIsIOS)?"FREE_CHARGE_INDEX_IOS_"+(i+1) : "FREE_CHARGE_INDEX_" + (i + 1)).ToAtoi(i+1); // 매일받기 무료보상 인덱스
            }

            string[] arResType = new string[] { "450", "720", "900" };
            string strRes = arResType[nResFileType];
            // This is stored raw, with the tier folder appended. For example, a base of "X" at
            // tier 1 gives "X/720/". Placeholders in the base are resolved on read by ConvertUrl.
            m_strAssetbundleURL = HString.ParsingXml(a_strData, "ASSET_BUNDLE_URL").ToString() + "/" + strRes + "/";   // 에셋번들 URL
            m_strAppInfoUrl = HString.ParsingXml(a_strData, "APP_INFO_URL").ToString();            // 앱정보 URL
            strAppInfoKey = HString.ParsingXml(a_strData, "APP_INFO_KEY").ToString();              // 앱정보 암호화키
            m_strAppCDNUrl = HString.ParsingXml(a_strData, "APP_CDN_URL").ToString();              // 앱 CDN URL
            m_strAppFileUrl = HString.ParsingXml(a_strData, "APP_FILE_URL").ToString();            // 파일 서버 URL

            // These read through the properties, so the log shows the URLs after placeholder
            // substitution.
            Debug.Log("RES_INFO_URL : " + strResInfoUrl);
            Debug.Log("APP_INFO_URL : " + strAppInfoUrl);
        }
    }

    /// <summary>
    /// This replaces the per-tier tables with comma-separated server lists and then chooses the
    /// current tier.
    /// </summary>
    private void OnParsingResFile(string a_strData) {
        string strResFileResolution = HString.ParsingXml(a_strData, "RES_FILE_RESOLUTION").ToString();   // 리소스 파일 해상도 값들
        string strResFileScaleBG = HString.ParsingXml(a_strData, "RES_FILE_SCALE_BG").ToString(); // 리소스 파일 스케일 값들(배경)
        string strResFileScaleActor = HString.ParsingXml(a_strData, "RES_FILE_SCALE_ACTOR").ToString();   // 리소스 파일 스케일 값들(PC)
        string strResFileScaleExtra = HString.ParsingXml(a_strData, "RES_FILE_SCALE_EXTRA").ToString();   // 리소스 파일 스케일 값들(기타)
        string strResFileScaleIllust = HString.ParsingXml(a_strData, "RES_FILE_SCALE_ILLUST").ToString(); // 리소스 파일 스케일 값들(일러스트)
        string strResFileSpriteCacheSize = HString.ParsingXml(a_strData, "RES_FILE_SPRITE_CACHE_SIZE").ToString();    // 리소스 파일 스프라이트 캐시사이즈 값들
        string strResFileAudioCacheSize = HString.ParsingXml(a_strData, "RES_FILE_AUDIO_CACHE_SIZE").ToString();   // 리소스 파일 오디오 캐시사이즈 값들
        string strResFilePreloadLineCount = HString.ParsingXml(a_strData, "RES_FILE_PRELOAD_LINE_COUNT").ToString();    // 리소스 파일 로그에서 선행로딩할 음성파일 개수값들

        string[] arResFileResolution = (strResFileResolution.Split(','));
        string[] arResFileScaleBG = (strResFileScaleBG.Split(','));
        string[] arResFileScaleActor = (strResFileScaleActor.Split(','));
        string[] arResFileScaleExtra = (strResFileScaleExtra.Split(','));
        string[] arResFileScaleIllust = (strResFileScaleIllust.Split(','));
        string[] arResFileSpriteCacheSize = (strResFileSpriteCacheSize.Split(','));
        string[] arResFileAudioCacheSize = (strResFileAudioCacheSize.Split(','));
        string[] arResFilePreloadLineCount = (strResFilePreloadLineCount.Split(','));

        // All eight lists must have the same count. On any mismatch every table keeps its old
        // values, and nResFileType is neither loaded nor detected, so it stays at its current
        // value.
        if(arResFileResolution.Length < 1 || arResFileResolution.Length != arResFileScaleBG.Length
            || arResFileResolution.Length != arResFileScaleActor.Length
            || arResFileResolution.Length != arResFileScaleExtra.Length
            || arResFileResolution.Length != arResFileScaleIllust.Length
            || arResFileResolution.Length != arResFileSpriteCacheSize.Length
            || arResFileResolution.Length != arResFileAudioCacheSize.Length
            || arResFileResolution.Length != arResFilePreloadLineCount.Length) {
            return;
        }

        // The new arrays take the server's count, which can differ from the three default tiers.
        nResFileResolution = new int[arResFileResolution.Length];
        for(int i = 0; i < arResFileResolution.Length; i++) {
            nResFileResolution[i] = HString.ToAtoi(arResFileResolution[i]);
        }

        fResFileScaleBG = new float[arResFileScaleBG.Length];
        for(int i = 0; i < arResFileScaleBG.Length; i++) {
            fResFileScaleBG[i] = HString.ToAtof(arResFileScaleBG[i]);
        }

        fResFileScaleActor = new float[arResFileScaleActor.Length];
        for(int i = 0; i < arResFileScaleActor.Length; i++) {
            fResFileScaleActor[i] = HString.ToAtof(arResFileScaleActor[i]);
        }

        fResFileScaleIllust = new float[arResFileScaleIllust.Length];
        for(int i = 0; i < arResFileScaleIllust.Length; i++) {
            fResFileScaleIllust[i] = HString.ToAtof(arResFileScaleIllust[i]);
        }

        fResFileScaleExtra = new float[arResFileScaleExtra.Length];
        for(int i = 0; i < arResFileScaleExtra.Length; i++) {
            fResFileScaleExtra[i] = HString.ToAtof(arResFileScaleExtra[i]);
        }

        lResFileSpriteCacheSize = new long[arResFileSpriteCacheSize.Length];
        for(int i = 0; i < arResFileSpriteCacheSize.Length; i++) {
            lResFileSpriteCacheSize[i] = HString.ToAtol(arResFileSpriteCacheSize[i]);
        }

        lResFileAudioCacheSize = new long[arResFileAudioCacheSize.Length];
        for(int i = 0; i < arResFileAudioCacheSize.Length; i++) {
            lResFileAudioCacheSize[i] = HString.ToAtol(arResFileAudioCacheSize[i]);
        }

        nResFilePreloadLineCount = new int[arResFilePreloadLineCount.Length];
        for(int i = 0; i < arResFilePreloadLineCount.Length; i++) {
            nResFilePreloadLineCount[i] = HString.ToAtoi(arResFilePreloadLineCount[i]);
        }

        // 리소스 파일 타입값을 가져옴
        nResFileType = DataManager.GetInt("RES_FILE_TYPE_CUR", -1);

        // 리소스 파일 타입값을 못가져옴
        if(nResFileType < 0) {
            // 디바이스 화면높이를 기반으로 리소스 파일 타입값을 결정함
            for(int i = 0; i < nResFileResolution.Length; i++) {
                // This picks the first tier whose resolution is at least the screen height, which
                // assumes the list is ascending. With 450, 720, 1080, a screen of 720 gives tier 1
                // and a screen of 800 gives tier 2.
                if(Screen.height <= nResFileResolution[i]) {
                    nResFileType = i; break;
                }
            }

            // 결정못했으면(모든 해상도보다 큰 화면) 가장 높은 해상도
            if(nResFileType < 0) {
                // A screen taller than every listed resolution uses the last tier.
                nResFileType = nResFileResolution.Length - 1;
            }

            // 결정값을 저장
            DataManager.SetInt("RES_FILE_TYPE_CUR", nResFileType);
        }
        Debug.Log("RES_FILE_TYPE_CUR : " + nResFileType);
    }
    #endregion
}
