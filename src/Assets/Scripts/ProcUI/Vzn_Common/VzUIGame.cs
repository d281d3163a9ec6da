using UnityEngine;
using UnityEngine.UI;
using System;
using System.Runtime.InteropServices;
using TMPro;
#if ENABLE_UNITYADS
using UnityEngine.Advertisements;
#endif
#if SUPPORT_ADMOB
using GoogleMobileAds.Api;
#endif

public class VzUIGame : HView
{
    public VzNovelSerialItem novelSerialItem = null;
	public int novelStartLine = -1;

	public static bool	DEBUG_MODE = false;

	public RectTransform			TransBannerShift;

	public HTranslateAnimation		m_aniTransStage = null;
	public HAlphaAnimation			m_aniAlphaStage = null;
	public HScaleAnimation			m_aniScaleStage = null;

	public Sprite					EmptySprite = null;

    public VzActor					m_objVzActor = null;
	public Transform				m_transVzActors = null;
	public GameObject               m_objMessageBar = null;
    public TextMeshProUGUI          m_textMessageBarName = null;
    public TextMeshProUGUI          m_textMessageBarMessage = null;
    public HButton                  m_btnMessageBarNext = null;
    public HButton                  m_btnShowMessageBar = null;
    public HButton                  m_btnCaptureBG = null;
	public HButton					m_btnLeave = null;
    public HButton                  m_btnBack = null;
    public SpriteRenderer			m_sprRenSpeechBox = null;
    public GameObject               m_objSelectBar = null;
    public GameObject[]             m_objSelectBarItems = null;
    public HButton[]				m_btnSelectBar = null;
    public TextMeshProUGUI[]		m_textSelectBarMessage = null;

    public GameObject				m_objStage = null;
	public SpriteRenderer			m_sprBG = null;
	public HAlphaAnimation			m_aniAlphaBG = null;    
    public VzActor[]				m_VzActors = null;
    public VzActor[]				m_Extras = null;

	VzStoryData						m_playingStoryData	= null;
	int								m_nPlayingBGMIndex	= -1;
	int								m_nCurBGIndex		= -1;
	int								m_nCurScene			= -1;
	int								m_nChangingBGIndex	= -1;
	float							m_fChangingBGDuration = 0.5f;

	VzStoryData.StoryItem			m_curStoryItem		= null;
	VzStoryData.StoryItem			m_lastProcessedItem = null;
	bool							m_bEnding			= false;	

	public static VzUIGame current = null;
	VzDataManager.AppData			m_appData			= null;

    bool[]							m_bVzActorVisible	= null;
    bool[]							m_bExtraVisible = null;

    float							m_fNextButtonDelay	= 0;
	#region UNITY

	void Awake()
    {
		m_appData = VzDataManager.shared().appData;
		current = this;
		InitCanvas();
    }

    void Start()
    {		
		OnInit();
    }

    void FixedUpdate()
    {
        if(m_fNextButtonDelay > 0) {
            m_fNextButtonDelay             -= Time.fixedDeltaTime;
        }
    }

    void OnDestroy()
    {
		if(current == this)
		   current = null; 
    }
	#endregion

	void OnInit()
	{
		m_btnMessageBarNext.SetCallbackFunc(null, null, OnBtnMessageBarNext);
        m_btnShowMessageBar.SetCallbackFunc(null, null, OnBtnShowMessageBar);
        m_btnCaptureBG.SetCallbackFunc(null, null, OnBtnCaptureBG);
		m_btnLeave.SetCallbackFunc(null, null, OnBtnBack);
		m_btnBack.SetCallbackFunc(null, null, OnBtnBack);
        m_btnMessageBarNext.SetButtonSoundOn(false);

		for(int i=0;i<m_btnSelectBar.Length;++i) {
			m_btnSelectBar[i].SetCallbackFunc(null, null, OnBtnSelectBar);
			m_btnSelectBar[i].SetArgument(i);
		}

		if(DataManager.shared().appData.user.bBannerOff == false) {
			TransBannerShift.localPosition = new Vector3(0, HString.ToAtof(DataManager.shared().appData.appValue.strAdmobBannerHeight, 0f), 0);
		}else {
			TransBannerShift.localPosition = new Vector3(0, 0, 0);
		}

        OnInitGame();
	}

	public override bool OnBtnEscape()
	{
		SuperView.current.PushPopupAlert(VzLanguage.GetString(58), OnBtnBackResult, VzLanguage.GetString(59), VzLanguage.GetString(60));
        return false;
    }

    public void OnBtnBack()
    {
        SuperView.current.PushPopupAlert(VzLanguage.GetString(58), OnBtnBackResult, VzLanguage.GetString(59), VzLanguage.GetString(60));
    }

	void OnBtnBackResult(int a_nResult, System.Object a_objArg) 
	{		
		if(a_nResult == 0) {
			OnPopView();
		}
	}

    void OnBtnMessageBarNext()
    {
        if(m_fNextButtonDelay > 0) {
            return;
        }
		OnNextStep();
	}

