using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Text;
using System.Net;

public class ResManager : MonoBehaviour {

	public static bool DEBUG_MODE = true;
	public delegate void CallbackFuncInit(int nRcode, object a_obj);
	public delegate void CallbackFuncVoid();
	public delegate void CallbackFuncSprite(LoadSpriteItem a_sprite, LoadSpriteItem.LoadSpriteItemCallback a_cbInfo);
	public delegate void CallbackFuncAudioClip(LoadAudioClipItem a_item, LoadAudioClipItem.LoadAudioClipCallback a_cbInfo);
	public delegate void CallbackFuncCheckFileList(int a_nResult);
	public delegate void CallbackFuncAssetBundle(LoadItem a_loadItem, AssetBundleRequest a_asset);

	public class LoadItem
	{
		public int nItemType;
		public string strResourceName = string.Empty;
		public byte[] bytes;
		public string strCacheFilePath = string.Empty;
	}
	public class LoadSpriteItem : LoadItem
	{
		public LoadSpriteItem()
		{
			nItemType = (int)E_DOWNLOAD_FROM.IMAGE;
		}
		public class LoadSpriteItemCallback
		{
			public object objArg;
			public int nIntArg;

			public CallbackFuncSprite callback;

			public LoadSpriteItemCallback(object a_objArg, int a_nIntArg, CallbackFuncSprite a_cb)
			{
				objArg = a_objArg;
				nIntArg = a_nIntArg;

				callback = a_cb;
			}
		}



		public Sprite sprite = null;
		public List<LoadSpriteItemCallback> ltCallback = new List<LoadSpriteItemCallback>();
		public long lMemSize = 0;
		public int nUseLine = 0;

		public int nLayerOrder = 0;
		public bool bLoadSuccess = false;
		public string strResourceRelPath = string.Empty;
		public Rect rcPos = new Rect();
		public Vector3 vtScale = Vector3.one;
	}

	public class LoadAudioClipItem : LoadItem
	{
		public LoadAudioClipItem()
		{
			nItemType = (int)E_DOWNLOAD_FROM.AUDIO;
		}
		public class LoadAudioClipCallback
		{
			public object objArg;
			public int nIntArg;

			public CallbackFuncAudioClip callback;
			public SoundManager.CallbackFunc callbackPlayEnd;
			public float callbackPlayEndDelay;
			public object callbackPlayEndArg;

			public LoadAudioClipCallback(CallbackFuncAudioClip a_cb, object a_objArg, int a_nIntArg, SoundManager.CallbackFunc a_cbPlayEnd = null, float a_fPlayEndDelay = 0.0f, object a_objPlayEndArg = null)
			{
				objArg = a_objArg;
				nIntArg = a_nIntArg;
				
				callback = a_cb;
				callbackPlayEnd = a_cbPlayEnd;
				callbackPlayEndDelay = a_fPlayEndDelay;
				callbackPlayEndArg = a_objPlayEndArg;
			}
		}

		public AudioClip audioClip = null;
		public List<LoadAudioClipCallback> ltCallback = new List<LoadAudioClipCallback>();
		public long lFileSize = 0;
		public int nUseLine = 0;

		public string strFilePath = string.Empty;
		public string strTmpFilePath = string.Empty;
	}

	private	Sprite m_emptySprite = null;

	public Sprite EmptySprite
	{
		get
		{
			if (m_emptySprite == null)
			{
				m_emptySprite = HUtil.GetEmptySprite();
			}

			return m_emptySprite;
		}
	}


	private	AppInfoDBItem m_dbAppInfo = null;
	private	AppEventItem[] m_appEventItems = null;
	private	IabInfoItem[] m_iabInfoItems = null;
	private	GoldEventInfoItem[] m_goldEventInfoItems = null;
	private	EventBannerItem[] m_eventBannerItems = null;
	private	HeroInfoItem[] m_heroInfoItems = null;
	private	SubStoryInfoItem[] m_subStoryInfoItems = null;
	private	AppShopItem[] m_appShopItems = null;
	private	ItemShopItem[] m_dressShopItems = null;
	private	ItemShopItem[] m_voiceShopItems = null;
	private	IllustItem[] m_illustItems = null;
	private	ItemShopItem[] m_dressSetItems = null;
	private	ItemShopItem[] m_voiceSetItems = null;
	private HintItem[] m_hintItems = null;
	private IlluAnswer[] m_illustAnswerItems = null;
	private CheckEndingItem[] m_checkEndingItems = null;
	private EpisodeTextItem[] m_episodeTextItems = null;
	private	InGameCallItem[] m_ingameCallItems = null;
	private	InGameCallItem[] m_ingameMessageItems = null;
	private PromotionPopupItem[] m_promotionPopupItems = null;
	private ScenePromotionItem[] m_scenePromotionItems = null;

	public IabInfoItem[] IabInfoItems
	{
		get
		{
			return m_iabInfoItems;
		}
	}

	public GoldEventInfoItem[] GoldEventInfoItems
	{
		get
		{
			return m_goldEventInfoItems;
		}
	}

	public EventBannerItem[] EventBannerItems
	{
		get
		{
			return m_eventBannerItems;
		}
	}

	public HeroInfoItem[] HeroInfoItems
	{
		get
		{
			return m_heroInfoItems;
		}
	}

	public SubStoryInfoItem[] SubStoryInfoItems
	{
		get
		{
			return m_subStoryInfoItems;
		}
	}

	public AppShopItem[] AppShopItems
	{
		get
		{
			return m_appShopItems;
		}
	}
	
	public ItemShopItem[] DressShopItems
	{
		get
		{
			return m_dressShopItems;
		}
	}
	
	public ItemShopItem[] VoiceShopItems
	{
		get
		{
			return m_voiceShopItems;
		}
	}

	public IllustItem[] IllustItems
	{
		get
		{
			return m_illustItems;
		}
	}
	
	public ItemShopItem[] DressSetItems
	{
		get
		{
			return m_dressSetItems;
		}
	}
	
	public ItemShopItem[] VoiceSetItems
	{
		get
		{
			return m_voiceSetItems;
		}
	}

	public HintItem[] HintItems
	{
		get
		{
			return m_hintItems;
		}
	}

	public IlluAnswer[] IllustAnswerItems
	{
		get
		{
			return m_illustAnswerItems;
		}
	}

	public CheckEndingItem[] CheckEndingItems
	{
		get
		{
			return m_checkEndingItems;
		}
	}

	public EpisodeTextItem[] EpisodeTextItems
	{
		get
		{
			return m_episodeTextItems;
		}
	}

	public InGameCallItem[] InGameCallItems
	{
		get
		{
			return m_ingameCallItems;
		}
	}

	public InGameCallItem[] InGameMessageItems
	{
		get
		{
			return m_ingameMessageItems;
		}
	}

	public PromotionPopupItem[] PromotionPopupItems
	{
		get
		{
			return m_promotionPopupItems;
		}
	}

	public ScenePromotionItem[] ScenePromotionItems
	{
		get
		{
			return m_scenePromotionItems;
		}
	}

	public List<AppEventItem> GetAppEventItems(string a_strCategory)
	{
		List<AppEventItem> ltRet = new List<AppEventItem>();

		for (int i = 0; i < m_appEventItems.Length; i++)
		{
			if (m_appEventItems[i].strCategory.CompareTo(a_strCategory) == 0)
			{
				ltRet.Add(m_appEventItems[i]);
			}
		}

		return ltRet;
	}


	public AppInfoDBItem AppInfoDB
	{
		get
		{
			return m_dbAppInfo;
		}
	}

	private static ResManager m_instance = null;
	private static GameObject m_container = null;
	// -----------------------------------------------
    // initialize manager
    // -----------------------------------------------
	
    public static ResManager shared()
    {
		if ( m_instance == null )
		{
			m_container = new GameObject();
			m_container.name = "ResManager";
			m_instance = m_container.AddComponent(typeof(ResManager)) as ResManager;
		}	
		
        return m_instance;   
    }

	private DataManager.AppData m_appData = null;

	private HDecTree m_treeResItems = new HDecTree();
	private List<ResItem> m_ltResInfoItems = new List<ResItem>();
	private int m_nResFileItemsTotalCount = 1000;


	private string m_strResDirName = "Binary/";
	private string m_strTmpDirName = "Temp/";
	private string m_strCacheDirName = ".Caches/";

	private string m_strAppDirPath = string.Empty;
	private string m_strResDirPath = string.Empty;
	private string m_strTmpDirPath = string.Empty;
	private string m_strCacheDirPath = string.Empty;

	private const int NonClearCacheVal = int.MaxValue;

	private void Awake()
	{
		m_appData = DataManager.shared().appData;
		m_appData.resManager = this;

		m_strAppDirPath = Application.persistentDataPath + "/";

		m_strResDirPath = m_strAppDirPath + m_strResDirName;
		m_strTmpDirPath = m_strAppDirPath + m_strTmpDirName;
		m_strCacheDirPath = m_strAppDirPath + m_strCacheDirName;

		if (DEBUG_MODE)
		{
			Debug.Log(m_strResDirPath);
		}

		if (!Directory.Exists(m_strResDirPath))
		{
			Directory.CreateDirectory(m_strResDirPath);
		}

		if (!Directory.Exists(m_strTmpDirPath))
		{
			Directory.CreateDirectory(m_strTmpDirPath);
		}

		if (!Directory.Exists(m_strCacheDirPath))
		{
			Directory.CreateDirectory(m_strCacheDirPath);
		}

		ClearCache(false);
	}



	public string GetAppHomeDirPath()
	{
		return m_strAppDirPath;
	}

	public string LoadText(string a_strResourceName)
	{
		if (DEBUG_MODE)
		{
			Debug.Log("LoadText => " + a_strResourceName);
		}

		return GetAssetbundleText(a_strResourceName);
	}

