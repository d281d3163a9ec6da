/*
 * Loads a visual novel's data in two stages. First a settings table fills the actor, extra,
 * background, BGM, effect-sound and UI slot arrays; then one serial's script is parsed into
 * StoryItem lines, which a StoryGroup indexes by line number. InitStoryData starts a chain that
 * moves between worker and main threads: parse the settings, load the serial text, parse the
 * script, then request the sprites and audio clips the lines reference. Only resources for lines
 * before the preload start line are counted and waited for. The caller's callback gets true when
 * those finish, or false if a stage fails.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class VzStoryData {
	/// <summary>
	/// Static and shared by every instance; gates each Debug.Log in this class, including the
	/// per-field mapping checks in StoryItem.
	/// </summary>
	public static bool DEBUG_MODE = false;

	/// <summary>
	/// Smallest number of leading story lines whose resources must load before success is reported;
	/// OnCheckPreDownload resets it to 5 if it is below 1.
	/// </summary>
	public static int PRE_LOAD_LINE_COUNT = 5;
	/// <summary>
	/// Capacities of the lookup arrays the constructor allocates. Settings items carry 1-based
	/// indexes stored at index-1, so an item with index 7 lands in slot 6.
	/// </summary>
	public static int MAX_ACTOR_COUNT = 100;
	public static int MAX_EXTRA_COUNT = 1000;
	public static int MAX_BG_COUNT = 1000;
	public static int MAX_BGM_COUNT = 1000;
	public static int MAX_EFFECT_SOUND_COUNT = 1000;
	public static int MAX_FACE_COUNT = 100;

	/// <summary>
	/// Four choices per line, matching the four-wide column blocks that start at 12, 16, 20 and 24.
	/// </summary>
	public const int MAX_ANSWER_COUNT = 4;
	/// <summary>
	/// Twelve single columns plus four blocks of four answer columns gives 28, all read by
	/// FromDataString.
	/// </summary>
	public const int STORY_ITEM_PARAM_COUNT = 28;
	/// <summary>
	/// Column positions inside StoryItem.m_data; column i is read from the i-th generated tag, so
	/// XML_TALK (7) comes from tag "H".
	/// </summary>
	public const int XML_SCENE_INDEX = 0;
	public const int XML_LINE_INDEX = 1;
	public const int XML_TALK_TYPE = 2;
	public const int XML_BG_INDEX = 3;
	public const int XML_FACE_INDEX = 4;
	public const int XML_ACTOR_INDEX = 5;
	public const int XML_ACTOR_NAME = 6;
	public const int XML_TALK = 7;
	public const int XML_BGM = 8;
	public const int XML_EFFECT_SOUND = 9;
	public const int XML_GO_TO_LINE = 10;
	public const int XML_DEV_COMMENT = 11;
	public const int XML_ANSWER_START_POS = 12;
	public const int XML_ANSWER_GO_TO_LINE_START_POS = 16;
	public const int XML_ANSWER_POINT = 20;
	public const int XML_ANSWER_POINT_TYPE = 24;

	public const float BG_DELAY_AMOUNT = 1.5f;

	/// <summary>
	/// Set from settings item type 1, index 1; OnPreDownloadEnd substitutes a built-in default if
	/// it is still empty.
	/// </summary>
	public string GAME_BEFORE_NICKNAME = string.Empty;
	public string GAME_DEFAULT_NICKNAME = string.Empty;
	/// <summary>
	/// Parallel arrays with one entry per comma-separated ending spec; allocated only when a type
	/// 1, index 3 item is parsed.
	/// </summary>
	public int[] ENDING_HAPPY_NEED_POINT;
	public int[] ENDING_HAPPY_GOTO_LINE;
	public int[] ENDING_SAD_GOTO_LINE;
	public VzPreDataItem[] ENDING_ILLUST_URL;
	/// <summary>
	/// Story lines use actor codes below 1000 as direct indexes here; codes of 1000 and above index
	/// EXTRA at code-1000.
	/// </summary>
	public VzActorItem[] ACTOR;
	public VzPreDataItem[] EXTRA;
	public VzPreDataItem[] BG;
	public VzPreDataItem[] BGM;
	public VzPreDataItem[] EFFECT_SOUND;
	public bool GAME_UI_USE = false;
	/// <summary>
	/// Nine slots filled by settings indexes 101 to 109; allocated on the first such item.
	/// </summary>
	public VzPreDataItem[] GAME_UI;
	/// <summary>
	/// Entry 0 holds the name colour, 1 the talk colour and 2 the selection colour; the outline
	/// array uses the same order.
	/// </summary>
	public Color[] GAME_UI_TEXT_COLOR;
	public Color[] GAME_UI_TEXT_COLOR_OUTLINE;

	public VzNovelSerialItem novelSerialItem = null;

	/// <summary>
	/// GAME_UI and the ending and colour arrays are not allocated here; SetPreData creates them
	/// when their items appear.
	/// </summary>
	public VzStoryData() {
		ACTOR = new VzActorItem[MAX_ACTOR_COUNT];
		EXTRA = new VzPreDataItem[MAX_EXTRA_COUNT];
		BG = new VzPreDataItem[MAX_BG_COUNT];
		BGM = new VzPreDataItem[MAX_BGM_COUNT];
		EFFECT_SOUND = new VzPreDataItem[MAX_EFFECT_SOUND_COUNT];
	}

	StoryGroup m_storyItem = new StoryGroup();

	/// <summary>
	/// Each &lt;item&gt; becomes a VzPreDataItem whose fields come from child tags A to F. nType
	/// picks the target table and nIndex the slot. Does nothing when no serial item has been set.
	/// </summary>
	void SetPreData(string a_strData) {
		if(novelSerialItem == null) return;
		List<HString> data = HString.ParsingXmlAllNodes(a_strData, "item");
		for(int i=0; i<data.Count; i++) {
			HString curItem = data[i];
			VzPreDataItem item = new VzPreDataItem();
			item.nType = curItem.ParsingXml("A").ToAtoi();
			item.nIndex = curItem.ParsingXml("B").ToAtoi();
			item.strData = curItem.ParsingXml("C").ToString();
			item.fPosX = curItem.ParsingXml("D").ToAtof();
			item.fPosY = curItem.ParsingXml("E").ToAtof();
			item.strResName = curItem.ParsingXml("F").ToString();

			// Unescapes angle brackets so strData can hold nested tags such as name, bodyorder,
			// order or use, which later cases read with ParsingXml.
			item.strData = item.strData.Replace("&lt;", "<");
			item.strData = item.strData.Replace("&gt;", ">");

			switch(item.nType) {
			case 1:
				switch(item.nIndex) {
				case 1:			//주인공 전 닉네임
					GAME_BEFORE_NICKNAME = item.strData;
					break;
				case 2:			//기본 주연 닉네임
					GAME_DEFAULT_NICKNAME = item.strData;
					break;
				case 3:			//소설 해피엔딩 데이터
					string[] arEndings = item.strData.Split(',');
					// Splitting an empty string still yields one empty element, so the empty-data
					// case is caught by the Length check and gets one-element arrays of defaults.
					if(item.strData.Length < 1 || arEndings == null || arEndings.Length < 1) {
						ENDING_HAPPY_NEED_POINT = new int[1];
						ENDING_HAPPY_GOTO_LINE = new int[1];
						ENDING_SAD_GOTO_LINE = new int[1];
						ENDING_ILLUST_URL = new VzPreDataItem[1];
					} else {
						ENDING_HAPPY_NEED_POINT = new int[arEndings.Length];
						ENDING_HAPPY_GOTO_LINE = new int[arEndings.Length];
						ENDING_SAD_GOTO_LINE = new int[arEndings.Length];
						ENDING_ILLUST_URL = new VzPreDataItem[arEndings.Length];

						for(int j=0; j<arEndings.Length; j++) {
							string[] arEnding = arEndings[j].Split('-');
							if(arEnding.Length == 4) {
								ENDING_HAPPY_NEED_POINT[j] = HString.ToAtoi(arEnding[0]);
								ENDING_HAPPY_GOTO_LINE[j] = HString.ToAtoi(arEnding[1]);
								ENDING_SAD_GOTO_LINE[j] = HString.ToAtoi(arEnding[2]);
								ENDING_ILLUST_URL[j] = new VzPreDataItem();
								ENDING_ILLUST_URL[j].strResName = arEnding[3];
							}
						}
					}
					break;
				case 100:
					// The UI skin is enabled only when the nested use tag parses to 1; colours are
					// read only in that case.
					GAME_UI_USE = (HString.ParsingXml(item.strData, "use").ToAtoi() == 1)?true:false;
					if(GAME_UI_USE) {
						GAME_UI_TEXT_COLOR = new Color[3];
						GAME_UI_TEXT_COLOR_OUTLINE = new Color[3];
						string strColor = HString.ParsingXml(item.strData, "namecolor").ToString();
						// Colour strings are "r,g,b" or "r,g,b,or,og,ob" in 0 to 255 and are
						// divided by 255, so "255,128,0" becomes (1, 0.502, 0). Three values set
						// only the text colour, and six set the outline too. Slots that are not
						// given keep the default Color.
						if(strColor.Length > 0) {
							string[] arNameColor = strColor.Split(',');
							if(arNameColor.Length >= 3) {
								GAME_UI_TEXT_COLOR[0] = new Color(HString.ToAtof(arNameColor[0])/255f, HString.ToAtof(arNameColor[1])/255f, HString.ToAtof(arNameColor[2])/255f);
							}
							if(arNameColor.Length >= 6) {
								GAME_UI_TEXT_COLOR_OUTLINE[0] = new Color(HString.ToAtof(arNameColor[3])/255f, HString.ToAtof(arNameColor[4])/255f, HString.ToAtof(arNameColor[5])/255f);
							}
						}
						strColor = HString.ParsingXml(item.strData, "talkcolor").ToString();
						if(strColor.Length > 0) {
							string[] arTalkColor = strColor.Split(',');
							if(arTalkColor.Length >= 3) {
								GAME_UI_TEXT_COLOR[1] = new Color(HString.ToAtof(arTalkColor[0])/255f, HString.ToAtof(arTalkColor[1])/255f, HString.ToAtof(arTalkColor[2])/255f);
							}
							if(arTalkColor.Length >= 6) {
								GAME_UI_TEXT_COLOR_OUTLINE[1] = new Color(HString.ToAtof(arTalkColor[3])/255f, HString.ToAtof(arTalkColor[4])/255f, HString.ToAtof(arTalkColor[5])/255f);
							}
						}
						strColor = HString.ParsingXml(item.strData, "selectcolor").ToString();
						if(strColor.Length > 0) {
							string[] arSelectColor = strColor.Split(',');
							if(arSelectColor.Length >= 3) {
								GAME_UI_TEXT_COLOR[2] = new Color(HString.ToAtof(arSelectColor[0])/255f, HString.ToAtof(arSelectColor[1])/255f, HString.ToAtof(arSelectColor[2])/255f);
							}
							if(arSelectColor.Length >= 6) {
								GAME_UI_TEXT_COLOR_OUTLINE[2] = new Color(HString.ToAtof(arSelectColor[3])/255f, HString.ToAtof(arSelectColor[4])/255f, HString.ToAtof(arSelectColor[5])/255f);
							}
						}
					}
					break;
				case 101:
				case 102:
				case 103:
				case 104:
				case 105:
				case 106:
				case 107:
				case 108:
				case 109:
					// Index 101 maps to slot 0 and 109 to slot 8. Fields are re-read from curItem,
					// so the slot holds its own object rather than the item parsed above.
					if(GAME_UI == null) GAME_UI = new VzPreDataItem[9];
					int nIndex = item.nIndex-101;
					GAME_UI[nIndex] = new VzPreDataItem();
					GAME_UI[nIndex].nType = curItem.ParsingXml("A").ToAtoi();
					GAME_UI[nIndex].nIndex = curItem.ParsingXml("B").ToAtoi();
					GAME_UI[nIndex].strData = curItem.ParsingXml("C").ToString();
					GAME_UI[nIndex].fPosX = curItem.ParsingXml("D").ToAtof();
					GAME_UI[nIndex].fPosY = curItem.ParsingXml("E").ToAtof();
					GAME_UI[nIndex].strResName = curItem.ParsingXml("F").ToString();

					GAME_UI[nIndex].strData = GAME_UI[nIndex].strData.Replace("&lt;", "<");
					GAME_UI[nIndex].strData = GAME_UI[nIndex].strData.Replace("&gt;", ">");
					break;
				}
				break;
			case 2:
				// Cases 2, 11 and 3 each create the actor on first reference, so body, accessory
				// and face items may arrive in any order. Name and bodyorder come from tags nested
				// in strData.
				int nActorIndex = item.nIndex-1;
				if(nActorIndex >= 0) {
					if(ACTOR[nActorIndex] == null) {
						ACTOR[nActorIndex] = new VzActorItem();
						ACTOR[nActorIndex].nVzActorIndex = nActorIndex;
					}
					ACTOR[nActorIndex].Name = HString.ParsingXml(item.strData, "name").ToString();
					ACTOR[nActorIndex].nBodyOrder = HString.ParsingXml(item.strData, "bodyorder").ToAtoi();
					ACTOR[nActorIndex].Body = item;
				}
				break;
			case 11:
				int nActorAccIndex = item.nIndex-1;
				if(nActorAccIndex >= 0) {
					if(ACTOR[nActorAccIndex] == null) {
						ACTOR[nActorAccIndex] = new VzActorItem();
						ACTOR[nActorAccIndex].nVzActorIndex = nActorAccIndex;
					}
					ACTOR[nActorAccIndex].nAccOrder = HString.ParsingXml(item.strData, "order").ToAtoi();
					ACTOR[nActorAccIndex].Acc = item;
				}
				break;
			case 3:
				int nFaceActorIndex = item.nIndex-1;
				if(nFaceActorIndex >= 0) {
					if(ACTOR[nFaceActorIndex] == null) {
						ACTOR[nFaceActorIndex] = new VzActorItem();
						ACTOR[nFaceActorIndex].nVzActorIndex = nFaceActorIndex;
					}
					// A face item's strData holds a 1-based face number. For example, nIndex 2
					// with strData "3" stores the item at ACTOR[1].Face[2].
					item.nData = HString.ToAtoi(item.strData);
					int nFaceIndex = item.nData-1;
					if(nFaceIndex >= 0) {
						ACTOR[nFaceActorIndex].Face[nFaceIndex] = item;
					}
				}
				break;
			case 4:
				// Cases 4 to 7 store the item at index-1; items with an index of 0 or below are
				// dropped.
				int nExtraIndex = item.nIndex-1;
				if(nExtraIndex >= 0) {
					EXTRA[nExtraIndex] = item;
				}
				break;
			case 5:
				int nBGIndex = item.nIndex-1;
				if(nBGIndex >= 0) {
					BG[nBGIndex] = item;
				}
				break;
			case 6:
				int nBGMIndex = item.nIndex-1;
				if(nBGMIndex >= 0) {
					BGM[nBGMIndex] = item;
				}
				break;
			case 7:
				int nSoundIndex = item.nIndex-1;
				if(nSoundIndex >= 0) {
					EFFECT_SOUND[nSoundIndex] = item;
				}
				break;
			}
		}
	}

	public StoryGroup storyItem {
		get { return m_storyItem; }
	}

	CallbackFuncBool m_cbInitStoryData = null;
	int m_nPreloadStartLine = 0;

	/// <summary>
	/// m_nPreDownloadCount counts requests issued with a completion callback, and m_nPreDownloadCur
	/// counts callbacks received. m_bPreDownloadEnded makes OnPreDownloadEnd run at most once.
	/// </summary>
	int m_nPreDownloadCount = 0;
	int m_nPreDownloadCur = 0;
	bool m_bPreDownloadEnded = false;

	/// <summary>
	/// Returns false at once, without calling the callback, if either argument is null. Otherwise
	/// it returns true and the real outcome arrives later through the callback. Settings text is
	/// loaded by novel number and parsed on a worker thread.
	/// </summary>
	public bool InitStoryData(VzNovelSerialItem a_novelSerialItem, CallbackFuncBool a_cbInitStoryData, int a_nPreLoadStartLine) {
		if(a_novelSerialItem == null || a_cbInitStoryData == null) return false;
		novelSerialItem = a_novelSerialItem;
		m_cbInitStoryData = a_cbInitStoryData;
		m_nPreloadStartLine = a_nPreLoadStartLine;
		if(DEBUG_MODE) Debug.Log("InitStoryData => " + DataManager.shared().appData.appValue.strVizuNovelNo);

		string strData = ResManager.shared().LoadText(DataManager.shared().appData.appValue.strVizuNovelNo);
		HProcManager.RunInThread(OnSetPreDataInThread, strData, 0f, 0, "none");

		return true;
	}

	/// <summary>
	/// Runs on a worker thread, then hands control back to the main thread to load the serial text.
	/// </summary>
	void OnSetPreDataInThread(object a_obj) {
		string strData = (string)a_obj;
		SetPreData(strData);
		HProcManager.RunOnMainThread(OnSetPreDataEnd, 0f, 0, "none");
	}

	/// <summary>
	/// The serial text key is the novel number, a dash and the serial sequence number, e.g. novel
	/// "N" serial 3 gives "N-3". Parsing then moves to a worker thread.
	/// </summary>
	void OnSetPreDataEnd() {
		if(novelSerialItem != null) {
			string strData = ResManager.shared().LoadText(DataManager.shared().appData.appValue.strVizuNovelNo + "-" + novelSerialItem.nSerialSeqNo);
			m_storyItem.strOriginData = strData;
			HProcManager.RunInThread(OnInitStoryDataInThread, 0f, 0, "none");
		} else {
			m_cbInitStoryData(false);
		}
	}

	/// <summary>
	/// Takes downloaded bytes as UTF-8 script text. A failed, null or empty download reports false
	/// through the callback.
	/// </summary>
	void OnDownloadSerialDataEnd(HDownloadManager.HFileItem a_fileItem) {
		if(a_fileItem != null && a_fileItem.bDownloadSuccess && a_fileItem.bytes != null && a_fileItem.bytes.Length > 0) {
			if(DEBUG_MODE) Debug.Log("OnDownloadSerialDataEnd : download bytes => " + a_fileItem.bytes.Length);
			m_storyItem.strOriginData = System.Text.Encoding.UTF8.GetString(a_fileItem.bytes);
			HProcManager.RunInThread(OnInitStoryDataInThread, 0f, 0, "none");
		} else {
			m_cbInitStoryData(false);
		}
	}

	/// <summary>
	/// On success the preload requests are issued directly from this worker thread; only the
	/// failure report is posted back to the main thread.
	/// </summary>
	void OnInitStoryDataInThread() {
		bool bResult = m_storyItem.Init();
		if(bResult) {
			OnCheckPreDownload();
		} else {
			HProcManager.RunOnMainThread(OnInitStoryDataEndFailed, 0f, 0, "none");
		}
	}

	/// <summary>
	/// Posted to the main thread by OnPreDownloadEnd, so the caller's callback always runs there.
	/// </summary>
	void OnInitStoryDataEndSuccess() {
		m_cbInitStoryData(true);
	}

	void OnInitStoryDataEndFailed() {
		m_cbInitStoryData(false);
	}

	/// <summary>
	/// The counter advances even when loading failed, so a missing clip still lets the preload
	/// finish. The clip is stored on the VzPreDataItem passed as objArg when the request was made.
	/// </summary>
	public void OnPrepareAudioClipRes(ResManager.LoadAudioClipItem a_item, ResManager.LoadAudioClipItem.LoadAudioClipCallback a_cbInfo) {
		m_nPreDownloadCur++;
		if(a_item != null && a_item.audioClip != null && a_cbInfo.objArg != null) {
			VzPreDataItem item = (VzPreDataItem)a_cbInfo.objArg;
			item.audioClip = a_item.audioClip;
		}
		if(DEBUG_MODE) Debug.Log("Cur Preload Resource Count = " + m_nPreDownloadCur + " / " + m_nPreDownloadCount);
		// The flag check and the count reset, done under the lock, keep this callback, the sprite
		// callback and the final check in OnCheckPreDownload from finishing twice.
		lock(this) {
			if(m_bPreDownloadEnded) return;
			if(m_nPreDownloadCount > 0 && m_nPreDownloadCur >= m_nPreDownloadCount) {
				m_nPreDownloadCount = 0;
				m_bPreDownloadEnded = true;
				OnPreDownloadEnd();
			}
		}
	}

	/// <summary>
	/// Same counting and completion rule as the audio callback, but stores the loaded sprite.
	/// </summary>
	public void OnPrepareSpriteRes(ResManager.LoadSpriteItem a_sprite, ResManager.LoadSpriteItem.LoadSpriteItemCallback a_cbInfo) {
		m_nPreDownloadCur++;
		if(a_sprite != null && a_sprite.sprite != null && a_cbInfo.objArg != null) {
			VzPreDataItem item = (VzPreDataItem)a_cbInfo.objArg;
			item.spriteData = a_sprite.sprite;
		}
		if(DEBUG_MODE) Debug.Log("Cur Preload Resource Count = " + m_nPreDownloadCur + " / " + m_nPreDownloadCount);
		lock(this) {
			if(m_bPreDownloadEnded) return;
			if(m_nPreDownloadCount > 0 && m_nPreDownloadCur >= m_nPreDownloadCount) {
				m_nPreDownloadCount = 0;
				m_bPreDownloadEnded = true;
				OnPreDownloadEnd();
			}
		}
	}

	/// <summary>
	/// Clamps the start line. With a count of 5, a start of 2 becomes 5, a start of 40 on a 30-line
	/// story becomes 5, and 12 stays 12. Lines before it are requested with callbacks and counted.
	/// Later lines are requested with null callbacks and are not waited for.
	/// </summary>
	void OnCheckPreDownload() {
		if(PRE_LOAD_LINE_COUNT < 1) PRE_LOAD_LINE_COUNT = 5;
		if(m_nPreloadStartLine < PRE_LOAD_LINE_COUNT || m_nPreloadStartLine > m_storyItem.StoryItems.Length) m_nPreloadStartLine = PRE_LOAD_LINE_COUNT;

		m_nPreDownloadCount = 0;
		m_nPreDownloadCur = 0;
		m_bPreDownloadEnded = false;

		// UI skin sprites are counted and awaited whenever the skin is enabled, regardless of the
		// start line.
		if(GAME_UI_USE && GAME_UI != null) {
			for(int i=0; i<GAME_UI.Length; i++) {
				if(GAME_UI[i] != null && GAME_UI[i].strResName.Length > 0) {
					m_nPreDownloadCount++;
					GAME_UI[i].bPreLoaded = true;
					ResManager.shared().PrepareSprite(GAME_UI[i].strResName, OnPrepareSpriteRes, GAME_UI[i]);
				}
			}
		}

		for(int i=0; i<m_storyItem.StoryItems.Length; i++) {
			StoryItem curItem = m_storyItem.StoryItems[i];
			if(i < m_nPreloadStartLine) {
				m_nPreDownloadCount += OnDownloadStoryItemRes(curItem, OnPrepareSpriteRes, OnPrepareAudioClipRes);
			} else {
				OnDownloadStoryItemRes(curItem, null, null);
			}
		}
		if(DEBUG_MODE) Debug.Log("Pre Download Resource Count = " + m_nPreDownloadCount);
		// Covers the case where nothing was counted, when no callback would ever finish the
		// preload, and the case where every callback had already arrived.
		lock(this) {
			if(!m_bPreDownloadEnded && m_nPreDownloadCur >= m_nPreDownloadCount) {
				m_nPreDownloadCount = 0;
				m_bPreDownloadEnded = true;
				OnPreDownloadEnd();
			}
		}
	}

	/// <summary>
	/// Fills in a built-in protagonist name if the settings gave none, then reports success on the
	/// main thread.
	/// </summary>
	void OnPreDownloadEnd() {
		if(GAME_BEFORE_NICKNAME.Length < 1) GAME_BEFORE_NICKNAME = "주인공이름";
		HProcManager.RunOnMainThread(OnInitStoryDataEndSuccess, 0f, 0, "none");
	}

	/// <summary>
	/// Returns how many requests it issued for this line and marks the line so later calls return
	/// 0. Resources already flagged bPreLoaded by an earlier line are skipped, so each is requested
	/// once here. Codes from the line index the arrays directly, while SetPreData stored items at
	/// index-1, so actor code 0 is the settings item with index 1 and code 1005 is EXTRA[5].
	/// </summary>
	int OnDownloadStoryItemRes(StoryItem a_curItem, ResManager.CallbackFuncSprite a_cbSprite, ResManager.CallbackFuncAudioClip a_cbAudio) {
		StoryItem curItem = a_curItem;

		if(curItem == null || curItem.bPreDownloaded) return 0;

		int nPreDownloadCount = 0;
		curItem.bPreDownloaded = true;
		for(int i=0; i<curItem.nVzActor.Length; i++) {
			int nVzActor = curItem.nVzActor[i];
			// Skips negative codes, codes past the EXTRA range, and actor codes with no ACTOR
			// entry.
			if(nVzActor < 0 || nVzActor >= 1000 + EXTRA.Length || (nVzActor < 1000 && (nVzActor >= ACTOR.Length || ACTOR[nVzActor] == null))) continue;
			if(nVzActor >= 1000) {
				int nExtraIndex = nVzActor-1000;
				if(EXTRA[nExtraIndex] != null && !EXTRA[nExtraIndex].bPreLoaded) {
					EXTRA[nExtraIndex].bPreLoaded = true;
					nPreDownloadCount++;
					ResManager.shared().PrepareSprite(EXTRA[nExtraIndex].strResName, a_cbSprite, EXTRA[nExtraIndex], 0, curItem.nLine);
				}
			} else if(ACTOR[nVzActor] != null) {
				if(ACTOR[nVzActor].Body != null && !ACTOR[nVzActor].Body.bPreLoaded) {
					ACTOR[nVzActor].Body.bPreLoaded = true;
					nPreDownloadCount++;
					ResManager.shared().PrepareSprite(ACTOR[nVzActor].Body.strResName, a_cbSprite, ACTOR[nVzActor].Body, 0, curItem.nLine);
				}
				if(ACTOR[nVzActor].Acc != null && !ACTOR[nVzActor].Acc.bPreLoaded) {
					ACTOR[nVzActor].Acc.bPreLoaded = true;
					nPreDownloadCount++;
					ResManager.shared().PrepareSprite(ACTOR[nVzActor].Acc.strResName, a_cbSprite, ACTOR[nVzActor].Acc, 0, curItem.nLine);
				}
				// Uses the face at the same position as the actor. A bad face only skips the face
				// request, because body and accessory were already requested.
				int nFace = curItem.nFace[i];
				if(nFace < 0 || nFace >= ACTOR[nVzActor].Face.Length || ACTOR[nVzActor].Face[nFace] == null) continue;
				if(ACTOR[nVzActor].Face[nFace] != null && !ACTOR[nVzActor].Face[nFace].bPreLoaded) {
					ACTOR[nVzActor].Face[nFace].bPreLoaded = true;
					nPreDownloadCount++;
					ResManager.shared().PrepareSprite(ACTOR[nVzActor].Face[nFace].strResName, a_cbSprite, ACTOR[nVzActor].Face[nFace], 0, curItem.nLine);
				}
			}
		}
		// Background, effect sound and BGM use the line's index directly; negative or empty slots
		// are skipped.
		int nBG = curItem.nBG;
		if(nBG >= 0 && nBG < BG.Length && BG[nBG] != null && !BG[nBG].bPreLoaded) {
			BG[nBG].bPreLoaded = true;
			nPreDownloadCount++;
			ResManager.shared().PrepareSprite(BG[nBG].strResName, a_cbSprite, BG[nBG], 0, curItem.nLine);
		}
		int nEffectSound = curItem.nEffectSound;
		if(nEffectSound >= 0 && nEffectSound < EFFECT_SOUND.Length && EFFECT_SOUND[nEffectSound] != null && !EFFECT_SOUND[nEffectSound].bPreLoaded) {
			EFFECT_SOUND[nEffectSound].bPreLoaded = true;
			nPreDownloadCount++;
			ResManager.shared().PrepareAudioClip(EFFECT_SOUND[nEffectSound].strResName, a_cbAudio, EFFECT_SOUND[nEffectSound], 0, curItem.nLine);
		}
		int nBGM = curItem.nBGM;
		if(nBGM >= 0 && nBGM < BGM.Length && BGM[nBGM] != null && !BGM[nBGM].bPreLoaded) {
			BGM[nBGM].bPreLoaded = true;
			nPreDownloadCount++;
			ResManager.shared().PrepareAudioClip(BGM[nBGM].strResName, a_cbAudio, BGM[nBGM], 0, curItem.nLine);
		}
		return nPreDownloadCount;
	}

	/// <summary>
	/// One script line: scene, line number, speaker, text, visual and audio indexes, jump target
	/// and up to four answers.
	/// </summary>
	public class StoryItem {
		public int nStoryGroupIndex = 0;
		public int nScene = 0;
		public int nLine = 0;
		public int nTalkType = 0;
		public int nBG = 0;
		public int[] nFace;
		public int[] nVzActor;
		public int nBGM = 0;
		public int nEffectSound = 0;
		public int nGoToLine = 0;
		public bool bPreDownloaded = false;

		public string strName = string.Empty;
		public string strTalk = string.Empty;
		public string[] strAnswer = new string[MAX_ANSWER_COUNT];
		public int[] nAnswerGotoLine = new int[MAX_ANSWER_COUNT];
		public int[] nAnswerPoint = new int[MAX_ANSWER_COUNT];
		public int[] nAnswerPointType = new int[MAX_ANSWER_COUNT];
		public string strExtra = string.Empty;

		/// <summary>
		/// Raw column strings read by FromDataString, later mapped to the typed fields.
		/// </summary>
		string[] m_data = new string[STORY_ITEM_PARAM_COUNT];

		/// <summary>
		/// Tags are A to Z, then two letters from index 26 on: 26 gives "AA" and 27 gives "AB". A
		/// tag pair adds 2*tagLength+5 characters, e.g. "&lt;A&gt;&lt;/A&gt;" is 7. So sPos moves
		/// past each non-empty value before the next search. The loop stops once the remaining text
		/// is too short for another element.
		/// </summary>
		public void FromDataString(string a_strData) {
			char start = 'A';
			int sPos = 0;
			int len = a_strData.Length;
		
			for(int i=0; i<m_data.Length; i++) {
				string tag = (char)(start + ((i)%26)) + "";
				if(i >= 26) tag = (char)(start + ((i)/26-1)) + "" + tag;
				if(sPos + (tag.Length*2) + 5 >= len) break;
				m_data[i] = HString.ParsingXml(a_strData, tag, sPos).ToString();
				if(m_data[i].Length > 0) sPos += m_data[i].Length + (tag.Length*2) + 5;
			}
			OnDataMapping();
		}

		void OnDataMapping() {
			string str = string.Empty;
			// Fields parsed with -1 as the second argument treat a negative result as absent: Init
			// inherits the previous BG or BGM, and preloading skips the rest.
			nScene = HString.ToAtoi(m_data[VzStoryData.XML_SCENE_INDEX]);
			if(VzStoryData.DEBUG_MODE && nScene < 1) Debug.Log("Mapping Error [" + nStoryGroupIndex + "] : Scene => " + m_data[VzStoryData.XML_SCENE_INDEX]);
			nLine = HString.ToAtoi(m_data[VzStoryData.XML_LINE_INDEX]);
			if(VzStoryData.DEBUG_MODE && nLine < 1) Debug.Log("Mapping Error [" + nStoryGroupIndex + "] : Line => " + m_data[VzStoryData.XML_LINE_INDEX] + " (Scene : " + nScene + ")");
			str = m_data[VzStoryData.XML_TALK_TYPE].Replace(" ", string.Empty);
			nTalkType = HString.ToAtoi(str);

			str = m_data[VzStoryData.XML_BG_INDEX].Replace(" ", string.Empty);
			nBG = HString.ToAtoi(str, -1);
			if(VzStoryData.DEBUG_MODE && m_data[VzStoryData.XML_BG_INDEX].Length > 0 && nBG < 0) Debug.Log("Mapping Error [" + nStoryGroupIndex + "] : BG => " + m_data[VzStoryData.XML_BG_INDEX] + " (Scene : " + nScene + ", Line : " + nLine + ")");
			strName = m_data[VzStoryData.XML_ACTOR_NAME];
			str = m_data[VzStoryData.XML_FACE_INDEX].Replace(" ", string.Empty);
			// Actor and face lists are comma-separated with spaces removed, and both arrays are
			// sized by the actor list. An actor whose face is negative is set to -1, so neither is
			// shown or preloaded.
			string[] facearray = str.Split(',');

			str = m_data[VzStoryData.XML_ACTOR_INDEX].Replace(" ", string.Empty);
			string[] actorarray = str.Split(',');

			if(VzStoryData.DEBUG_MODE && facearray.Length != actorarray.Length) Debug.Log("Mapping Error [" + nStoryGroupIndex + "] : VzActor.Length != Face.Length (Scene : " + nScene + ", Line : " + nLine + ")");
			nFace = new int[actorarray.Length];
			nVzActor = new int[actorarray.Length];
			for(int i=0; i<actorarray.Length; i++) {
				nVzActor[i] = HString.ToAtoi(actorarray[i], -1);
				if(VzStoryData.DEBUG_MODE && str.Length > 0 && nVzActor[i] < 0) Debug.Log("Mapping Error [" + nStoryGroupIndex + "] : VzActor => " + m_data[VzStoryData.XML_ACTOR_INDEX] + " [" + i + "] (Scene : " + nScene + ", Line : " + nLine + ")");
				nFace[i] = HString.ToAtoi(i < facearray.Length ? facearray[i] : string.Empty, -1);
				if(VzStoryData.DEBUG_MODE && m_data[VzStoryData.XML_FACE_INDEX].Length > 0 && nFace[i] < 0) Debug.Log("Mapping Error [" + nStoryGroupIndex + "] : Face => " + m_data[VzStoryData.XML_FACE_INDEX] + " [" + i + "] (Scene : " + nScene + ", Line : " + nLine + ")");
				if(nVzActor[i] >= 0 && nFace[i] < 0) {
					nVzActor[i] = -1;
				}
			}
			strTalk = m_data[VzStoryData.XML_TALK];
			if(VzStoryData.DEBUG_MODE && str.Length > 0 && strTalk.Length < 1) Debug.Log("Mapping Error [" + nStoryGroupIndex + "] : Talk Length = 0 (Scene : " + nScene + ", Line : " + nLine + ")");
			str = m_data[VzStoryData.XML_BGM].Replace(" ", string.Empty);
			nBGM = HString.ToAtoi(str, -1);
			if(VzStoryData.DEBUG_MODE && m_data[VzStoryData.XML_BGM].Length > 0 && nBGM < 0) Debug.Log("Mapping Error [" + nStoryGroupIndex + "] : BGM => " + m_data[VzStoryData.XML_BGM] + " (Scene : " + nScene + ", Line : " + nLine + ")");

			str = m_data[VzStoryData.XML_EFFECT_SOUND].Replace(" ", string.Empty);
			nEffectSound = HString.ToAtoi(str, -1);
			if(VzStoryData.DEBUG_MODE && str.Length > 0 && nEffectSound < 0) Debug.Log("Mapping Error [" + nStoryGroupIndex + "] : EffectSound => " + m_data[VzStoryData.XML_EFFECT_SOUND] + " (Scene : " + nScene + ", Line : " + nLine + ")");
			nGoToLine = HString.ToAtoi(m_data[VzStoryData.XML_GO_TO_LINE]);
			if(VzStoryData.DEBUG_MODE && m_data[VzStoryData.XML_GO_TO_LINE].Length > 0 && nGoToLine == 0) Debug.Log("Mapping Error [" + nStoryGroupIndex + "] : GoToLine => " + m_data[VzStoryData.XML_GO_TO_LINE] + " (Scene : " + nScene + ", Line : " + nLine + ")");
			// Answers are read only when the talk type is above 0; otherwise the answer arrays
			// keep their initial nulls and zeros.
			if(nTalkType > 0) {
				for(int i=0; i<MAX_ANSWER_COUNT; i++) {
					//answer Start 12~15
					//answerGoToLine Start 16~19
					//answerPoint Start 20~23
					//answerPointType Start 24~27
					strAnswer[i] = m_data[XML_ANSWER_START_POS+i];
					nAnswerGotoLine[i] = HString.ToAtoi(m_data[XML_ANSWER_GO_TO_LINE_START_POS+i]);
					nAnswerPoint[i] = HString.ToAtoi(m_data[XML_ANSWER_POINT+i]);
					if(VzStoryData.DEBUG_MODE && nTalkType > 0) {
						if(strAnswer[i].Length > 0 && nAnswerGotoLine[i] < 1) Debug.Log("Mapping Error [" + nStoryGroupIndex + "] : AnswerGoToLine => " + m_data[XML_ANSWER_GO_TO_LINE_START_POS+i] + " (Scene : " + nScene + ", Line : " + nLine + ")");
						if(strAnswer[i].Length > 0 && nAnswerPoint[i] < 1) Debug.Log("Mapping Error [" + nStoryGroupIndex + "] : AnswerPoint => " + m_data[XML_ANSWER_POINT+i] + " (Scene : " + nScene + ", Line : " + nLine + ")");
					}
					str = m_data[XML_ANSWER_POINT_TYPE+i].Replace(" ", string.Empty);
					nAnswerPointType[i] = HString.ToAtoi(str, 0);
					if(VzStoryData.DEBUG_MODE && nTalkType > 0 && strAnswer[i].Length > 0 && nAnswerPointType[i] < 0) Debug.Log("Mapping Error [" + nStoryGroupIndex + "] : AnswerPointType[" + i + "] => " + m_data[XML_ANSWER_POINT_TYPE+i] + " (Scene : " + nScene + ", Line : " + nLine + ")");
				}
			}
			strExtra = m_data[XML_DEV_COMMENT];
		}
	}

	/// <summary>
	/// Holds every parsed line of one serial plus a tree that maps line numbers to lines.
	/// </summary>
	public class StoryGroup {
		public int nGroupIndex = 0;
		public string strOriginData = string.Empty;
		public StoryItem[] StoryItems;

		public HDecTree StoryTree = new HDecTree();

		/// <summary>
		/// Returns false on empty text. Lines with a negative BG or BGM inherit the previous line's
		/// value, so BG 3, -1, -1 becomes 3, 3, 3, while a first line keeps -1. The source text is
		/// cleared afterwards, so a second call returns false.
		/// </summary>
		public bool Init() {
			if(strOriginData == null || strOriginData.Length < 1) {
				strOriginData = string.Empty;
				return false;
			}
			List<HString> items = HString.ParsingXmlAllNodes(strOriginData, "item");
			StoryItems = new StoryItem[items.Count];
			for(int i=0; i<items.Count; i++) {
				HString curItem = items[i];
				StoryItems[i] = new StoryItem();
				StoryItems[i].nStoryGroupIndex = nGroupIndex;
				StoryItems[i].FromDataString(curItem.ToString());
				if(i > 0) {
					if(StoryItems[i].nBG < 0) StoryItems[i].nBG = StoryItems[i-1].nBG;
					if(StoryItems[i].nBGM < 0) StoryItems[i].nBGM = StoryItems[i-1].nBGM;
				}
				StoryTree.Set(StoryItems[i], StoryItems[i].nLine);
			}
			strOriginData = string.Empty;	//Delete Memory

			return true;
		}

		/// <summary>
		/// Negative line numbers return null at once; anything else is a tree lookup by the nLine
		/// each item was stored under.
		/// </summary>
		public StoryItem GetLineItem(int a_nLine) {
			if(a_nLine < 0) {
				return null;
			}
			StoryItem item = (StoryItem)StoryTree.Get(a_nLine);
			return item;
		}
	}

	/// <summary>
	/// Receives true when loading and preloading finished, or false when any stage failed.
	/// </summary>
	public delegate void CallbackFuncBool(bool a_bSuccess);
}