    void OnBtnShowMessageBar()
    {
        if(m_fNextButtonDelay > 0) {
            return;
        }
        m_btnShowMessageBar.SetVisible(false);
        m_btnCaptureBG.SetVisible(false);
        m_objMessageBar.SetActive(true);
    }

    void OnBtnCaptureBG() 
	{        
        string strFolder =  m_appData.strCaptureDirPath;
        if(strFolder != null && strFolder.Length > 0) {
            string strFileName = novelSerialItem.nNovelNo + "-" + novelSerialItem.nSerialSeqNo + "-" + m_curStoryItem.nLine + ".png";
            HDownloadManager.SaveTextureToStorage(m_sprBG.sprite.texture, strFileName, strFolder);
            NativeManager.CallMediaScanFile(strFolder + "/" + strFileName);
        }else {
            SuperView.current.PushPopupAlert(VzLanguage.GetString(14), null, VzLanguage.GetString(2));
        }
    }
    
    void OnBtnSelectBar(System.Object a_obj) 
	{
		if(a_obj == null) {
			return;
		}
		int nIndex = (int)a_obj;
		int nAdd = m_curStoryItem.nAnswerPoint[nIndex];
		if(nAdd > 0) {
			m_appData.game.nGamePoint[m_curStoryItem.nAnswerPointType[nIndex]] += nAdd;
		}
		OnNextStep(nIndex);
	}

	public void OnAniEarthQuake()
	{
		m_aniTransStage.ClearAnimation();
		m_aniTransStage.AddTranslateAnimation(-0.1f, -0.5f,  0.12f);
		m_aniTransStage.AddTranslateAnimation(0, 1,  0.12f);
		m_aniTransStage.AddTranslateAnimation(0, -1,  0.12f);
		m_aniTransStage.AddTranslateAnimation(0.2f, 1,  0.12f);
		m_aniTransStage.AddTranslateAnimation(0, -1,  0.12f);
		m_aniTransStage.AddTranslateAnimation(0, 1,  0.12f);
		m_aniTransStage.AddTranslateAnimation(0, -1,  0.12f);
		m_aniTransStage.AddTranslateAnimation(-0.2f, 1,  0.12f);
		m_aniTransStage.AddTranslateAnimation(0.1f, -0.5f,  0.12f);
	}

	public void OnAniFlickeringly(int a_nLoop = 4, float a_fDelay = 0.25f, float a_fEndAlpha = 1f)
	{
		m_aniAlphaStage.ClearAnimation();
		m_aniAlphaStage.AddAlphaAnimation(1, 1, 0, 0.01f);
		m_aniAlphaStage.AddAlphaAnimation(0, 0, 1, 0.01f, a_fDelay);
		for(int i=0;i<a_nLoop-1;++i) {
			m_aniAlphaStage.AddAlphaAnimation(1, 1, 0, 0.01f, a_fDelay);
			m_aniAlphaStage.AddAlphaAnimation(0, 0, 1, 0.01f, a_fDelay);
		}
		if(a_fEndAlpha < 1f) {
			m_aniAlphaStage.AddAlphaAnimation(1, 1, a_fEndAlpha, 0.01f, a_fDelay);
		}
	}

	public void OnAniScale()
	{
		m_aniScaleStage.ClearAnimation();
	}