	private List<LoadSpriteItem> m_ltSpriteCache = new List<LoadSpriteItem>();
	private List<LoadSpriteItem> m_ltPreparingSprites = new List<LoadSpriteItem>();
	private List<LoadAudioClipItem> m_ltPreparingAudioClips = new List<LoadAudioClipItem>();
	private List<LoadAudioClipItem> m_ltAudioClipCache = new List<LoadAudioClipItem>();

	public int GetPreparingCacheCount()
	{
		return m_ltPreparingAudioClips.Count + m_ltPreparingSprites.Count;
	}

	private void AddSpriteCache(LoadSpriteItem a_item)
	{
		if (a_item == null || !a_item.bLoadSuccess)
		{
			return;
		}

		bool bInserted = false;
		lock (m_ltSpriteCache)
		{
			for (int i = 0; i < m_ltSpriteCache.Count; i++)
			{
				if (a_item.nUseLine <= m_ltSpriteCache[i].nUseLine)
				{
					m_ltSpriteCache.Insert(i, a_item);
					bInserted = true;
					break;
				}
			}
			
			if (!bInserted)
			{
				m_ltSpriteCache.Add(a_item);
			}
		}
		
		RefreshSpriteCache();
	}
	
	private LoadSpriteItem GetSpriteCache(string a_strResourceName)
	{
		LoadSpriteItem ret = null;
		
		lock (m_ltSpriteCache)
		{
			for (int i = 0; i < m_ltSpriteCache.Count; i++)
			{
				if (m_ltSpriteCache[i].strResourceName.CompareTo(a_strResourceName) == 0)
				{
					ret = m_ltSpriteCache[i];
					break;
				}
			}
		}

		return ret;
	}

	private void ClearSpriteCache()
	{
		lock (m_ltSpriteCache)
		{
			m_ltSpriteCache.Clear();
		}
	}

	private long RefreshSpriteCache()
	{
		long lSpriteCached = 0;
		
		lock (m_ltSpriteCache)
		{
			for (int i = 0; i < m_ltSpriteCache.Count; i++)
			{
				LoadSpriteItem item = m_ltSpriteCache[i];
				if (item.nUseLine < 1)
				{
					if (item.nUseLine == 0)
					{
						lSpriteCached += item.lMemSize;
					}
					else
					{
						m_ltSpriteCache.Remove(item);
						i--;
						continue;
					}
				}
				else if ((lSpriteCached + item.lMemSize) > m_appData.appValue.lSpriteCacheSize)
				{
					m_ltSpriteCache.Remove(item);
					i--;
				}
				else
				{
					lSpriteCached += item.lMemSize;
				}
			}
		}

		return lSpriteCached;
	}
	
	public long GetSpriteCacheSize()
	{
		long lSpriteCached = 0;

		lock (m_ltPreparingSprites)
		{
			for (int i = 0; i < m_ltPreparingSprites.Count; i++)
			{
				lSpriteCached += m_ltPreparingSprites[i].lMemSize;
			}
		}

		lock (m_ltSpriteCache)
		{
			for (int i = 0; i < m_ltSpriteCache.Count; i++)
			{
				LoadSpriteItem item = m_ltSpriteCache[i];
				
				lSpriteCached += item.lMemSize;
			}
		}
		
		return lSpriteCached;
	}

	private bool CouldInsertSpriteCache(LoadSpriteItem a_item)
	{
		if (a_item == null)
		{
			return false;
		}

		if (a_item.nUseLine == 0 || m_ltSpriteCache.Count < 1)
		{
			return true;
		}

		int nInsertIndex = -1;
		
		long lCachedMemsize = 0;
		lock (m_ltPreparingSprites)
		{
			for (int i = 0; i < m_ltPreparingSprites.Count; i++)
			{
				lCachedMemsize += (m_ltPreparingSprites[i].lMemSize * 10);
			}
		}

		lock (m_ltSpriteCache)
		{
			for (int i = 0; i < m_ltSpriteCache.Count; i++)
			{
				if (m_ltSpriteCache[i].nUseLine < 0)
				{
					continue;
				}
				
				if (lCachedMemsize > m_appData.appValue.lSpriteCacheSize)
				{
					break;
				}
				
				if (a_item.nUseLine <= m_ltSpriteCache[i].nUseLine && nInsertIndex < 0)
				{
					nInsertIndex = i;
				}

				lCachedMemsize += m_ltSpriteCache[i].lMemSize;
			}
			
			if (lCachedMemsize < m_appData.appValue.lSpriteCacheSize)
			{
				nInsertIndex = m_ltSpriteCache.Count;
			}
		}
		
		return nInsertIndex >= 0;
	}
	
	public LoadSpriteItem PrepareSprite(string a_strResourceName, CallbackFuncSprite a_cb = null, object a_objArg = null, int a_nIntArg = 0, int a_nUseLine = 0)
	{
		if (m_appData.appValue.lSpriteCacheSize < 1 && a_nUseLine != 0)
		{
			return null;
		}
		
		LoadSpriteItem itemInTmp = null;
		lock (m_ltPreparingSprites)
		{
			for (int i = 0; i < m_ltPreparingSprites.Count; i++)
			{
				if (m_ltPreparingSprites[i].strResourceName.CompareTo(a_strResourceName) == 0)
				{
					itemInTmp = m_ltPreparingSprites[i];
					break;
				}
			}
		}

		if (itemInTmp != null)
		{
			if (a_nUseLine > itemInTmp.nUseLine)
			{
				itemInTmp.nUseLine = a_nUseLine;
			}

			if (a_cb != null)
			{
				itemInTmp.ltCallback.Add(new LoadSpriteItem.LoadSpriteItemCallback(a_objArg, a_nIntArg, a_cb));
			}

			return itemInTmp;
		}

		LoadSpriteItem itemInMem = GetSpriteCache(a_strResourceName);

		if (itemInMem != null)
		{
			if (a_cb == null)
			{
				return itemInMem;
			}

			if (a_nUseLine > itemInMem.nUseLine)
			{
				itemInMem.nUseLine = a_nUseLine;
			}

			if (itemInMem.nUseLine == 0)
			{
				itemInMem.nUseLine = -1;
			}

			if (a_cb != null)
			{
				itemInMem.ltCallback.Add(new LoadSpriteItem.LoadSpriteItemCallback(a_objArg, a_nIntArg, a_cb));
			}

			HProcManager.RunOnMainThread(OnProcLoadSpriteCallbackOnMainThread, itemInMem);
			
			return itemInMem;
		}

		LoadSpriteItem item = new LoadSpriteItem();
		item.strResourceName = a_strResourceName;
		item.nUseLine = a_nUseLine;


		if (!CouldInsertSpriteCache(item))
		{
			if (DEBUG_MODE)
			{
				Debug.Log("Sprite Cache is full => cache count = " + (m_ltPreparingSprites.Count + m_ltSpriteCache.Count));
			}

			return null;
		}

		if (a_cb != null)
		{
			item.ltCallback.Add(new LoadSpriteItem.LoadSpriteItemCallback(a_objArg, a_nIntArg, a_cb));
		}
		
		lock (m_ltPreparingSprites)
		{
			m_ltPreparingSprites.Add(item);
		}
		
		if (item.strResourceName.Contains("://"))
		{
			HProcManager.RunInThread(OnLoadSpriteOnThread, item);
		}
		else
		{
			HProcManager.RunOnMainThread(GetAssetBundleSpriteAsyncOnMainThread, item);
		}

		return item;
	}

	private void GetAssetBundleSpriteAsyncOnMainThread(object a_obj)
	{
		LoadItem item = (LoadItem)a_obj;
		StartCoroutine(GetAssetBundleAsync(item, OnPrepareSpriteAssetLoadResult));
	}

