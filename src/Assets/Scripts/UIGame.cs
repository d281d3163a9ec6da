/*
 * Runs one story scene as a dialogue screen. SetStory picks the episode (main story, replay or sub
 * story), fills the title card, loads a line tree through StoryManager and starts a worker-thread
 * scan. ShowDialog then renders one StorydataItem at a time: background, BGM, voice, standing
 * characters, illustrations, choices and dev-comment effects. ShowNext, SelectAnswer and OnSkipBtn
 * move between lines, and EndScene writes progress and pops the view. Auto-play, skip and typing
 * share state: m_dicAutoPlayFlag holds back auto advance, isTyping decides whether a tap finishes
 * the text or advances, and m_nTmpAddLovePoint buffers points until EndScene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// UIGame.cs - 스토리를 보여줌
/// </summary>
public class UIGame : HView
{
    /// <summary>
    /// Static switch for extra logging. Only OnDestroySceneInfo (sprite cache size) and
    /// OnPreLoadResourceOnThread (each preloaded line) check it.
    /// </summary>
    public static bool DEBUG_MODE = false;  // 디버그 로그 출력 여부

    /// <summary>
    /// Public, so a caller can assign it before Start, for example with a subStoryItem attached.
    /// When it is still null, SetStory falls back to m_appData.game and clamps the hero index to at
    /// least 1.
    /// </summary>
    public  SaveDataItem    gameData;       // 게임정보
    /// <summary>
    /// Entry in m_appData.game.HeroInfos at nHeroIndex - 1. ShowDialog writes nLine, nBG and nBGM
    /// into it on every line, and EndScene advances nScene.
    /// </summary>
    private HeroInfo        heroInfo;       // 히어로 정보

    /// <summary>
    /// Static handle set in Awake. OnDestroy clears it only while it still points at this instance,
    /// so a newer UIGame is not cleared by an older one being destroyed.
    /// </summary>
    public static UIGame    current;

    private DataManager.AppData m_appData;
    /// <summary>
    /// Line tree from StoryManager.LoadStory. Lines are fetched by number through Get, starting at
    /// 1. Get returns null for a missing number, which ShowDialog treats as the end of the scene.
    /// </summary>
    private HDecTree    m_curScene;         // 씬
    /// <summary>
    /// Line currently on screen. Most handlers read it, and several paths write to its fields: the
    /// rival setup replaces nActor and nFace, CheckEffect sets nNextDialog, and OnSkipBtn fills nBG
    /// and nBgmNum on the skip target.
    /// </summary>
    private StorydataItem m_curLineItem;      // 라인

    // 자동진행
    public const float AUTO_PLAY_VOICE_DEFAULT_DELAY_SEC = 1.0f;    // 음성없을때 디폴트로 넘어가는 시간
    private bool m_bAutoPlay                    = false;            // 자동진행 여부
    /// <summary>
    /// Index into m_fAutoPlayTimeMode. Starting at 1 gives a 3-second delay before the first auto
    /// advance.
    /// </summary>
    private int m_nAutoPlayTimeModeIndex        = 1;                // 자동진행 시간 모드
    /// <summary>
    /// Delays in seconds that OnBtnAutoPlayTime cycles through. The button sprite array
    /// AutoPlayTimeSprites is indexed with the same index, so it needs at least four entries.
    /// </summary>
    private float[] m_fAutoPlayTimeMode         = new float[] { 2f, 3f, 4f, 5f };  // 자동진행 시간 모드
    /// <summary>
    /// Names of the reasons auto-play must wait, such as voice, answer, typing or default. Only the
    /// presence of a key matters; every stored value is true. ShowDialog clears the whole set at
    /// the start of each line.
    /// </summary>
    private Dictionary<string, bool> m_dicAutoPlayFlag = new Dictionary<string, bool>();   // 자동진행 비활성 플래그들

    public GameObject View;                     // UI

    public Button   AutoPlayBtn;                // 자동진행 버튼
    /// <summary>
    /// Index 0 is shown while auto-play is on and index 1 while it is off (see UpdateView).
    /// </summary>
    public Sprite[] AutoPlaySprites;            // 자동진행 버튼 재질(On, Off)
    public Button   AutoPlayTimeBtn;            // 자동진행 시간 변경 버튼
    public Sprite[] AutoPlayTimeSprites;        // 자동진행 시간 변경 버튼 재질

    public Text DialogText;                     //  대화 텍스트
    public Text NameText;                       //  대화캐릭 이름
    public Text BGText;                         //  배경 타이핑 텍스트

    public GameObject Dialog;                   //  하단 대화 박스
    public GameObject UpDialog;                 //  상단 실루엣_내 선택 대화 박스

    /// <summary>
    /// Awake strips runtime listeners from these buttons.
    /// </summary>
    public Button[] ShowNextButtons;            //  다음으로 버튼

    public GameObject StadingObj;               //  정면 캐릭터
    public GameObject PlayerStanding;           //  플레이어 캐릭터
    public GameObject PlayerBox;                //  플레이어 캐릭터 뒤에 가릴 사각형

    public GameObject SelectObj;                //  대답 박스들 감싸고 있는것
    public GameObject SelectItem;               //  대답 박스들
    public Sprite UnSelesctSprite;              //  다른 대답 재질
    public Sprite HintSprite;                   //  흐린 재질

    public GameObject IllustObj;                //  선택지 일러 강제달기
    public GameObject PlusEffect;               //  호감도  올리는 effect

    public GameObject SkipBtn;                  //  스킵 버튼
    public GameObject HintBtn;                  //  힌트 버튼

    public SpriteRenderer BG;                   //  BG
    public SpriteRenderer Iillust;              //  중간 일러스트

    public GameObject NamePopup;                //  이름 설정 팝업
    public GameObject SceneInfo;                //  씬 넘버 팝업

    public InputField NameBox;                  //  이름 입력
    public Text SceneNameText;                  //  씬 이름
    public Text SceneNumText;                   //  씬 넘버

    //표정변화
    private Dictionary<string, StandingData> positionData;
    private ResManager.LoadSpriteItem standingFace;
    private ResManager.LoadSpriteItem standingFaceEffect;
    private ResManager.LoadSpriteItem standingBody;
    private ResManager.LoadSpriteItem standingFront;

    //전화
    private bool isCall = false;                   //  전화 확인
    

    public GameObject Calleffect;               //  부재중전화 effect(꽃, 격앙, 화남)
    public SpriteRenderer CallImage;            //  부재중전화 효과 이미지 -1 ~ 5 = 1p, 6 ~ 11 = 2p
    public Sprite[] CallImages;                 //  부재중전화 효과 이미지 0 ~ 5 = 1p, 6 ~ 11 = 2p

    public Sprite[] Calleffects;                //  1 = 꽃, 2 = 격앙, 3 = 화남

    //카톡
    public GameObject KatalkObj;                 //  카톡
    private GameObject katalk;                   //  카톡 오브젝트

    //일러
    private IlluAnswer illu;                     //  선택 후 보여줄 일러 강제
    public GameObject MiniIllu;                  //  중간에 나오는 일러 강제

    //이펙트
    public GameObject[] Effects;                 //  이펙트
    /// <summary>
    /// Most recent object created by PlayEffect; each call overwrites it. ShowDialog destroys it at
    /// the start of the next line unless it is the alarm clock effect stored in clock.
    /// </summary>
    private GameObject effect;                   //  이펙트

    //라이벌
    public GameObject RivalObj;                 //  라이벌 이펙트
    /// <summary>
    /// Instance of RivalObj created for a rival choice line. While it exists and is active,
    /// ShowNext does not advance, and OnBackBtn shows a rival-specific confirmation. EffectRivel
    /// destroys it and sets it back to null.
    /// </summary>
    private GameObject rivalObj;                 //  라이벌 이펙트

    /// <summary>
    /// Taken from ResManager in Awake. Assigning it to a SpriteRenderer blanks a character slot
    /// without deactivating the object.
    /// </summary>
    private Sprite m_EmptySprite = null;        //  이펙트 다 없애고 캐릭 안나오게 스킵용

    //엔딩
    private IllustItem illuItem;                //  엔딩 일러 아이템

    //중간로그 진입 체크
    private bool isMidLoad = false;            //  HOME화면 저장 체크

    //로그
    private List<string> scraps = new List<string>();
    /// <summary>
    /// One "line,gotoLine" string per choice the player made in this scene, for example "12,20".
    /// SelectAnswer saves the joined list; SetBacklog uses it to follow the chosen branches.
    /// </summary>
    private List<string> selectedAnswers = new List<string>();

    public GameObject BackLogPopup;             //  로그 팝업
    public GameObject BackLogItem;              //  로그 아이템
    public GameObject BackLogSelectItem;        //  로그 아이템_선택지 

    public Sprite[] Icons;                      //  보이스 아이콘(해금, 잠금)

    public GameObject[] ExtraDialog;            //  초딩 전용 대사창

    //타이핑
    private int isTyping = 0;               //  지금 대사 출력 중?
    /// <summary>
    /// Base delay per typed character. DIalogTyping and TestingSpedd wait typingSpeed *
    /// typingSpeedlevel, so level 2 gives 0.04 s per character and level 1 prints at once.
    /// isTyping, declared above, is 0 while a line is still being typed and 1 once it is fully
    /// shown.
    /// </summary>
    private float typingSpeed = 0.02f;          //  타이핑 주기

    //타임머신
    private GameObject clock;                   //  시계 오브젝트

    //다음으로 버튼부분
    public Image NameBoxImg;                    //  이름박스 이미지
    public Sprite[] NameBoxImgs;                //  이름박스 재질 주인공, 투명, 타인

    public GameObject FullBtn;                  //  전체화면 버튼


    public Transform PastBG;                     //  과거장면 프롤로그 스케일 키우는 용

    /// <summary>
    /// Highest line number found by OnPreLoadEntireOnThread. PreLoadResource compares against it so
    /// no preload pass starts near the end of the scene.
    /// </summary>
    private int m_nSceneLastLineNum = 0;
    /// <summary>
    /// Slot 0 records that the scene-start promotion check (type 1) has run, and slot 1 the
    /// scene-end check (type 2). OnInit resets both.
    /// </summary>
    private bool[] m_bScenePromotionChecked = new bool[2];

    /// <summary>
    /// Lines the skip button stops at, gathered in ascending line order by OnPreLoadEntireOnThread.
    /// OnSkipBtn removes entries as they are passed.
    /// </summary>
    private List<StorydataItem> m_ltSkipNextLine = new List<StorydataItem>();

    //선택지 아이템
    private List<GameObject> m_ltAllocSelectItems = new List<GameObject>();

    //로딩시 처리용
    private int m_nPreloadedLineCur = 0;

    /// <summary>
    /// Created once on the first choice line and reused afterwards. Clicking child 0 of SelectObj
    /// either offers a gold purchase or picks the answer at once.
    /// </summary>
    private GameObject m_objSelectIllustItems;    // 선택지에 생기는 일러 강제 아이템

    //호감도 임시 누적
    private int[] m_nTmpAddLovePoint = new int[DataManager.HERO_COUNT];

    /// <summary>
    /// Reset for each line and set when strDevComment matched a handled case in ShowDialog's
    /// switch. An empty line with an unhandled comment may then be passed over automatically.
    /// </summary>
    private bool bDevActionProcessed = false;   // 액션 처리 여부

    /// <summary>
    /// While true, ShowNext returns without doing anything, except on prologue lines. The title dev
    /// comment sets it, and OnAnimationEnd clears it.
    /// </summary>
    private bool m_bLockNext = false;           // 로딩 보류 진행

    //전화 강제용
    private InGameCallItem curCallItem;         //  부재중 전화
    
    // 로그
    public Sprite[] MsgImages;                  //  타톡 이미지 (1p, 2p)


    public Image NextBtn;                       //  다음 버튼

    //타이핑 속도 설정창
    public GameObject OptionPopup;              //  타이핑 속도 
    /// <summary>
    /// Persisted under "TYTPING_SPEED" with a default of 2. It multiplies typingSpeed, and
    /// ShowOptionPopup maps it to a button index (level - 1).
    /// </summary>
    private int typingSpeedlevel;               //  타이핑 속도
    public GameObject[] TypingLevelBtns;        //  타이핑 속도 버튼
    /// <summary>
    /// For each typing button i, index i is the normal sprite and index i + 5 the selected one, so
    /// this array needs at least five more entries than TypingLevelBtns has.
    /// </summary>
    public Sprite[] SpeedSprites;               //  타이핑 속도 버튼 이미지
    public Text TestText;                       //  타이핑 속도 테스트 = 재질

    //화면 전체화변경
    private bool isFullScreen = false;          //  전체화면 상태
    /// <summary>
    /// Tracks which animator state ShowBtns last played, so the next call plays the other one.
    /// </summary>
    private bool isShowBtns;                    //  버튼 열기 체크
    public GameObject Btns;                     //  탑바, 다음으로, 리플라이 버튼 한개로 묶어서 연출 설정
    public GameObject Topbar;                   //  탑바 골드, 시간 뜨는것

    //출력 속도 성정 팝업
    private bool isTest = false;                //  출력 속도 테스트 돌아가는 체크

    //힌트 구매 팝업
    public GameObject HintPopup;                //  힌트 구매 팝업

    //스킵 하기
    private bool isSkip = false;                //  스킵 체크
    /// <summary>
    /// Index 0 is shown while skip is off and index 1 while skip is running.
    /// </summary>
    public Sprite[] SkipSprites;                //  스킵 버튼 이미지

    //사운드 옵션
    public Slider VoiceBar;             //	보이스 볼륨 슬라이더.
    public Slider BGMBar;               //	BGM 볼륨 슬라이더.
    public Slider FXBar;                //	효과음 볼륨 슬라이더.

    // Use this for initialization
    void Awake()
    {
        // Cached once; nearly every method reads game progress, options and resources through this
        // object.
        m_appData = DataManager.shared().appData;
        m_EmptySprite = ResManager.shared().EmptySprite;

        //타이핑 속도 로드
        typingSpeedlevel = DataManager.GetInt("TYTPING_SPEED", 2);

        // Set before anything else can ask for UIGame.current during this frame.
        UIGame.current = this;

        InitCanvas();
        SuperView.current.PopPopup( true );

        // Removes listeners added at runtime to the next buttons, so none are left over when the
        // screen starts.
        for (int i = 0; i < ShowNextButtons.Length; ++i) {
            ShowNextButtons[i].onClick.RemoveAllListeners();
        }
    }

    /// <summary>
    /// 게임 시작
    /// </summary>
    void Start()
    {
        // Story setup runs in Start, after every object's Awake has run.
        OnInit();
    }

    /// <summary>
    /// 스토리 시작
    /// </summary>
    void OnInit()
    {
        // Shows the title card at once, so nothing of the scene is seen before SetStory fills it.
        if (SceneInfo != null) SceneInfo.SetActive(true);

        // A fresh buffer per scene, one slot per hero. Points from choices collect here and are
        // written to gameData only in EndScene.
        m_nTmpAddLovePoint = new int[DataManager.HERO_COUNT];
        // Lets CheckScenePromotionItem run once more for both the start and the end of this scene.
        for (int i = 0; i < m_bScenePromotionChecked.Length; ++i) {
            m_bScenePromotionChecked[i] = false;
        }

        SetStory();
    }

    //UIGame 나갈시 초기화
    void OnDestroy()
    {
        // Another UIGame may already have replaced current, so only a matching reference is
        // cleared.
        if (UIGame.current == this)
        {
            UIGame.current = null;
        }
    }


    /// <summary>
    /// 뒤로가기 버튼
    /// </summary>
    public override bool OnBtnEscape()
    {
        //SceneInfo 있는 경우는 다른 팝업처리 방식(두번 access)
        if (SceneInfo.activeSelf) return false;

        // While the title card is visible, the handler above returns early. Otherwise escape opens
        // the leave confirmation. The method returns false in both cases.
        OnBackBtn();
        return false;
    }

    #region 자동진행

    /// <summary>
    /// 자동진행 모드 설정 (오토플레이 코루틴 자체를 정지시키지는 않음)
    /// </summary>
    private void SetAutoPlayFlag(string a_strFlagName, bool a_bSet)
    {
        // Empty names are ignored. Setting a name twice, or clearing one that is absent, does
        // nothing. A flag is therefore a name and not a counter: one clear releases every setter
        // that used the same name.
        if (a_strFlagName.Length < 1) return;

        if (a_bSet)
        {
            if (!m_dicAutoPlayFlag.ContainsKey(a_strFlagName))
            {
                m_dicAutoPlayFlag.Add(a_strFlagName, true);
            }
        }
        else
        {
            if (m_dicAutoPlayFlag.ContainsKey(a_strFlagName))
            {
                m_dicAutoPlayFlag.Remove(a_strFlagName);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

	//버튼 연출 부분
    public void UpdateView()
    {
        // Updates the auto button sprite. The time button is only shown while auto-play is on, and
        // SetGold refreshes the gold shown in the top bar.
        AutoPlayBtn.GetComponent<Image>().sprite = m_bAutoPlay ? AutoPlaySprites[0] : AutoPlaySprites[1];

        // 자동 진행 버튼 & 변경 버튼
        if (m_bAutoPlay)
        {
            AutoPlayTimeBtn.gameObject.SetActive(true);
        }
        else
        {
            AutoPlayTimeBtn.gameObject.SetActive(false);
        }

        SetGold();
    }

    /// <summary>
    /// Toggles auto-play from its button. Auto-play and skip are not meant to run together, so a
    /// running skip is switched off first; SetSkip toggles, so calling it while isSkip is true
    /// stops skip.
    /// </summary>
    public void OnBtnAutoPlay()
    {
        if (isSkip)
        {
            SetSkip();
        }

        SetAutoPlay(!m_bAutoPlay);
    }

    public void OnBtnAutoPlayTime()
    {
        // Cycles through the four delays, for example 1 → 2 → 3 → 0 (3 s, 4 s, 5 s, then 2 s). A
        // timer that is already pending keeps its old delay; the new one applies from the next
        // scheduled advance.
        ++m_nAutoPlayTimeModeIndex;
        if (m_nAutoPlayTimeModeIndex >= m_fAutoPlayTimeMode.Length)
        {
            m_nAutoPlayTimeModeIndex = 0;
        }

        AutoPlayTimeBtn.GetComponent<Image>().sprite = AutoPlayTimeSprites[m_nAutoPlayTimeModeIndex];
    }

    // a_bAutoPlay - true 면 자동진행
    private void SetAutoPlay(bool a_bAutoPlay)
    {
        // The "AUTO_PLAY" tag lets ShowDialog and SetAutoPlay(false) cancel a pending advance.
        // UpdateView runs first so the buttons match the new state.
        m_bAutoPlay = a_bAutoPlay;
        UpdateView();

        if (m_bAutoPlay)
        {
            HProcManager.RunOnMainThread(OnAutoPlayNextLine, null, m_fAutoPlayTimeMode[m_nAutoPlayTimeModeIndex], 0, "AUTO_PLAY");
        }
        else
        {
            HProcManager.ClearProc("AUTO_PLAY");
        }
    }

    /// <summary>
    /// Voice completion callback passed to PlayAudioClipVoice. It releases the voice block on
    /// auto-play.
    /// </summary>
    private void OnVoiceEnd(object a_obj)
    {
        SetAutoPlayFlag("voice", false);
    }

    /// <summary>
    /// Timer callback. While any flag remains it checks again every
    /// AUTO_PLAY_VOICE_DEFAULT_DELAY_SEC (1 s) instead of advancing. Example with the 3 s mode and
    /// a voice that ends at 4.5 s: the checks at 3 s and 4 s find the flag, and ShowNext runs at 5
    /// s.
    /// </summary>
    private void OnAutoPlayNextLine(object a_obj)
    {
        if (m_dicAutoPlayFlag.Count > 0 && m_bAutoPlay)
        {
            HProcManager.RunOnMainThread(OnAutoPlayNextLine, a_obj, AUTO_PLAY_VOICE_DEFAULT_DELAY_SEC, 0, "AUTO_PLAY");
        }
        else
        {
            if (m_bAutoPlay)
            {
                ShowNext();
            }
        }
    }

    #endregion

    #region 스토리 시작/루틴 관련

    /// <summary>
    /// Chooses what to play and prepares the scene. The episode number used throughout is nReplay
    /// during a replay and heroInfo.nScene otherwise.
    /// </summary>
    void SetStory()
    {
        // Drops cached resources from the previous screen before this scene's resources are
        // prepared.
        ResManager.shared().ClearCache(true);

        //게임 데이터 체크
        if (gameData == null)
        {
            UnityEngine.Debug.Log("gameData = null");
            gameData = m_appData.game;

            // Index 0 or below would make HeroInfos[nHeroIndex - 1] out of range, so it is clamped
            // to 1.
            if (m_appData.game.nHeroIndex < 1)
                m_appData.game.nHeroIndex = 1;

            heroInfo = m_appData.game.HeroInfos[m_appData.game.nHeroIndex - 1];
        }

        // When gameData was assigned from outside, heroInfo is still unset here. It is then taken
        // from m_appData.game, and the line is reset to 1.
        if (heroInfo == null)
        {
            heroInfo = m_appData.game.HeroInfos[m_appData.game.nHeroIndex - 1];
            heroInfo.nLine = 1;
        }
        // Keeps the hero number on the info in step with the selected index; illustration and hint
        // lookups compare against it.
        heroInfo.nHeroNo = m_appData.game.nHeroIndex;

        bool bStartScene = false;
        // Main story: the title text comes from ResManager.EpisodeTextItems.
        if (gameData.subStoryItem == null)
        {
            // Falls back to scene 1 when the scene number or hero index is below 1.
            if (heroInfo.nScene < 1 || gameData.nHeroIndex < 1)
                heroInfo.nScene = 1;

            EpisodeTextItem[] aItems = ResManager.shared().EpisodeTextItems;
            //Heroin selection mode
            int nHeroItemIndex = (1 == heroInfo.nScene ? UnityEngine.Random.Range(0, ResManager.shared().HeroInfoItems.Length - 1) + 1 : gameData.nHeroIndex);

            for (int i = 0; i < aItems.Length; ++i)
            {
                if (aItems[i].nHeroNo == nHeroItemIndex)
                {
                    // Matches the episode number: the replay number during a replay, the current
                    // scene otherwise.
                    if (aItems[i].nEpisodeTextItemNo == (m_appData.game.isReplay ? m_appData.game.nReplay : heroInfo.nScene))
                    {
                        if (aItems[i].nType == 1)
                        {
                            // Two-part titles use "number:name" and get a two-line layout (number
                            // at y 44, size 36). Example "Ep 3:Name" puts "Ep 3" above "Name".
                            // Titles without a colon are centred in one line at size 42, and the
                            // text "Ending" is shown as blank.
                            if (aItems[i].strText.Contains(":"))
                            {
                                string[] aText = aItems[i].strText.Split(':');
                                SceneNumText.text = aText[0];
                                SceneNameText.text = aText[1];
                                SceneNumText.transform.localPosition = new Vector2(0, 44);
                                SceneNumText.fontSize = 36;

                            }
                            else
                            {
                                SceneNameText.text = string.Empty;
                                SceneNumText.text = (aItems[i].strText == "Ending"? string.Empty : aItems[i].strText);
                                SceneNumText.transform.localPosition = new Vector2(0, 0);
                                SceneNumText.fontSize = 42;
                            }

                            // A title voice plays only if one is named and voice volume is above
                            // zero. If playback starts, bStartScene makes OnPlayTitleVoiceEnd
                            // close the title card instead of the fixed 2-second timer below.
                            if (aItems[i].strVoiceResName.Length > 0 && m_appData.option.VoiceVolume > 0f)
                            {
                                if (ResManager.shared().PlayAudioClipVoice(aItems[i].strVoiceResName, 0, OnPlayTitleVoiceEnd, 0.5f))
                                {
                                    bStartScene = true;
                                }
                            }
                        }

                        // Stops at the first entry with matching hero and number, even when it is
                        // not a type 1 title.
                        break;
                    }
                }
            }
        }
        else
        {
            // Sub story branch. Resource 20006 is forced onto scene 1 with a single centred title.
            // Other sub stories show their name, with the text before the first '/' of the hero's
            // "HERO{n}_PROFILE" string above it.
            if (gameData.subStoryItem.nResNo != 20006)
            {
                SceneNameText.text = gameData.subStoryItem.strName;
                SceneNumText.text = Language.GetString("HERO"+gameData.subStoryItem.nHeroNo+"_PROFILE").Split('/')[0];
                SceneNumText.transform.localPosition = new Vector2(0, 44);
                SceneNumText.fontSize = 36;
            }
            else
            {
                heroInfo.nScene = 1;
                SceneNameText.text = string.Empty;
                SceneNumText.text = gameData.subStoryItem.strName;
                SceneNumText.transform.localPosition = new Vector2(0, 0);
                SceneNumText.fontSize = 42;
            }
            // The sub story's own gameData takes the hero, the first player item and the player
            // name from the main game data.
            gameData.nHeroIndex = gameData.subStoryItem.nHeroNo;
            gameData.nPlayerItem[0] = m_appData.game.nPlayerItem[0];
            gameData.strPlayerName = m_appData.game.strPlayerName;
            UnityEngine.Debug.Log("sn = " + heroInfo.nScene);
        }

        // The title card gets the hero, then either 2 with true for a sub story, or the episode
        // number with false.
        SceneInfo.SetActive(true);
        if (gameData.subStoryItem != null)
        {
            SceneInfo.GetComponent<SceneInfoManager>().SetSceneInfo(gameData.nHeroIndex, 2, true);
        }
        else
        {
            SceneInfo.GetComponent<SceneInfoManager>().SetSceneInfo(gameData.nHeroIndex, (m_appData.game.isReplay ? m_appData.game.nReplay : heroInfo.nScene), false);
        }

        SetLocalrize();
        UpdateView();



        // The name popup is only needed on scene 1 and is destroyed otherwise. OnDestroySceneInfo
        // and the name dev comment activate it on scene 1.
        if (heroInfo.nScene != 1)
        {
            Destroy(NamePopup);
        }

        // Sub stories load the tree "s-" + nResNo. Main stories load by episode number and hero.
        if (gameData.subStoryItem != null && gameData.subStoryItem.nResNo > 0)
        {
            m_curScene = StoryManager.LoadStory("s-" + gameData.subStoryItem.nResNo, (m_appData.game.isReplay ? m_appData.game.nReplay : heroInfo.nScene));
        }
        else
        {
            if (gameData.nHeroIndex != 0 )
            {
                // An episode past the hero's nLastScene resets the game data before the tree is
                // loaded.
                if ((m_appData.game.isReplay ? m_appData.game.nReplay : heroInfo.nScene) > m_appData.resManager.HeroInfoItems[gameData.nHeroIndex - 1].nLastScene)
                {
                    gameData.ResetGameData();
                }
            }

            m_curScene = StoryManager.LoadStory(m_appData.game.isReplay ? m_appData.game.nReplay : heroInfo.nScene, (gameData.nHeroIndex != 0 ? gameData.nHeroIndex : 0));
        }

        // A failed load leaves nothing to play, so the back handler runs on the main thread and
        // SetStory stops here.
        if (m_curScene == null)
        {
            HProcManager.RunOnMainThread(OnBackBtn, 0f);
            return;
        }

        // Restarts the preload cursor and scans the whole scene on a worker thread under
        // "PRE_LOAD_RESOURCE", the tag that EndScene and GoLobby cancel.
        m_nPreloadedLineCur = 0;
        HProcManager.RunInThread(OnPreLoadEntireOnThread, 0f, 0, "PRE_LOAD_RESOURCE");

        if (!bStartScene)
        {
            HProcManager.RunOnMainThread(OnDestroySceneInfo, 2f);
        }
    }

    /// <summary>
    /// Runs at most one promotion action per check type per scene: 1 at scene start, 2 at scene
    /// end. The item is looked up by hero and episode, with true for the start check. When no item
    /// is found, the check is not marked and a later call can look again.
    /// </summary>
    private void CheckScenePromotionItem(int a_nCheckType)
    {
        // Rejects any type other than 1 or 2 and any type that has already run, before indexing
        // the flag array.
        if (a_nCheckType - 1 < 0 || a_nCheckType - 1 >= m_bScenePromotionChecked.Length || m_bScenePromotionChecked[a_nCheckType - 1]) return;

        ScenePromotionItem item = ResManager.shared().GetScenePromotionItem(gameData.nHeroIndex, (m_appData.game.isReplay ? m_appData.game.nReplay : heroInfo.nScene), (a_nCheckType == 1 ? true : false));
        if (item == null) return;

        switch (item.action)
        {
            case ScenePromotionItem.ScenePromotionItemAction.PROMOTION_POPUP:
                {
                    SuperView.current.PushPromotionPopup(item.nSubIndex);
                }
                break;

            case ScenePromotionItem.ScenePromotionItemAction.REVIEW_POPUP:
                {
                    SuperView.current.PushReviewView();
                }
                break;

            case ScenePromotionItem.ScenePromotionItemAction.LOVEPOINT_VIEW:
                {
                    SuperView.current.PushLovePointView();
                }
                break;

            // The voice package popup is only pushed when the user does not own item nSubIndex.
            case ScenePromotionItem.ScenePromotionItemAction.PACKAGE_VOICE_VIEW:
                {
                    if (!m_appData.user.HasItem(item.nSubIndex))
                    {
                        SuperView.current.PushPackagePopup(1);
                    }
                }
                break;

            case ScenePromotionItem.ScenePromotionItemAction.SIDE_STORY_POPUP_VIEW:
                {
                    SuperView.current.PushHeroView(gameData.nHeroIndex);
                }
                break;
        }

        // Marked only after an item was found and handled.
        m_bScenePromotionChecked[a_nCheckType - 1] = true;
    }

    /// <summary>
    /// Callback when the title voice finishes; the title card closes half a second later.
    /// </summary>
    private void OnPlayTitleVoiceEnd(object a_objArg)
    {
        HProcManager.RunOnMainThread(OnDestroySceneInfo, 0.5f);
    }

    private void OnDestroySceneInfo()
    {
        UnityEngine.Debug.Log("Preparing Cache Count = " + ResManager.shared().GetPreparingCacheCount());
        if (ResManager.shared().GetPreparingCacheCount() > 0)
        {
            // 캐시 준비 안되어있으면 0.5초 딜레이가 생길때마다 다시 확인
            HProcManager.RunOnMainThread(OnDestroySceneInfo, 0.5f);
            return;
        }

        // Promotions are checked only for the main story outside replays.
        if (gameData.subStoryItem == null && !gameData.isReplay)
        {
            CheckScenePromotionItem(1);
        }

        if (DEBUG_MODE)
        {
            UnityEngine.Debug.Log("Sprite Cache Size = " + m_appData.resManager.GetSpriteCacheSize());
        }

        // The first line is drawn while the title card is still up; the card is hidden at the end
        // of this method.
        ShowDialog(1);
        // At the start of the main prologue the name popup is shown. The dialog box and player
        // standing stay hidden until SetName brings them back.
        if (heroInfo.nScene == 1 && gameData.subStoryItem == null)
        {
            NamePopup.SetActive(true);
            Dialog.SetActive(false);
            PlayerStanding.SetActive(false);
        }

        SceneInfo.SetActive(false);

    }

    //로딩시 씬을 구성하는 파일들을 미리 로드
    void PreLoadResource()
    {
        // Releases cached resources that earlier lines no longer need, based on the current line
        // number.
        m_appData.resManager.ClearUsedCache(m_curLineItem.nLineNum);

        if ((m_curLineItem.nLineNum % ((m_appData.appValue.nPreloadLineCount / 2) + 1)) == 0 && (m_nSceneLastLineNum - m_curLineItem.nLineNum) > (m_appData.appValue.nPreloadLineCount / 2))
        {
            HProcManager.RunInThread(OnPreLoadResourceOnThread, 0f, 0, "PRE_LOAD_RESOURCE");
        }
    }

    void OnPreLoadEntireOnThread()
    {
        m_ltSkipNextLine.Clear();

        int nLineNum = 1;
        while(true)
        {
            StorydataItem item = (StorydataItem)m_curScene.Get(nLineNum);
            if (item == null) break;

            // Keeps the largest line number seen; PreLoadResource uses it for its end-of-scene
            // test.
            if (m_nSceneLastLineNum < item.nLineNum)
            {
                m_nSceneLastLineNum = item.nLineNum;
            }
            
            //다음화면으로 넘어가동 Skip 대사
            bool bSkippable = false;
            for (int i = 0; i < item.nActor.Length; ++i)
            {
                // Face indexes are stored zero-based in the data, and every avatar call adds 1.
                PreviewActor.PrepareAvatar(item.nActor[i], item.nFace[i] + 1, item.nLineNum);
            }
            PreviewActor.PrepareAvatar(item.nDiologActor, item.nDiologFace + 1, item.nLineNum);
            // Choice lines are skip stops, so skip never passes over a decision.
            if (item.nTalkType != 0) bSkippable = true;
            if(item.strDevComment != string.Empty)
            {
                switch (item.strDevComment)
                {
                    // The hero selection and naming steps need player input, so skip stops on them
                    // too.
                    case "/~캐릭터 선택~/":
                    case "/~여주 이름 정하기~/":
                        {
                            bSkippable = true;
                        }
                        break;
                }
            }
            CheckEndingItem[] aCheckEndingItems = ResManager.shared().CheckEndingItems;
            // A line where the ending check for this hero and scene happens also stops skip;
            // OnSkipBtn reroutes from there by love points.
            for (int i = 0; i < aCheckEndingItems.Length; ++i)
            {
                if (aCheckEndingItems[i].nHeroNo == gameData.nHeroIndex && aCheckEndingItems[i].nScene == item.nScene &&
                    aCheckEndingItems[i].nLineCheckEnding == item.nLineNum)
                {
                    bSkippable = true;
                    break;
                }
            }

            if (bSkippable)
            {
                m_ltSkipNextLine.Add(item);
                UnityEngine.Debug.Log("Skip Target (" + item.nLineNum + ")=> " + item.strDevComment);
            }

            ++nLineNum;
        }

    }
    
    void OnPreLoadResourceOnThread()
    {
        // Never prepares lines at or before the current one; a cursor already ahead is kept, so
        // lines are not prepared twice.
        if (m_nPreloadedLineCur <= m_curLineItem.nLineNum)
        {
            m_nPreloadedLineCur = m_curLineItem.nLineNum + 1;
        }

        int nPreLoadLineCount = m_appData.appValue.nPreloadLineCount;
        while(m_nPreloadedLineCur < m_curLineItem.nLineNum + nPreLoadLineCount)
        {
            StorydataItem item = (StorydataItem)m_curScene.Get(m_nPreloadedLineCur + 1);
            if (item == null) break;

            // Data numbers are zero-based and resource names one-based: nBgmNum 4 prepares "bgm5",
            // and the same +1 holds for effects and backgrounds.
            if (item.nBgmNum >= 0)
            {
                ResManager.shared().PrepareAudioClip("bgm" + (item.nBgmNum + 1), null, null, 0, item.nLineNum);
            }

            if (item.nEffectNum >= 0)
            {
                ResManager.shared().PrepareAudioClip("effect" + (item.nEffectNum + 1), null, null, 0, item.nLineNum);
            }

            for (int i = 0; i < item.nActor.Length; ++i)
            {
                PreviewActor.PrepareAvatar(item.nActor[i], item.nFace[i] + 1, item.nLineNum);
            }
            PreviewActor.PrepareAvatar(item.nDiologActor, item.nDiologFace + 1, item.nLineNum);

            if (item.nBG >= 0)
            {
                ResManager.shared().PrepareSprite("bg" + (item.nBG + 1), null, null, 0, item.nLineNum);
            }

            if (item.nIilluNum >= 0)
            {
                // Illustration numbers of 1000 and above name item sprites: 1003 gives "item4".
                // Smaller numbers name illustrations: 5 gives "illust6".
                if (item.nIilluNum >= 1000)
                {
                    ResManager.shared().PrepareSprite("item" + (item.nIilluNum - 999), null, null, 0, item.nLineNum);
                }
                else
                {
                    ResManager.shared().PrepareSprite("illust" + (item.nIilluNum + 1), null, null, 0, item.nLineNum);
                }
            }

            if (DEBUG_MODE)
            {
                UnityEngine.Debug.Log("Preloaded => " + m_nPreloadedLineCur);
            }
            ++m_nPreloadedLineCur;
        }
    }

    /// <summary>
    /// Shows a line by number. A missing number makes Get return null, and the overload below then
    /// ends the scene.
    /// </summary>
    public void ShowDialog(int a_index)
    {
        ShowDialog( (StorydataItem)m_curScene.Get(a_index) );
    }

    /// <summary>
    /// Renders one line and holds most of the per-line rules. In order it resets the per-line
    /// state, saves progress, handles text and choices, loads the background, BGM, voice,
    /// characters and illustration, runs dev-comment actions, may pass over an empty line, and
    /// reschedules auto-play and preloading.
    /// </summary>
    public void ShowDialog(StorydataItem a_storyItem)
    {
        // Every wait left over from the previous line, such as a voice still playing or typing in
        // progress, is dropped, so it cannot hold back auto-play on this line.
        m_dicAutoPlayFlag.Clear();

        SoundManager.current.StopVoice();

        if (effect != null && effect != clock) //젤러시 화면 흔들리기
        {
            Destroy(effect);
        }

        // The previous line is kept so the background, BGM and characters only restart their fade
        // when they actually change.
        StorydataItem prewLineData = m_curLineItem;
        m_curLineItem = a_storyItem;

        if (m_curLineItem == null)
        {
            EndScene();
            return;
        }

        // Normalises the placeholder written with a space to "주인공이름", so every later Replace with
        // the player name matches.
        m_curLineItem.strDialog = m_curLineItem.strDialog.Replace("주인공 이름", "주인공이름");
        // Progress is saved on every line, so leaving mid-scene resumes here. The background and
        // BGM are only stored when above 0.
        heroInfo.nLine = m_curLineItem.nLineNum;

        if (m_curLineItem.nBG > 0)
        {
            heroInfo.nBG = m_curLineItem.nBG;
        }

        if (m_curLineItem.nBgmNum > 0)
        {
            heroInfo.nBGM = m_curLineItem.nBgmNum;
        }
        gameData.SaveData(false);
        // The user's last-selected hero is stored zero-based.
        m_appData.user.nLastSelectHero = gameData.nHeroIndex - 1;
        m_appData.user.SaveData();

        if (m_curLineItem != null)
        {
            // 세라 시간 표시 이펙트 종료
            if (heroInfo.nLine == 6 && heroInfo.nScene == 1)
            {
                if (clock != null)
                {
                    Destroy(clock);
                }
            }

            // Resets per line: choices hidden, skip allowed only for scenes already finished once,
            // the view returned to its origin after any shake, and the hint button shown only on
            // choice lines.
            SelectObj.SetActive(false);
            SkipBtn.GetComponent<Button>().interactable = IsSkipScene();
            View.transform.localPosition = Vector3.zero;
            HintBtn.SetActive(m_curLineItem.nTalkType == 0 ? false : true);
            BGText.text = string.Empty;
            BGText.gameObject.SetActive(false);

            // Article lines add the text after the first '/' to scraps, with the player name
            // filled in. Example: a comment "인터넷 기사글/Headline" adds "Headline". The scrap popup
            // itself is drawn further below.
            if (m_curLineItem.strDevComment.Contains("인터넷 기사글"))
            {
                scraps.Add(m_curLineItem.strDevComment.Split('/')[1].Replace("주인공이름", gameData.strPlayerName));
            }

            else if (m_curLineItem.strDevComment.Contains("배경에 타이핑"))
            {
                // Background typing hides the dialog box. The Typing coroutine writes into BGText
                // and advances by itself when done.
                Dialog.SetActive(false);
                BGText.gameObject.SetActive(true);

                StartCoroutine("Typing", m_curLineItem);
            }
            else if (m_curLineItem.strDevComment.Contains("알람시계")) // 세라 시간 표시 이펙트
            {
                // The alarm effect goes through PlayEffect, which stores it in clock so later
                // lines do not destroy it.
                PlayEffect(Effects[9], 1);
            }
            else
            {
                Dialog.SetActive(true);
                BGText.gameObject.SetActive(false);

                if (katalk != null)
                {
                    katalk.SetActive(false);
                }

                // "/" in speaker names is shown as "&".
                NameText.text = m_curLineItem.strName.Replace("주인공이름", gameData.strPlayerName).Replace("/", "&");

                //대사 출력 끝나기 전에 다음으로 넘어가는 버그 수정
                if (isTyping == 0 && m_curLineItem.strDialog != string.Empty)
                {
                    DialogText.text = string.Empty;
                    StartCoroutine("DIalogTyping", m_curLineItem);
                }
            }

            if (m_curLineItem.nTalkType != 0)
            {
                // A choice line holds back auto-play until SelectAnswer releases "answer".
                SetAutoPlayFlag("answer", true);

                // A first option containing "라이벌" turns the line into a rival contest instead of a
                // normal choice.
                if (m_curLineItem.strSelect[0].Contains("라이벌")) // 라이벌 처리
                {
                    Dialog.SetActive(false);
                    SoundManager.current.PlayRivalEffect();

                    // The rival UI is placed under Canvas at sibling index 5, at the origin and
                    // unit scale.
                    rivalObj = Instantiate(RivalObj, new Vector2(0,0), Quaternion.identity) as GameObject;
                    rivalObj.transform.SetParent(GameObject.Find("Canvas").transform);
                    rivalObj.transform.localScale = Vector3.one;
                    rivalObj.transform.localPosition = Vector3.zero;
                    rivalObj.transform.SetSiblingIndex(5);

                    for (int i = 0; i < PlayerStanding.transform.childCount; ++i)
                    {
                        PlayerStanding.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite = m_EmptySprite;
                    }

                    // The line's actors are replaced with two slots: actor 0 and a rival actor
                    // chosen from keywords in the dev comment (7, 6, 8, 9 or 10). If no keyword
                    // matches, slot 1 stays 0. Both faces are 0.
                    m_curLineItem.nActor = new int[2];
                    m_curLineItem.nFace = new int[2];

                    m_curLineItem.nActor[0] = 0;
                    m_curLineItem.nFace[0] = 0;

                    //임시
                    if (m_curLineItem.strDevComment.Contains("한아름")&& m_curLineItem.strDevComment.Contains("무대"))
                    {
                        m_curLineItem.nActor[1] = 7;
                    }
                    else if(!m_curLineItem.strDevComment.Contains("무대")&& m_curLineItem.strDevComment.Contains("한아름"))
                    {
                        m_curLineItem.nActor[1] = 6;
                    }
                    else if (m_curLineItem.strDevComment.Contains("박소윤"))
                    {
                        m_curLineItem.nActor[1] = 8;
                    }
                    else if (m_curLineItem.strDevComment.Contains("민트"))
                    {
                        m_curLineItem.nActor[1] = 9;
                    }
                    else if (m_curLineItem.strDevComment.Contains("김은지"))
                    {
                        m_curLineItem.nActor[1] = 10;
                    }

                    m_curLineItem.nFace[1] = 0;

                    // Start runs the contest in EffectRivel. Check goes through GoShop, which
                    // saves and asks to leave.
                    rivalObj.transform.FindChild("StartBtn").GetComponent<Button>().onClick.AddListener(() =>
                    {
                        CheckPoint();
                    });

                    rivalObj.transform.FindChild("CheckBtn").GetComponent<Button>().onClick.AddListener(() =>
                    {
                        GoShop();
                    });

                    // Shows both scores as percentages. The rival's score is nSelectPoint[0], or
                    // nSelectPoint[1] when slot 0 holds 999. Example: points [999, 60] show 60 %.
                    rivalObj.transform.FindChild("StatusBar").FindChild("Player").GetComponent<Text>().text = "내 매력지수: " + m_appData.game.GetAtrractionPoint(true) + " %";
                    rivalObj.transform.FindChild("StatusBar").FindChild("Rivel").GetComponent<Text>().text = " 매력지수: " + (m_curLineItem.nSelectPoint[0] != 999 ? m_curLineItem.nSelectPoint[0]: m_curLineItem.nSelectPoint[1])+" %";
                }
                else
                {
                    // 재생만 하는 경우 모든 선택지를 출력 가능하도록 1회차 분기 무시하고 첫 선택지로 직진해버림.
                    if ( gameData.isReplay ) {
                        ShowDialog( m_curLineItem.nSelectGotoLine[0] );
                        return;
                    }

                    // The answer buttons are created once, MAX_ANSWER_COUNT of them, and reused
                    // for every later choice line.
                    if (m_ltAllocSelectItems.Count < 1)
                    {
                        for (int i = 0; i < StoryManager.MAX_ANSWER_COUNT; ++i)
                        {
                            GameObject item = Instantiate(SelectItem);
                            item.transform.SetParent(SelectObj.transform);
                            item.transform.localScale = Vector3.one;
                            m_ltAllocSelectItems.Add(item);
                        }
                    }

                    HintBtn.transform.SetParent(SelectObj.transform);
                    HintBtn.transform.GetChild(0).GetComponent<Image>().preserveAspect = true;

                    //이거 히 아래에다 두니까 선택지 움직이는 바람에 이걸 강제로 위로 올려서 수정함
                    if (m_objSelectIllustItems == null)
                    {
                        // 버텍스 레이아웃 레이어 강제 갱신하면서 캐릭터 원위치 전갱신시키는 문제 우회
                        SelectObj.transform.GetComponent<VerticalLayoutGroup>().enabled = false;
                        m_objSelectIllustItems = Instantiate(IllustObj);
                        m_objSelectIllustItems.transform.SetParent(SelectObj.transform);
                        m_objSelectIllustItems.transform.localScale = Vector3.one;
                        m_objSelectIllustItems.transform.localPosition = new Vector2(455, -152);
                        m_objSelectIllustItems.SetActive(false);

                        SelectObj.transform.GetComponent<VerticalLayoutGroup>().enabled = true;
                    }

                    SelectObj.SetActive(true);
                    SkipBtn.GetComponent<Button>().interactable = false;

                    // Fills each pooled button from strSelect, so strSelect needs at least as many
                    // entries as the pool. Buttons with empty text are hidden. nAnswer is a
                    // per-iteration copy; a lambda capturing the loop variable i would see its
                    // final value after the loop.
                    for ( int i = 0 ; i < m_ltAllocSelectItems.Count ; i++ )
                    {
                        int nAnswer = i;

                        if (m_curLineItem.strSelect[nAnswer].Length > 0)
                        {
                            m_ltAllocSelectItems[i].transform.GetComponent<Button>().onClick.RemoveAllListeners();
                            m_ltAllocSelectItems[i].transform.GetComponent<Button>().image.color = Color.white;
                            m_ltAllocSelectItems[i].transform.FindChild("Text").GetComponent<Text>().text = m_curLineItem.strSelect[nAnswer];
                            m_ltAllocSelectItems[i].transform.GetComponent<Button>().interactable = true;
                            m_ltAllocSelectItems[i].transform.GetComponent<Button>().onClick.AddListener(() =>
                            {
                                SelectAnswer(nAnswer);
                            });
                            m_ltAllocSelectItems[i].SetActive(true);
                        }
                        else
                        {
                            m_ltAllocSelectItems[i].SetActive(false);
                        }
                    }

                    m_objSelectIllustItems.SetActive(false);

                    // Finds the first illustration answer for this hero and scene. Its item is
                    // visible only while the user lacks it. Clicking child 0 of SelectObj then
                    // either asks to buy it with gold, or calls SeletGoldSelect with code 1 at
                    // once when it is owned.
                    IlluAnswer[] items = ResManager.shared().IllustAnswerItems;

                    for (int i = 0; i < items.Length; ++i)
                    {
                        if (items[i].nHeroNo == heroInfo.nHeroNo && items[i].nScene == heroInfo.nScene)
                        {
							//힌트  OR 일러 강제
                            m_objSelectIllustItems.SetActive(!m_appData.user.HasItem(items[i].nResNo));

                            illu = items[i];

                            SelectObj.transform.GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
                            if (!m_appData.user.HasItem(items[i].nResNo))
                            {
                                SelectObj.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
                                {
                                    SuperView.current.PushPopupAlert(Language.GetString("BUY_CONFIRM_MESSAGE"), BuyGoldIilust, Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"));
                                    return;
                                });
                            }
                            else
                            {
                                SelectObj.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
                                {
                                    SeletGoldSelect(1, string.Empty);
                                    return;
                                });
                            }


                            break;
                        }
                    }

                    // The hint popup is offered only when a hint exists for this line and the user
                    // owns neither that hint nor item 50000 + hero number. In every other case,
                    // including no hint item at all, ShowHint(1, ...) marks the answers right
                    // away.
                    HintItem oItem = ResManager.shared().GetHintItem(gameData.nHeroIndex, heroInfo.nScene, m_curLineItem.nLineNum);
					//힌트 보유 여부
                    HintBtn.transform.GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
                    if (oItem != null && !DataManager.shared().appData.user.HasItem(oItem.nResNo) && !DataManager.shared().appData.user.HasItem(50000 + heroInfo.nHeroNo))
                    {
                        HintBtn.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
                        {
                            ShowHintPopup();
                        });
                    }
                    else
                    {
                        ShowHint(1, string.Empty);
                        HintBtn.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(() =>
                        {
                            ShowHint(1, string.Empty);
                        });
                    }
                }
            }

            // When a resumed game has no background sprite yet, the saved background and BGM from
            // heroInfo are restored.
            if (BG.sprite == null && isMidLoad)
            {
                isMidLoad = false;
                ResManager.LoadSpriteItem item = ResManager.shared().LoadSprite("bg" + (heroInfo.nBG+1));

                item = ResManager.shared().LoadSprite("bg" + (heroInfo.nBG+1));
                if (item != null)
                {
                    BG.sprite = item.sprite;
                    BG.transform.localScale = new Vector3( m_appData.appValue.fSprRenScaleBG, m_appData.appValue.fSprRenScaleBG, m_appData.appValue.fSprRenScaleBG);

                    // Backgrounds 162 to 176 also register an illustration with id background +
                    // 10855. Example: nBG 161 loads "bg162" and adds 11017.
                    if (heroInfo.nBG+1 >= 162 && heroInfo.nBG+1 <= 176)
                    {
                        AppManager.current.AddIllust(heroInfo.nBG + 1 +10855);
                    }
                }

                ResManager.shared().PlayAudioClipBGM("bgm" + (heroInfo.nBGM+1));
            }

            // A new background is loaded only on the first line or when the number changes; a
            // negative number keeps the current one. The alpha animation restarts on every change.
            if(prewLineData == null || (prewLineData != null && prewLineData.nBG != m_curLineItem.nBG))
            {
                if (m_curLineItem.nBG >= 0)
                {
                    ResManager.LoadSpriteItem item = ResManager.shared().LoadSprite("bg" + (m_curLineItem.nBG+1));
                    if (item != null)
                    {
                        BG.sprite = item.sprite;
                        BG.transform.localScale = new Vector3( m_appData.appValue.fSprRenScaleBG, m_appData.appValue.fSprRenScaleBG, m_appData.appValue.fSprRenScaleBG);

                        BG.GetComponent<HAlphaAnimation>().ClearAnimation();
                        BG.GetComponent<HAlphaAnimation>().AddAlphaAnimation(0f, 0f, 1f, 0.5f, 0f, null);

                        if (m_curLineItem.nBG+1 >= 162 && m_curLineItem.nBG+1 <= 176)
                        {
                            AppManager.current.AddIllust(m_curLineItem.nBG + 1 +10855);
                        }
                    }
                }
            }

            // BGM is only restarted when the number changes, so an unchanged track keeps playing
            // across lines. Tracks 19 and 26 only add a log line.
            if (prewLineData == null || (prewLineData != null && prewLineData.nBgmNum != m_curLineItem.nBgmNum))
            {
                if (m_curLineItem.nBgmNum >= 0)
                {
                    if (m_curLineItem.nBgmNum == 19) // 피아노 진이안
                    {
                        Debug.Log("이안연주"); 
                    }
                    else if (m_curLineItem.nBgmNum == 26) // 피아노 여주
                    {
                        Debug.Log("여주피아노"); 
                    }

                    ResManager.shared().PlayAudioClipBGM("bgm" + (m_curLineItem.nBgmNum+1));
                }
            }

            // Sound effects play on every line that names one, even when the previous line had the
            // same number.
            if(m_curLineItem.nEffectNum >= 0)
            {
                Debug.Log("m_curLineItem.nEffectNum : " + (m_curLineItem.nEffectNum +1 ));
                ResManager.shared().PlayAudioClipEffect("effect" + (m_curLineItem.nEffectNum+1));
            }

            // No voices play while skipping. A voice plays if the user owns it, the episode is 3
            // or lower, or this is a sub story; the voice flag then holds back auto-play until
            // OnVoiceEnd.
            if (m_curLineItem.strVoiceResName != string.Empty && !isSkip)
            {
                // 보이스 유무
                if (m_appData.user.HasVoice(m_curLineItem) || ((m_appData.game.isReplay ? m_appData.game.nReplay : heroInfo.nScene) <= 3 || (gameData.subStoryItem != null)))
                {
                    SetAutoPlayFlag("voice", true);
                    ResManager.shared().PlayAudioClipVoice(m_curLineItem.strVoiceResName, 0, OnVoiceEnd);
                }
            }

            // Front characters are drawn when the first actor is above 0, or for actor 0 named
            // with the player placeholder in a sub story. They are not drawn when that actor is
            // also the dialog actor. SetStanding(false) fades them in when the first actor changed
            // since the last line.
            bool bStandingSet = false;
            if ((m_curLineItem.nActor != null && m_curLineItem.nActor[0] > 0) ||
                (m_curLineItem.nActor[0] == 0 && m_curLineItem.strName == "주인공이름" && gameData.subStoryItem != null))
            {
                if (m_curLineItem.nActor[0] != m_curLineItem.nDiologActor)
                {
                    if (prewLineData != null && prewLineData.nActor[0] != m_curLineItem.nActor[0])
                    {
                        SetStanding(false);
                    }
                    else
                    {
                        SetStanding();
                    }
                    bStandingSet = true;
                }
            }

            // Without a front character, every renderer in both slots and the face frame animation
            // get the empty sprite.
            if (!bStandingSet)
            {
                for (int i = 0; i < 2; ++i)
                {
                    for (int j = 0; j < StadingObj.transform.GetChild(i).childCount; ++j)
                    {
                        StadingObj.transform.GetChild(i).GetChild(j).GetComponent<SpriteRenderer>().sprite = m_EmptySprite;
                    }

                    Transform child = StadingObj.transform.GetChild(i);
                    SpriteRenderer spriteRenderer = child.FindChild("Face").GetComponent<SpriteRenderer>();

                    spriteRenderer.GetComponent<HFrameAnimation>().SpriteImages = new Sprite[1];
                    spriteRenderer.GetComponent<HFrameAnimation>().SpriteImages[0] = m_EmptySprite;
                }
            }

            // The speaker portrait fades in again only when the dialog actor changed.
            if (prewLineData != null && prewLineData.nDiologActor != m_curLineItem.nDiologActor)
            {
                SetPlayerStanding(false);
            }
            else
            {
                SetPlayerStanding();
            }

            // 이름 표시
            if (m_curLineItem.strName.Contains("주인공이름"))
            {
                // Name box sprite: 0 for the player, 1 for the heroes and a few special names, 3
                // for an empty or single-space name, 2 for anyone else.
                NameBoxImg.sprite = NameBoxImgs[0];
            }
            else if ((m_curLineItem.strName == "???" && m_curLineItem.nActor[0] == 5)
                || m_curLineItem.strName.Contains(Language.GetString("HERO_1_NAME"))
                || m_curLineItem.strName.Contains(Language.GetString("HERO_2_NAME"))
                || m_curLineItem.strName.Contains(Language.GetString("HERO_3_NAME"))
                || m_curLineItem.strName.Contains(Language.GetString("HERO_4_NAME"))
                || m_curLineItem.strName.Contains(Language.GetString("HERO_5_NAME"))
                || m_curLineItem.strName == "이무기")
            {
                NameBoxImg.sprite = NameBoxImgs[1];
            }
            else if(m_curLineItem.strName == string.Empty || m_curLineItem.strName == " ")
            {
                NameBoxImg.sprite = NameBoxImgs[3];
            }
            else
            {
                NameBoxImg.sprite = NameBoxImgs[2];
            }

            //백 일러
            MiniIllu.SetActive(false);
            if (m_curLineItem.nIilluNum >= 0)
            {
                MiniIllu.transform.FindChild("Image").GetComponent<Button>().onClick.RemoveAllListeners();

                // Item illustrations (1000 and above) go into the small panel at (0, 180) at
                // native size, with its animator off. They fade in only when the panel was hidden.
                if (m_curLineItem.nIilluNum >= 1000)
                {
                    ResManager.LoadSpriteItem item = ResManager.shared().LoadSprite("item" + (m_curLineItem.nIilluNum - 999));
                    if (item != null)
                    {
                        if (!MiniIllu.activeSelf)
                        {
                            Iillust.GetComponent<HAlphaAnimation>().ClearAnimation();
                            Iillust.GetComponent<HAlphaAnimation>().AddAlphaAnimation(0f, 0f, 1f, 1f, 0f, null);
                        }

                        MiniIllu.SetActive(true);
                        MiniIllu.transform.localPosition = new Vector2(0, 180);
                        MiniIllu.transform.FindChild("Image").GetComponent<Image>().sprite = ResManager.shared().LoadSprite("item" + (m_curLineItem.nIilluNum - 999)).sprite;
                        MiniIllu.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();
                        MiniIllu.transform.FindChild("Image").GetComponent<Animator>().enabled = false;
                    }
                }
                else
                {
                    ResManager.LoadSpriteItem item = ResManager.shared().LoadSprite("illust" + (m_curLineItem.nIilluNum+1));
                    // Illustration number 0 is passed over: a line with 0 shows no illustration,
                    // although the panel was hidden above.
                    if (item != null && m_curLineItem.nIilluNum != 0)
                    {
                        // Scene 20 also shows the illustration in the small animated panel, when
                        // the large one is not already up and skip is off.
                        if (heroInfo.nScene == 20 && !Iillust.gameObject.activeSelf && !isSkip)
                        {
                            MiniIllu.SetActive(true);

                            //일러 이미지
                            MiniIllu.transform.FindChild("Image").GetComponent<Image>().sprite = item.sprite;
                            MiniIllu.transform.FindChild("Image").GetComponent<Image>().SetNativeSize();

                            //일러 이팩트
                            MiniIllu.transform.FindChild("Image").SendMessage("SetIllust", (m_curLineItem.nIilluNum + 1));

                            //일러 서브
                            IllustItem[] ilItem = ResManager.shared().IllustItems;
                            // Walks the illustration table. For entries that are not type 1
                            // matches, the panel is placed at the origin, and the first matching
                            // entry of another type becomes illuItem and ends the walk. Type 1
                            // matches the user lacks are registered through AddIllust before that
                            // point.
                            for (int i = 0; i < ilItem.Length; ++i)
                            {
                                if ("illust" + (m_curLineItem.nIilluNum + 1) != ilItem[i].strResName || ilItem[i].nIllustType != 1)
                                {
                                    MiniIllu.transform.localPosition = new Vector2(0, 0);

                                    if ("illust" + (m_curLineItem.nIilluNum + 1) == ilItem[i].strResName)
                                    {
                                        illuItem = ilItem[i];
                                        break;
                                    }
                                }

                                if ("illust" + (m_curLineItem.nIilluNum + 1) == ilItem[i].strResName && !DataManager.shared().appData.user.HasItem(ilItem[i].nResNo))
                                {
                                    AppManager.current.AddIllust(ilItem[i].nResNo);
                                }
                            }

                            //일러 애니메이션
                            if (heroInfo.nScene != 1)
                            {
                                //프롤로그는 표정 변화 없음
                                MiniIllu.transform.FindChild("Image").GetComponent<Animator>().Play("DefalutAnim");
                                MiniIllu.transform.FindChild("Image").GetComponent<Animator>().enabled = true;
                            }
                            // The panel's size is scaled by fSprRenScaleIllust after
                            // SetNativeSize, on both axes.
                            RectTransform rt = MiniIllu.transform.FindChild("Image").GetComponent<RectTransform>();
                            rt.sizeDelta = new Vector2(rt.sizeDelta.x * m_appData.appValue.fSprRenScaleIllust, rt.sizeDelta.y * m_appData.appValue.fSprRenScaleIllust);

                        }

                        IllustItem[] itemList = ResManager.shared().IllustItems;

                        //큰일러
                        if (!Iillust.gameObject.activeSelf)
                        {
                            Iillust.GetComponent<HAlphaAnimation>().ClearAnimation();
                            Iillust.GetComponent<HAlphaAnimation>().AddAlphaAnimation(0f, 0f, 1f, 1f, 0f, null);
                        }

                        // illuItem becomes the first entry with this illustration name that is not
                        // type 1; ShowNext passes it to the ending popup when the scene ends.
                        for (int i = 0; i < itemList.Length; ++i)
                        {
                            if ("illust" + (m_curLineItem.nIilluNum + 1) == itemList[i].strResName && itemList[i].nIllustType == 1 )
                            {
                                continue;
                            }
                           
                            if ("illust" + (m_curLineItem.nIilluNum + 1) == itemList[i].strResName)
                            {
                                illuItem = itemList[i];
                                break;
                            }
                        }

                        Iillust.gameObject.SetActive(true);
                        Iillust.sprite = item.sprite;
                        // Each matching illustration the user does not own yet is registered, so
                        // seeing it in the story unlocks it.
                        for (int i = 0; i < itemList.Length; ++i)
                        {
                            if ("illust" + (m_curLineItem.nIilluNum + 1) == itemList[i].strResName && !DataManager.shared().appData.user.HasItem(itemList[i].nResNo))
                            {
                                AppManager.current.AddIllust(itemList[i].nResNo);
                            }
                        }

                        // The front characters are hidden behind the illustration: alpha 0 on
                        // every slot but the last child, then the whole object is deactivated.
                        // SetStanding turns it back on and restores the alpha.
                        for (int i = 0; i < StadingObj.transform.childCount-1; ++i)
                        {
                            for (int j = 0; j < StadingObj.transform.GetChild(i).childCount; ++j)
                            {
                                StadingObj.transform.GetChild(i).GetChild(j).GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
                            }
                        }
                        StadingObj.SetActive(false);
                    }
                }
            }
            else
            {
                // No illustration on this line: both panels are hidden and the large one's alpha
                // is zeroed, so the next one fades in from clear.
                MiniIllu.SetActive(false);
                Iillust.color = new Color(1f, 1f, 1f, 0f);
                Iillust.gameObject.SetActive(false);
            }


            // Exact dev-comment matches below count as handled. The default case resets this, so
            // an empty line with an unknown comment can still be passed over.
            bDevActionProcessed = false;

            if (m_curLineItem.strDevComment != string.Empty)
            {
                bDevActionProcessed = true;
                switch (m_curLineItem.strDevComment)
                {
                    case "/~타이틀 제목~/":
                        {
                            // The title animation locks ShowNext until OnAnimationEnd clears the
                            // lock and advances.
                            m_bLockNext = true;
                            GameObject titleObj = Instantiate(Effects[1], new Vector2(0, 0), Quaternion.identity) as GameObject;
                            titleObj.transform.SetParent(GameObject.Find("Canvas").transform);
                            titleObj.transform.localScale = Vector3.one;
                        }
                        break;

                    case "/~메인화면~/":
                        {
                            // This marker line is passed straight away.
                            ShowNext();
                        }
                        break;

                    case "/~캐릭터 선택~/":
                        {
                            SuperView.current.PushSelectHeroView();
                            // Hero selection and naming hold back auto-play with "default" until
                            // the next line clears every flag.
                            SetAutoPlayFlag("default", true);
                        }
                        break;

                    case "/~여주 이름 정하기~/":
                        {
                            NamePopup.SetActive(true);
                            SetAutoPlayFlag("default", true);
                        }
                        break;

                    case "비내리는 효과":
                        {
                            Debug.Log("m_curLineItem.strDevComment : " + m_curLineItem.strDevComment);
                            // Rain is spawned through PlayEffect at local (0, 7, 0); the comment
                            // "여기까지 비내리기" destroys it.
                            PlayEffect(Effects[4], 1, new Vector3(0, 7, 0));
                        }
                        break;

                    case "여기까지 비내리기":
                        {
                            Debug.Log("m_curLineItem.strDevComment : " + m_curLineItem.strDevComment);
                            if (effect != null)
                            {
                                Destroy(effect);
                            }
                        }
                        break;

                    case "높은 건물 윗 부분에 렌즈 플레어 효과":
                        {
                        }
                        break;

                    case "화면 흔들거리는 효과":
                        {
                            OnEarthquake();
                        }
                        break;
                    case "인터넷 기사글":
                        {
                            // 스토리 설정 단계에서 리스트 추가
                        }
                        break;

                    case "애들 한명씩 확대":
                        {
                            MiniIllu.transform.FindChild("Image").GetComponent<Animator>().enabled = false;
                            MiniIllu.SetActive(false);
                            PlayEffect(Effects[6]);
                            SetAutoPlayFlag("default", true);
                        }
                        break;
                    case "집중선":
                        {
                            PlayEffect(Effects[8]);
                        }
                        break;
                    case "문자 끝":
                        {
                            if (katalk != null)
                            {
                                Destroy(katalk);
                            }
                        }
                        break;
                    case "bgm 없애주세요.":
                        {
                            SoundManager.current.StopBGM();
                        }
                        break;
                    case "확대":
                        {
                        }
                        break;

                    case "일러 다시보여주기":
                        {
                            m_curLineItem.nNextDialog = 9999;
                        }
                        break;

                    default:
                        {
                            Debug.Log("m_curLineItem.strDevComment : " + m_curLineItem.strDevComment);
                            bDevActionProcessed = false;
                        }
                        break;
                }
            }
            else if(scraps.Count == 4)
            {
                Destroy(effect);
                scraps = new List<string>();
            }

            // The scrap popup is created on the first article and then played forward. The
            // animation and image slot are picked by the scrap count: the third scrap plays
            // "ScrapAnim3" and fills "Image3". The fourth also shakes the screen.
            if(m_curLineItem.strDevComment.Contains("인터넷 기사글"))
            {
                if(effect == null && scraps.Count > 0)
                {
                    PlayEffect(Effects[7]);
                    effect.transform.SetAsFirstSibling();
                    effect.GetComponent<Animator>().Play("ScrapAnim" + scraps.Count);
                    effect.transform.FindChild("Image" + scraps.Count).FindChild("Image").GetComponentInChildren<Text>().text = scraps[scraps.Count -1];
                }
                else
                {
                    effect.GetComponent<Animator>().Play("ScrapAnim" + scraps.Count);
                    effect.transform.FindChild("Image" + scraps.Count).FindChild("Image").GetComponentInChildren<Text>().text = scraps[scraps.Count - 1];
                    if (scraps.Count == 4)
                    {
                        OnEarthquake();
                    }
                }
            }
			
			// 쉘루엣 강제로 선택지를 달아주는 부분 여기서정의함 -> 1:내 대사 3:남자 대사 3:여자 대사 
            if(m_curLineItem.strDevComment.Contains("실루엣"))
            {
                Dialog.SetActive(false);
                UpDialog.SetActive(true);

                UpDialog.transform.GetChild(0).GetComponent<Image>().color = new Color(1, 1, 1, 0);

                UpDialog.transform.GetChild(1).GetComponent<Image>().color = new Color(1, 1, 1, 0);

                Transform LineItem = UpDialog.transform.GetChild(int.Parse(m_curLineItem.strDevComment.Split('=')[1]) - 1);
                LineItem.GetComponent<Image>().color = new Color(1, 1, 1, 1);
                LineItem.GetComponent<Text>().text = m_curLineItem.strDialog;
            }

            // CheckEffect handles the numbered effects and branch comments. Lines without a
            // comment hide the past-scene overlay that "연출11" turns on.
            if (m_curLineItem.strDevComment != string.Empty)
            {
                CheckEffect();
            }
            else
            {
                Effects[10].SetActive(false);
            }


            // An empty line with no dialog, no actor, no handled dev action, no choice, no article
            // and no illustration is passed over at once. Returning here also skips the auto-play
            // rescheduling and preloading below.
            if (m_curLineItem.strDialog.Length < 1)
            {
                if ((m_curLineItem.nActor == null || m_curLineItem.nActor[0] < 0))
                {
                    if (!bDevActionProcessed && m_curLineItem.nTalkType == 0 && !m_curLineItem.strDevComment.Contains("인터넷 기사글") &&
                        m_curLineItem.nIilluNum < 0)
                    {
                        ShowNext();
                        return;
                    }
                }
            }

            // A fresh auto-play timer is started from this line, so the delay counts from when the
            // line appeared.
            HProcManager.ClearProc("AUTO_PLAY");

            if (m_bAutoPlay)
            {
                HProcManager.RunOnMainThread(OnAutoPlayNextLine, null, m_fAutoPlayTimeMode[m_nAutoPlayTimeModeIndex], 0, "AUTO_PLAY");
            }
            else
            {
                SetAutoPlay(false);
            }

            // Runs after the line is set up, so the preload window is measured from the new
            // current line.
            PreLoadResource();
        }
        else
        {
            EndScene();
        }

    }
    //씬 나갈때 자연스럽게 로딩
    public void EndScene()
    {
        // Ends the scene on the normal path: stops preloading, unlocks skip for this scene,
        // applies buffered love points, advances progress, saves, resets sound and cache, and pops
        // the view on the next frame.
        Debug.Log("EndScene");
        HProcManager.ClearProc("PRE_LOAD_RESOURCE");

        if (heroInfo.nScene <= 1)
        {
            // Key read by IsSkipScene. Example: hero 2 on scene 5 stores "SKIP_SCENE_2_5"; scenes
            // 1 and below use "SKIP_SCENE_PROLOGUE_" + scene.
            DataManager.SetBool("SKIP_SCENE_PROLOGUE_" + heroInfo.nScene, true);
        }
        else
        {
            DataManager.SetBool("SKIP_SCENE_" + gameData.nHeroIndex + "_" + (m_appData.game.isReplay ? m_appData.game.nReplay : heroInfo.nScene), true);
        }

        // Applies the buffered points per hero slot. A gain above 10 also plays the love effect.
        // Example: 25 buffered for slot 1 shows the effect and adds 25.
        for( int i = 0; i < m_nTmpAddLovePoint.Length; ++i) {
            if ( m_nTmpAddLovePoint[i] > 0 ) {
                if ( m_nTmpAddLovePoint[i] > 10) {
                    ShowPointEffect();
                }

                gameData.AddLovePoint( i, m_nTmpAddLovePoint[i] );
            }
        }

        if (!m_appData.game.isReplay && gameData.subStoryItem == null)
        {
            if (heroInfo.nScene == 1)
            {
                for (int i = 0; i < gameData.HeroInfos.Length; ++i)
                {
                    gameData.HeroInfos[i].nScene = 2;
                    gameData.HeroInfos[i].nLine = 1;
                }
                SuperView.current.PushLobbyView();
            }
            else
            {
                // Other main scenes run the end promotion check, move to the next scene, and let
                // CheckEnding wrap the route after scene 20.
                CheckScenePromotionItem(2);
                heroInfo.nScene += 1;
                CheckEnding();
            }

            gameData.HeroInfos[gameData.nHeroIndex - 1].nLine = 1;
        }
        else
        {
            // Replays and sub stories do not advance progress; only the replay flag is cleared.
            m_appData.game.isReplay = false;
        }


        if (!m_appData.game.isReplay && gameData.subStoryItem == null)
        {
            gameData.SaveData(true);
            m_appData.user.nLastSelectHero = gameData.nHeroIndex - 1;
            m_appData.user.SaveData();
        }
        SoundManager.current.StopVoice();
        SoundManager.current.StopEffect();
        SoundManager.current.PlayMainBGM();

        m_appData.resManager.ClearCache(false);

        Debug.Log("끝");
        // Popping is deferred one frame through OnPopView.
        HProcManager.RunNextFrameOnMainThread(OnPopView);
    }

    #endregion

    /// <summary>
    /// Clears the lock set by the title effect and moves on to the next line.
    /// </summary>
    public void OnAnimationEnd() {
        m_bLockNext = false;
        ShowNext();
    }

    #region 버튼 처리

    //next 버튼
    public void OnNextBtn()
    {
        // A manual tap cancels auto-play and skip before advancing.
        StopAutoSkip();
        ShowNext();
    }

    //다음으로 넘어가는 것 필요에 의해 클릭으로 넘어가는 부분 분리함
    public void ShowNext()
    {
        // One tap either finishes the typing on screen or moves on. Skip, auto-play, the Typing
        // coroutines and the buttons all come through here.
        SoundManager.current.StopVoice();
        // A prologue line with no effect yet first opens the profile effect; a later tap, with the
        // effect present, takes the normal path.
        if (m_curLineItem.strDevComment.Contains("프롤로그") && effect == null)
        {
            PlayEffect(Effects[6]);
        }
        else
        {
            if (m_bLockNext) return;

            //출력 도중 눌렀을때 바로 나오게 처리
            if (isTyping == 0 && m_curLineItem.strDialog != string.Empty)
            {
                isTyping = 1;
                DialogText.text = m_curLineItem.strDialog.Replace("주인공이름", gameData.strPlayerName);

            }
            else
            {
                // Nothing advances while the choices are shown or the rival UI is active; those
                // flows move on through their own handlers.
                if (!SelectObj.activeSelf)
                {
                    if (rivalObj == null || !rivalObj.activeSelf)
                    {
                        isTyping = 0;
                        if (m_curLineItem.nNextDialog > 0)
                        {
                            if (m_curScene.Get(m_curLineItem.nNextDialog) != null)
                            {
                                if (m_curLineItem.nNextDialog == 99999)
                                {
                                    if(illuItem != null)
                                    {
                                        SuperView.current.PushEndingPopup(illuItem);
                                        AppManager.current.AddIllust(illuItem.nResNo);
                                    }
                                    EndScene();
                                }
                                else
                                {
                                    ShowDialog(m_curLineItem.nNextDialog);
                                }

                            }
                            else
                            {
                                if (illuItem != null)
                                {
                                    SuperView.current.PushEndingPopup(illuItem);
                                    AppManager.current.AddIllust(illuItem.nResNo);
                                }

                                EndScene();
                            }

                        }
                        else
                        {
                            // nextLine may be null, in which case ShowDialog ends the scene.
                            ShowDialog(m_curLineItem.nextLine);
                        }
                    }
                }
            }
        }
    }

    //skip 버튼
    public void OnSkipBtn()
    {
        // Jumps forward to the next skip stop and ends the scene when none is left. Auto-play is
        // turned off first.
        SetAutoPlay(false);

        // Drops stops at or before the current line. The index steps back after RemoveAt so the
        // element that slides into slot j is checked too.
        for (int j = 0; j < m_ltSkipNextLine.Count; ++j)
        {
            //한번 돌고 나온 대사는 지워 버림
            if (m_ltSkipNextLine[j].nLineNum <= m_curLineItem.nLineNum)
            {
                m_ltSkipNextLine.RemoveAt(j);
                --j;
            }
        }

        //지워지고, 하나라도 남아 있으면
        if (m_ltSkipNextLine.Count > 0)
        {
            StorydataItem tempFirstLine = m_curLineItem;

            StorydataItem item = m_ltSkipNextLine[0];
            m_ltSkipNextLine.RemoveAt(0);

            // 배경, 브금이 없으면 현재 기준 가장 가까운 거 갖다 쓰도록 설정
            if (item.nBG < 0 || item.nBgmNum < 0)
            {
                int nDefaultBGNum = -1;
                int nDefaultBGMNum = -1;
                while (tempFirstLine != null)
                {
                    if (tempFirstLine == item) break;

                    if (tempFirstLine.nBG >= 0 && tempFirstLine.nBG != nDefaultBGNum)
                    {
                        nDefaultBGNum = tempFirstLine.nBG;
                    }

                    if (tempFirstLine.nBgmNum >= 0 && tempFirstLine.nBgmNum != nDefaultBGMNum)
                    {
                        nDefaultBGMNum = tempFirstLine.nBgmNum;
                    }

                    //시작 씬의 속해있는 마지막 씬으로이동

                    bool bNextSceneSkipFlag = false;
                    CheckEndingItem[] aCheckEndingItems = ResManager.shared().CheckEndingItems;
                    for (int i = 0; i < aCheckEndingItems.Length; ++i)
                    {
                        // At the ending check line the walk reroutes by love points, using the
                        // ending lines of the entry at nHeroIndex - 1. Below nSadEndPoint it goes
                        // to nLineNormalEnding, from nSadEndPoint up to below nHappyEndPoint to
                        // nLineBadEnding, and otherwise to nLineHappyEnding.
                        if (aCheckEndingItems[i].nHeroNo == gameData.nHeroIndex && aCheckEndingItems[i].nScene == heroInfo.nScene &&
                            aCheckEndingItems[i].nLineCheckEnding == tempFirstLine.nLineNum)
                        {
                            bNextSceneSkipFlag = true;

                            HeroInfoItem heroInfoItem = ResManager.shared().HeroInfoItems[gameData.nHeroIndex - 1];
                            if (gameData.GetLovePoint(gameData.nHeroIndex, true) < heroInfoItem.nSadEndPoint)
                            {
                                tempFirstLine = (StorydataItem)m_curScene.Get(aCheckEndingItems[gameData.nHeroIndex - 1].nLineNormalEnding);
                            }
                            else if (gameData.GetLovePoint(gameData.nHeroIndex, true) >= heroInfoItem.nSadEndPoint &&
                                gameData.GetLovePoint(gameData.nHeroIndex, true) < heroInfoItem.nHappyEndPoint)
                            {
                                tempFirstLine = (StorydataItem)m_curScene.Get(aCheckEndingItems[gameData.nHeroIndex - 1].nLineBadEnding);
                            }
                            else
                            {
                                tempFirstLine = (StorydataItem)m_curScene.Get(aCheckEndingItems[gameData.nHeroIndex - 1].nLineHappyEnding);
                            }
                        }
                    }

                    if (!bNextSceneSkipFlag)
                    {
                        if (tempFirstLine.nNextDialog > 0)
                        {
                            // A jump of 99999 or more makes that line itself the target and clears
                            // the remaining stops.
                            if (tempFirstLine.nNextDialog >= 99999)
                            {
                                m_ltSkipNextLine.Clear();
                                item = tempFirstLine;
                                break;
                            }
                            else
                            {
                                tempFirstLine = (StorydataItem)m_curScene.Get(tempFirstLine.nNextDialog);
                                if (tempFirstLine == null)
                                {
                                    // A missing jump target leaves no line to show, so item
                                    // becomes null and ShowDialog ends the scene.
                                    m_ltSkipNextLine.Clear();
                                    item = null;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            tempFirstLine = tempFirstLine.nextLine;
                        }
                    }

                }

                // Negative background or BGM on the target is replaced with the numbers found on
                // the walk; these stay -1 if none was seen.
                if (item != null)
                {
                    if (item.nBgmNum < 0)
                    {
                        item.nBgmNum = nDefaultBGMNum;
                    }

                    if (item.nBG < 0)
                    {
                        item.nBG = nDefaultBGNum;
                    }
                }
            }

            ShowDialog(item);
        }
        else
        {
            EndScene();
        }

    }

    /// <summary>
    /// Button callback from the hint popup. Index 0 buys this line's hint with gold and marks the
    /// answers once the purchase succeeds. Any other index marks the answers worth 10 points or
    /// more with HintSprite straight away. Either way the hint popup is closed.
    /// </summary>
    public void ShowHint(int a_btnIndex, object a_objArg)
    {
        if (a_btnIndex == 0)
        {
            HintItem oItem = ResManager.shared().GetHintItem(gameData.nHeroIndex, (m_appData.game.isReplay ? m_appData.game.nReplay : heroInfo.nScene), m_curLineItem.nLineNum);

            AppManager.current.BuyItem(oItem.nResNo, (int)AppManager.BuyItemType.GOLD, (rc, data) => ShowHint(rc), false, false);
        }
        else
        {
            for (int i = 0; i < m_curLineItem.nSelectPoint.Length; ++i)
            {
                if (m_curLineItem.nSelectPoint[i] >= 10)
                {
                    SelectObj.transform.GetChild(i).GetComponent<Button>().image.sprite = HintSprite;
                }
            }

            UnShowHintPopup();
        }
    }

    /// <summary>
    /// Purchase result for a hint. Only the two success codes mark the answers, refresh the gold
    /// and close the popup; any other code leaves the choice screen unchanged.
    /// </summary>
    private void ShowHint(int a_nRcode)
    {
        if (a_nRcode == (int)ServerData.Rcode.STATUS_OK || a_nRcode == (int)ServerData.Rcode.STATUS_OK_NOT_DISPLAY_MESSAGE)
        {
            for (int i = 0; i < m_curLineItem.nSelectPoint.Length; ++i)
            {
                if (m_curLineItem.nSelectPoint[i] >= 10)
                {
                    SelectObj.transform.GetChild(i).GetComponent<Button>().image.sprite = HintSprite;
                }
            }
            SetGold();
            UnShowHintPopup();
        }
    }

    /// <summary>
    /// Applies the chosen option i: buffers its points outside replays, plays the love effect for
    /// 10 points or more, records and saves the choice, stops skip, and jumps to the option's
    /// target line.
    /// </summary>
    private void SelectAnswer(int i)
    {
        if (!m_appData.game.isReplay)
        {
            m_nTmpAddLovePoint[m_appData.game.nHeroIndex - 1] += m_curLineItem.nSelectPoint[i];
        }

        if (m_curLineItem.nSelectPoint[i] >= 10)
        {
            ShowPointEffect();
        }

        if(!m_appData.game.isReplay)
        selectedAnswers.Add(m_curLineItem.nLineNum + "," + m_curLineItem.nSelectGotoLine[i]);

        // Joins every choice in this scene with '/' and saves it under "HERO{hero}_{scene}SELECT".
        // Example: choices "12,20" and "30,41" save "12,20/30,41".
        string AddString = string.Empty;
        for(int j = 0; j < selectedAnswers.Count; ++j)
        {
            AddString += selectedAnswers[j];
            if(j < selectedAnswers.Count - 1)
            {
                AddString += "/";
            }
        }
        DataManager.SetString("HERO" + m_appData.game.nHeroIndex + "_" + heroInfo.nScene + "SELECT", AddString);

        SetAutoPlayFlag("answer", false);
        // Resets typing so the target line types from the start.
        isTyping = 0;

        if(isSkip)
        {
            SetSkip();
        }

        ShowDialog(m_curLineItem.nSelectGotoLine[i]);
    }

    //일러 강제로 골드 구매
    private void BuyGoldIilust(int a_btnIndex, object a_objArg)
    {
        // Only the confirm button (index 0) buys; SeletGoldSelect receives the purchase result.
        if (a_btnIndex == 0)
        {
            AppManager.current.BuyItem(illu.nResNo, (int)AppManager.BuyItemType.GOLD, SeletGoldSelect, true, false);
        }
    }

    //일러 강제 골드 구매 선택
    private void SeletGoldSelect(int a_nRcode, string a_strData)
    {
        // Result of buying the illustration answer. On success it applies that answer's points,
        // plays the gold sound and love effect, stops skip, records the choice and jumps to its
        // target line.
        if (a_nRcode == (int)ServerData.Rcode.STATUS_OK || a_nRcode == (int)ServerData.Rcode.STATUS_OK_NOT_DISPLAY_MESSAGE)
        {
            if (!m_appData.game.isReplay)
            {
                m_nTmpAddLovePoint[heroInfo.nHeroNo - 1] += m_curLineItem.nSelectPoint[illu.nAnswerIndex];
            }
            SoundManager.current.PlayRecvGoldEffect();
            if (m_curLineItem.nSelectPoint[illu.nAnswerIndex] >= 10)
            {
                ShowPointEffect();
            }
            SetGold();
            isTyping = 0;
            if (isSkip)
            {
                SetSkip();
            }
            selectedAnswers.Add(m_curLineItem.nLineNum + "," + m_curLineItem.nSelectGotoLine[illu.nAnswerIndex]);
            ShowDialog(m_curLineItem.nSelectGotoLine[illu.nAnswerIndex]);
        }
    }

    //이름 짓기용
    public void SetName()
    {
        // An empty name becomes the localized default name before it is validated.
        if (NameBox.text.Length < 1)
        {
            NameBox.text = Language.GetString("HEROIN_DEFAULT_NAME");
        }

        // An invalid name keeps the popup open behind an alert.
        if (!HString.IsNameString(NameBox.text))
        {
            SuperView.current.PushPopupAlert(Language.GetString("NAME_POPUP_INVALID_MESSAGE"), null, "확인");
            return;
        }

        // The name is saved with gameData on the next line's SaveData call.
        gameData.strPlayerName = NameBox.text;
        Destroy(NamePopup);

        Dialog.SetActive(true);
        PlayerStanding.SetActive(true);
    }

    //정면 캐릭터
    void SetStanding(bool isActorEqual = true)
    {
        // Draws the front characters for the current line. "연출10" zooms slot 0 in with focus
        // lines; otherwise the scale is reset and one actor is centred or two sit at ±2.3.
        StadingObj.SetActive(true);

        if (m_curLineItem.strDevComment.Contains("연출10") && m_curLineItem.nLineNum != 1)
        {
            StadingObj.transform.GetChild(0).localPosition = new Vector3(0, -1, 0);
            
            // The zoom only starts from scale 1, so consecutive "연출10" lines do not restart it.
            if(StadingObj.transform.localScale.x == 1)
            {
                StadingObj.GetComponent<HScaleAnimation>().ScaleAnimation(1, 1, 1.5f, 0.5f);
            }
            PlayEffect(Effects[8]);
        }
        else
        {
            StadingObj.transform.localScale = new Vector3(1, 1, 1);

            //캐릭터
            if (m_curLineItem.nActor.Length == 1)
            {
                StadingObj.transform.GetChild(0).localPosition = new Vector2(0, 0);
                StadingObj.transform.GetChild(1).gameObject.SetActive(false);
            }
            else if (m_curLineItem.nActor.Length == 2)
            {
                StadingObj.transform.GetChild(0).localPosition = new Vector2(-2.3f, 0);
                StadingObj.transform.GetChild(1).gameObject.SetActive(true);
                StadingObj.transform.GetChild(1).localPosition = new Vector2(2.3f, 0);
            }
        }

        // StadingObj needs at least as many children as the line has actors. Faces are stored
        // zero-based, hence +1.
        for (int i = 0; i < m_curLineItem.nActor.Length; ++i)
        {
            StadingObj.transform.GetChild(i).GetComponent<PreviewActor>().SetAvatar(m_curLineItem.nActor[i], m_curLineItem.nFace[i] + 1);
        }

        if (!isActorEqual || m_curLineItem.nLineNum == 1)
        {
            StadingObj.GetComponent<HAlphaAnimation>().ClearAnimation();
            StadingObj.GetComponent<HAlphaAnimation>().AddAlphaAnimation(0f, 0f, 1f, 0.5f, 0f, null);
        }
        else
        {
            for (int i = 0; i < StadingObj.transform.childCount-1; ++i)
            {
                for (int j = 0; j < StadingObj.transform.GetChild(i).childCount; ++j)
                {
                    StadingObj.transform.GetChild(i).GetChild(j).GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
                }
            }
        }
    }

    //부재중 전화
    void CallCheck()
    {
        // Runs the call overlay. With no active call, it starts one whose hero, episode and start
        // line match. During a call, it picks the caller image for each line and ends the call
        // once the line reaches nEndLine.
        InGameCallItem[] items = ResManager.shared().InGameCallItems;
        if(curCallItem == null)
        {

            for (int i = 0; i < items.Length; ++i)
            {
                InGameCallItem item = items[i];

                // Hero index is clamped at 0 and the episode at 1 before matching.
                if (item.nHeroNo == Mathf.Max(0, gameData.nHeroIndex))
                {
                    if (item.nScene == Mathf.Max(1, (m_appData.game.isReplay ? m_appData.game.nReplay : heroInfo.nScene)) && item.nStartLine == m_curLineItem.nLineNum)
                    {
                        //캐릭터 갱신
                        Debug.Log("전화시작");
                        for (int j = 0; j < PlayerStanding.transform.childCount; j++)
                        {
                            PlayerStanding.transform.GetChild(j).GetComponent<SpriteRenderer>().sprite = m_EmptySprite;
                        }
                        for (int j = 0; j < StadingObj.transform.childCount; j++)
                        {
                            StadingObj.transform.GetChild(0).GetChild(j).GetComponent<SpriteRenderer>().sprite = m_EmptySprite;
                        }
                        for (int j = 0; j < StadingObj.transform.childCount; j++)
                        {
                            StadingObj.transform.GetChild(1).GetChild(j).GetComponent<SpriteRenderer>().sprite = m_EmptySprite;
                        }

                        curCallItem = item;
                        //판별
                        if (curCallItem.nActorNo[0] != 0)
                        {
                            // The caller image index comes from the calling actor. When that actor
                            // is the current speaker it uses the actor number, otherwise actor +
                            // 7; actors above 5 use 6 or 13. Example: actor 2 gives 2 when
                            // speaking and 9 when not. For hero 3 up to scene 16, actor 3 uses 0
                            // or 7.
                            if (heroInfo.nScene <= 16 && gameData.nHeroIndex == 3 && curCallItem.nActorNo[0] == 3 )
                            {
                                CallImage.sprite = (m_curLineItem.nActor[0] == curCallItem.nActorNo[0]) ? CallImages[ 0] : CallImages[7];
                            }
                            else
                            {
                                CallImage.sprite = (m_curLineItem.nActor[0] == curCallItem.nActorNo[0]) ? CallImages[curCallItem.nActorNo[0] > 5 ? 6 : curCallItem.nActorNo[0]] : CallImages[curCallItem.nActorNo[0] > 5 ? 13 : curCallItem.nActorNo[0] + 7];
                            }
                            
                        }
                        else
                        {
                            if (heroInfo.nScene <= 16 && gameData.nHeroIndex == 3 && curCallItem.nActorNo[1] == 3)
                            {
                                CallImage.sprite = (m_curLineItem.nActor[0] == curCallItem.nActorNo[1]) ? CallImages[ 0] : CallImages[7];
                            }
                            else
                            {
                                CallImage.sprite = (m_curLineItem.nActor[0] == curCallItem.nActorNo[1]) ? CallImages[curCallItem.nActorNo[1] > 5 ? 6 : curCallItem.nActorNo[1]] : CallImages[curCallItem.nActorNo[1] > 5 ? 13 : curCallItem.nActorNo[1] + 7];
                            }
                        }

                        StadingObj.transform.GetComponent<Animator>().Play("Appear");
                    }
                }
             }
        }
        else
        {
            // The call ends on any line at or after nEndLine and plays "UnAppear".
            if(curCallItem.nEndLine +1== m_curLineItem.nLineNum || curCallItem.nEndLine <= m_curLineItem.nLineNum)
            {
                Debug.Log("전화종료");
                StadingObj.transform.GetComponent<Animator>().Play("UnAppear");
                curCallItem = null;
            }
            else
            {
                // During a call the speaker is found by comparing the line's name with the
                // localized "ACTOR_NAMES" list, ignoring spaces. The list index replaces the actor
                // number; with no match, the line's first actor is kept.
                string[] arrActorName = Language.GetString("ACTOR_NAMES").Split( ',' );
                int nActor = m_curLineItem.nActor[0];

                for( int i = 0; i < arrActorName.Length; ++i ) {
                    if ( arrActorName[i].Replace(" ", string.Empty).CompareTo( m_curLineItem.strName.Replace(" ", string.Empty) ) == 0 ) {
                        nActor = i;
                        break;
                    }
                }

                if (curCallItem.nActorNo[0] != 0)
                {
                    if (heroInfo.nScene <= 16 && gameData.nHeroIndex == 3 && curCallItem.nActorNo[0] == 3 )
                    {
                        CallImage.sprite = ( nActor == curCallItem.nActorNo[0] ) ? CallImages[0] : CallImages[7];
                    }
                    else
                    {
                        CallImage.sprite = (nActor == curCallItem.nActorNo[0]) ? CallImages[curCallItem.nActorNo[0] > 5 ? 6 : curCallItem.nActorNo[0]] : CallImages[curCallItem.nActorNo[0] > 5 ? 13 : curCallItem.nActorNo[0] + 7];
                    }
                    
                }
                else
                {
                    if (heroInfo.nScene <= 16 && gameData.nHeroIndex == 3 && curCallItem.nActorNo[1] == 3)
                    {
                        CallImage.sprite = ( nActor == curCallItem.nActorNo[1] ) ? CallImages[0] : CallImages[7];
                    }
                    else
                    {
                        CallImage.sprite = (nActor == curCallItem.nActorNo[1]) ? CallImages[curCallItem.nActorNo[1] > 5 ? 6 : curCallItem.nActorNo[1]] : CallImages[curCallItem.nActorNo[1] > 5 ? 13 : curCallItem.nActorNo[1] + 7];
                    }

                }

                // The mood sprite is picked by keyword: "꽃" uses index 2, "격앙" index 0, "화남" index
                // 1; anything else is blank.
                if (m_curLineItem.strDevComment.Contains("꽃"))
                {
                    Calleffect.GetComponent<SpriteRenderer>().sprite = Calleffects[2];
                }
                else if (m_curLineItem.strDevComment.Contains("격앙"))
                {
                    Calleffect.GetComponent<SpriteRenderer>().sprite = Calleffects[0];
                }
                else if (m_curLineItem.strDevComment.Contains("화남"))
                {
                    Calleffect.GetComponent<SpriteRenderer>().sprite = Calleffects[1];
                }
                else
                {
                    Calleffect.GetComponent<SpriteRenderer>().sprite = m_EmptySprite;
                }

                for (int j = 0; j < PlayerStanding.transform.childCount; j++)
                {
                    PlayerStanding.transform.GetChild(j).GetComponent<SpriteRenderer>().sprite = m_EmptySprite;
                }
            }
        }
    }

    void SetGold()
    {
        Topbar.GetComponent<TopViewManager>().RepreshGold();
    }

    //로비로 돌아가기
    public void OnBackBtn()
    {
        // Leaving needs a confirmation. When the rival UI is up, the message warns about the
        // contest.
        StopAutoSkip();
        if (rivalObj != null)
        {
            SuperView.current.PushPopupAlert(Language.GetString("BACK_CONFIRM_MESSAGE_UIGAME_RIVAL"), GoLobby, Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"));
        }
        else
        {
            SuperView.current.PushPopupAlert(Language.GetString("BACK_CONFIRM_MESSAGE"), GoLobby, Language.GetString("POPUP_OK"), Language.GetString("POPUP_CANCEL"));
        }
    }

    /// <summary>
    /// Confirm handler for leaving mid-scene. It saves main-story progress outside replays and
    /// tears down preload and sound. Buffered love points in m_nTmpAddLovePoint are not applied on
    /// this path; only EndScene applies them.
    /// </summary>
    public void GoLobby(int a_btnIndex, object a_objArg)
    {
        if (a_btnIndex == 0)
        {
            if (!m_appData.game.isReplay && gameData.subStoryItem == null)
            {
                gameData.SaveData(true);
                m_appData.user.nLastSelectHero = gameData.nHeroIndex - 1;
                m_appData.user.SaveData();
            }

            HProcManager.ClearProc("PRE_LOAD_RESOURCE");
            SoundManager.current.StopEffect();
            SoundManager.current.StopVoice();
            SoundManager.current.PlayMainBGM();
            m_appData.resManager.ClearCache(false);

            HProcManager.RunNextFrameOnMainThread(OnPopView);
        }
    }

    //팝뷰 다음 프레임으로 넘겨준 이유 : 화면이 넘어가지 않는 버그 수정
    private void OnPopView()
    {
        // Runs one frame after EndScene or GoLobby asked for it.
        SuperView.current.PopView(this);
    }

    //라이벌 체크
    void CheckPoint()
    {
        // Started by name through StartCoroutine.
        StartCoroutine("EffectRivel");
    }

    //라이벌 결과 체크
    IEnumerator EffectRivel()
    {
        // The contest buttons are emptied first, so a second tap cannot start the contest again.
        rivalObj.transform.FindChild("StartBtn").GetComponent<Button>().onClick.RemoveAllListeners();
        rivalObj.transform.FindChild("CheckBtn").GetComponent<Button>().onClick.RemoveAllListeners();

        string[] rivalInfo = m_curLineItem.strSelect[0].Split('`');
        StorydataItem rivalLineItem = m_curLineItem;

        // The rival's score sits in nSelectPoint[0], or in [1] when slot 0 holds 999. A higher
        // rival score loses, and equal scores count as a win for the player.
        if(m_curLineItem.nSelectPoint[0] != 999)
        {
            if (m_curLineItem.nSelectPoint[0] > m_appData.game.GetAtrractionPoint(true))
            {
                PlayEffect(Effects[2], 5);

                yield return new WaitForSeconds(2f);
                isTyping = 0;
                ShowDialog(m_curLineItem.nSelectGotoLine[0]);

                StorydataItem temp = (StorydataItem)m_curScene.Get(rivalLineItem.nSelectGotoLine[1] - 1);
                if (temp != null)
                {
                    temp.nNextDialog = 999;
                }
                Debug.Log("패배");
            }
            else
            {
                // Win: effect 3, then goto[1], and the line before goto[0] is sent to 999. Outside
                // replays the win is stored as "RIVAL_" + scene; only this branch records it.
                PlayEffect(Effects[3], 5);

                yield return new WaitForSeconds(2f);
                isTyping = 0;
                ShowDialog(m_curLineItem.nSelectGotoLine[1]);

                StorydataItem temp = (StorydataItem)m_curScene.Get(rivalLineItem.nSelectGotoLine[0] - 1);
                if (temp != null)
                {
                    temp.nNextDialog = 999;
                }
                if (!m_appData.game.isReplay)
                {
                    DataManager.SetBool("RIVAL_" + heroInfo.nScene, true);
                }
                Debug.Log("승리");
            }
        }
        else
        {
            // With the score in slot 1 the branches swap: a loss goes to goto[1] and a win to
            // goto[0]. The other branch's preceding line gets 999 in the same way.
            if (m_curLineItem.nSelectPoint[1] > m_appData.game.GetAtrractionPoint(true))
            {
                PlayEffect(Effects[2], 5);

                yield return new WaitForSeconds(2f);
                isTyping = 0;
                ShowDialog(m_curLineItem.nSelectGotoLine[1]);

                StorydataItem temp = (StorydataItem)m_curScene.Get(rivalLineItem.nSelectGotoLine[0] - 1);
                if (temp != null)
                {
                    temp.nNextDialog = 999;
                }
                Debug.Log("패배");
            }
            else
            {
                PlayEffect(Effects[3], 5);

                yield return new WaitForSeconds(2f);
                isTyping = 0;
                ShowDialog(m_curLineItem.nSelectGotoLine[0]);

                StorydataItem temp = (StorydataItem)m_curScene.Get(rivalLineItem.nSelectGotoLine[1] - 1);
                if (temp != null)
                {
                    temp.nNextDialog = 999;
                }
                Debug.Log("승리");
            }
        }

        // The UI is destroyed only after the next line is shown, so ShowNext keeps ignoring taps
        // until this point.
        Destroy(rivalObj);
        rivalObj = null;
    }

    //상점으로 가기
    void GoShop()
    {
        // Saves the current line before asking to leave, so returning from the shop resumes at the
        // contest.
        heroInfo.nLine = m_curLineItem.nLineNum;

        m_appData.SaveData();
        OnBackBtn();
    }

    //골드 구매
    public void OnPlusBtn()
    {
        StopAutoSkip();
        SuperView.current.PushBuyGoldPopup();
    }

    //화면  흔들기
    void OnEarthquake(int a_Num = 3)
    {
        // Shakes the view with a_Num moves of 0.2 to 0.5 units, 0.1 s each, starting in a random
        // diagonal and flipping direction every move, then returns to the origin. The default 3
        // gives four moves in all. The device also vibrates.
        HTranslateAnimation transAnim = View.GetComponent<HTranslateAnimation>();
        Handheld.Vibrate();

        transAnim.ClearAnimation();
        View.transform.localPosition = Vector3.zero;

        float x = 1f * (UnityEngine.Random.Range(0, 2) == 0 ? 1 : -1);
        float y = 1f * (UnityEngine.Random.Range(0, 2) == 0 ? 1 : -1);
        for (int i = 0; i < a_Num; ++i)
        {
            transAnim.AddGotoAnimation(UnityEngine.Random.Range(0.2f, 0.5f) * x, UnityEngine.Random.Range(0.2f, 0.5f) * y, 0.1f);
            x *= -1; y *= -1;
        }

        transAnim.AddGotoAnimation(0f, 0f, 0.1f);
    }

    #endregion



    /// <summary>
    /// Creates an effect and stores it in effect, replacing the previous reference. Effects 6 and 7
    /// are parented to Canvas; the alarm becomes clock; all others go under the object named
    /// "UIGame(Clone)".
    /// </summary>
    void PlayEffect(GameObject a_effect, int scale = 1,Vector3 a_position = default(Vector3))
    {
        effect = Instantiate(a_effect);
        if (a_effect == Effects[6] || a_effect == Effects[7])
        {
            effect.transform.SetParent(GameObject.Find("Canvas").transform);
            if (a_effect == Effects[7])
            {

                // The message popup uses MsgImages[1] for hero 1 and MsgImages[0] for the other
                // heroes.
                if (heroInfo.nHeroNo == 1)
                {
                    effect.transform.FindChild("Image").GetComponent<Image>().sprite = MsgImages[1];
                }
                else
                {
                    effect.transform.FindChild("Image").GetComponent<Image>().sprite = MsgImages[0];
                }
            }
            else
            {
                // The profile effect takes its avatar from the field after the first '`' in the
                // dev comment. Example: "프롤로그`3" calls SetAvatar(3).
                effect.GetComponent<PrologProfileManager>().SetAvatar(int.Parse(m_curLineItem.strDevComment.Split('`')[1]));
            }
            effect.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (m_curLineItem.strDevComment.Contains("알람시계"))
        {
            clock = effect;
            clock.transform.SetParent(GameObject.Find("UIGame(Clone)").transform);
        }
        else
        {
            effect.transform.SetParent(GameObject.Find("UIGame(Clone)").transform);
        }

        // Position and scale are set last and override the unit scale set for Canvas children.
        effect.transform.localPosition = a_position;
        effect.transform.localScale = new Vector3(scale, scale, 0);
    }

    void SetLocalrize()
    {
        SkipBtn.GetComponent<Button>().interactable = IsSkipScene();
    }

    /// <summary>
    /// Skip is allowed once EndScene has stored the matching key, meaning the scene was finished
    /// before. The keys are built exactly as in EndScene.
    /// </summary>
    bool IsSkipScene()
    {
        bool bRet;
        if (heroInfo.nScene <= 1)
        {
            bRet = DataManager.GetBool("SKIP_SCENE_PROLOGUE_" + heroInfo.nScene);
        }
        else
        {
            bRet = DataManager.GetBool("SKIP_SCENE_" + gameData.nHeroIndex + "_" + (m_appData.game.isReplay ? m_appData.game.nReplay : heroInfo.nScene));
        }
        return bRet;
    }

    /// <summary>
    /// Types the line into BGText one character every 0.1 s, holds for 0.5 s, clears it and calls
    /// ShowNext. The "Typing" flag holds back auto-play meanwhile. Optional '/' fields set the
    /// style: "배경에 타이핑/40/1,1,1" gives size 40 and white, since Color takes 0–1 values.
    /// </summary>
    IEnumerator Typing(StorydataItem a_item)
    {
        SetAutoPlayFlag("Typing", true);

        string[] comand = a_item.strDevComment.Split('/');
        if (comand.Length > 1)
        {
            BGText.fontSize = int.Parse(comand[1]);
        }

        if (comand.Length > 2)
        {
            BGText.color = new Color(int.Parse(comand[2].Split(',')[0]), int.Parse(comand[2].Split(',')[1]), int.Parse(comand[2].Split(',')[2]));
        }

        for (int i = 0; i < a_item.strDialog.Length; ++i)
        {
            BGText.text += a_item.strDialog[i];
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(0.5f);
        BGText.text = string.Empty;
        SetAutoPlayFlag("Typing", false);

        //자동으로 다음으로 넘어갈 수 있게함
        ShowNext();
    }
    #region 백로그
    //로그
    public void ShowBacklog()
    {
        StopAutoSkip();
        StartCoroutine("SetBacklog");
    }

    public IEnumerator SetBacklog()
    {
        GameObject backLogObj = Instantiate(BackLogPopup);
        backLogObj.transform.SetParent(GameObject.Find("Canvas").transform);
        backLogObj.transform.localScale = Vector3.one;
        backLogObj.transform.localPosition = Vector3.zero;
        backLogObj.transform.FindChild("Button").GetComponent<Button>().onClick.AddListener(() =>
        {
            UnShowBacklog();
        });

        //전체 라인 돌면서(지금 연재 중인 씬까지만)로그 강제
        for (int i = 1; i <= m_curLineItem.nLineNum; ++i)
        {
            StorydataItem backLog = (StorydataItem)m_curScene.Get(i);
            // A line is listed when it has dialog, or when the current line has no comment or is
            // "연출11". When the current line has any other comment, only the branch redirects
            // further down run.
            if ((backLog != null && backLog.strDialog != string.Empty) || (m_curLineItem.strDevComment == string.Empty ||
                (m_curLineItem.strDevComment == "연출11" && m_curLineItem.strDevComment != string.Empty)))
            {
                //선택한 대사가 있을경우
                if (backLog.nTalkType != 0)
                {
                    //지금 선택한게 어떤건지 체크
                    for (int j = 0; j < selectedAnswers.Count; ++j)
                    {
                        if (int.Parse(selectedAnswers[j].Split(',')[0]) == i)
                        {
                            //선택한거로 넘김 다음 대사를 본인이 원하는대로 강제
                            i = int.Parse(selectedAnswers[j].Split(',')[1]);
                            backLog = (StorydataItem)m_curScene.Get(i);
                            break;
                        }
                    }

                    if (selectedAnswers.Count > 0)
                    {
                        //가장 마지막 선택일경우
                        if (int.Parse(selectedAnswers[selectedAnswers.Count - 1].Split(',')[1]) == i)
                        {
                            GameObject item = Instantiate(BackLogSelectItem);
                            item.transform.SetParent(backLogObj.transform.FindChild("Scroll View").GetChild(0).GetChild(0));
                            item.transform.localScale = Vector3.one;
                            item.transform.localPosition = Vector3.zero;
                            Destroy(item.transform.FindChild("Name").gameObject);
                            item.transform.FindChild("GameObject").FindChild("Message").GetComponent<Text>().text = backLog.strDialog.Replace("주인공이름", gameData.strPlayerName);
                            if (backLog.strVoiceResName == string.Empty)
                            {
                                Destroy(item.transform.FindChild("Name").GetChild(1).gameObject);
                            }
                            else
                            {
                                // The voice icon shows as locked (Icons[1]) unless the episode is
                                // 3 or lower, item 14001 is owned, or the speaker's own voice
                                // package is owned. The play button is added either way; PlayVoice
                                // rechecks and offers the package.
                                if (heroInfo.nScene <= 3)
                                {

                                }
                                else if (DataManager.shared().appData.user.HasItem(14001))
                                {

                                }
                                else if (backLog.nActor[0] == (int)DataManager.VoiceHeroinIndex.GEUNWOO_OR_JEWUN &&
                                    DataManager.shared().appData.user.HasItem((int)DataManager.VoicePackageIndex.GEUNWOO))
                                {
                                }
                                else if (backLog.nActor[0] == (int)DataManager.VoiceHeroinIndex.YOONSUNG_OR_SUMMER &&
                                    DataManager.shared().appData.user.HasItem((int)DataManager.VoicePackageIndex.YOONSUNG))
                                {
                                }
                                else if (backLog.nActor[0] == (int)DataManager.VoiceHeroinIndex.JAIE_OR_KEYWARD &&
                                    DataManager.shared().appData.user.HasItem((int)DataManager.VoicePackageIndex.JAIE))
                                {
                                }
                                else if (backLog.nActor[0] == (int)DataManager.VoiceHeroinIndex.SEJUN_OR_TEACHER &&
                                    DataManager.shared().appData.user.HasItem((int)DataManager.VoicePackageIndex.SEJUN))
                                {
                                }
                                else if (backLog.nActor[0] == (int)DataManager.VoiceHeroinIndex.HANBIT_OR_ADMINSTRATER &&
                                    DataManager.shared().appData.user.HasItem((int)DataManager.VoicePackageIndex.HANBIT))
                                {
                                }
                                else
                                {
                                    item.transform.FindChild("Name").GetChild(1).GetComponent<Button>().image.sprite = Icons[1];
                                }
                                item.transform.FindChild("Name").GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
                                {
                                    PlayVoice(backLog);
                                });
                            }

                            if (backLog.strName == string.Empty && backLog.strVoiceResName == string.Empty)
                            {
                                Destroy(item.transform.FindChild("Name").gameObject);
                            }

                            Transform message = item.transform.FindChild("GameObject").FindChild("Message");
                            // Waits a frame so the text layout has a size. A message 26 units tall
                            // or less is a single line; it switches to preferred width with a
                            // 53-unit left pad.
                            yield return new WaitForEndOfFrame();
                            if (message.gameObject.GetComponent<RectTransform>().sizeDelta.y <= 26)
                            {
                                Debug.Log("message.gameObject.GetComponent<RectTransform>().sizeDelta.y : " + message.gameObject.GetComponent<RectTransform>().sizeDelta.y);
                                message.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
                                message.transform.parent.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
                                Debug.Log((int)message.transform.parent.GetComponent<RectTransform>().rect.width);
                                message.transform.parent.parent.GetComponent<VerticalLayoutGroup>().padding = new RectOffset(53, 0, 0, 0);
                            }

                            // Turning the item off and on makes it lay out again with the new fit
                            // settings.
                            item.SetActive(false);
                            item.SetActive(true);
                        }
                    }
                    else // 선택한 게 없고 이동도 없는 경우 
                    {
                        bool isSelect = false;
                        for (int j = 0; j < selectedAnswers.Count; ++j)
                        {
                            // A line that was a chosen target is drawn as a select-style entry
                            // with an empty name; others use the normal item with the speaker's
                            // name.
                            if (int.Parse(selectedAnswers[j].Split(',')[1]) == i)
                            {
                                isSelect = true;
                            }
                        }

                        GameObject item;
                        if (isSelect)
                        {
                            item = Instantiate(BackLogSelectItem);
                            item.transform.SetParent(backLogObj.transform.FindChild("Scroll View").GetChild(0).GetChild(0));
                            item.transform.localScale = Vector3.one;
                            item.transform.localPosition = Vector3.zero;
                            item.transform.FindChild("Name").GetComponentInChildren<Text>().text = string.Empty;
                            item.transform.FindChild("GameObject").FindChild("Message").GetComponent<Text>().text = backLog.strDialog.Replace("주인공이름", gameData.strPlayerName);
                            Transform message = item.transform.FindChild("GameObject").FindChild("Message");
                            yield return new WaitForEndOfFrame();
                            if (message.gameObject.GetComponent<RectTransform>().sizeDelta.y <= 26)
                            {
                                message.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
                                message.transform.parent.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
                                Debug.Log((int)message.transform.parent.GetComponent<RectTransform>().rect.width);
                                message.transform.parent.parent.GetComponent<VerticalLayoutGroup>().padding = new RectOffset(53, 0, 0, 0);
                            }
                        }
                        else
                        {
                            item = Instantiate(BackLogItem);
                            item.transform.SetParent(backLogObj.transform.FindChild("Scroll View").GetChild(0).GetChild(0));
                            item.transform.localScale = Vector3.one;
                            item.transform.localPosition = Vector3.zero;
                            item.transform.FindChild("Name").GetComponentInChildren<Text>().text = backLog.strName.Replace("주인공이름", gameData.strPlayerName);
                            item.transform.FindChild("Name").GetComponent<HorizontalLayoutGroup>().enabled = false;
                            item.transform.FindChild("Name").GetComponent<HorizontalLayoutGroup>().enabled = true;
                            item.transform.FindChild("Message").GetComponent<Text>().text = backLog.strDialog.Replace("주인공이름", gameData.strPlayerName);
                        }

                        if (backLog.strVoiceResName == string.Empty)
                        {
                            Destroy(item.transform.FindChild("Name").GetChild(1).gameObject);
                        }
                        else
                        {
                            item.transform.FindChild("Name").GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
                            {
                                PlayVoice(backLog);
                            });
                        }

                        if (backLog.strName == string.Empty && backLog.strVoiceResName == string.Empty)
                        {
                            Destroy(item.transform.FindChild("Name").gameObject);
                            // Lines with neither a name nor a voice are narration; the name row is
                            // removed and the text colour is set to (50, 54, 58).
                            item.transform.FindChild("Message").GetComponent<Text>().color = new Color32(50, 54, 58, 255);
                        }
                    }
                }
                else if (m_curLineItem.strDevComment != "연출11" && m_curLineItem.strDevComment != string.Empty)
                {
                    // Branch comments redirect i to the target field. Example: "테스트`50`120`140"
                    // goes to 120 when attraction is at least 50, else 140. The block after this
                    // one sets i again to field - 1, which is the value that holds.
                    if (backLog.strDevComment.Contains("커플룩"))
                    {
                        string[] cmd = backLog.strDevComment.Split('`');
                        Debug.Log("DataManager.shared().appData.user.HasItem(31000 + (heroInfo.nHeroNo)) : " + DataManager.shared().appData.user.HasItem(31000 + (heroInfo.nHeroNo)));

                        if (DataManager.shared().appData.user.HasItem(31000 + (heroInfo.nHeroNo)))
                        {
                            i = int.Parse(cmd[2]);
                        }
                        else
                        {
                            i = int.Parse(cmd[3]);
                        }

                    }
                    else if (backLog.strDevComment.Contains("테스트"))
                    {
                        string[] cmd = backLog.strDevComment.Split('`');
                        if (gameData.GetAtrractionPoint(true) >= int.Parse(cmd[1]))
                        {
                            i = int.Parse(cmd[2]);
                        }
                        else
                        {
                            i = int.Parse(cmd[3]);
                        }
                    }
                    else if (backLog.strDevComment.Contains("엔딩"))
                    {
                        string[] cmd = backLog.strDevComment.Split('`');
                        if (heroInfo.nLovePoint >= int.Parse(cmd[1]))
                        {
                            i = int.Parse(cmd[2]);
                        }
                        else
                        {
                            i = int.Parse(cmd[3]);
                        }
                    }
                }
                else
                {
                    bool isSelect = false;
                    for (int j = 0; j < selectedAnswers.Count; ++j)
                    {
                        if (int.Parse(selectedAnswers[j].Split(',')[1]) == i)
                        {
                            isSelect = true;
                        }
                    }

                    GameObject item;
                    if (isSelect)
                    {
                        item = Instantiate(BackLogSelectItem);
                        item.transform.SetParent(backLogObj.transform.FindChild("Scroll View").GetChild(0).GetChild(0));
                        item.transform.localScale = Vector3.one;
                        item.transform.localPosition = Vector3.zero;
                        item.transform.FindChild("Name").GetComponentInChildren<Text>().text = string.Empty;
                        item.transform.FindChild("GameObject").FindChild("Message").GetComponent<Text>().text = backLog.strDialog.Replace("주인공이름", gameData.strPlayerName);
                        Transform message = item.transform.FindChild("GameObject").FindChild("Message");
                        yield return new WaitForEndOfFrame();
                        if (message.gameObject.GetComponent<RectTransform>().sizeDelta.y <= 26)
                        {
                            message.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
                            message.transform.parent.GetComponent<ContentSizeFitter>().horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
                            Debug.Log((int)message.transform.parent.GetComponent<RectTransform>().rect.width);
                            message.transform.parent.parent.GetComponent<VerticalLayoutGroup>().padding = new RectOffset(53, 0, 0, 0);
                        }
                    }
                    else
                    {
                        item = Instantiate(BackLogItem);
                        item.transform.SetParent(backLogObj.transform.FindChild("Scroll View").GetChild(0).GetChild(0));
                        item.transform.localScale = Vector3.one;
                        item.transform.localPosition = Vector3.zero;
                        item.transform.FindChild("Name").GetComponentInChildren<Text>().text = backLog.strName.Replace("주인공이름", gameData.strPlayerName);
                        item.transform.FindChild("Name").GetComponent<HorizontalLayoutGroup>().enabled = false;
                        item.transform.FindChild("Name").GetComponent<HorizontalLayoutGroup>().enabled = true;
                        item.transform.FindChild("Message").GetComponent<Text>().text = backLog.strDialog.Replace("주인공이름", gameData.strPlayerName);
                    }

                    if (backLog.strVoiceResName == string.Empty)
                    {
                        Destroy(item.transform.FindChild("Name").GetChild(1).gameObject);
                    }
                    else
                    {
                        item.transform.FindChild("Name").GetChild(1).GetComponent<Button>().onClick.AddListener(() =>
                        {
                            PlayVoice(backLog);
                        });
                    }

                    if (backLog.strName == string.Empty && backLog.strVoiceResName == string.Empty)
                    {
                        Destroy(item.transform.FindChild("Name").gameObject);
                        item.transform.FindChild("Message").GetComponent<Text>().color = new Color32(50, 54, 58, 255);
                    }

                }
            }

            //다음 대화가 강제로 지정되어져 있을 경우 체크
            if (backLog.nNextDialog > 0)
            {
                i = backLog.nNextDialog - 1;
            }

            if (backLog.strDevComment != string.Empty)
            {
                if (backLog.strDevComment.Contains("커플룩"))
                {
                    string[] cmd = backLog.strDevComment.Split('`');
                    Debug.Log("DataManager.shared().appData.user.HasItem(31000 + (heroInfo.nHeroNo)) : " + DataManager.shared().appData.user.HasItem(31000 + (heroInfo.nHeroNo)));

                    if (DataManager.shared().appData.user.HasItem(31000 + (heroInfo.nHeroNo)))
                    {
                        i = int.Parse(cmd[2]) - 1;
                    }
                    else
                    {
                        i = int.Parse(cmd[3]) - 1;
                    }

                }
                else if (backLog.strDevComment.Contains("테스트"))
                {
                    string[] cmd = backLog.strDevComment.Split('`');
                    if (gameData.GetAtrractionPoint(true) >= int.Parse(cmd[1]))
                    {
                        i = int.Parse(cmd[2]) - 1;
                    }
                    else
                    {
                        i = int.Parse(cmd[3]) - 1;
                    }
                }
                else if (backLog.strDevComment.Contains("엔딩"))
                {
                    string[] cmd = backLog.strDevComment.Split('`');
                    if (heroInfo.nLovePoint >= int.Parse(cmd[1]))
                    {
                        i = int.Parse(cmd[2]) - 1;
                    }
                    else
                    {
                        i = int.Parse(cmd[3]) - 1;
                    }
                }
            }
        }

        // Waits a frame for the layout, then scrolls to the newest entry at the bottom.
        yield return new WaitForEndOfFrame();
        backLogObj.transform.FindChild("Scroll View").GetComponent<ScrollRect>().normalizedPosition = new Vector2(0, 0);
    }

    private void UnShowBacklog()
    {
        // Finds the popup by its clone name, so it relies on the prefab being named
        // "BacklogPopup".
        Destroy(GameObject.Find("BacklogPopup(Clone)"));
        SoundManager.current.StopVoice();
    }

    /// <summary>
    /// Plays a backlog line's voice under the same unlock rule as ShowDialog. Otherwise it shows a
    /// notice for one actor, or offers to open the voice package popup.
    /// </summary>
    private void PlayVoice(StorydataItem backLog)
    {
        if (m_appData.user.HasVoice(backLog) || ((m_appData.game.isReplay ? m_appData.game.nReplay : heroInfo.nScene) <= 3 || (gameData.subStoryItem != null)))
        {
            SetAutoPlayFlag("voice", true);
            ResManager.shared().PlayAudioClipVoice(backLog.strVoiceResName, 0, OnVoiceEnd);
        }
        else if (backLog.nActor[0] == (int)DataManager.VoiceHeroinIndex.LOXANNE)
        {
            SuperView.current.PushPopupAlert("록산선생님은 보이스 팩을 두개 이상 구매하면 자동해금됩니다", null, "확인");
        }
        else
        {
            SuperView.current.PushPopupAlert(Language.GetString("HERO_" + backLog.nActor[0] + "_NAME") + "의 보이스 팩을 구매해야합니다\n구매하러가시겠습니까?", ShowPackagePopup, "확인", "취소");
        }
    }

    private void ShowPackagePopup(int a_btnIndex, object a_objArg)
    {
        if (a_btnIndex == 0)
        {
            SuperView.current.PushPackagePopup(1);
        }
    }

    /// <summary>
    /// Same typing as Typing, but into ExtraDialog[a_num]. Both the size and the colour field are
    /// required here, and characters are appended to whatever text is already in that box.
    /// </summary>
    IEnumerator ExtreTyping(StorydataItem a_item, int a_num)
    {
        SetAutoPlayFlag("ExtreTyping", true);
        ExtraDialog[a_num].SetActive(true);

        string[] comand = a_item.strDevComment.Split('/');
        ExtraDialog[a_num].GetComponentInChildren<Text>().fontSize = int.Parse(comand[1]);
        ExtraDialog[a_num].GetComponentInChildren<Text>().color = new Color(int.Parse(comand[2].Split(',')[0]), int.Parse(comand[2].Split(',')[1]), int.Parse(comand[2].Split(',')[2]));

        for (int i = 0; i < a_item.strDialog.Length; ++i)
        {
            ExtraDialog[a_num].GetComponentInChildren<Text>().text += a_item.strDialog[i];
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(0.5f);
        ExtraDialog[a_num].GetComponentInChildren<Text>().text = string.Empty;
        SetAutoPlayFlag("ExtreTyping", false);
        ShowNext();
    }

    #endregion
    #region 딜로그 캐릭 위치
    // 자막 캐릭터 아바타 설정
    void SetPlayerStanding(bool isEqual = true)
    {
        // Sets the speaker portrait position: actor 0 sits at y -3.75, actors 1–5 at -4, and other
        // numbers keep the last position.
        switch (m_curLineItem.nDiologActor)
        {
            case 0:
                PlayerStanding.transform.localPosition = new Vector3(-1.633f, -3.75f);
                break;
            case 1:
                PlayerStanding.transform.localPosition = new Vector3(-1.633f, -4);
                break;
            case 2:
                PlayerStanding.transform.localPosition = new Vector3(-1.633f, -4);
                break;
            case 3:
                PlayerStanding.transform.localPosition = new Vector3(-1.633f, -4);
                break;
            case 4:
                PlayerStanding.transform.localPosition = new Vector3(-1.633f, -4);
                break;
            case 5:
                PlayerStanding.transform.localPosition = new Vector3(-1.633f, -4);
                break;
        }

        // A negative dialog actor hides the portrait and its backing box. Alpha is set to 0 on
        // every child but the last, so a later fade starts from clear.
        if (m_curLineItem.nDiologActor < 0)
        {
            for (int i = 0; i < PlayerStanding.transform.childCount - 1; ++i)
            {
                PlayerStanding.transform.GetChild(i).GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
            }
            PlayerStanding.SetActive(false);
            PlayerBox.SetActive(false);
        }
        else
        {
            PlayerStanding.SetActive(true);
            PlayerBox.SetActive(true);
            PlayerStanding.GetComponent<PreviewActor>().SetAvatar(m_curLineItem.nDiologActor, m_curLineItem.nDiologFace + 1);
        }


        if (!isEqual || (m_curLineItem.nLineNum == 1 && m_curLineItem.nDiologActor >= 0))
        {
            PlayerStanding.GetComponent<HAlphaAnimation>().ClearAnimation();
            PlayerStanding.GetComponent<HAlphaAnimation>().AddAlphaAnimation(0f, 0f, 1f, 0.5f, 0f, null);
        }
    }
    #endregion

    /// <summary>
    /// Types the current line into DialogText one character per typingSpeed * typingSpeedlevel
    /// seconds, with the player name filled in. Example: level 3 and 50 characters take 3 s. Level
    /// 1 shows the text at once. Its "DIalogTyping" flag holds back auto-play until typing ends.
    /// </summary>
    IEnumerator DIalogTyping(StorydataItem a_item)
    {
        SetAutoPlayFlag("DIalogTyping", true);
        string normalText = m_curLineItem.strDialog.Replace("주인공이름", gameData.strPlayerName);

        DialogText.text = string.Empty;
        if (typingSpeedlevel == 1)
        {
            DialogText.text = normalText;
        }
        else
        {
            // When a tap sets isTyping to 1 mid-way, the remaining iterations add nothing and do
            // not wait, so the loop ends within the same frame.
            for (int i = 0; i < normalText.Length; ++i)
            {
                if (isTyping == 0)
                {
                    DialogText.text += normalText[i];
                    yield return new WaitForSeconds(typingSpeed * typingSpeedlevel);
                }
            }
        }

        // Finishing on its own blinks the next button and marks the line as fully shown. Ending
        // after a tap only clears the blink.
        if (isTyping == 0)
        {
            NextBtn.GetComponent<HUAlphaAnimation>().ClearAnimation();
            NextBtn.GetComponent<HUAlphaAnimation>().AddAlphaAnimation(0f, 0f, 1f, 0.3f);
            NextBtn.GetComponent<HUAlphaAnimation>().AddAlphaAnimation(0f, 1f, 0f, 0.3f);
            NextBtn.GetComponent<HUAlphaAnimation>().AddAlphaAnimation(0f, 0f, 1f, 0.3f);
            isTyping = 1;
        }
        else
        {
            NextBtn.GetComponent<HUAlphaAnimation>().ClearAnimation();
        }

        SetAutoPlayFlag("DIalogTyping", false);
    }

    /// <summary>
    /// Jumps to an ending line of CheckEndingItems[a_endingType - 1]. Types 5 and below go to the
    /// happy ending; higher types pick the normal or bad line by a love point test. The line counts
    /// as a handled dev action.
    /// </summary>
    private void ShowEnding(int a_endingType)
    {
        CheckEndingItem[] items = ResManager.shared().CheckEndingItems;

        if (a_endingType <= 5)
        {
            ShowDialog(items[a_endingType - 1].nLineHappyEnding);
        }
        else
        {

            if (gameData.GetLovePoint(a_endingType, true) >= items[a_endingType - 1].nLineNormalEnding)
            {
                ShowDialog(items[a_endingType - 1].nLineNormalEnding);
            }
            else
            {
                ShowDialog(items[a_endingType - 1].nLineBadEnding);
            }
        }

        bDevActionProcessed = true;
    }

    //버튼 열기/닫기
    public void ShowBtns()
    {
        // Plays the closing animation when the buttons are open and the opening one otherwise. The
        // animator is enabled before opening.
        StopAutoSkip();
        if (isShowBtns)
        {
            isShowBtns = false;
            Btns.GetComponent<Animator>().Play("InGameBtnAnimBack");
        }
        else
        {
            isShowBtns = true;
            Btns.GetComponent<Animator>().enabled = true;
            Btns.GetComponent<Animator>().Play("InGameBtnAnim");
        }
    }

    //전체 화면
    public void ShowFullScreen()
    {
        StopAutoSkip();
        // Full screen is refused while choices are visible, so the answers cannot be hidden.
        if (!SelectObj.activeSelf)
        {
            PlayerStanding.SetActive(false);
            Dialog.SetActive(false);
            Topbar.SetActive(false);
            Btns.SetActive(false);
            FullBtn.SetActive(true);
        }
    }

    //전체 화면 나오기
    public void UnShowFullScreen()
    {
        FullBtn.SetActive(false);
        PlayerStanding.SetActive(true);
        Dialog.SetActive(true);
        Topbar.SetActive(true);
        Btns.SetActive(true);
    }

    //옵션창
    public void ShowOptionPopup()
    {
        // Loads the sliders from the saved options and highlights the saved typing level. Example:
        // level 2 gives button 1 SpeedSprites[6] and the others their normal sprites.
        StopAutoSkip();
        OptionPopup.SetActive(true);
        BGMBar.value = m_appData.option.BGMVolume;
        VoiceBar.value = m_appData.option.VoiceVolume;
        FXBar.value = m_appData.option.EffectVolume;

        typingSpeedlevel = DataManager.GetInt("TYTPING_SPEED", 2);

        for (int i = 0; i < TypingLevelBtns.Length; ++i)
        {
            if (i + 1 == typingSpeedlevel)
            {
                TypingLevelBtns[i].GetComponent<Button>().image.sprite = SpeedSprites[i + 5];
            }
            else
            {
                TypingLevelBtns[i].GetComponent<Button>().image.sprite = SpeedSprites[i];
            }
        }
    }

    public void UnShowOptionPopup()
    {
        OptionPopup.SetActive(false);
    }

    //타이핑 속도 설정
    public void SetTypingLevel(int a_level)
    {
        // Ignored while a speed test is running, so tests never overlap. The new level is saved at
        // once and shown in the sample text.
        if (!isTest)
        {
            isTest = true;
            typingSpeedlevel = a_level;

            for (int i = 0; i < TypingLevelBtns.Length; ++i)
            {
                if (i + 1 == typingSpeedlevel)
                {
                    TypingLevelBtns[i].GetComponent<Button>().image.sprite = SpeedSprites[i + 5];
                }
                else
                {
                    TypingLevelBtns[i].GetComponent<Button>().image.sprite = SpeedSprites[i];
                }
            }

            DataManager.SetInt("TYTPING_SPEED", typingSpeedlevel);
            StartCoroutine("TestingSpedd");
        }
    }

    /// <summary>
    /// Types the sample sentence at the chosen speed, or shows it at once for level 1. isTest is
    /// cleared when it finishes.
    /// </summary>
    IEnumerator TestingSpedd()
    {
        string testText = "출력 속도 테스트 텍스트 입니다.";
        TestText.text = string.Empty;


        if (typingSpeedlevel == 1)
        {
            TestText.text = testText;
            isTest = false;
        }
        else
        {
            for (int i = 0; i < testText.Length; ++i)
            {
                TestText.text += testText[i];
                yield return new WaitForSeconds(typingSpeed * typingSpeedlevel);
            }

            isTest = false;
        }

    }

    /// <summary>
    /// Fills the hint popup. "HintsBtn" buys item 50000 + hero number, which ShowDialog also
    /// accepts as owning every hint for that hero. "HintBtn" buys only this line's hint through
    /// ShowHint(0, ...). Old listeners are removed first so taps do not stack.
    /// </summary>
    private void ShowHintPopup()
    {
        HintPopup.SetActive(true);
        HintPopup.GetComponentInChildren<Text>().text = Language.GetString("HERO_"+gameData.nHeroIndex+"_NAME") +"가 원하는 답변이 무엇인지\n바로 알 수 있는 힌트를\n구매 하시겠습니까?";
        HintPopup.transform.FindChild("HintsBtn").GetComponent<Button>().onClick.RemoveAllListeners();
        HintPopup.transform.FindChild("HintBtn").GetComponent<Button>().onClick.RemoveAllListeners();
        HintPopup.transform.FindChild("HintsBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            AppManager.current.BuyItem(50000 + heroInfo.nHeroNo, (int)AppManager.BuyItemType.GOLD, (rc, data) => ShowHint(rc), false, false);
        });

        HintPopup.transform.FindChild("HintBtn").GetComponent<Button>().onClick.AddListener(() =>
        {
            ShowHint(0, string.Empty);
        });
    }

    public void UnShowHintPopup()
    {
        HintPopup.SetActive(false);
    }

    //스킵키기마자
    public void SetSkip()
    {
        // Skip and auto-play are not meant to run together, so auto-play is stopped. Each call
        // then toggles skip and its button sprite.
        SetAutoPlay(false);
        UpdateView();

        if(!isSkip)
        {
            isSkip = true;
            StartCoroutine("OnSkip");
            SkipBtn.GetComponent<Button>().image.sprite = SkipSprites[1];
        }
        else
        {
            isSkip = false;    
            SkipBtn.GetComponent<Button>().image.sprite = SkipSprites[0];
        }
    }

    /// <summary>
    /// While skip is on, ShowNext runs every 0.1 s; one tick finishes the text and the next
    /// advances. Skip waits at choices because ShowNext does not advance while they are shown, and
    /// SelectAnswer turns skip off.
    /// </summary>
    IEnumerator OnSkip()
    {
        while(isSkip)
        {
            yield return new WaitForSeconds(0.1f);
            ShowNext();
        }
    }

    /// <summary>
    /// Each volume setter writes the slider value into the options, saves it under its key and
    /// applies it to the matching SoundManager source.
    /// </summary>
    public void SetBGMVolume()
    {
        m_appData.option.BGMVolume = BGMBar.value;
        DataManager.SetFloat("BGM_VALUE", m_appData.option.BGMVolume);
        SoundManager.current.BGM.volume = BGMBar.value;
    }

    public void SetVoiceVolume()
    {
        m_appData.option.VoiceVolume = VoiceBar.value;
        DataManager.SetFloat("VOICE_VALUE", m_appData.option.VoiceVolume);
        SoundManager.current.Voice.volume = VoiceBar.value;
    }

    public void SetFXVolume()
    {
        m_appData.option.EffectVolume = FXBar.value;
        DataManager.SetFloat("EFFECT_VALUE", m_appData.option.EffectVolume);
        SoundManager.current.Effect.volume = FXBar.value;
    }

    public void OnFXSample()
    {
    }

    public void OnVoiceSample()
    {
        SoundManager.current.PlayLobbyVoice(-1);
    }

    /// <summary>
    /// Handles numbered effect comments and branch comments on the current line. Only the first
    /// matching number runs, so order matters. "연출1" excludes comments that contain "10" or "11",
    /// which would otherwise match it first.
    /// </summary>
    void CheckEffect()
    {
        if (m_curLineItem.strDevComment.Contains("연출1") && !m_curLineItem.strDevComment.Contains("11") && !m_curLineItem.strDevComment.Contains("10"))
        {
            PlayEffect(Effects[0]);
        }
        else if (m_curLineItem.strDevComment.Contains("연출2"))
        {
            PlayEffect(Effects[1]);
        }
        else if (m_curLineItem.strDevComment.Contains("연출3") )
        {
            PlayEffect(Effects[2]);
        }
        else if (m_curLineItem.strDevComment.Contains("연출4"))
        {
            PlayEffect(Effects[3]);
        }
        else if (m_curLineItem.strDevComment.Contains("연출5"))
        {
            PlayEffect(Effects[4]);
        }
        else if (m_curLineItem.strDevComment.Contains("연출6"))
        {
            PlayEffect(Effects[5]);
        }
        else if (m_curLineItem.strDevComment.Contains("연출7"))
        {
            PlayEffect(Effects[7]);
        }
        else if (m_curLineItem.strDevComment.Contains("연출8"))
        {
            if (m_curLineItem.strDevComment.Contains("1"))
            {
                OnEarthquake();
            }
            else
            {
                OnEarthquake(8);
            }
        }
        else if (m_curLineItem.strDevComment.Contains("연출9"))
        {
            PlayEffect(Effects[8]);
        }

        else if (m_curLineItem.strDevComment.Contains("연출10"))
        {

        }

        else if (m_curLineItem.strDevComment.Contains("연출11"))
        {
            // The past-scene overlay scales PastBG like the background and turns on Effects[10].
            // ShowDialog hides it on the next line that has no dev comment.
            PastBG.localScale = new Vector3( m_appData.appValue.fSprRenScaleBG, m_appData.appValue.fSprRenScaleBG, m_appData.appValue.fSprRenScaleBG);
            //단타 -> 연출
            Effects[10].SetActive(true);
        }

        else if (m_curLineItem.strDevComment.Contains("호감도 상승 팝업") )
        {
            // On scene 14 outside replays this adds 30 points to the buffer. The line then jumps
            // to 9999, which ends the scene when that line does not exist.
            if (heroInfo.nScene == 14 && !m_appData.game.isReplay)
            {
                m_nTmpAddLovePoint[heroInfo.nHeroNo - 1] += 30;
            }

            m_curLineItem.nNextDialog = 9999;            
        }

        if (m_curLineItem.strDevComment.Contains("커플룩"))
        {
            string[] cmd = m_curLineItem.strDevComment.Split('`');
            isTyping = 0;
            if (DataManager.shared().appData.user.HasItem(31000 + (heroInfo.nHeroNo)))
            {
                m_curLineItem.nNextDialog = int.Parse(cmd[2]);
            }
            else
            {
                m_curLineItem.nNextDialog = int.Parse(cmd[3]);
            }

        }
        else if (m_curLineItem.strDevComment.Contains("테스트"))
        {
            string[] cmd = m_curLineItem.strDevComment.Split('`');
            isTyping = 0;
            if (gameData.nAttractionPoint >= int.Parse(cmd[1]))
            {
                m_curLineItem.nNextDialog = int.Parse(cmd[2]);
                m_nTmpAddLovePoint[m_appData.game.nHeroIndex - 1] += int.Parse(cmd[4]);
            }
            else
            {
                m_curLineItem.nNextDialog = int.Parse(cmd[3]);
            }
        }

        else if (m_curLineItem.strDevComment.Contains("엔딩") )
        {
            string[] cmd = m_curLineItem.strDevComment.Split('`');
            isTyping = 0;


            if (heroInfo.nLovePoint >= int.Parse(cmd[1])) //강제로 해피엔딩 시키기
            {
                m_curLineItem.nNextDialog = int.Parse(cmd[2]);
            }
            else
            {
                m_curLineItem.nNextDialog = int.Parse(cmd[3]);
            }
        }
    }

    void ShowPointEffect()
    {
        SoundManager.current.PlayLovePoint10Effect();

        // The love effect is created without a parent at a scale of 0.2.
        GameObject LoveObj = Instantiate(PlusEffect);
        LoveObj.transform.localPosition = Vector2.zero;
        LoveObj.transform.localScale = new Vector3(0.2f, 0.2f, 1);
    }


    //엔딩화면
    void CheckEnding()
    {
        // After scene 20 the route starts over at scene 2 with love points reset. A total of 170
        // or more first shows the ending reward. Example: finishing scene 20 moves nScene to 21,
        // which triggers the reset.
        if (heroInfo.nScene > 20)
        {
            if (heroInfo.nLovePoint >= 170)
            {
                SuperView.current.PushEndingrewardPopup();
            }
            heroInfo.nLovePoint = 0;
            heroInfo.nScene = 2;
        }
    }

    //버튼 누르면 자동진행/스킵 중지
    private void StopAutoSkip()
    {
        // Any other button cancels skip and auto-play before acting.
        if (isSkip)
        {
            SetSkip();
        }
        SetAutoPlay(false);
    }
}