    public void InitGame()
    {
        OnInitGame();
    }
    void OnInitGame()
	{
        DataManager.shared().appData.game.nSceneNo = novelSerialItem.nSerialSeqNo;
        DataManager.shared().appData.game.SaveData(false);

		for(int i=0;i<m_VzActors.Length;++i) {
			if(m_VzActors[i] == null) {
				continue;
			}
			m_VzActors[i].gameObject.SetActive(false);
		}
		for(int i=0;i<m_Extras.Length;++i) {
			if(m_Extras[i] == null) {
				continue;
			}
			m_Extras[i].gameObject.SetActive(false);
		}

		m_playingStoryData = novelSerialItem.storyData;
		
		if(m_playingStoryData.GAME_UI_USE) {

			if(m_playingStoryData.GAME_UI != null && m_playingStoryData.GAME_UI_TEXT_COLOR != null) {
				m_textMessageBarName.color = m_playingStoryData.GAME_UI_TEXT_COLOR[0];
				m_textMessageBarName.fontSharedMaterial.SetColor("_OutlineColor", m_playingStoryData.GAME_UI_TEXT_COLOR_OUTLINE[0]);
				m_textMessageBarMessage.color = m_playingStoryData.GAME_UI_TEXT_COLOR[1];
				m_textMessageBarMessage.fontSharedMaterial.SetColor("_OutlineColor", m_playingStoryData.GAME_UI_TEXT_COLOR_OUTLINE[1]);
				for(int i=0;i<m_textSelectBarMessage.Length;++i) {
					m_textSelectBarMessage[i].color = m_playingStoryData.GAME_UI_TEXT_COLOR[2];
					m_textSelectBarMessage[i].fontSharedMaterial.SetColor("_OutlineColor", m_playingStoryData.GAME_UI_TEXT_COLOR_OUTLINE[2]);
				}
				for(int i=0;i<m_playingStoryData.GAME_UI.Length;++i) {
					if(m_playingStoryData.GAME_UI[i] != null && m_playingStoryData.GAME_UI[i].spriteData != null) {
						int nIndex = i;
						switch(i) {
							case 0: 
							    m_sprRenSpeechBox.sprite = m_playingStoryData.GAME_UI[nIndex].spriteData;
								m_sprRenSpeechBox.transform.localPosition = new Vector3(m_playingStoryData.GAME_UI[nIndex].fPosX, m_playingStoryData.GAME_UI[nIndex].fPosY, 0);
								break;
							case 1:
								for(int k=0;k<m_btnSelectBar.Length;++k) {
                                    m_btnSelectBar[k].SetSpriteNormal(m_playingStoryData.GAME_UI[nIndex].spriteData);
									m_btnSelectBar[k].transform.localPosition = new Vector3(m_playingStoryData.GAME_UI[nIndex].fPosX, m_playingStoryData.GAME_UI[nIndex].fPosY, 0);
								}
								break;
							case 2: 
								for(int k=0;k<m_btnSelectBar.Length;++k) 
								    m_btnSelectBar[k].SetSpriteActive(m_playingStoryData.GAME_UI[nIndex].spriteData);
								break;
							case 3: 
                                m_btnMessageBarNext.SetSpriteNormal(m_playingStoryData.GAME_UI[nIndex].spriteData);
                                m_btnShowMessageBar.SetSpriteNormal(m_playingStoryData.GAME_UI[nIndex].spriteData);
                                m_btnMessageBarNext.transform.localPosition = new Vector3(m_playingStoryData.GAME_UI[nIndex].fPosX, m_playingStoryData.GAME_UI[nIndex].fPosY, 0);
                                m_btnShowMessageBar.transform.localPosition = new Vector3(m_playingStoryData.GAME_UI[nIndex].fPosX, m_playingStoryData.GAME_UI[nIndex].fPosY, 0);
                                break;
							case 4: 
                                m_btnMessageBarNext.SetSpriteActive(m_playingStoryData.GAME_UI[nIndex].spriteData);
                                m_btnShowMessageBar.SetSpriteActive(m_playingStoryData.GAME_UI[nIndex].spriteData);
                                break;
							case 5: 
                                m_btnCaptureBG.SetSpriteNormal(m_playingStoryData.GAME_UI[nIndex].spriteData);
                                break;
							case 6: 
                                m_btnCaptureBG.SetSpriteActive(m_playingStoryData.GAME_UI[nIndex].spriteData);
                                break;
							case 7: 
							     m_btnLeave.SetSpriteNormal(m_playingStoryData.GAME_UI[nIndex].spriteData);
								m_btnLeave.transform.localPosition = new Vector3(m_playingStoryData.GAME_UI[nIndex].fPosX, m_playingStoryData.GAME_UI[nIndex].fPosY, 0);
								break;
							case 8: 
							     m_btnLeave.SetSpriteActive(m_playingStoryData.GAME_UI[nIndex].spriteData);
							    break;
						}
					}
				}
			}
		}
        #if UNITY_EDITOR
        if(DEBUG_MODE) {
            m_btnShowMessageBar.SetVisible(true);
            m_btnMessageBarNext.SetVisible(true);
        }
        #endif

		m_appData.game.Init(m_playingStoryData.ENDING_HAPPY_NEED_POINT.Length);
		if(novelStartLine > 0) {
			m_appData.game.nStoryStep = novelStartLine;
		}
		if(m_appData.game.nStoryStep < 1 || m_playingStoryData.storyItem.StoryTree.Get(m_appData.game.nStoryStep) == null) {
			m_appData.game.nStoryStep = novelSerialItem.storyData.storyItem.StoryItems[0].nLine;
		}
		m_appData.game.strGameNickname = m_playingStoryData.GAME_DEFAULT_NICKNAME;
		if(m_appData.game.strGameNickname.Length < 1) {
			m_appData.game.strGameNickname = VzLanguage.GetString(61);
		}
        
        m_VzActors = new VzActor[m_playingStoryData.ACTOR.Length];
		m_Extras = new VzActor[m_playingStoryData.EXTRA.Length];
		for(int i=0;i<m_VzActors.Length;++i) {
			m_VzActors[i] = null;
		}
		for(int i=0;i<m_Extras.Length;++i) {
			m_Extras[i] = null;
		}
		m_bVzActorVisible = new bool[m_VzActors.Length];
		m_bExtraVisible = new bool[m_Extras.Length];
		for(int i=0;i<m_bVzActorVisible.Length;++i) {
			m_bVzActorVisible[i] = false;
		}
		for(int i=0;i<m_bExtraVisible.Length;++i) {
			m_bExtraVisible[i] = false;
		}

		m_curStoryItem = m_playingStoryData.storyItem.GetLineItem(m_appData.game.nStoryStep);

		UpdateView();
	}

	public void SetStoryItem(int a_nLine)
	{
		m_appData.game.nStoryStep = a_nLine;
		m_curStoryItem = m_playingStoryData.storyItem.GetLineItem(m_appData.game.nStoryStep);
		UpdateView();
	}

	public void UpdateView() 
	{			
		OnProcessStoryItem();
	}