	private void OnPrepareSpriteAssetLoadResult(LoadItem a_loadItem, AssetBundleRequest a_asset)
	{
		LoadSpriteItem item = (LoadSpriteItem)a_loadItem;
		
		if(a_asset != null && a_asset.asset != null)
		{
			Texture2D image = a_asset.asset as Texture2D;
			image.wrapMode = TextureWrapMode.Clamp;
			item.sprite = Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f));
		}
		
		OnLoadSpriteOnMainThread(item);
	}
	
	public LoadSpriteItem LoadSprite(string a_strResourceName, int a_nUseLine = 0)
	{
		LoadSpriteItem itemInMem = GetSpriteCache(a_strResourceName);
		if (itemInMem != null)
		{
			if (itemInMem.bLoadSuccess)
			{
				return itemInMem;
			}
		}

		if (DEBUG_MODE)
		{
			Debug.Log("LoadSprite => " + a_strResourceName);
		}

		if (a_strResourceName.Contains("://"))
		{
			LoadSpriteItem item = new LoadSpriteItem();
			item.strResourceName = a_strResourceName;
			item = (LoadSpriteItem)OnDownloadLoadItem(item);

			Texture2D image = new Texture2D(2, 2, TextureFormat.RGBA32, false);
			if (item.bytes != null && image.LoadImage(item.bytes))
			{
				image.wrapMode = TextureWrapMode.Clamp;
				item.sprite = Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f));
				item.lMemSize = item.sprite.texture.width * item.sprite.texture.height * 4;

			
				item.bLoadSuccess = true;

				if (a_nUseLine > item.nUseLine)
				{
					item.nUseLine = a_nUseLine;
				}
				
				if (item.nUseLine == 0)
				{
					item.nUseLine = -1;
				}
				
				if (item.nUseLine >= 0)
				{
					AddSpriteCache(item);
				}
			}
			else
			{
				item.bLoadSuccess = false;
			}

			return item;
		}
		else
		{
			LoadSpriteItem item = new LoadSpriteItem();
			item.strResourceName = a_strResourceName;
			item.sprite = GetAssetbundleSprite(a_strResourceName);
			
			if (item.sprite != null)
			{
				AppInfoDBItem.PosInfo itemPosInfo = shared().AppInfoDB.GetPosInfo(a_strResourceName);
				if (itemPosInfo != null)
				{
					item.rcPos.x = itemPosInfo.fPosX;
					item.rcPos.y = itemPosInfo.fPosY;
					item.rcPos.width = itemPosInfo.fWidth;
					item.rcPos.height = itemPosInfo.fHeight;
					item.nLayerOrder = itemPosInfo.nLayerOrder;
				}
				
				item.lMemSize = item.sprite.texture.width * item.sprite.texture.height * 4;
				item.bLoadSuccess = true;

				if (a_nUseLine > item.nUseLine)
				{
					item.nUseLine = a_nUseLine;
				}
				
				if (item.nUseLine == 0)
				{
					item.nUseLine = -1;
				}
				
				if (item.nUseLine >= 0)
				{
					AddSpriteCache(item);
				}
			}
			
			return item;
		}
	}

	public void ClearUsedCache(int a_nCurLine = -1)
	{
		lock (m_ltAudioClipCache)
		{
			for (int i = 0; i < m_ltAudioClipCache.Count; i++)
			{
				if (m_ltAudioClipCache[i].nUseLine != 0)
				{
					if (a_nCurLine > 0)
					{
						if (a_nCurLine > m_ltAudioClipCache[i].nUseLine)
						{
							m_ltAudioClipCache.RemoveAt(i);
							i--;
						}
					}
					else
					{
						m_ltAudioClipCache.RemoveAt(i);
						i--;
					}
				}
			}
		}

		lock (m_ltSpriteCache)
		{
			for (int i = 0; i < m_ltSpriteCache.Count; i++)
			{
				if (m_ltSpriteCache[i].nUseLine != 0)
				{
					if (a_nCurLine > 0)
					{
						if (a_nCurLine > m_ltSpriteCache[i].nUseLine)
						{
							m_ltSpriteCache.RemoveAt(i);
							i--;
						}
					}
					else
					{
						m_ltSpriteCache.RemoveAt(i);
						i--;
					}
				}
			}
		}

		RefreshSpriteCache();
		RefreshAudioClipCache();
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	public void ClearCache(bool a_bClearAll = false)
	{
		if (a_bClearAll)
		{
			lock (m_ltPreparingAudioClips)
			{
				m_ltPreparingAudioClips.Clear();
			}

			lock (m_ltPreparingSprites)
			{
				m_ltPreparingSprites.Clear();
			}

			lock (m_ltAudioClipCache)
			{
				while (m_ltAudioClipCache.Count > 0)
				{
					m_ltAudioClipCache[0].audioClip = null;
					m_ltAudioClipCache.RemoveAt(0);
				}
			}
			
			lock (m_ltSpriteCache)
			{
				while (m_ltSpriteCache.Count > 0)
				{
					m_ltSpriteCache[0].sprite = null;
					m_ltSpriteCache[0].bytes = null;
					m_ltSpriteCache.RemoveAt(0);
				}
			}
		}
		else
		{
			lock (m_ltAudioClipCache)
			{
				for (int i = 0; i < m_ltAudioClipCache.Count; i++)
				{
					if (m_ltAudioClipCache[i].nUseLine < NonClearCacheVal)
					{
						m_ltAudioClipCache[i].audioClip = null;
						m_ltAudioClipCache.RemoveAt(i);
						i--;
					}
				}
			}
			
			lock (m_ltSpriteCache)
			{
				for (int i = 0; i < m_ltSpriteCache.Count; i++)
				{
					if (m_ltSpriteCache[i].nUseLine < NonClearCacheVal)
					{
						m_ltSpriteCache[i].sprite = null;
						m_ltSpriteCache[i].bytes = null;
						m_ltSpriteCache.RemoveAt(i);
						i--;
					}
				}
			}
		}

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	private void AddAudioClipCache(LoadAudioClipItem a_item)
	{
		if (a_item == null || a_item.audioClip == null)
		{
			return;
		}

		bool bInserted = false;
		for (int i = 0; i < m_ltAudioClipCache.Count; i++)
		{
			if (a_item.nUseLine <= m_ltAudioClipCache[i].nUseLine)
			{
				m_ltAudioClipCache.Insert(i, a_item);
				bInserted = true;
				break;
			}
		}
		
		if (!bInserted)
		{
			m_ltAudioClipCache.Add(a_item);
		}

		RefreshAudioClipCache();
	}

	private LoadAudioClipItem GetAudioCache(string a_strResourceName)
	{
		for (int i = 0; i < m_ltAudioClipCache.Count; i++)
		{
			if (m_ltAudioClipCache[i].strResourceName.CompareTo(a_strResourceName) == 0)
			{
				return m_ltAudioClipCache[i];
			}
		}

		return null;
	}

	private void ClearAudioClipCache()
	{
		m_ltAudioClipCache.Clear();
	}

	private bool CouldInsertAudioCache(LoadAudioClipItem a_item)
	{
		if (a_item == null)
		{
			return false;
		}
		
		if (a_item.nUseLine == 0 || m_ltAudioClipCache.Count < 1)
		{
			return true;
		}
		
		int nInsertIndex = -1;
		
		long lCachedMemsize = 0;
		lock (m_ltPreparingAudioClips)
		{
			for (int i = 0; i < m_ltPreparingAudioClips.Count; i++)
			{
				lCachedMemsize += m_ltPreparingAudioClips[i].lFileSize;
			}
		}

		lock (m_ltAudioClipCache)
		{
			for (int i = 0; i < m_ltAudioClipCache.Count; i++)
			{
				if (m_ltAudioClipCache[i].nUseLine < 0)
				{
					continue;
				}
				
				if (lCachedMemsize > m_appData.appValue.lAudioCacheSize)
				{
					break;
				}
				
				if (a_item.nUseLine <= m_ltAudioClipCache[i].nUseLine && nInsertIndex < 0)
				{
					nInsertIndex = i;
				}
				
				lCachedMemsize += m_ltAudioClipCache[i].lFileSize;
			}
			
			if (lCachedMemsize < m_appData.appValue.lAudioCacheSize)
			{
				nInsertIndex = m_ltAudioClipCache.Count;
			}
		}
		
		return nInsertIndex >= 0;
	}
	
	public long GetAudioCacheSize()
	{
		long lAudioCached = 0;
		
		lock (m_ltPreparingAudioClips)
		{
			for (int i = 0; i < m_ltPreparingAudioClips.Count; i++)
			{
				lAudioCached += m_ltPreparingAudioClips[i].lFileSize;
			}
		}

		lock (m_ltAudioClipCache)
		{
			for (int i = 0; i < m_ltAudioClipCache.Count; i++)
			{
				LoadAudioClipItem item = m_ltAudioClipCache[i];
				
				lAudioCached += item.lFileSize;
			}
		}
		
		return lAudioCached;
	}
	
	/// <summary>
	/// Refreshs the audio clip cache.
	/// </summary>
	/// <returns>Memsize Total</returns>
	private long RefreshAudioClipCache()
	{
		long lAudioCached = 0;

		lock (m_ltAudioClipCache)
		{
			for (int i = 0; i < m_ltAudioClipCache.Count; i++)
			{
				LoadAudioClipItem item = m_ltAudioClipCache[i];
				if (item.nUseLine < 1)
				{
					if (item.nUseLine == 0)
					{
						lAudioCached += item.lFileSize;
					}
					else
					{
						m_ltAudioClipCache.Remove(item);
						i--;
						continue;
					}
				}
				else if ((lAudioCached + item.lFileSize) > m_appData.appValue.lAudioCacheSize)
				{
					m_ltAudioClipCache.Remove(item);
					i--;
				}
				else
				{
					lAudioCached += item.lFileSize;
				}
			}
		}

		return lAudioCached;
	}

	public bool PlayAudioClipBGM(string a_strResourceName, int a_nUseLine = 0, SoundManager.CallbackFunc a_cbPlayEnd = null, float a_fPlayEndDelay = 0.0f, object a_objPlayEndArg = null)
	{
		LoadAudioClipItem item = OnPrepareAudioClip(a_strResourceName, OnPlayAudioClip, "BGM", 0, a_nUseLine, a_cbPlayEnd, a_fPlayEndDelay, a_objPlayEndArg);
		
		return item == null ? false : true;
	}

	
	public bool PlayAudioClipEffect(string a_strResourceName, int a_nUseLine = 0, SoundManager.CallbackFunc a_cbPlayEnd = null, float a_fPlayEndDelay = 0.0f, object a_objPlayEndArg = null)
	{
		LoadAudioClipItem item = OnPrepareAudioClip(a_strResourceName, OnPlayAudioClip, "Effect", 0, a_nUseLine, a_cbPlayEnd, a_fPlayEndDelay, a_objPlayEndArg);

		return item == null ? false : true;
	}

	public bool PlayAudioClipVoice(string a_strResourceName, int a_nUseLine = 0, SoundManager.CallbackFunc a_cbPlayEnd = null, float a_fPlayEndDelay = 0.0f, object a_objPlayEndArg = null)
	{
		LoadAudioClipItem item = OnPrepareAudioClip("v" + a_strResourceName, OnPlayAudioClip, "Voice", 0, a_nUseLine, a_cbPlayEnd, a_fPlayEndDelay, a_objPlayEndArg);
		
		return item == null ? false : true;
	}

	private void OnPlayAudioClip(LoadAudioClipItem a_item, LoadAudioClipItem.LoadAudioClipCallback a_cbInfo)
	{
		if (a_item == null || a_item.audioClip == null)
		{
			return;
		}

		if (a_cbInfo.objArg == null)
		{
			return;
		}
		
		switch ((string)(a_cbInfo.objArg))
		{
		case "BGM":
			SoundManager.current.PlayBGM(a_item.audioClip, a_cbInfo.callbackPlayEnd, a_cbInfo.callbackPlayEndDelay, a_cbInfo.callbackPlayEndArg);
			break;
		case "Effect":
			SoundManager.current.PlayEffect(a_item.audioClip, a_cbInfo.callbackPlayEnd, a_cbInfo.callbackPlayEndDelay, a_cbInfo.callbackPlayEndArg);
			break;
		case "Voice":
			SoundManager.current.PlayVoice(a_item.audioClip, a_cbInfo.callbackPlayEnd, a_cbInfo.callbackPlayEndDelay, a_cbInfo.callbackPlayEndArg);
			break;
		}

		if (a_item.nUseLine == 0)
		{
			a_item.nUseLine = -1;
		}

		if (a_item.nUseLine < 0)
		{
			RefreshAudioClipCache();
		}
	}

	public LoadAudioClipItem PrepareAudioClip(string a_strResourceName, CallbackFuncAudioClip a_cb, object a_objArg = null, int a_nIntArg = 0, int a_nUseLine = 0)
	{
		return OnPrepareAudioClip(a_strResourceName, a_cb, a_objArg, a_nIntArg, a_nUseLine);
	}

	private LoadAudioClipItem OnPrepareAudioClip(string a_strResourceName, CallbackFuncAudioClip a_cb, object a_objArg = null, int a_nIntArg = 0, int a_nUseLine = 0, SoundManager.CallbackFunc a_cbPlayEnd = null, float a_fPlayEndDelay = 0.0f, object a_objPlayEndArg = null)
	{
		if (m_appData.appValue.lAudioCacheSize < 1 && a_nUseLine != 0)
		{
			return null;
		}

		if (DEBUG_MODE)
		{
			Debug.Log("OnPrepareAudioClip => " + a_strResourceName);
		}

		LoadAudioClipItem itemInTmp = null;
		lock (m_ltPreparingAudioClips)
		{
			for (int i = 0; i < m_ltPreparingAudioClips.Count; i++)
			{
				LoadAudioClipItem item = m_ltPreparingAudioClips[i];
				if (item.strResourceName.CompareTo(a_strResourceName) == 0)
				{
					itemInTmp = item;
					break;
				}
			}
		}

		if (itemInTmp != null)
		{
			if (a_nUseLine > itemInTmp.nUseLine)
			{
				itemInTmp.nUseLine = a_nUseLine;
			}

			if (a_cb != null)
			{
				itemInTmp.ltCallback.Add(new LoadAudioClipItem.LoadAudioClipCallback(a_cb, a_objArg, a_nIntArg, a_cbPlayEnd, a_fPlayEndDelay, a_objPlayEndArg));
			}

			return itemInTmp;
		}

		LoadAudioClipItem itemInMem = GetAudioCache(a_strResourceName);
		if (itemInMem != null)
		{
			if (a_cb == null)
			{
				return itemInMem;
			}

			if (a_nUseLine > itemInMem.nUseLine)
			{
				itemInMem.nUseLine = a_nUseLine;
			}

			if (itemInMem.nUseLine == 0)
			{
				itemInMem.nUseLine = -1;
			}

			if (a_cb != null)
			{
				itemInMem.ltCallback.Add(new LoadAudioClipItem.LoadAudioClipCallback(a_cb, a_objArg, a_nIntArg, a_cbPlayEnd, a_fPlayEndDelay, a_objPlayEndArg));
			}

			HProcManager.RunOnMainThread(OnProcLoadAudioClipCallbackOnMainThread, itemInMem);

			return itemInMem;
		}

		LoadAudioClipItem newItem = new LoadAudioClipItem();
		newItem.strResourceName = a_strResourceName;
		newItem.nUseLine = a_nUseLine;

		if (!CouldInsertAudioCache(newItem))
		{
			Debug.Log("Audio Cache is full");
			return null;
		}

		if (a_cb != null)
		{
			newItem.ltCallback.Add(new LoadAudioClipItem.LoadAudioClipCallback(a_cb, a_objArg, a_nIntArg, a_cbPlayEnd, a_fPlayEndDelay, a_objPlayEndArg));
		}
		lock (m_ltPreparingAudioClips)
		{
			m_ltPreparingAudioClips.Add(newItem);
		}
		
		if (newItem.strResourceName.Contains("://"))
		{
			HProcManager.RunInThread(OnLoadAudioClipOnThread, newItem);
		}
		else
		{
			HProcManager.RunOnMainThread(GetAssetBundleAudioClipAsyncOnMainThread, newItem);
		}

		return newItem;
	}

	private void GetAssetBundleAudioClipAsyncOnMainThread(object a_obj)
	{
		LoadItem item = (LoadItem)a_obj;
		StartCoroutine(GetAssetBundleAsync(item, OnPrepareAudioClipAssetLoadResult));
	}

	private void OnPrepareAudioClipAssetLoadResult(LoadItem a_loadItem, AssetBundleRequest a_asset)
	{
		LoadAudioClipItem item = (LoadAudioClipItem)a_loadItem;
		
		if(a_asset != null && a_asset.asset != null)
		{
			item.audioClip = a_asset.asset as AudioClip;
		}
		
		lock (m_ltPreparingAudioClips)
		{
			m_ltPreparingAudioClips.Remove(item);
		}
		
		OnLoadAudioClipOnMainThread(item);
	}

	private void OnProcLoadAudioClipCallbackOnMainThread(object a_obj)
	{
		LoadAudioClipItem item = (LoadAudioClipItem)a_obj;
		int nCount = 0;
		for (int i = 0; i < item.ltCallback.Count; i++)
		{
			LoadAudioClipItem.LoadAudioClipCallback cbInfo = item.ltCallback[i];
			if (cbInfo.callback != null)
			{
				cbInfo.callback(item, cbInfo);
			}
			
			item.ltCallback.Remove(cbInfo);
			i--;
			nCount++;
		}
		
		if (nCount > 0)
		{
			if (item.nUseLine == 0)
			{
				item.nUseLine = -1;
			}
			
			if (item.nUseLine < 0)
			{
				RefreshAudioClipCache();
			}
		}
	}

	public ScenePromotionItem CheckScenePromotion(int a_nHeroNo, int a_nSceneNo, bool a_bIsSceneStart)
	{
		int nCheckType = (a_bIsSceneStart ? (int)REPEAT_TYPE.START : (int)REPEAT_TYPE.FINISH);
		ScenePromotionItem item = null;

		for (int i = 0; i < m_scenePromotionItems.Length; i++)
		{
			if (m_scenePromotionItems[i].nHeroNo == a_nHeroNo && m_scenePromotionItems[i].nSceneNo == a_nSceneNo && m_scenePromotionItems[i].nCheckType == nCheckType)
			{
				item = m_scenePromotionItems[i];
				break;
			}
		}

		return item;
	}

	public HintItem GetHintItem(int a_nHeroNo, int a_nScene, int a_nLine)
	{
		for (int i = 0; i < m_hintItems.Length; i++)
		{
			if (m_hintItems[i].nHeroNo == a_nHeroNo && m_hintItems[i].nScene == a_nScene && m_hintItems[i].nLine == a_nLine)
			{
				return m_hintItems[i];
			}
		}
		
		return null;
	}

	private void OnLoadSpriteOnThread(object a_obj)
	{
		LoadSpriteItem item = (LoadSpriteItem)a_obj;
		
		if(item.strResourceName.Contains("://"))
		{
			item = (LoadSpriteItem)OnDownloadLoadItem(item);
		}
		
		HProcManager.RunOnMainThread(OnLoadSpriteOnMainThread, item);
	}

	private void OnLoadSpriteOnMainThread(object a_obj)
	{
		LoadSpriteItem item = (LoadSpriteItem)a_obj;
		if (item.sprite != null)
		{
			item.sprite.texture.wrapMode = TextureWrapMode.Clamp;
			AppInfoDBItem.PosInfo itemPosInfo = shared().AppInfoDB.GetPosInfo(item.strResourceName);
			
			if (itemPosInfo != null)
			{
				item.rcPos.x = itemPosInfo.fPosX;
				item.rcPos.y = itemPosInfo.fPosY;
				item.rcPos.width = itemPosInfo.fWidth;
				item.rcPos.height = itemPosInfo.fHeight;
				item.nLayerOrder = itemPosInfo.nLayerOrder;

			}
			
			item.lMemSize = item.sprite.texture.width * item.sprite.texture.height * 4;
			item.bLoadSuccess = true;
		}
		else if (item.bytes != null)
		{
			Texture2D image = new Texture2D(2, 2, TextureFormat.RGBA32, false);
			if (image.LoadImage(item.bytes))
			{
				image.wrapMode = TextureWrapMode.Clamp;
				item.bytes = null;
				item.lMemSize = image.width * image.height * 4;
				item.sprite = Sprite.Create(image, new Rect(0, 0, image.width, image.height), new Vector2(0.5f, 0.5f));

				if (DEBUG_MODE)
				{
				    Debug.Log(item.strResourceName + " load success => " + item.rcPos.ToString());
				}

				item.bLoadSuccess = true;
			}
			else if (DEBUG_MODE)
			{
				Debug.Log(item.strResourceName + " failed => " + item.rcPos.ToString());
			}
		}
		else
		{
			if (DEBUG_MODE)
			{
				Debug.Log(item.strResourceName + " failed => " + item.rcPos.ToString());
			}
		}

		lock (m_ltPreparingSprites)
		{
			m_ltPreparingSprites.Remove(item);
		}

		if (item.bLoadSuccess)
		{
			AddSpriteCache(item);
		}
		
		OnProcLoadSpriteCallbackOnMainThread(a_obj);
	}

	private void OnProcLoadSpriteCallbackOnMainThread(object a_obj)
	{
		LoadSpriteItem item = (LoadSpriteItem)a_obj;
		int nCount = 0;
		for (int i = 0; i < item.ltCallback.Count; i++)
		{
			LoadSpriteItem.LoadSpriteItemCallback cbInfo = item.ltCallback[i];
			if (cbInfo.callback != null)
			{
				cbInfo.callback(item, cbInfo);
			}
			
			item.ltCallback.Remove(cbInfo);
			i--;
			nCount++;
		}

		if (nCount > 0)
		{
			if (item.nUseLine == 0)
			{
				item.nUseLine = -1;
			}
			
			if (item.nUseLine < 0)
			{
				RefreshSpriteCache();
			}
		}
	}

	private bool m_bParsingResInfoSuccess = false;
	private CallbackFuncInit m_cbInit;
	private int m_nResinfoFailedCount = 0;

	public void Init(CallbackFuncInit a_cb)
	{
		m_cbInit = a_cb;
		m_bParsingResInfoSuccess = false;

		m_treeResItems.Clear();
		m_ltResInfoItems.Clear();
		m_ltSpriteCache.Clear();
		m_ltAudioClipCache.Clear();
		
		HProcManager.RunInThread(InitCustomWebServer);
		bool bOverwrite = DataManager.GetBool("OVERWRITE_RES_INFO", false);
		string strFileCachePath = HUtil.MD5(m_appData.appValue.strResInfoUrl);

		if (m_appData.appValue.bUseAssetBundle)
		{
			StartCoroutine("SetAssetBundle");
		}
		HDownloadManager.DownloadFileFromURL(m_appData.appValue.strResInfoUrl, OnReceiveResInfo, 0, bOverwrite, strFileCachePath, m_strResDirName);
	}

	private string m_strLocalUrl = "http://127.0.0.1:8081/";
	private List<CustomWebServerSendItem> m_ltCustomWebServerSendItems = new List<CustomWebServerSendItem>();
	private HttpListener m_listener = null;

	public class CustomWebServerSendItem
	{
		public string strName;
		public byte[] bytes;
		public bool bRemoveAfterUse = true;
	}

	private void OnLoadAudioClipOnThread(object a_obj)
	{
		LoadAudioClipItem item = (LoadAudioClipItem)a_obj;

		if (item.strResourceName.Contains("://"))
		{
			item = (LoadAudioClipItem)OnDownloadLoadItem(item);

			AddCustomWebServerSendItem(item.strResourceName.Substring(item.strResourceName.LastIndexOf('/') + 1), item.bytes, true);
		}

		HProcManager.RunOnMainThread(OnLoadAudioClipOnMainThread, item);
	}

	private byte[] LoadFileFromStorage(string a_strFilePath)
	{
		byte[] ret = null;

		lock (m_lockLoadFile)
		{
			ret = HDownloadManager.LoadFileFromStorage(a_strFilePath);
		}

		return ret;
	}
	private object m_lockLoadFile = new object();

	private void InitCustomWebServer()
	{
		m_listener = new HttpListener();
		m_listener.Prefixes.Add(m_strLocalUrl);
		m_listener.Start();
		m_listener.BeginGetContext(OnCustomWebServerListener, m_listener);
	}

	private void AddCustomWebServerSendItem(string a_strName, byte[] a_bytes, bool a_bRemoveAfterUse)
	{
		CustomWebServerSendItem item = new CustomWebServerSendItem();
		item.strName = a_strName;
		item.bytes = a_bytes;
		item.bRemoveAfterUse = a_bRemoveAfterUse;

		lock (m_ltCustomWebServerSendItems)
		{
			m_ltCustomWebServerSendItems.Add(item);
		}
	}

	private void OnCustomWebServerListener(IAsyncResult result)
	{
		HProcManager.RunInThread(OnProcCustomWebServerListenerOnThread, result);
	}

	private void OnProcCustomWebServerListenerOnThread(object a_obj)
	{
		IAsyncResult result = (IAsyncResult)a_obj;
		HttpListener listener = (HttpListener)result.AsyncState;
		HttpListenerContext context = listener.EndGetContext(result);
		
		HttpListenerRequest request = context.Request;
		HttpListenerResponse response = context.Response;

		CustomWebServerSendItem sendItem = null;

		string data_text = new StreamReader(request.InputStream, request.ContentEncoding).ReadToEnd();
		String[] pairStrings = data_text.Split('&');

		for (int i = 0; i < pairStrings.Length; i++)
		{
			String[] pair = pairStrings[i].Split('=');
			if (pair[0].CompareTo("name") == 0 && pair.Length == 2 && pair[1].Length > 0)
			{
				lock (m_ltCustomWebServerSendItems)
				{
					for (int j = 0; j < m_ltCustomWebServerSendItems.Count; j++)
					{
						if (m_ltCustomWebServerSendItems[j].strName.CompareTo(pair[1]) == 0)
						{
							sendItem = m_ltCustomWebServerSendItems[j];
							break;
						}
					}
				}

				if (sendItem != null)
				{
					break;
				}
			}
		}
		
		byte[] buffer = null;
		if (sendItem != null && sendItem.bytes != null)
		{
			buffer = sendItem.bytes;
			if (sendItem.bRemoveAfterUse)
			{
				lock (m_ltCustomWebServerSendItems)
				{
					m_ltCustomWebServerSendItems.Remove(sendItem);
				}
			}
		}
		else
		{
			buffer = new byte[0];
		}

		response.ContentLength64 = buffer.Length;
		System.IO.Stream output = response.OutputStream;
		output.Write(buffer, 0, buffer.Length);
		output.Close();
		
		m_listener.BeginGetContext(OnCustomWebServerListener, m_listener);
	}

	private void OnLoadAudioClipOnMainThread(object a_obj)
	{
		LoadAudioClipItem item = (LoadAudioClipItem)a_obj;
		if (item.audioClip != null)
		{
			AddAudioClipCache(item);
			HProcManager.RunOnMainThread(OnProcLoadAudioClipCallbackOnMainThread, item);
		}
		else if (item.bytes != null)
		{
			StartCoroutine(OnLoadAudioClipOnCoroutine(item));
			item.bytes = null;
		}
		else
		{
			HProcManager.RunOnMainThread(OnProcLoadAudioClipCallbackOnMainThread, item);
		}
	}

	private IEnumerator OnLoadAudioClipOnCoroutine(LoadAudioClipItem a_item)
	{
		WWWForm formWWW = new WWWForm();
		formWWW.AddField("name", a_item.strResourceName.Substring(a_item.strResourceName.LastIndexOf('/') + 1));
		WWW www = new WWW(m_strLocalUrl, formWWW);
		
		yield return www;
		
		if (www != null && www.isDone)
		{
			a_item.audioClip = www.GetAudioClip(true, true, AudioType.MPEG);
			a_item.lFileSize = www.bytes.Length;

			lock (m_ltPreparingAudioClips)
			{
				m_ltPreparingAudioClips.Remove(a_item);
			}

			AddAudioClipCache(a_item);
			HProcManager.RunOnMainThread(OnProcLoadAudioClipCallbackOnMainThread, a_item);
		}
		else
		{
			lock (m_ltPreparingAudioClips)
			{
				m_ltPreparingAudioClips.Remove(a_item);
			}
		}
	}

	private LoadItem OnDownloadLoadItem(object a_obj)
	{
		LoadItem item = (LoadItem)a_obj;
		if (item == null || item.strResourceName.Length < 1)
		{
			return null;
		}

		try
		{
			if (item.strResourceName.Contains("http://"))
			{
				item.strCacheFilePath = m_strCacheDirPath + HUtil.MD5(item.strResourceName) + "." + item.strResourceName.Substring(item.strResourceName.LastIndexOf('.') + 1);
			}
			else
			{
				item.strCacheFilePath = item.strResourceName;
			}

			if (File.Exists(item.strCacheFilePath))
			{
				item.bytes = File.ReadAllBytes(item.strCacheFilePath);

				if (DEBUG_MODE)
				{
					if (item.bytes != null)
					{
						Debug.Log("OnDownloadLoadItem : file load from cache success => " + item.strCacheFilePath);
					}
					else
					{
						Debug.Log("OnDownloadLoadItem : file load from cache failed => " + item.strCacheFilePath);
					}
				}
			}
			
			if (item.bytes == null)
			{
				WebClient client = new WebClient();
				item.bytes = client.DownloadData(item.strResourceName);

				if (item.bytes == null)
				{
					if (DEBUG_MODE)
					{
						Debug.Log("OnDownloadLoadItem : file download error => " + item.strResourceName);
					}
				}
				else if (DEBUG_MODE)
				{
					Debug.Log("OnDownloadLoadItem : file download success => bytes : " + item.strResourceName);
				}
				
				if (item.bytes != null && item.strCacheFilePath.Length > 0 && item.strCacheFilePath.CompareTo(item.strResourceName) != 0)
				{
					SaveFileItem saveFileItem = new SaveFileItem(item.strCacheFilePath, item.bytes);
					HProcManager.RunInThread(OnSaveDownloadedFile, saveFileItem);
				}
			}
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
		}

		return item;
	}

	public class SaveFileItem
	{
		public string strSaveFilePath;
		public byte[] bytes;

		public SaveFileItem(string a_strSaveFilePath, byte[] a_bytes)
		{
			strSaveFilePath = a_strSaveFilePath;
			bytes = a_bytes;
		}
	}

	private void OnSaveDownloadedFile(object a_obj)
	{
		SaveFileItem item = (SaveFileItem)a_obj;

		try
		{
            if (item.bytes != null)
            {
                if (File.Exists(item.strSaveFilePath))
                {
                    File.Delete(item.strSaveFilePath);
                }

                File.WriteAllBytes(item.strSaveFilePath, item.bytes);
                if (DEBUG_MODE)
                {
                    Debug.Log("ResImageLoader : file saved => " + item.strSaveFilePath);
                }

                item.bytes = null;
            }
		}
		catch (Exception e)
		{
			Debug.Log(e.ToString());
		}
	}

	private void OnReceiveAppInfo(HDownloadManager.HFileItem a_fileItem)
	{
		if (!a_fileItem.bDownloadSuccess)
		{
			Debug.Log("ResManager - AppInfoFile Download Failed : ");
			if (m_cbInit != null)
			{
				m_cbInit(-1, null);
			}
			return;
		}

		string strPath = DataManager.GetString("APP_INFO_CUR_PATH", string.Empty);
		if (strPath.CompareTo(a_fileItem.strFileCachePath) != 0)
		{
			if (strPath.Length > 0)
			{
				if (File.Exists(strPath))
				{
					File.Delete(strPath);
				}
			}
			
			DataManager.SetString("APP_INFO_CUR_PATH", a_fileItem.strFileCachePath);
		}

		byte[] bytes = null;
		if (m_appData.appValue.strAppInfoKey.Length > 0)
		{
			bytes = HUtil.DecryptBytes(a_fileItem.bytes, "f" + m_appData.appValue.strAppInfoKey + "t");
		}
		else
		{
			bytes = a_fileItem.bytes;
		}

		string strAppInfoDBName = HUtil.MD5("AppInfo" + a_fileItem.strDownloadURL + new System.Random().Next(0, 10000)) + ".bytes";
		DataManager.SetString("APP_INFO_DB_NAME_CUR", strAppInfoDBName);
		
		if (m_dbAppInfo != null)
		{
			m_dbAppInfo.Close();
		}
		
		m_dbAppInfo = new AppInfoDBItem();
		m_dbAppInfo.Init(strAppInfoDBName, bytes);
		
		if (m_dbAppInfo.GetPosDataItemCount() > 0)
		{
			if (DEBUG_MODE)
			{
				Debug.Log("ResManager - AppInfo SlicedInfo Count : " + m_dbAppInfo.GetPosDataItemCount());
			}
			
			DataManager.SetString("APP_INFO_DB_CUR_VER", m_appData.appValue.strAppInfoUrl);
			DataManager.SetBool("OVERWRITE_RES_INFO", false);
			if (m_cbInit != null)
			{
				m_cbInit(0, null);
			}
		}
		else
		{
			Debug.Log("ResManager - AppInfoFile Open Failed : ");

			if (m_nResinfoFailedCount < 1)
			{
				DataManager.SetBool("OVERWRITE_RES_INFO", true);
				bool bOverwrite = DataManager.GetBool("OVERWRITE_RES_INFO", false);
				string strFileCachePath = HUtil.MD5(m_appData.appValue.strAppInfoUrl);
				HDownloadManager.DownloadFileFromURL(m_appData.appValue.strAppInfoUrl, OnReceiveAppInfo, 0, bOverwrite, strFileCachePath, m_strResDirName);
				m_nResinfoFailedCount++;
			}
			else if (m_cbInit != null)
			{
				m_cbInit(-2, null);
			}
		}
	}

	private void OnReceiveResInfo(HDownloadManager.HFileItem a_fileItem)
	{
	    if (!a_fileItem.bDownloadSuccess)
	    {
			Debug.Log("ResManager - ResourceFile Download Failed : ");
			if (m_cbInit != null)
			{
		        m_cbInit(-1, null);
			}

			return;
		}

		string strPath = DataManager.GetString("RES_INFO_CUR_PATH", string.Empty);
		if (strPath.CompareTo(a_fileItem.strFileCachePath) != 0)
		{
			if (strPath.Length > 0)
			{
				if (File.Exists(strPath))
				{
					File.Delete(strPath);
				}
			}
			
			DataManager.SetString("RES_INFO_CUR_PATH", a_fileItem.strFileCachePath);
		}

		byte[] bytes = null;
		if (m_appData.appValue.strResInfoKey.Length > 0)
		{
			bytes = HUtil.DecryptBytes(a_fileItem.bytes, "f" + m_appData.appValue.strResInfoKey + "t");
		}
		else
		{
			bytes = a_fileItem.bytes;
		}

		string strXmlData = Encoding.UTF8.GetString(bytes);
		if (DEBUG_MODE)
		{
			Debug.Log("ResManager - OnReceiveResInfo : " + strXmlData);
		}
		if (ParsingResInfo(strXmlData))
		{
			m_nResinfoFailedCount = 0;
			bool bDownloadRequire = true;

			string strAppInfoUrlCur = DataManager.GetString("APP_INFO_DB_CUR_VER", string.Empty);
			string strAppInfoMd5Cur = DataManager.GetString("APP_INFO_DB_NAME_CUR", string.Empty);
			
			if (strAppInfoUrlCur.CompareTo(m_appData.appValue.strAppInfoUrl) == 0 && strAppInfoMd5Cur.Length > 0 && File.Exists(Path.Combine(Application.persistentDataPath, strAppInfoMd5Cur)))
			{
				if (m_dbAppInfo != null)
				{
					m_dbAppInfo.Close();
				}
				
				m_dbAppInfo = new AppInfoDBItem();
				m_dbAppInfo.Init(strAppInfoMd5Cur);
				
				if (m_dbAppInfo.GetPosDataItemCount() > 0)
				{
					bDownloadRequire = false;
                    DataManager.SetBool("OVERWRITE_RES_INFO", false);
					
					if (DEBUG_MODE)
					{
						Debug.Log("ResManager - AppInfo SlicedInfo Count : " + m_dbAppInfo.GetPosDataItemCount());
					}
					
					if (m_cbInit != null)
					{
						m_cbInit(0, null);
					}
				}
				else
				{
					Debug.Log("ResManager - AppInfo Init Failed : ");
					if (m_cbInit != null)
					{
						m_cbInit(-2, null);
					}
				}
			}
			
			if (bDownloadRequire)
			{
				bool bOverwrite = DataManager.GetBool("OVERWRITE_RES_INFO", false);
				string strFileCachePath = HUtil.MD5(m_appData.appValue.strAppInfoUrl);
				HDownloadManager.DownloadFileFromURL(m_appData.appValue.strAppInfoUrl, OnReceiveAppInfo, 0, bOverwrite, strFileCachePath, m_strResDirName);
			}
		}
		else
		{
			Debug.Log("ResManager - ResourceFile Parsing Failed : ");

			if (m_nResinfoFailedCount < 1)
			{
				DataManager.SetBool("OVERWRITE_RES_INFO", true);
				bool bOverwrite = true;
				string strFileCachePath = HUtil.MD5(m_appData.appValue.strResInfoUrl);
				HDownloadManager.DownloadFileFromURL(m_appData.appValue.strResInfoUrl, OnReceiveResInfo, 0, bOverwrite, strFileCachePath, m_strResDirName);
				m_nResinfoFailedCount++;
			}
			else if (m_cbInit != null)
			{
				m_cbInit(-2, null);
			}
		}
	}
	
	private bool ParsingResInfo(string a_strData)
	{
		string strText = string.Empty;
		List<HString> ltRes = null;
		
		strText = HString.ParsingXml(a_strData, "iab", 0).ToString();
		ltRes = HString.ParsingXmlAllNodes(strText, "item", 0);
		m_iabInfoItems = new IabInfoItem[ltRes.Count];
		
		for (int i = 0; i < ltRes.Count; i++)
		{
			m_iabInfoItems[i] = new IabInfoItem();
			m_iabInfoItems[i].FromDataString(ltRes[i].ToString());
			
			m_treeResItems.Set(m_iabInfoItems[i], m_iabInfoItems[i].nResNo);
			m_ltResInfoItems.Add(m_iabInfoItems[i]);
		}
		
		strText = HString.ParsingXml(a_strData, "goldevent", 0).ToString();
		ltRes = HString.ParsingXmlAllNodes(strText, "item", 0);
		m_goldEventInfoItems = new GoldEventInfoItem[ltRes.Count];
		
		for (int i = 0; i < ltRes.Count; i++)
		{
			m_goldEventInfoItems[i] = new GoldEventInfoItem();
			m_goldEventInfoItems[i].FromDataString(ltRes[i].ToString());
			
			m_treeResItems.Set(m_goldEventInfoItems[i], m_goldEventInfoItems[i].nResNo);
			m_ltResInfoItems.Add(m_goldEventInfoItems[i]);
		}

		strText = HString.ParsingXml(a_strData, "eventbanner", 0).ToString();
		ltRes = HString.ParsingXmlAllNodes(strText, "item", 0);
		m_eventBannerItems = new EventBannerItem[ltRes.Count];
		
		for (int i = 0; i < ltRes.Count; i++)
		{
			m_eventBannerItems[i] = new EventBannerItem();
			m_eventBannerItems[i].FromDataString(ltRes[i].ToString());
			
			m_treeResItems.Set(m_eventBannerItems[i], m_eventBannerItems[i].nResNo);
			m_ltResInfoItems.Add(m_eventBannerItems[i]);
		}

		strText = HString.ParsingXml(a_strData, "heroinfo", 0).ToString();
		ltRes = HString.ParsingXmlAllNodes(strText, "item", 0);
		m_heroInfoItems = new HeroInfoItem[ltRes.Count];
		
		for (int i = 0; i < ltRes.Count; i++)
		{
			m_heroInfoItems[i] = new HeroInfoItem();
			m_heroInfoItems[i].FromDataString(ltRes[i].ToString());
			
			m_treeResItems.Set(m_heroInfoItems[i], m_heroInfoItems[i].nResNo);
			m_ltResInfoItems.Add(m_heroInfoItems[i]);
		}

		strText = HString.ParsingXml(a_strData, "substory", 0).ToString();
		ltRes = HString.ParsingXmlAllNodes(strText, "item", 0);
		m_subStoryInfoItems = new SubStoryInfoItem[ltRes.Count];
		
		for (int i = 0; i < ltRes.Count; i++)
		{
			m_subStoryInfoItems[i] = new SubStoryInfoItem();
			m_subStoryInfoItems[i].FromDataString(ltRes[i].ToString());
			
			m_treeResItems.Set(m_subStoryInfoItems[i], m_subStoryInfoItems[i].nResNo);
			m_ltResInfoItems.Add(m_subStoryInfoItems[i]);
		}

		strText = HString.ParsingXml(a_strData, "dressshopitems", 0).ToString();
		ltRes = HString.ParsingXmlAllNodes(strText, "item", 0);
		m_dressShopItems = new ItemShopItem[ltRes.Count];
		
		for (int i = 0; i < ltRes.Count; i++)
		{
			m_dressShopItems[i] = new ItemShopItem();
			m_dressShopItems[i].FromDataString(ltRes[i].ToString());
			
			m_treeResItems.Set(m_dressShopItems[i], m_dressShopItems[i].nResNo);
			m_ltResInfoItems.Add(m_dressShopItems[i]);
		}

		strText = HString.ParsingXml(a_strData, "voiceshopitems", 0).ToString();
		ltRes = HString.ParsingXmlAllNodes(strText, "item", 0);
		m_voiceShopItems = new ItemShopItem[ltRes.Count];
		
		for (int i = 0; i < ltRes.Count; i++)
		{
			m_voiceShopItems[i] = new ItemShopItem();
			m_voiceShopItems[i].FromDataString(ltRes[i].ToString());
			
			m_treeResItems.Set(m_voiceShopItems[i], m_voiceShopItems[i].nResNo);
			m_ltResInfoItems.Add(m_voiceShopItems[i]);
		}

		strText = HString.ParsingXml(a_strData, "illustitems", 0).ToString();
		ltRes = HString.ParsingXmlAllNodes(strText, "item", 0);
		m_illustItems = new IllustItem[ltRes.Count];
		
		for (int i = 0; i < ltRes.Count; i++)
		{
			m_illustItems[i] = new IllustItem();
			m_illustItems[i].FromDataString(ltRes[i].ToString());
			
			m_treeResItems.Set(m_illustItems[i], m_illustItems[i].nResNo);
			m_ltResInfoItems.Add(m_illustItems[i]);
		}

		strText = HString.ParsingXml(a_strData, "dresssetitems", 0).ToString();
		ltRes = HString.ParsingXmlAllNodes(strText, "item", 0);
		m_dressSetItems = new ItemShopItem[ltRes.Count];
		
		for (int i = 0; i < ltRes.Count; i++)
		{
			m_dressSetItems[i] = new ItemShopItem();
			m_dressSetItems[i].FromDataString(ltRes[i].ToString());
			
			m_treeResItems.Set(m_dressSetItems[i], m_dressSetItems[i].nResNo);
			m_ltResInfoItems.Add(m_dressSetItems[i]);
		}

		strText = HString.ParsingXml(a_strData, "voicesetitems", 0).ToString();
		ltRes = HString.ParsingXmlAllNodes(strText, "item", 0);
		m_voiceSetItems = new ItemShopItem[ltRes.Count];
		
		for (int i = 0; i < ltRes.Count; i++)
		{
			m_voiceSetItems[i] = new ItemShopItem();
			m_voiceSetItems[i].FromDataString(ltRes[i].ToString());
			
			m_treeResItems.Set(m_voiceSetItems[i], m_voiceSetItems[i].nResNo);
			m_ltResInfoItems.Add(m_voiceSetItems[i]);
		}

		strText = HString.ParsingXml(a_strData, "hintitems", 0).ToString();
		ltRes = HString.ParsingXmlAllNodes(strText, "item", 0);
		m_hintItems = new HintItem[ltRes.Count];
		
		for (int i = 0; i < ltRes.Count; i++)
		{
			m_hintItems[i] = new HintItem();
			m_hintItems[i].FromDataString(ltRes[i].ToString());
			
			m_treeResItems.Set(m_hintItems[i], m_hintItems[i].nResNo);
			m_ltResInfoItems.Add(m_hintItems[i]);
		}

		strText = HString.ParsingXml(a_strData, "illuansweritems", 0).ToString();
		ltRes = HString.ParsingXmlAllNodes(strText, "item", 0);
		m_illustAnswerItems = new IlluAnswer[ltRes.Count];
		
		for (int i = 0; i < ltRes.Count; i++)
		{
			m_illustAnswerItems[i] = new IlluAnswer();
			m_illustAnswerItems[i].FromDataString(ltRes[i].ToString());
			
			m_treeResItems.Set(m_illustAnswerItems[i], m_illustAnswerItems[i].nResNo);
			m_ltResInfoItems.Add(m_illustAnswerItems[i]);
		}

		strText = HString.ParsingXml(a_strData, "checkendingitems", 0).ToString();
		ltRes = HString.ParsingXmlAllNodes(strText, "item", 0);
		m_checkEndingItems = new CheckEndingItem[ltRes.Count];
		
		for (int i = 0; i < ltRes.Count; i++)
		{
			m_checkEndingItems[i] = new CheckEndingItem();
			m_checkEndingItems[i].FromDataString(ltRes[i].ToString());
			
			m_treeResItems.Set(m_checkEndingItems[i], m_checkEndingItems[i].nResNo);
			m_ltResInfoItems.Add(m_checkEndingItems[i]);
		}
		
		strText = HString.ParsingXml(a_strData, "episodetextitems", 0).ToString();
		ltRes = HString.ParsingXmlAllNodes(strText, "item", 0);
		m_episodeTextItems = new EpisodeTextItem[ltRes.Count];
		
		for (int i = 0; i < ltRes.Count; i++)
		{
			m_episodeTextItems[i] = new EpisodeTextItem();
			m_episodeTextItems[i].FromDataString(ltRes[i].ToString());
			
			m_treeResItems.Set(m_episodeTextItems[i], m_episodeTextItems[i].nResNo);
			m_ltResInfoItems.Add(m_episodeTextItems[i]);
		}
		
		strText = HString.ParsingXml(a_strData, "ingamecallitems", 0).ToString();
		ltRes = HString.ParsingXmlAllNodes(strText, "item", 0);
		m_ingameCallItems = new InGameCallItem[ltRes.Count];
		
		for (int i = 0; i < ltRes.Count; i++)
		{
			m_ingameCallItems[i] = new InGameCallItem();
			m_ingameCallItems[i].FromDataString(ltRes[i].ToString());
			
			m_treeResItems.Set(m_ingameCallItems[i], m_ingameCallItems[i].nResNo);
			m_ltResInfoItems.Add(m_ingameCallItems[i]);
		}

		strText = HString.ParsingXml(a_strData, "ingamemessageitems", 0).ToString();
		ltRes = HString.ParsingXmlAllNodes(strText, "item", 0);
		m_ingameMessageItems = new InGameCallItem[ltRes.Count];
		
		for (int i = 0; i < ltRes.Count; i++)
		{
			m_ingameMessageItems[i] = new InGameCallItem();
			m_ingameMessageItems[i].FromDataString(ltRes[i].ToString());
			
			m_treeResItems.Set(m_ingameMessageItems[i], m_ingameMessageItems[i].nResNo);
			m_ltResInfoItems.Add(m_ingameMessageItems[i]);
		}

		strText = HString.ParsingXml(a_strData, "promotionpopupitems", 0).ToString();
		ltRes = HString.ParsingXmlAllNodes(strText, "item", 0);
		m_promotionPopupItems = new PromotionPopupItem[ltRes.Count];
		
		for (int i = 0; i < ltRes.Count; i++)
		{
			m_promotionPopupItems[i] = new PromotionPopupItem();
			m_promotionPopupItems[i].FromDataString(ltRes[i].ToString());
			
			m_treeResItems.Set(m_promotionPopupItems[i], m_promotionPopupItems[i].nResNo);
			m_ltResInfoItems.Add(m_promotionPopupItems[i]);
		}

		strText = HString.ParsingXml(a_strData, "scenepromotionitems", 0).ToString();
		ltRes = HString.ParsingXmlAllNodes(strText, "item", 0);
		m_scenePromotionItems = new ScenePromotionItem[ltRes.Count];
		
		for (int i = 0; i < ltRes.Count; i++)
		{
			m_scenePromotionItems[i] = new ScenePromotionItem();
			m_scenePromotionItems[i].FromDataString(ltRes[i].ToString());
			
			m_treeResItems.Set(m_scenePromotionItems[i], m_scenePromotionItems[i].nResNo);
			m_ltResInfoItems.Add(m_scenePromotionItems[i]);
		}
		
		Debug.Log(m_ltResInfoItems.Count + " Resources Items Loaded!");

		m_bParsingResInfoSuccess = true;

		return true;
	}
	
	#region Parsing
	
	public void ParsingAppShopItems(string a_strData)
	{
		List<HString> ltRes = HString.ParsingXmlAllNodes(a_strData, "asitem", 0);
		m_appShopItems = new AppShopItem[ltRes.Count];
		
		for (int i = 0; i < ltRes.Count; i++)
		{
			m_appShopItems[i] = new AppShopItem();
			m_appShopItems[i].FromDataString(ltRes[i].ToString());
		}
	}
	
	public void ParsingAppEvents(string a_strData)
	{
		List<HString> ltRes = HString.ParsingXmlAllNodes(a_strData, "aeitem", 0);
		m_appEventItems = new AppEventItem[ltRes.Count];
		
		for (int i = 0; i < ltRes.Count; i++)
		{
			m_appEventItems[i] = new AppEventItem();
			m_appEventItems[i].FromDataString(ltRes[i].ToString());
		}
	}
	#endregion
	
	public AppEventItem GetAppEventItem(int a_nEventNo)
	{
		for (int i = 0; i < m_appEventItems.Length; i++)
		{
			if (m_appEventItems[i].nEventNo == a_nEventNo)
			{
				return m_appEventItems[i];
			}
		}
		
		return null;
	}
	
	public GoldEventInfoItem GetGoldEventItem(int a_nEventResNo)
	{
		for (int i = 0; i < m_goldEventInfoItems.Length; i++)
		{
			if (m_goldEventInfoItems[i].nResNo == a_nEventResNo)
			{
				return m_goldEventInfoItems[i];
			}
		}
		
		return null;
	}

	public ScenePromotionItem GetScenePromotionItem(int a_nHeroNo, int a_nSceneNo, bool a_bIsStartPopup)
	{
		for (int i = 0; i < m_scenePromotionItems.Length; i++)
		{
			if (m_scenePromotionItems[i].nHeroNo == a_nHeroNo && m_scenePromotionItems[i].nSceneNo == a_nSceneNo)
			{
				if (m_scenePromotionItems[i].nCheckType == (a_bIsStartPopup ? (int)REPEAT_TYPE.START : (int)REPEAT_TYPE.FINISH))
				{
					return m_scenePromotionItems[i];
				}
			}
		}

		return null;
	}
	
	public IabInfoItem GetIabInfoItem(string a_strIabPID)
	{
		for (int i = 0; i < IabInfoItems.Length; i++)
		{
			if (IabInfoItems[i].strIabID.CompareTo(a_strIabPID) == 0)
			{
				return IabInfoItems[i];
			}
		}
		
		return null;
	}


	private IEnumerator GetAssetBundleAsync(LoadItem a_loadItem, CallbackFuncAssetBundle a_cb)
	{
		AssetBundle assetBundle = null;

		if (assetbundleItems != null)
		{
			for (int i = 0; i < assetbundleItems.Count; i++)
			{
				if (assetbundleItems[i].Contains(a_loadItem.strResourceName))
				{
					assetBundle = assetbundleItems[i];
					break;
				}
			}
		}
		else
		{
			Debug.Log("AppManager.assetbundleItems is NULL");
		}


		if(assetBundle != null)
		{
			AssetBundleRequest loadedAsset = null;
			if (a_loadItem.nItemType == (int)E_DOWNLOAD_FROM.IMAGE)
			{
				loadedAsset = assetBundle.LoadAssetAsync<Texture2D>(a_loadItem.strResourceName);
			}
			else if (a_loadItem.nItemType == (int)E_DOWNLOAD_FROM.AUDIO)
			{
				loadedAsset = assetBundle.LoadAssetAsync<AudioClip>(a_loadItem.strResourceName);
			}
			else
			{
				loadedAsset = assetBundle.LoadAssetAsync<GameObject>(a_loadItem.strResourceName);
			}
			
			yield return loadedAsset;
			
			if (a_cb != null)
			{
				a_cb(a_loadItem, loadedAsset);
			}
		}
		else
		{
			Debug.Log("GetAssetBundleAsync Failed => " + a_loadItem.strResourceName);
			if (a_cb != null)
			{
				a_cb(a_loadItem, null);
			}
		}
	}

	public bool IsExistAssetbundle(string a_strName)
	{
		bool ret = false;

		if (assetbundleItems != null)
		{
			for (int i = 0; i < assetbundleItems.Count; i++)
			{
				if (assetbundleItems[i].Contains(a_strName))
				{
					ret = true;
					break;
				}
			}
		}

		return ret;
	}

	private AssetBundleManifest assetBundleManifest;
	private WWW wwwAssetBundle;

	#region Assetbundle
	
	private Sprite GetAssetbundleSprite(string name)
	{
		Sprite ret = null;
		
		if (assetbundleItems != null)
		{
			for (int i = 0; i < assetbundleItems.Count; i++)
			{
				if (assetbundleItems[i].Contains(name))
				{
					ret = assetbundleItems[i].LoadAsset<Sprite>(name);
					ret.texture.wrapMode = TextureWrapMode.Clamp;
				}
			}
		}
		else
		{
			Debug.Log("AppManager.assetbundleItems is NULL");
		}
		
		if(ret == null)
		{
			Debug.Log("텍스쳐가 없다 => " + name);
		}
		
		return ret;
	}

	private AudioClip GetAssetbundleAudioClip(string name)
	{
		Debug.Log("name : " + name);

		AudioClip audio = null;

		if (assetbundleItems != null)
		{
			for (int i = 0; i < assetbundleItems.Count; i++)
			{
				if (assetbundleItems[i].Contains(name))
				{
					audio = assetbundleItems[i].LoadAsset<AudioClip>(name);
					Debug.Log("오디오클립이 있다!!");
				}
			}
		}
		else
		{
			Debug.Log("AppManager.assetbundleItems is NULL");
		}
		
		if(audio == null)
		{
			Debug.Log("오디오클립이 없다");
		}

		return audio;
	}

	private string GetAssetbundleText(string name)
	{
		Debug.Log("name : " + name);
		
		string text = null;
		
		if (assetbundleItems != null)
		{
			for (int i = 0; i < assetbundleItems.Count; i++)
			{
				if (assetbundleItems[i].Contains(name))
				{
					TextAsset textAsset = assetbundleItems[i].LoadAsset<TextAsset>(name);
					if (textAsset != null)
					{
						Debug.Log("텍스트가 있다!!");
						text = textAsset.text;
					}
					else
					{
						Debug.Log("AppManager.assetbundleItems / textAsset is NULL");
					}
				}
			}
		}
		else
		{
			Debug.Log("AppManager.assetbundleItems is NULL");
		}
		

		if (text == null)
		{
			Debug.Log("텍스트가 없다");
		}
		
		return text;
	}

	#endregion


	public float GetAssetBundleProgress()
	{
		return wwwAssetBundle == null ? -1 : wwwAssetBundle.progress;
	}

	public string GetAssetBundleProgressString()
	{
		if (m_nNeedsDownloadFileCount < 1)
		{
			return string.Empty;
		}

		return "( " + (m_nAssetBundleDownloadedCount + 1) + " / " + m_nNeedsDownloadFileCount + " )";
	}

	#region AssetBundle
	
	IEnumerator SetAssetBundle()
	{
		string strMenifestName = string.Empty;
		
		#if UNITY_IOS
		strMenifestName = "iOS";
		#elif UNITY_ANDROID && !Market
		strMenifestName = "Android";
		#elif Market
		strMenifestName = "Android";
		#endif
		
		string strAssetBundleUrl = m_appData.appValue.strAssetbundleURL + strMenifestName;
		
		Debug.Log("SetAssetBundle => " + strAssetBundleUrl);
		
		WWW www = new WWW(strAssetBundleUrl);
		yield return www;
		
		if(!string.IsNullOrEmpty(www.error))
		{
			Debug.Log(www.error + " : " + strAssetBundleUrl);
			yield break;
		}
		
		AssetBundle bundleManifest = www.assetBundle;
		www.Dispose();
		
		Debug.Log(bundleManifest);
		
		assetBundleManifest = bundleManifest.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
		
		string[] assetBundleNames = assetBundleManifest.GetAllAssetBundles();
		
		needDownloadAssetbundleItemNames.Clear();
		for(int i=0;i<assetBundleNames.Length;++i)
		{
			string assetBundleName = assetBundleNames[i];
			bool bCaching = Caching.IsVersionCached(m_appData.appValue.strAssetbundleURL + assetBundleName, assetBundleManifest.GetAssetBundleHash(assetBundleName));
			Debug.Log(assetBundleName + " Cash : " + bCaching);
			
			if(bCaching)
			{
				wwwAssetBundle = WWW.LoadFromCacheOrDownload(m_appData.appValue.strAssetbundleURL+assetBundleName, assetBundleManifest.GetAssetBundleHash(assetBundleName));
				
				yield return wwwAssetBundle;
				
				AssetBundle bundle = wwwAssetBundle.assetBundle;
				assetbundleItems.Add(bundle);
				wwwAssetBundle.Dispose();
			}
			else
			{
				needDownloadAssetbundleItemNames.Add(assetBundleName);
			}
		}
		m_nNeedsDownloadFileCount = needDownloadAssetbundleItemNames.Count;
		
		Debug.Log("assetbundleItems : " + assetbundleItems.Count);
		wwwAssetBundle = null;
	}
	
	private List<AssetBundle> assetbundleItems = new List<AssetBundle>();

	private List<string> needDownloadAssetbundleItemNames = new List<string>();
	private int m_nAssetBundleDownloadedCount = 0;

	private float m_nNeedsDownloadFileCount = 0;

	private bool m_bDownloadingAssetBundle = false;

	public void StartDownloadAssetBundles()
	{
		StartCoroutine("DownloadAssetBundle");
	}

	IEnumerator DownloadAssetBundle()
	{
		m_bDownloadingAssetBundle = true;
		for(int i=0;i< needDownloadAssetbundleItemNames.Count;i++)
		{
			string assetBundleName = needDownloadAssetbundleItemNames[i];
			wwwAssetBundle = WWW.LoadFromCacheOrDownload(m_appData.appValue.strAssetbundleURL+assetBundleName, assetBundleManifest.GetAssetBundleHash(assetBundleName));
			
			yield return wwwAssetBundle;
			
			AssetBundle bundle = wwwAssetBundle.assetBundle;
			if (bundle != null)
			{
				assetbundleItems.Add(bundle);
			}
			m_nAssetBundleDownloadedCount++;
			wwwAssetBundle.Dispose();
		}

		wwwAssetBundle = null;
	}

	public bool NeedFileDownload()
	{
		return m_nNeedsDownloadFileCount > 0;
	}

	public float GetAssetBundleDownloadProgress()
	{
		if (m_nNeedsDownloadFileCount < 1)
		{
			return 100;
		}

		if (!m_bDownloadingAssetBundle)
		{
			return 0;
		}

		float fOnStep = 100 / m_nNeedsDownloadFileCount;
		float fRet = m_nAssetBundleDownloadedCount * fOnStep + fOnStep * (wwwAssetBundle == null ? 0 : wwwAssetBundle.progress);
		
		if (m_nAssetBundleDownloadedCount == m_nNeedsDownloadFileCount || fRet >= 100)
		{
			fRet = 100;
			m_nNeedsDownloadFileCount = 0;
			m_bDownloadingAssetBundle = false;
		}

		return fRet;
	}

	public bool IsDownloadingAssetBundles()
	{
		return m_bDownloadingAssetBundle;
	}

	#endregion
}