	void OnProcessStoryItem()
	{
		if(m_curStoryItem == null || m_lastProcessedItem == m_curStoryItem || m_bEnding == true) {
			return;
		}

		m_nCurScene = m_curStoryItem.nScene;

		//Actor 이미지 변경		
		m_sprBG.color = new Color(1, 1, 1, 1);
		for(int i=0;i<m_bVzActorVisible.Length;++i) {
			m_bVzActorVisible[i] = false;
		}
		for(int i=0;i<m_bExtraVisible.Length;++i) {
			m_bExtraVisible[i] = false;
		}

		float[]								fPosxType = new float[m_curStoryItem.nVzActor.Length];
		int[]								nOrderz = new int[m_curStoryItem.nVzActor.Length];
		if(m_curStoryItem.nVzActor.Length == 1) {
			fPosxType[0] = 0;
			nOrderz[0] = 0;
		}else if(m_curStoryItem.nVzActor.Length == 2) {
			fPosxType[0] = -1.2f;
			fPosxType[1] = 1.2f;
			nOrderz[0] = 0;
			nOrderz[1] = 0;		
		}else if(m_curStoryItem.nVzActor.Length == 3) {
			fPosxType[0] = -1.2f;
			fPosxType[1] = 0;
			fPosxType[2] = 1.2f;
			nOrderz[0] = 0;
			nOrderz[1] = 100;
			nOrderz[2] = 0;
		}

		for(int i=0;i<m_curStoryItem.nVzActor.Length;++i) 
		{
			if(m_curStoryItem.nVzActor[i] < 0) {
				continue;
			}
			if(m_curStoryItem.nVzActor[i] < 1000) {
				int nActorIndex = m_curStoryItem.nVzActor[i];
				if(m_playingStoryData.ACTOR[nActorIndex] != null) {
					m_bVzActorVisible[nActorIndex] = true;

					if(m_VzActors[nActorIndex] == null) {
						m_VzActors[nActorIndex] = GameObject.Instantiate(m_objVzActor);
						m_VzActors[nActorIndex].name = "VzActor" + nActorIndex;
						m_VzActors[nActorIndex].actorItem = m_playingStoryData.ACTOR[nActorIndex];
						m_VzActors[nActorIndex].gameObject.SetActive(false);
						m_VzActors[nActorIndex].transform.SetParent(m_transVzActors);
						m_VzActors[nActorIndex].transform.localScale = new Vector3(DataManager.shared().appData.appValue.fSprRenScaleActor, DataManager.shared().appData.appValue.fSprRenScaleActor, DataManager.shared().appData.appValue.fSprRenScaleActor);
						m_VzActors[nActorIndex].SprRenBody.transform.localPosition = new Vector3(m_playingStoryData.ACTOR[nActorIndex].Body.fPosX, m_playingStoryData.ACTOR[nActorIndex].Body.fPosY, 0);
						if(m_playingStoryData.ACTOR[nActorIndex].Body.spriteData != null) {
							m_VzActors[nActorIndex].SprRenBody.sprite = m_playingStoryData.ACTOR[nActorIndex].Body.spriteData;
						}else {
							ResManager.LoadSpriteItem itemSprite = ResManager.shared().LoadSprite(m_playingStoryData.ACTOR[nActorIndex].Body.strResName);
							if(itemSprite != null) {
								m_VzActors[nActorIndex].SprRenBody.sprite = itemSprite.sprite;
							}
						}
						if(m_playingStoryData.ACTOR[nActorIndex].Acc != null && m_playingStoryData.ACTOR[nActorIndex].Acc.strResName.Length > 10) {
							m_VzActors[nActorIndex].SprRenAcc.gameObject.SetActive(true);
							m_VzActors[nActorIndex].SprRenAcc.transform.localPosition = new Vector3(m_playingStoryData.ACTOR[nActorIndex].Acc.fPosX, m_playingStoryData.ACTOR[nActorIndex].Acc.fPosY, 0);
							m_VzActors[nActorIndex].SprRenAcc.sortingOrder = m_playingStoryData.ACTOR[nActorIndex].nAccOrder;
							if(m_playingStoryData.ACTOR[nActorIndex].Acc.spriteData != null) {
								m_VzActors[nActorIndex].SprRenAcc.sprite = m_playingStoryData.ACTOR[nActorIndex].Acc.spriteData;
							}else {
								ResManager.LoadSpriteItem itemSprite = ResManager.shared().LoadSprite(m_playingStoryData.ACTOR[nActorIndex].Acc.strResName);
								if(itemSprite != null) {
									m_VzActors[nActorIndex].SprRenAcc.sprite = itemSprite.sprite;
								}
							}
						}
					}
                    m_VzActors[nActorIndex].transform.localPosition = new Vector3(fPosxType[i], m_VzActors[nActorIndex].transform.localPosition.y, m_VzActors[nActorIndex].transform.localPosition.z);
					m_VzActors[nActorIndex].SetSpriteOrder(nOrderz[i]);

					int nEmoType = m_curStoryItem.nFace[i];

					if(m_playingStoryData.ACTOR[nActorIndex].Face[nEmoType] != null) {
						m_VzActors[nActorIndex].SprRenFace.transform.localPosition = new Vector3(m_playingStoryData.ACTOR[nActorIndex].Face[nEmoType].fPosX, m_playingStoryData.ACTOR[nActorIndex].Face[nEmoType].fPosY, 0);
						if(m_playingStoryData.ACTOR[nActorIndex].Face[nEmoType].spriteData != null) {
							m_VzActors[nActorIndex].SprRenFace.sprite = m_playingStoryData.ACTOR[nActorIndex].Face[nEmoType].spriteData;
						}else {
							ResManager.LoadSpriteItem itemSprite = ResManager.shared().LoadSprite(m_playingStoryData.ACTOR[nActorIndex].Face[nEmoType].strResName);
							if(itemSprite != null) {
								m_VzActors[nActorIndex].SprRenFace.sprite = itemSprite.sprite;
							}
						}
					}
				}
			}else if(m_curStoryItem.nVzActor[i] < 10000) {
				int nExtraIndex = m_curStoryItem.nVzActor[i] - 1000;
				if(m_playingStoryData.EXTRA[nExtraIndex] != null) {
					m_bExtraVisible[nExtraIndex] = true;

					if(m_Extras[nExtraIndex] == null) {
						m_Extras[nExtraIndex] = Instantiate(m_objVzActor);
						m_Extras[nExtraIndex].name = "Extra" + nExtraIndex;
						m_Extras[nExtraIndex].gameObject.SetActive(false);
						m_Extras[nExtraIndex].transform.SetParent(m_transVzActors);
						m_Extras[nExtraIndex].transform.localScale = new Vector3(DataManager.shared().appData.appValue.fSprRenScaleActor, DataManager.shared().appData.appValue.fSprRenScaleActor, DataManager.shared().appData.appValue.fSprRenScaleActor);
						m_Extras[nExtraIndex].SprRenBody.transform.localPosition = new Vector3(m_playingStoryData.EXTRA[nExtraIndex].fPosX, m_playingStoryData.EXTRA[nExtraIndex].fPosY, 0);
						m_Extras[nExtraIndex].SprRenFace.gameObject.SetActive(false);

						if(m_playingStoryData.EXTRA[nExtraIndex].spriteData != null) {
							m_Extras[nExtraIndex].SprRenBody.sprite = m_playingStoryData.EXTRA[nExtraIndex].spriteData;
						}else {
							ResManager.LoadSpriteItem itemSprite = ResManager.shared().LoadSprite(m_playingStoryData.EXTRA[nExtraIndex].strResName);
							if(itemSprite != null) {
								m_Extras[nExtraIndex].SprRenBody.sprite = itemSprite.sprite;
							}
						}
					}
				}
			}
		}

		for(int i=0;i<m_VzActors.Length;++i) {
			if(m_VzActors[i] == null) {
				continue;
			}
			if(m_bVzActorVisible[i] == true) {
				m_VzActors[i].Show(0.3f);
			}else {
				m_VzActors[i].Hide(0.3f);
			}
		}
		for(int i=0;i<m_Extras.Length;++i) {
			if(m_Extras[i] == null) {
				continue;
			}
			if(m_bExtraVisible[i] == true) {
				m_Extras[i].Show(0.3f);
			}else {
				m_Extras[i].Hide(0.3f);
			}
		}


		
		if(m_curStoryItem.nTalkType > 0) {
			m_objSelectBar.SetActive(true);
            m_btnMessageBarNext.SetVisible(false);
			for(int i=0;i<m_curStoryItem.strAnswer.Length;++i) {
				if(m_curStoryItem.strAnswer[i].Length > 0) {
					m_objSelectBarItems[i].SetActive(true);
					string message = m_curStoryItem.strAnswer[i].Replace(m_playingStoryData.GAME_BEFORE_NICKNAME, m_appData.game.strGameNickname);
					m_textSelectBarMessage[i].text = message;
				}else {
					m_objSelectBarItems[i].SetActive(false);
				}
			}
		}else {
			m_objSelectBar.SetActive(false);
			m_btnMessageBarNext.SetVisible(true);
		}

		//배경 변경
		if(m_curStoryItem.nBG >= 0 && m_nCurBGIndex != m_curStoryItem.nBG) {
			ChangeBG(m_curStoryItem.nBG);
		}

		string strName = m_curStoryItem.strName.Replace(m_playingStoryData.GAME_BEFORE_NICKNAME, m_appData.game.strGameNickname);
		string strText = m_curStoryItem.strTalk.Replace(m_playingStoryData.GAME_BEFORE_NICKNAME, m_appData.game.strGameNickname);
		m_textMessageBarName.text = strName;
		m_textMessageBarMessage.text = strText;

		if(m_curStoryItem.nBGM >= 0 && m_nPlayingBGMIndex != m_curStoryItem.nBGM) {
            m_nPlayingBGMIndex = m_curStoryItem.nBGM;
			PlayBGM(m_curStoryItem.nBGM);
        }
		if(m_curStoryItem.nEffectSound >= 0) {
			PlayEffectSound(m_curStoryItem.nEffectSound);
		}

		//개발용 임시 명령 실행 -----
		if(m_curStoryItem.strExtra != null && m_curStoryItem.strExtra.Length > 0) {
			ProcessDevAction(m_curStoryItem.strExtra);
		}

		m_lastProcessedItem = m_curStoryItem;
		PlayerPrefs.SetInt("NOVEL_LINE_CUR_" + novelSerialItem.nNovelNo + "_" + novelSerialItem.nSerialSeqNo, m_curStoryItem.nLine);
		PlayerPrefs.Save();

		ResManager.shared().ClearUsedCache(m_lastProcessedItem.nLine);
	}


	
	void OnNextStep(int a_nSelectedAnswer = -1)
	{
		if(a_nSelectedAnswer >= 0) {
			if(m_curStoryItem != null && m_curStoryItem.nAnswerGotoLine[a_nSelectedAnswer] > 0) {
				m_appData.game.nStoryStep = m_curStoryItem.nAnswerGotoLine[a_nSelectedAnswer];
			}else if(m_curStoryItem != null && m_curStoryItem.nGoToLine > 0) {
				m_appData.game.nStoryStep =  m_curStoryItem.nGoToLine;
			}else {
				m_appData.game.nStoryStep = m_appData.game.nStoryStep + 1;
			}
		}else if(m_curStoryItem != null) {
			if(m_curStoryItem.nGoToLine > 0) {
				m_appData.game.nStoryStep =  m_curStoryItem.nGoToLine;
			}else if(m_curStoryItem.nGoToLine < 0) {//해피앤딩일 때
				int nHappyEndingIndex = -1;
				int nMaxVal = -1;
				int[] nTotalPoints = m_appData.game.GetTotalPoint(novelSerialItem.nNovelNo, novelSerialItem.nSerialSeqNo);
				if(novelSerialItem.nStoryNo > 0 && novelSerialItem.nStoryNo <= m_playingStoryData.ENDING_HAPPY_NEED_POINT.Length) {
					int nEndingIndex = novelSerialItem.nStoryNo - 1;
					if(nTotalPoints != null && nTotalPoints[nEndingIndex] >= m_playingStoryData.ENDING_HAPPY_NEED_POINT[nEndingIndex]) {
						//이용자가 계획해서 진행해 엔딩별 목표 점수를 획득했으면
						nHappyEndingIndex = nEndingIndex;
					}
				}else {
					for(int i=0;i<m_playingStoryData.ENDING_HAPPY_NEED_POINT.Length;++i) {
						if(m_playingStoryData.ENDING_HAPPY_NEED_POINT[i] < 1 || m_playingStoryData.ENDING_HAPPY_GOTO_LINE[i] < 1 || m_playingStoryData.ENDING_SAD_GOTO_LINE[i] < 1) {
							continue;
						}
						if(nTotalPoints[i] >= m_playingStoryData.ENDING_HAPPY_NEED_POINT[i] && nTotalPoints[i] - m_playingStoryData.ENDING_HAPPY_NEED_POINT[i] > nMaxVal) {
							nHappyEndingIndex = i;
							nMaxVal = nTotalPoints[i] - m_playingStoryData.ENDING_HAPPY_NEED_POINT[i];
						}
					}
				}

				if(nHappyEndingIndex >= 0) {
					m_appData.game.nStoryStep = m_appData.game.nStoryStep + 1;
				}else {
					m_appData.game.nStoryStep = Math.Abs(m_curStoryItem.nGoToLine);
				}
			}else {
				m_appData.game.nStoryStep = m_appData.game.nStoryStep + 1;
			}
		}else {
			m_appData.game.nStoryStep = m_appData.game.nStoryStep + 1;
		}
		m_curStoryItem = m_playingStoryData.storyItem.GetLineItem(m_appData.game.nStoryStep);
		if(m_curStoryItem == null || m_nCurScene >= 0 && m_nCurScene != m_curStoryItem.nScene) {
			m_appData.game.SavePoint(novelSerialItem.nNovelNo, novelSerialItem.nSerialSeqNo);
			OnSceneEnd();
		}else {
			UpdateView();
		}
	}

	void PlayBGM(int a_nBGMIndex) {
		if(m_playingStoryData.BGM[a_nBGMIndex] == null) {
			return;
		}
		if(m_playingStoryData.BGM[a_nBGMIndex].audioClip != null) {
			SoundManager.current.StopBGM();
			SoundManager.current.PlayBGM(m_playingStoryData.BGM[a_nBGMIndex].audioClip);
		}else {
			ResManager.shared().PlayAudioClipBGM(m_playingStoryData.BGM[a_nBGMIndex].strResName);
        }
    }

	void PlayEffectSound(int a_nEffectSoundIndex) {
		if(m_playingStoryData.EFFECT_SOUND[a_nEffectSoundIndex] == null) {
			return;
		}
		if(m_playingStoryData.EFFECT_SOUND[a_nEffectSoundIndex].audioClip != null) {
			SoundManager.current.PlayEffect(m_playingStoryData.EFFECT_SOUND[a_nEffectSoundIndex].audioClip);
		}else {
			ResManager.shared().PlayAudioClipEffect(m_playingStoryData.EFFECT_SOUND[a_nEffectSoundIndex].strResName);
        }
    }
    
    void ChangeBG(int a_nIndex, float a_fDuration = 0.5f)
	{
		if(m_playingStoryData.BG[a_nIndex] == null) {
			return;
		}
		if(m_nChangingBGIndex == a_nIndex) {
			return;
		}

		bool	bKeepMessageBar = true;
	   /*EXTRA_DEV_ACTION:
                <se>
                    <ef>ef_name</ef> - 지원하는 효과 리스트 : eq(impact)
                </se>
		*/
		bool bShowIllust = HString.ParsingXml(m_playingStoryData.BG[a_nIndex].strData, "ILLU").ToAtoi(0) == 1 ? true : false;
		bool bNoAni = HString.ParsingXml(m_playingStoryData.BG[a_nIndex].strData, "NOANI").ToAtoi(0) == 1 ? true : false;
		if(bShowIllust == true) {
			bKeepMessageBar = false;
			m_fNextButtonDelay = 1.5f;
			for(int i=0;i<m_VzActors.Length;++i) {
				if(m_VzActors[i] == null) {
					continue;
				}
				m_VzActors[i].gameObject.SetActive(false);
			}
			for(int i=0;i<m_Extras.Length;++i) {
				if(m_Extras[i] == null) {
					continue;
				}
				m_Extras[i].gameObject.SetActive(false);
			}
		}
        m_objMessageBar.SetActive(bKeepMessageBar);
        m_btnShowMessageBar.SetVisible(!bKeepMessageBar);
        m_btnCaptureBG.SetVisible(!bKeepMessageBar);
        
		if(bNoAni) {
			//즉시변경
			m_nCurBGIndex = a_nIndex;
			SetBG(a_nIndex);
		}else {
			//fade in/out
			m_nChangingBGIndex = a_nIndex;
			if(m_nCurBGIndex < 0) {
				m_fChangingBGDuration = a_fDuration * 2;
				OnChangeBGStep01();
			}else {
				m_fChangingBGDuration = a_fDuration;
				m_aniAlphaBG.AlphaAnimation(1, 1, 0, m_fChangingBGDuration, 0, OnChangeBGStep01);
			}
		}
    }
    void OnChangeBGStep01()
    {
        SetBG(m_nChangingBGIndex);
		m_nCurBGIndex = m_nChangingBGIndex;
        m_aniAlphaBG.AlphaAnimation(0, 0, 1, m_fChangingBGDuration, 0, OnChangeBGStep02);
    }
	void SetBG(int a_nIndex) {
		if(a_nIndex < 0 || a_nIndex >= m_playingStoryData.BG.Length) {
			return;
		}
		if(m_playingStoryData.BG[a_nIndex] == null) {
			return;
		}
        m_sprBG.sprite = EmptySprite;
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
        
		if(m_playingStoryData.BG[a_nIndex].spriteData != null) 
		{			
			m_sprBG.sprite = m_playingStoryData.BG[a_nIndex].spriteData;
		}else {			
			ResManager.LoadSpriteItem itemSprite = ResManager.shared().LoadSprite(m_playingStoryData.BG[a_nIndex].strResName);
			if(itemSprite != null) {
				m_sprBG.sprite = itemSprite.sprite;
			}
		}
		m_sprBG.transform.localScale = new Vector3(DataManager.shared().appData.appValue.fSprRenScaleBG, DataManager.shared().appData.appValue.fSprRenScaleBG, DataManager.shared().appData.appValue.fSprRenScaleBG);
    }
    void OnChangeBGStep02()
    {
		m_nChangingBGIndex = -1;
    }

	public void OnHappyEnding()
	{
		m_bEnding = true;
	}

	public void OnHappyEndingEnd() 
	{
		OnPopView();
		m_bEnding = false;
	}

	public void OnSadEnding()
	{
		m_bEnding = true;
		m_aniAlphaStage.AlphaAnimation(1, 1, 0, 3, 0, OnSadEndingStep01);
	}

	void OnSadEndingStep01()
	{
		this.Invoke("OnSadEndingStep02", 1f);
	}

	void OnSadEndingStep02()
	{
		SuperView.current.PushPopupAlert(VzLanguage.GetString(62), OnSadEndingStep03, VzLanguage.GetString(2));
	}

	void OnSadEndingStep03(int a_nResult, System.Object a_obj)
	{
		OnPopView();
		m_bEnding = false;
	}

	public void OnSceneEnd()
	{
		if(m_bEnding == true) {
			return;
		}
		PlayerPrefs.SetInt("NOVEL_LINE_CUR_" + novelSerialItem.nNovelNo + "_" + novelSerialItem.nSerialSeqNo, 0);
		if(novelSerialItem.nSerialSeqNo == 4) {
			if(PlayerPrefs.GetInt("REVIEW_POPUP", 0) == 0) {//1회만 appReview 호출
				PlayerPrefs.SetInt("REVIEW_POPUP", 1);
				SuperView.current.PushReviewView();
			}
		}else {			
			DataManager.AppData		appData = DataManager.shared().appData;
			if(appData.appValue.nMovieAdsSceneCount > 0 && appData.user.bBannerOff == false) {
				appData.game.nMovieAdsSceneCountCur ++;
				if(appData.game.nMovieAdsSceneCountCur >= appData.appValue.nMovieAdsSceneCount) {
					appData.game.nMovieAdsSceneCountCur = 0;
					AppManager.current.CallMovieAd(true, false);
				}
			}
		}
		PlayerPrefs.Save();
		
		AppManager.current.OnSceneChanged(novelSerialItem.nSerialSeqNo + 1);
		
		OnPopView();
	}

	void OnPopView()
	{
		if(SoundManager.current != null) {
			SoundManager.current.PlayMainBGM();
		}
		ResManager.shared().ClearCache(true);
		novelSerialItem.DestroyStoryData();
        SuperView.current.PopView(this, true);
	}


	public void ProcessDevAction(string a_strData) 
	{
		if(a_strData == null || a_strData.Length < 1) {
			return;
		}

		//효과
		string strSe = HString.ParsingXml(a_strData, "se").ToString();
		string strEf = HString.ParsingXml(strSe, "ef").ToString();
		switch(strEf) {
			case "eq": OnAniEarthQuake(); break;
		}


		//엔딩체크
		int nCheckending = HString.ParsingXml(a_strData, "checkending").ToAtoi(0);
		if(nCheckending > 0) {//해피앤딩 혹은 배드앤딩 조건체크
			bool bHappyEnding = false;
			int nHappyEndingIndex = -1;
			int nMaxVal = -1;
			int[] nTotalPoints = m_appData.game.GetTotalPoint(novelSerialItem.nNovelNo, novelSerialItem.nSerialSeqNo);
			if(novelSerialItem.nStoryNo > 0 && novelSerialItem.nStoryNo <= m_playingStoryData.ENDING_HAPPY_NEED_POINT.Length) {
				int nEndingIndex = novelSerialItem.nStoryNo - 1;
				nHappyEndingIndex = nEndingIndex;
				if(nTotalPoints != null && nTotalPoints[nEndingIndex] >= m_playingStoryData.ENDING_HAPPY_NEED_POINT[nEndingIndex]) {
					//이용자가 계획해서 진행해 엔딩별 목표 점수를 획득했으면
					bHappyEnding = true;
				}
			}else {
				for(int i=0;i<m_playingStoryData.ENDING_HAPPY_NEED_POINT.Length;++i) {
					if(m_playingStoryData.ENDING_HAPPY_NEED_POINT[i] < 1 || m_playingStoryData.ENDING_HAPPY_GOTO_LINE[i] < 1 || m_playingStoryData.ENDING_SAD_GOTO_LINE[i] < 1) {
						continue;
					}
					if(nTotalPoints[i] >= m_playingStoryData.ENDING_HAPPY_NEED_POINT[i] && nTotalPoints[i] - m_playingStoryData.ENDING_HAPPY_NEED_POINT[i] > nMaxVal) {
						nHappyEndingIndex = i;
						nMaxVal = nTotalPoints[i] - m_playingStoryData.ENDING_HAPPY_NEED_POINT[i];
						bHappyEnding = true;
					}
				}
			}
			if(nHappyEndingIndex >= 0 && nHappyEndingIndex < m_playingStoryData.ENDING_HAPPY_GOTO_LINE.Length) {
				if(bHappyEnding) {
					SetStoryItem(m_playingStoryData.ENDING_HAPPY_GOTO_LINE[nHappyEndingIndex]);
				}else {
					SetStoryItem(m_playingStoryData.ENDING_SAD_GOTO_LINE[nHappyEndingIndex]);
				}
			}else {
				SetStoryItem(m_playingStoryData.ENDING_SAD_GOTO_LINE[0]);
			}
		}

		//happy ending 시작알림, 엔딩 일러스트 이미지 사전로드
		int nHappyEndingStart = HString.ParsingXml(a_strData, "happyendstart").ToAtoi(0);
		if(nHappyEndingStart > 0) {
			int nIndex = nHappyEndingStart - 1;
			ResManager.shared().PrepareSprite(novelSerialItem.storyData.ENDING_ILLUST_URL[nIndex].strResName);
		}

		//happy ending 효과, 게임점수 획득이 필요한 해피앤딩 결과 표시 팝업 트리거
		int nHappyEnding = HString.ParsingXml(a_strData, "happyend").ToAtoi(0);
		if(nHappyEnding > 0) {
			int nIndex = nHappyEnding - 1;
			m_appData.game.ResetPoint(novelSerialItem.nNovelNo, DataManager.shared().appData.appValue.nAppLastScene);
			OnHappyEnding();
			SuperView.current.PushPopupEnding(novelSerialItem, nIndex, OnHappyEndingEnd);
		}
		int nSadEnding = HString.ParsingXml(a_strData, "sadending").ToAtoi(0);
		if(nSadEnding > 0) {
			m_appData.game.ResetPoint(novelSerialItem.nNovelNo, DataManager.shared().appData.appValue.nAppLastScene);
			OnSadEnding();

		}
	}
}
