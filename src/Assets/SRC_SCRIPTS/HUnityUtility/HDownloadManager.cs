/*
 * Downloads files, images and audio clips by URL, keeps copies on local storage and in a bounded
 * in-memory list, and hands results to callbacks or straight to a SpriteRenderer or UI Image. Each
 * request becomes an HFileItem passed to OnAddDownloadQueue. That method either folds it into a
 * matching pending item or memory-cached entry, or hands it to a worker thread through
 * HProcManager.RunInThread. The worker reads a local copy or downloads with WebClient, then pushes
 * the item onto the front of a locked pending list. Update on the main thread takes one item per
 * frame, builds textures and sprites, queues disk saves on a worker thread, fires callbacks and
 * caches the result; items still lacking bytes go to a WWW coroutine instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Threading;
using System.Net;



/// <summary>
/// A single instance is created lazily by shared() on its own GameObject. Every static helper reads
/// m_strHomeDirPath through shared(), so calling any of them creates the manager if it does not
/// exist yet.
/// </summary>
public class HDownloadManager : MonoBehaviour
{
	/// <summary>
	/// When true, URLs, paths, sizes and errors are written with Debug.Log; it changes nothing
	/// else.
	/// </summary>
	public static	bool						DEBUG_MODE						= false;

	/// <summary>
	/// Passed as the thread index to every HProcManager.RunInThread call here, so downloads and
	/// disk saves are scheduled with the same index.
	/// </summary>
	private	const	int							PROC_THREAD_INDEX				= 2;	// Multi-thread : 1 ~ 3 , Main : 0

	public	const	int							MIN_CACHE_IMAGE_PIXEL_SIZE		= 100;
	public	const	long						CACHE_FILE_LIFE_TIME_SEC		= -1;
	/// <summary>
	/// Byte budget for the in-memory list kept by RefreshCache, counted as the sum of raw byte
	/// array lengths (5,000,000 bytes).
	/// </summary>
	public	const	int							CACHE_MAX_SIZE					= 5000000;

	/// <summary>
	/// Called once per finished request with the filled item; the receiver checks bDownloadSuccess
	/// and then reads bytes, texture, spriteData or audioClip.
	/// </summary>
	public delegate void CallbackFile( HFileItem a_fileItem );
	public delegate void CallbackFileProgress( HFileItem a_fileItem, int a_nProgressPercent );
	/// <summary>
	/// Receives the result of LoadLocalFile, including the finished WWW so the caller can read its
	/// error or data.
	/// </summary>
	public delegate void	CallbackLoadFile(	LoadFileItem a_item );

	/// <summary>
	/// One request and its result. The same object travels from the queue through the worker thread
	/// to Update and finally to the callback, gathering bytes, texture, sprite and paths along the
	/// way.
	/// </summary>
	public class HFileItem
	{
		/// <summary>
		/// The type picks the post-processing: binary items only get their callback, images are
		/// decoded into a texture and sprite, and audio is always fetched through WWW so that an
		/// AudioClip can be built.
		/// </summary>
		public	const	int							FILE_TYPE_BINARY				= 0;
		public	const	int							FILE_TYPE_IMAGE					= 1;
		public	const	int							FILE_TYPE_AUDIO					= 2;
		
		/// <summary>
		/// When true, OnAddDownloadQueue skips duplicate and memory-cache matching, and the worker
		/// skips the local file lookup, so the data is fetched again.
		/// </summary>
		public	bool					bReloadFile				= false;
		/// <summary>
		/// Set by DownloadFileInThread after a successful WebClient download so that Update routes
		/// the item through ProcessFileItem, which also queues the disk save; ProcessFileItem
		/// resets it afterwards.
		/// </summary>
		public	bool					bProcessFileItem		= false;

		public	string					strDownloadURL			= string.Empty;
		public	string					strSaveDirInAsset		= string.Empty;
		public	string					strSaveFilename			= string.Empty;
		/// <summary>
		/// Local path where the file was found or where a save was queued; a queued path may not
		/// exist yet when the callback runs, because the write happens later on a worker thread.
		/// </summary>
		public	string					strFileCachePath		= string.Empty;
		public	string					strCacheURI				= string.Empty;

		public	byte[]					bytes					= null;
		public	Texture2D				texture					= null;
		public	AudioClip				audioClip				= null;
		public	int						nFileType				= FILE_TYPE_BINARY;
		public	Sprite					spriteData				= null;
		public	bool					bDownloadSuccess		= false;
		/// <summary>
		/// When false, no disk copy is queued; DownloadFileToMemory sets it this way.
		/// </summary>
		public	bool					bSaveStorage			= true;
		public	bool					bInsertMemCache			= true;
		public	int						nFileVersion			= 0;
		public	int						nPriority				= 10;
		public	object					objArgument				= null;
		public	CallbackFile			callback				= null;
		public	CallbackFileProgress	callbackFileProgress	= null;
		/// <summary>
		/// Later requests for the same URL and version that arrived while this item was pending.
		/// OnProcessCallback and ProcessImageItem copy the results into each one and recurse, so
		/// every requester gets its own callback.
		/// </summary>
		public	List< HFileItem >		ltSameItems				= new List< HFileItem >();

		/// <summary>
		/// Optional targets that receive the sprite once the image is ready; ProcessImageItem
		/// clears each one after assigning it, so the sprite is set only once.
		/// </summary>
		public	SpriteRenderer			afterSetSprRen;
		public	Image					afterSetImage;
	}





	/// <summary>
	/// Result wrapper for LoadLocalFile, built only after the WWW has finished.
	/// </summary>
	public class LoadFileItem
	{
		public	string					strFilePath				= string.Empty;
		public	CallbackLoadFile		callback				= null;
		public	object					objArgument				= null;
		public	WWW						www						= null;
	}

	/// <summary>
	/// Payload handed to OnProcSaveFileItemInThread so the disk write happens off the main thread.
	/// </summary>
	public class HSaveFileItem
	{
		public	string					strSaveDirInAsset		= string.Empty;
		public	string					strSaveFilename			= string.Empty;
		public	byte[]					bytes					= null;
	}

	private	static	HDownloadManager	m_instance						= null;
	private	static	GameObject			m_container						= null;
	/// <summary>
	/// Root for every relative path. Awake sets it to Application.persistentDataPath plus '/'.
	/// Directory names are appended by plain concatenation, so any replacement value must end with
	/// a separator.
	/// </summary>
	private			string				m_strHomeDirPath				= string.Empty;
	
	/// <summary>
	/// Starts 60 seconds in the past so the first CleanCache call with the default 60-second
	/// interval is not throttled.
	/// </summary>
	private	static	DateTime			m_lastCleanTime					= (new DateTime( DateTime.Now.Ticks) ).AddSeconds( -60d );

	/// <summary>
	/// Items ready for the main thread. Workers insert at index 0 and Update also takes index 0, so
	/// the most recently finished item is handled first. Access from threads goes through
	/// m_objLock.
	/// </summary>
	List< HFileItem >	m_ltFileDownloadingList							= new List< HFileItem >();
	/// <summary>
	/// In-memory cache of finished items, oldest first, trimmed by RefreshCache; OnAddDownloadQueue
	/// serves repeat requests for the same URL and version from it.
	/// </summary>
	List< HFileItem >	m_ltFileDownloadedList							= new List< HFileItem >();

	object				m_objLock										= new object();	// multi-thread sync lock



	public HDownloadManager()
	{
	}

	/// <summary>
	/// Same as shared(); lets startup code create the manager, and run Awake, before any request is
	/// made.
	/// </summary>
	public static HDownloadManager Init()
	{
		return shared();
	}

	/// <summary>
	/// On first use, creates the GameObject and adds the component. AddComponent runs Awake
	/// immediately, so m_strHomeDirPath is already set when this returns.
	/// </summary>
	public static HDownloadManager shared()
	{
		if( m_instance == null )
		{
			m_container = new GameObject();
			m_container.name = "HDownloadManager";
			m_instance = m_container.AddComponent( typeof( HDownloadManager ) ) as HDownloadManager;
		}
		return m_instance;
	}

	public void SetHomeDirPath( string a_strPath )
	{
		// Null, empty or non-existent paths are ignored and the previous root is kept.
		if( a_strPath == null || a_strPath.Length < 1 )
		{
			return;
		}

		if( Directory.Exists( a_strPath ) == false )
		{
			return;
		}

		m_strHomeDirPath = a_strPath;
	}
	
	public string GethomeDirPath()
	{
		return m_strHomeDirPath;
	}

	/////////////////////////////////////////////////////////////////////////////////////////////
	//	file cache
	/////////////////////////////////////////////////////////////////////////////////////////////
	#region file cache ---------------------------

	private	void	AddCache( HFileItem a_fileItem )
	{
		// Items without bytes are never cached, which lets RefreshCache read bytes.Length without
		// a null check.
		if( a_fileItem == null || a_fileItem.bytes == null )
		{
			return;
		}

		// Appended at the end, so the list runs from oldest to newest.
		m_ltFileDownloadedList.Add( a_fileItem );

		RefreshCache();
	}

	private	void	ClearCache()
	{
		m_ltFileDownloadedList.Clear();
	}

	private	void	RefreshCache()
	{
		// Walks from newest to oldest, summing sizes. Any item that would push the total over
		// CACHE_MAX_SIZE is dropped, but the walk continues, so smaller older items can still fit.
		// Example with sizes 3 MB, 1 MB, 2 MB (oldest first): 2 MB is kept (total 2), 1 MB is kept
		// (total 3), and 3 MB would make 6, so it is removed.
		long	nCurBytes	= 0;

		for( int n = m_ltFileDownloadedList.Count - 1; n >= 0; n-- )
		{
			HFileItem	fileItem = m_ltFileDownloadedList[ n ];

			if( ( nCurBytes + fileItem.bytes.Length ) > CACHE_MAX_SIZE )
			{
				m_ltFileDownloadedList.Remove( fileItem );
			}
			else
			{
				nCurBytes	+= fileItem.bytes.Length;
			}
		}
	}

	#endregion file cache ---------------------------


	/////////////////////////////////////////////////////////////////////////////////////////////
	//	unity MonoBehaviour event
	/////////////////////////////////////////////////////////////////////////////////////////////
	#region unity MonoBehaviour event ---------------------------

	private void Awake()
	{
		m_strHomeDirPath = Application.persistentDataPath + "/";
	}

	private void OnDestroy()
	{
		// Only the live singleton clears the statics, so destroying some other instance cannot
		// reset the shared one; after this, the next shared() call builds a new manager.
		if( m_instance == this )
		{
			m_instance		= null;
			m_container	= null;
		}
	}

	/// <summary>
	/// Runs on a worker thread. Unless bReloadFile is set, it first looks for a local copy: a named
	/// save under the home dir when both directory and file name are given, otherwise the
	/// URL-hashed file under .Caches/. Image and binary files are read into bytes, while audio only
	/// records the path. Whatever the outcome, the item is pushed onto the pending list so Update
	/// sees it.
	/// </summary>
	private void OnProcFileDownloadInThread( System.Object a_obj )
	{
		// thread 내에서 실행되는 함수이므로, null이 아닌 member 만 체크 하세요....

		try
		{
			HFileItem		fileItem = (HFileItem)a_obj;

			if( fileItem != null )
			{
				if( fileItem.bReloadFile == false )
				{
					if( fileItem.nFileType == HFileItem.FILE_TYPE_AUDIO )
					{
						//	audio 파일은 로컬에서 체크 후만 다운로드 하도록 한다.
						string	strCheckPath	= string.Empty;

						if( fileItem.strSaveDirInAsset != null && fileItem.strSaveDirInAsset.Length > 0 &&
							fileItem.strSaveFilename != null && fileItem.strSaveFilename.Length > 0 )
						{
							strCheckPath	= HDownloadManager.shared().m_strHomeDirPath + fileItem.strSaveDirInAsset + "/" + fileItem.strSaveFilename;
						}
						else
						{
							// Example: with strSaveDirInAsset "sounds" the path is home +
							// ".Caches/sounds/" + UrlToFilename(url, version).
							strCheckPath	= HDownloadManager.GetHomeCachePath( fileItem.strDownloadURL, fileItem.nFileVersion, ".Caches/" + fileItem.strSaveDirInAsset );
						}

						// Audio bytes are never read here. Update finds bytes null and starts
						// DownloadFile, which uses strCacheURI to load the local file through WWW
						// and build an AudioClip.
						if( System.IO.File.Exists( strCheckPath ) == true )
						{
							fileItem.strFileCachePath		= strCheckPath;
							fileItem.strCacheURI			= strCheckPath;
						}
					}
					else
					{
						if( fileItem.strSaveDirInAsset != null && fileItem.strSaveDirInAsset.Length > 0 &&
							fileItem.strSaveFilename != null && fileItem.strSaveFilename.Length > 0 )
						{
							fileItem.strFileCachePath	= HDownloadManager.shared().m_strHomeDirPath + fileItem.strSaveDirInAsset + "/" + fileItem.strSaveFilename;
							fileItem.bytes				= HDownloadManager.LoadFileFromHomeDir( fileItem.strSaveFilename, fileItem.strSaveDirInAsset );
						}
						else
						{
							fileItem.strFileCachePath	= HDownloadManager.GetHomeCachePath( fileItem.strDownloadURL, fileItem.nFileVersion, ".Caches/" + fileItem.strSaveDirInAsset );
							fileItem.bytes				= HDownloadManager.LoadFileFromHomeCache( fileItem.strDownloadURL, fileItem.nFileVersion, ".Caches/" + fileItem.strSaveDirInAsset );
						}
					}
				}

				if( fileItem.bytes == null && fileItem.nFileType != HFileItem.FILE_TYPE_AUDIO )
				{
					HDownloadManager.DownloadFileInThread( fileItem );
				}

				// Inserted at the front under the lock, because Update reads the same list on the
				// main thread.
				lock( shared().m_objLock )
				{
					shared().m_ltFileDownloadingList.Insert( 0, fileItem );
				}
			}
		}
		catch( System.Exception e )
		{
			UnityEngine.Debug.Log( e.ToString() );
		}
	}

	private void OnProcSaveFileItemInThread( System.Object a_obj )
	{
		// thread 내에서 실행되는 함수이므로, null이 아닌 member 만 체크 하세요....

		try
		{
			HSaveFileItem		fileItem = (HSaveFileItem)a_obj;

			if( fileItem != null )
			{
				// Worker-thread side of AddSaveFileQueue; SaveFileToHomeDir creates the folder if
				// needed and replaces any existing file.
				HDownloadManager.SaveFileToHomeDir( fileItem.bytes, fileItem.strSaveFilename, fileItem.strSaveDirInAsset );
			}
		}
		catch( System.Exception e )
		{
			UnityEngine.Debug.Log( e.ToString() );
		}
	}

	/// <summary>
	/// Handles at most one pending item per frame. Items without bytes go to the DownloadFile
	/// coroutine. Items with bytes are marked successful, decoded and delivered here, then added to
	/// the memory cache.
	/// </summary>
	private void Update()
	{
		// This early exit reads Count without the lock; the removal below takes it.
		if( m_ltFileDownloadingList.Count < 1 )
		{
			return;
		}

		try
		{
			HFileItem		fileItem = null;
			lock( m_objLock )
			{
				fileItem = this.m_ltFileDownloadingList[ 0 ];
				this.m_ltFileDownloadingList.Remove( fileItem );
			}

			if( fileItem != null )
			{
				if( fileItem.bytes == null )
				{
					StartCoroutine( DownloadFile( fileItem ) );
				}
				else
				{
					fileItem.bDownloadSuccess	= true;

					// Binary items skip decoding and only get their callback. Image and audio
					// items take one of two paths, depending on where their bytes came from.
					if( fileItem.nFileType != HFileItem.FILE_TYPE_BINARY )
					{
						// bProcessFileItem means the bytes came from a fresh WebClient download,
						// so ProcessFileItem also queues a disk save. Otherwise the bytes came
						// from disk or the memory cache and need no save.
						if( fileItem.bProcessFileItem == true )
						{
							this.ProcessFileItem( fileItem );
						}
						else
						{
							if( fileItem.nFileType == HFileItem.FILE_TYPE_IMAGE && fileItem.bytes != null )
							{
								// Memory-cache hits already carry a texture, so only bytes read
								// from disk need decoding. The 2x2 size is a placeholder that
								// LoadImage replaces with the image's real size.
								if( fileItem.texture == null )
								{
									Texture2D texture	= new Texture2D( 2, 2, TextureFormat.RGBA32, false );
									texture.LoadImage( fileItem.bytes );
									fileItem.texture	= texture;
								}

								if( fileItem.texture != null )
								{
									this.ProcessImageItem( fileItem );
								}
							}

							// Also reached by audio items that came from the memory cache with
							// their clip already copied in.
							this.OnProcessCallback( fileItem );
						}
					}
					else
					{
						this.OnProcessCallback( fileItem );
					}

					// 다운로드 성공한 파일 캐시
					AddCache( fileItem );
				}
			}
		}
		catch( System.Exception e )
		{
			UnityEngine.Debug.Log( e.ToString() );
		}
	}

	#endregion unity MonoBehaviour event ---------------------------




	private void ProcessCallback( HFileItem a_item )
	{
		HProcManager.RunOnMainThread( OnProcessCallback, a_item, 0f, 0, "none" );
	}

	/// <summary>
	/// Builds a centered sprite covering the whole texture if none exists yet. It then calls the
	/// callback once and clears it, so a repeated call on the same item does not fire it again.
	/// Finally it copies the results into each waiting duplicate and recurses into it.
	/// </summary>
	private void OnProcessCallback( System.Object a_obj )
	{
		HFileItem	fileItem				= (HFileItem)a_obj;

		if( fileItem.callback != null )
		{
			if( fileItem.texture != null && fileItem.spriteData == null )
			{
				fileItem.spriteData	= Sprite.Create( fileItem.texture, new Rect( 0f, 0f, fileItem.texture.width, fileItem.texture.height ), new Vector2( 0.5f, 0.5f ) );
			}

			fileItem.callback( fileItem );
			fileItem.callback		= null;
		}

		for( int n = 0; n < fileItem.ltSameItems.Count; n++ )
		{
			HFileItem	item		= fileItem.ltSameItems[ n ];
			item.bytes				= fileItem.bytes;
			item.strCacheURI		= fileItem.strCacheURI;
			item.texture			= fileItem.texture;
			item.spriteData			= fileItem.spriteData;
			item.audioClip			= fileItem.audioClip;
			item.bDownloadSuccess	= fileItem.bDownloadSuccess;

			this.OnProcessCallback( item );
		}
	}

	/// <summary>
	/// Assigns the sprite to the item's SpriteRenderer and Image targets, creating the sprite on
	/// demand, then repeats for each duplicate. A missing texture or a failed download returns
	/// early, and the duplicates are skipped as well.
	/// </summary>
	private void ProcessImageItem( HFileItem a_item )
	{
		if( a_item == null || a_item.texture == null || a_item.bDownloadSuccess == false )
		{
			return;
		}

		try
		{
			if( a_item.afterSetSprRen != null )
			{
				if( a_item.spriteData == null )
				{
					a_item.spriteData	= Sprite.Create( a_item.texture, new Rect( 0f, 0f, a_item.texture.width, a_item.texture.height ), new Vector2( 0.5f, 0.5f ) );
				}

				a_item.afterSetSprRen.sprite	= a_item.spriteData;
				a_item.afterSetSprRen			= null;
			}

			if( a_item.afterSetImage != null )
			{
				if( a_item.spriteData == null )
				{
					a_item.spriteData	= Sprite.Create( a_item.texture, new Rect( 0f, 0f, a_item.texture.width, a_item.texture.height ), new Vector2( 0.5f, 0.5f ) );
				}

				a_item.afterSetImage.sprite	= a_item.spriteData;
				a_item.afterSetImage		= null;
			}
		}
		catch( System.Exception )
		{
		}

		// Exceptions from the assignments above are swallowed, so this cascade still runs.
		for( int n = 0; n < a_item.ltSameItems.Count; n++ )
		{
			HFileItem	item		= a_item.ltSameItems[ n ];
			item.bytes				= a_item.bytes;
			item.strCacheURI		= a_item.strCacheURI;
			item.texture			= a_item.texture;
			item.spriteData			= a_item.spriteData;
			item.audioClip			= a_item.audioClip;
			item.bDownloadSuccess	= a_item.bDownloadSuccess;

			this.ProcessImageItem( item );
		}
	}

	/// <summary>
	/// Blocking WebClient download run on the worker thread. It needs a URL longer than 10
	/// characters; a shorter URL leaves the item untouched. Binary items are queued for saving
	/// right here, because Update never calls ProcessFileItem for them; images are saved later in
	/// ProcessFileItem, after decoding.
	/// </summary>
	private static void DownloadFileInThread( HFileItem a_item )
	{
		// thread 내에서 실행되는 함수이므로, null이 아닌 member 만 체크 하세요....

		if( a_item.strDownloadURL != null && a_item.strDownloadURL.Length > 10 )
		{
			string		strDownloadURL	= a_item.strDownloadURL;
			try
			{
				byte[]		byteData	= null;
				using( WebClient wc = new WebClient() )
				{
					byteData	= wc.DownloadData( a_item.strDownloadURL );
				}

				if( byteData == null )
				{
					if( HDownloadManager.DEBUG_MODE )
					{
						UnityEngine.Debug.Log( "file download error => " + a_item.strDownloadURL );
					}

					a_item.bDownloadSuccess		= false;
				}
				else
				{
					a_item.bytes				= byteData;
					a_item.bDownloadSuccess		= true;

					if( HDownloadManager.DEBUG_MODE )
					{
						UnityEngine.Debug.Log( "file download success => bytes : " + a_item.bytes.Length );
					}

					a_item.bProcessFileItem	= true;

					if( a_item.nFileType == HFileItem.FILE_TYPE_BINARY && a_item.bSaveStorage == true )
					{
						// Binary saves need both a file name and a directory; without them
						// AddSaveFileQueue returns an empty path and nothing is written.
						a_item.strFileCachePath	= HDownloadManager.AddSaveFileQueue( a_item.bytes, a_item.strSaveFilename, a_item.strSaveDirInAsset );
					}
				}
			}
			catch( System.Exception )
			{
				a_item.bDownloadSuccess	= false;
			}
		}
	}

	/// <summary>
	/// Main-thread follow-up for items fresh from WebClient: decodes images, queues a disk save,
	/// applies sprites, fires callbacks and clears bProcessFileItem. With a name and a directory
	/// the file goes there. Otherwise it goes under .Caches/ with the URL-hashed name that the
	/// worker looks up next time. Images are saved only if decoding produced a texture.
	/// </summary>
	private void ProcessFileItem( HFileItem a_item )
	{
		if( a_item != null && a_item.bytes != null)
		{
			if( a_item.bDownloadSuccess == true )
			{
				if( a_item.nFileType == HFileItem.FILE_TYPE_IMAGE && a_item.texture == null )
				{
					Texture2D texture	= new Texture2D( 2, 2, TextureFormat.RGBA32, false );
					texture.LoadImage( a_item.bytes );
					a_item.texture	= texture;
				}

				if( a_item.bytes != null && a_item.bytes.Length > 0 )
				{
					// An item with strCacheURI already lives on disk, so it is not saved again.
					if( a_item.bSaveStorage == true && a_item.strCacheURI.Length < 1 )
					{
						if( a_item.strSaveDirInAsset != null && a_item.strSaveDirInAsset.Length > 0 &&
							a_item.strSaveFilename != null && a_item.strSaveFilename.Length > 0 )
						{
							if( a_item.nFileType == HFileItem.FILE_TYPE_IMAGE )
							{
								if( a_item.texture != null )
								{
									a_item.strFileCachePath	= HDownloadManager.AddSaveFileQueue( a_item.bytes, a_item.strSaveFilename, a_item.strSaveDirInAsset );
								}
							}
							else
							{
								a_item.strFileCachePath	= HDownloadManager.AddSaveFileQueue( a_item.bytes, a_item.strSaveFilename, a_item.strSaveDirInAsset );
							}
						}
						else
						{
							if( a_item.nFileType == HFileItem.FILE_TYPE_IMAGE )
							{
								if( a_item.texture != null )
								{
									string	strFilename		= HDownloadManager.UrlToFilename( a_item.strDownloadURL, a_item.nFileVersion );
									string	strSaveDirPath	= ".Caches/" + a_item.strSaveDirInAsset;

									a_item.strFileCachePath	= HDownloadManager.AddSaveFileQueue( a_item.bytes, strFilename, strSaveDirPath );
								}
							}
							else
							{
								string	strFilename		= HDownloadManager.UrlToFilename( a_item.strDownloadURL, a_item.nFileVersion );
								string	strSaveDirPath	= ".Caches/" + a_item.strSaveDirInAsset;

								a_item.strFileCachePath	= HDownloadManager.AddSaveFileQueue( a_item.bytes, strFilename, strSaveDirPath );
							}
						}
					}

					if( a_item.texture != null )
					{
						this.ProcessImageItem( a_item );
					}

					this.OnProcessCallback( a_item );
				}
				else
				{
					this.OnProcessCallback( a_item );
				}

				a_item.bProcessFileItem	= false;
			}
		}
	}

	/// <summary>
	/// Fallback fetch with WWW, used whenever an item reaches Update without bytes. It loads the
	/// local file named by strCacheURI if one is set, otherwise the URL. Saving and delivery follow
	/// the same rules as ProcessFileItem, and only fetches without an error are added to the memory
	/// cache.
	/// </summary>
	IEnumerator DownloadFile( HFileItem a_item )
	{
		if( a_item.strDownloadURL != null && a_item.strDownloadURL.Length > 10 )
		{
			string		strDownloadURL	= a_item.strDownloadURL;
			
			if( HDownloadManager.DEBUG_MODE )
			{
				UnityEngine.Debug.Log( "file download url => " + a_item.strDownloadURL );
			}

			if( a_item.strCacheURI.Length > 0 )
			{
				strDownloadURL		= "file:///" + a_item.strCacheURI;

				if( HDownloadManager.DEBUG_MODE )
				{
					UnityEngine.Debug.Log( "file cache used => " + strDownloadURL );
				}
			}

			WWW	www	= new WWW( strDownloadURL );
			www.threadPriority	= UnityEngine.ThreadPriority.BelowNormal;
			yield return www;

			if( www != null && www.isDone )
			{
				// An error gives a callback with bDownloadSuccess false and skips the memory
				// cache.
				if( www.error != null && www.error.Length > 0 )
				{
					if( HDownloadManager.DEBUG_MODE )
					{
						UnityEngine.Debug.Log( "file download error => " + www.error );
					}

					a_item.bDownloadSuccess	= false;
					this.OnProcessCallback( a_item );
				}
				else
				{
					a_item.bytes		= www.bytes;

					if( a_item.nFileType == HFileItem.FILE_TYPE_IMAGE && www.texture != null )
					{
						a_item.texture	= www.texture;
					}

					if( a_item.nFileType == HFileItem.FILE_TYPE_AUDIO )
					{
						a_item.audioClip	= www.audioClip;
					}

					// Empty data still gets a callback, but bDownloadSuccess is not set and keeps
					// its earlier value.
					if( a_item.bytes != null && a_item.bytes.Length > 0 )
					{
						a_item.bDownloadSuccess	= true;

						if( HDownloadManager.DEBUG_MODE )
						{
							UnityEngine.Debug.Log( "file download success => bytes : " + a_item.bytes.Length );
						}

						if( a_item.bSaveStorage == true && a_item.strCacheURI.Length < 1 )
						{
							if( a_item.strSaveDirInAsset != null && a_item.strSaveDirInAsset.Length > 0 &&
								a_item.strSaveFilename != null && a_item.strSaveFilename.Length > 0 )
							{
								if( a_item.nFileType == HFileItem.FILE_TYPE_IMAGE )
								{
									if( a_item.texture != null )
									{
										a_item.strFileCachePath	= HDownloadManager.AddSaveFileQueue( a_item.bytes, a_item.strSaveFilename, a_item.strSaveDirInAsset );
									}
								}
								else
								{
									a_item.strFileCachePath	= HDownloadManager.AddSaveFileQueue( a_item.bytes, a_item.strSaveFilename, a_item.strSaveDirInAsset );
								}
							}
							else
							{
								if( a_item.nFileType == HFileItem.FILE_TYPE_IMAGE )
								{
									if( a_item.texture != null )
									{
										string	strFilename		= HDownloadManager.UrlToFilename( a_item.strDownloadURL, a_item.nFileVersion );
										string	strSaveDirPath	= ".Caches/" + a_item.strSaveDirInAsset;

										a_item.strFileCachePath	= HDownloadManager.AddSaveFileQueue( a_item.bytes, strFilename, strSaveDirPath );
									}
								}
								else
								{
									string	strFilename		= HDownloadManager.UrlToFilename( a_item.strDownloadURL, a_item.nFileVersion );
									string	strSaveDirPath	= ".Caches/" + a_item.strSaveDirInAsset;

									a_item.strFileCachePath	= HDownloadManager.AddSaveFileQueue( a_item.bytes, strFilename, strSaveDirPath );
								}
							}
						}

						if( a_item.texture != null )
						{
							this.ProcessImageItem( a_item );
						}

						this.OnProcessCallback( a_item );
					}
					else
					{
						this.OnProcessCallback( a_item );
					}

					// 다운로드 성공한 파일 캐시
					AddCache( a_item );
				}
			}
		}
		else
		{
			// URLs of 10 characters or fewer get an immediate callback with whatever the item
			// already holds.
			OnProcessCallback( a_item );
		}
	}





	/////////////////////////////////////////////////////////////////////////////////////////////
	//	load link file
	/////////////////////////////////////////////////////////////////////////////////////////////
	#region load link file ---------------------------

	public IEnumerator LoadLocalFile( string a_strFilePath, CallbackLoadFile a_cb, System.Object a_obj = null )
	{
		string		strFilePath		= a_strFilePath.Replace( "file:///", string.Empty );
		WWW			www				= new WWW( "file:///" + strFilePath );
		www.threadPriority			= UnityEngine.ThreadPriority.BelowNormal;
		yield return www;

		if( www != null && www.isDone )
		{
			if( www.error != null && www.error.Length > 0 )
			{
				if( HDownloadManager.DEBUG_MODE )
				{
					UnityEngine.Debug.Log( "file download error => " + www.error );
				}
			}

			LoadFileItem	item	= new LoadFileItem();
			item.strFilePath		= a_strFilePath;
			item.callback			= a_cb;
			item.objArgument		= a_obj;
			item.www				= www;

			a_cb( item );
		}
	}

	#endregion load file ---------------------------


	/////////////////////////////////////////////////////////////////////////////////////////////
	//	download file from URL
	/////////////////////////////////////////////////////////////////////////////////////////////
	#region download file from URL ---------------------------

	public static bool DownloadFileToMemory( string a_strDownloadURL, CallbackFile a_funcCallback
											, int a_nPriority = 8
											, System.Object a_arg = null
											)
	{
		// The request bypasses duplicate merging and the local lookup and is never saved to disk,
		// so every call downloads again.
		if( a_strDownloadURL == null || a_strDownloadURL.Length < 10 )
		{
			return false;
		}

		HDownloadManager.OnAddDownloadQueue( new HFileItem
		{
			bReloadFile			= true			// 새로운 객체로 다운로드 받습니다.
			, strDownloadURL	= a_strDownloadURL
			, nFileType			= HFileItem.FILE_TYPE_BINARY
			, strSaveDirInAsset	= string.Empty
			, strSaveFilename	= string.Empty
			, nFileVersion		= 0
			, bSaveStorage		= false										//  캐쉬에 저장 안함
			, nPriority			= a_nPriority
			, objArgument		= a_arg
			, callback			= a_funcCallback
		} );

		return true;
	}

	public static bool DownloadFileFromURL( string a_strDownloadURL, CallbackFile a_funcCallback
											, int a_nFileVersion = 0
											, bool a_bReload = false
											, string a_strSaveFilename = ""
											, string a_strSaveDirInAsset = ""
											, int a_nPriority = 10
											, System.Object a_arg = null
											)
	{
		// Returns false without queuing for a null URL or one under 10 characters. True only means
		// the request was queued. A URL of exactly 10 characters passes this check, but both
		// download steps need more than 10, so it only gets a callback.
		if( a_strDownloadURL == null || a_strDownloadURL.Length < 10 )
		{
			return false;
		}

		HDownloadManager.OnAddDownloadQueue( new HFileItem
		{
			bReloadFile			= a_bReload
			, strDownloadURL	= a_strDownloadURL
			, nFileType			= HFileItem.FILE_TYPE_BINARY
			, strSaveDirInAsset	= a_strSaveDirInAsset
			, strSaveFilename	= a_strSaveFilename
			, nFileVersion		= a_nFileVersion
			, nPriority			= a_nPriority
			, objArgument		= a_arg
			, callback			= a_funcCallback
		} );

		return true;
	}

	public static bool DownloadImageFromURL( string a_strDownloadURL, SpriteRenderer a_afterSetObject, CallbackFile a_funcCallback
											, int a_nFileVersion = 0
											, bool a_bReload = false
											, string a_strSaveFilename = ""
											, string a_strSaveDirInAsset = ""
											, int a_nPriority = 10
											, System.Object a_arg = null
											)
	{
		if( a_strDownloadURL == null || a_strDownloadURL.Length < 10 )
		{
			return false;
		}

		// The image is placed on the given SpriteRenderer through ProcessImageItem before the
		// callback runs.
		HDownloadManager.OnAddDownloadQueue( new HFileItem
		{
			bReloadFile			= a_bReload
			, strDownloadURL	= a_strDownloadURL
			, nFileType			= HFileItem.FILE_TYPE_IMAGE
			, strSaveDirInAsset	= a_strSaveDirInAsset
			, strSaveFilename	= a_strSaveFilename
			, nFileVersion		= a_nFileVersion
			, nPriority			= a_nPriority
			, objArgument		= a_arg
			, callback			= a_funcCallback
			, afterSetSprRen	= a_afterSetObject
		} );

		return true;
	}

	public static bool DownloadImageFromURL( string a_strDownloadURL, Image a_afterSetObject, CallbackFile a_funcCallback
											, int a_nFileVersion = 0
											, bool a_bReload = false
											, string a_strSaveFilename = ""
											, string a_strSaveDirInAsset = ""
											, int a_nPriority = 10
											, System.Object a_arg = null
											)
	{
		if( a_strDownloadURL == null || a_strDownloadURL.Length < 10 )
		{
			return false;
		}

		// The image is placed on the given UI Image through ProcessImageItem before the callback
		// runs.
		HDownloadManager.OnAddDownloadQueue( new HFileItem
		{
			bReloadFile			= a_bReload
			, strDownloadURL	= a_strDownloadURL
			, nFileType			= HFileItem.FILE_TYPE_IMAGE
			, strSaveDirInAsset	= a_strSaveDirInAsset
			, strSaveFilename	= a_strSaveFilename
			, nFileVersion		= a_nFileVersion
			, nPriority			= a_nPriority
			, objArgument		= a_arg
			, callback			= a_funcCallback
			, afterSetImage		= a_afterSetObject
		} );

		return true;
	}

	public static bool DownloadImageFromURL( string a_strDownloadURL, CallbackFile a_funcCallback
											, int a_nFileVersion = 0
											, bool a_bReload = false
											, string a_strSaveFilename = ""
											, string a_strSaveDirInAsset = ""
											, int a_nPriority = 10
											, System.Object a_arg = null
											)
	{
		if( a_strDownloadURL == null || a_strDownloadURL.Length < 10 )
		{
			return false;
		}

		HDownloadManager.OnAddDownloadQueue( new HFileItem
		{
			bReloadFile			= a_bReload
			, strDownloadURL	= a_strDownloadURL
			, nFileType			= HFileItem.FILE_TYPE_IMAGE
			, strSaveDirInAsset	= a_strSaveDirInAsset
			, strSaveFilename	= a_strSaveFilename
			, nFileVersion		= a_nFileVersion
			, nPriority			= a_nPriority
			, objArgument		= a_arg
			, callback			= a_funcCallback
		} );

		return true;
	}

	public static bool DownloadAudioFromURL( string a_strDownloadURL, CallbackFile a_funcCallback
											, int a_nFileVersion = 0
											, bool a_bReload = false
											, string a_strSaveFilename = ""
											, string a_strSaveDirInAsset = ""
											, int a_nPriority = 10
											, System.Object a_arg = null
											)
	{
		if( a_strDownloadURL == null || a_strDownloadURL.Length < 10 )
		{
			return false;
		}
		
		// Audio items always end in the DownloadFile coroutine, which loads from a local copy when
		// the worker found one.
		HDownloadManager.OnAddDownloadQueue( new HFileItem
		{
			bReloadFile			= a_bReload
			, strDownloadURL	= a_strDownloadURL
			, nFileType			= HFileItem.FILE_TYPE_AUDIO
			, strSaveDirInAsset	= a_strSaveDirInAsset
			, strSaveFilename	= a_strSaveFilename
			, nFileVersion		= a_nFileVersion
			, nPriority			= a_nPriority
			, objArgument		= a_arg
			, callback			= a_funcCallback
		} );

		return true;
	}

	public static string AddSaveFileQueue( byte[] a_byteData, string a_strSaveFileName, string a_strSaveDirInAsset )
	{
		// Returns the target path at once, while the write happens later on a worker thread.
		// Rejects a null or empty name, null data and an empty directory.
		if( a_strSaveFileName == null
			|| a_strSaveFileName.Length < 1
			|| a_byteData == null
			|| a_strSaveDirInAsset.Length < 1
			)
		{
			return string.Empty;
		}

		string	strpath		= HDownloadManager.shared().m_strHomeDirPath;
		strpath	+= a_strSaveDirInAsset + "/";
		strpath	+= a_strSaveFileName;

		HSaveFileItem	sitem	= new HSaveFileItem();
		sitem.bytes				= a_byteData;
		sitem.strSaveFilename	= a_strSaveFileName;
		sitem.strSaveDirInAsset	= a_strSaveDirInAsset;

		// m_instance is already set by the shared() call above.
		HProcManager.RunInThread( HDownloadManager.m_instance.OnProcSaveFileItemInThread, sitem, 0f, 0, "HDownloadManager.OnProcSaveFileItemInThread", PROC_THREAD_INDEX );

		return strpath;
	}

	private static void OnAddDownloadQueue( HFileItem a_item )
	{
		if( a_item == null )
		{
			return;
		}

		// Merging applies only to non-reload requests. Pending items are matched by URL and
		// version, and the new item is parked in that item's ltSameItems and served when it is
		// delivered. Items still inside a worker thread are not in this list, so they cannot be
		// matched.
		if( a_item.bReloadFile == false )
		{
			lock( HDownloadManager.shared().m_objLock )
			{
				for( int n = 0; n < HDownloadManager.shared().m_ltFileDownloadingList.Count; n++ )
				{
					HFileItem	item	= HDownloadManager.shared().m_ltFileDownloadingList[ n ];
					
					if( item.strDownloadURL.CompareTo( a_item.strDownloadURL ) == 0 &&
						( item.nFileVersion == a_item.nFileVersion ) 
						)
					{
						item.ltSameItems.Add( a_item );

						return;
					}
				}

				// A memory-cache hit copies the results into the new item and puts it straight on
				// the pending list, so Update delivers it without any thread or network work.
				for( int n = 0; n < HDownloadManager.shared().m_ltFileDownloadedList.Count; n++ )
				{
					HFileItem	item	= HDownloadManager.shared().m_ltFileDownloadedList[ n ];

					if( item.strDownloadURL.CompareTo( a_item.strDownloadURL ) == 0 &&
						item.nFileVersion == a_item.nFileVersion &&
						item.bytes != null &&
						item.bDownloadSuccess == true
						)
					{
						a_item.bytes			= item.bytes;
						a_item.strCacheURI		= item.strCacheURI;
						a_item.texture			= item.texture;
						a_item.spriteData		= item.spriteData;
						a_item.audioClip		= item.audioClip;
						a_item.bDownloadSuccess	= item.bDownloadSuccess;
						a_item.strFileCachePath	= item.strFileCachePath;

						HDownloadManager.shared().m_ltFileDownloadingList.Add( a_item );

						return;
					}
				}
			}
		}

		// With no match, or for a reload, the item goes to a worker thread.
		HProcManager.RunInThread( HDownloadManager.shared().OnProcFileDownloadInThread, a_item, 0f, 0, "HDownloadManager.OnProcFileDownloadInThread", PROC_THREAD_INDEX );
	}

	#endregion download file from URL ---------------------------




	/////////////////////////////////////////////////////////////////////////////////////////////
	//	file name from URL
	/////////////////////////////////////////////////////////////////////////////////////////////
	#region file name from URL ---------------------------

	public	static string		UrlToFilename( string a_strURL, int a_nFileVersion )
	{
		string	strPath		= a_strURL.Split( '?' )[ 0 ];
		int		nLastIndex	= strPath.LastIndexOf( '.' );
		string	strExt		= nLastIndex > strPath.LastIndexOf( '/' ) ? strPath.Substring( nLastIndex, strPath.Length - nLastIndex ) : string.Empty;

		string	strFileName		= HUtil.MD5( a_strURL + HString.ToItoa( a_nFileVersion ) );
		strFileName	+= strExt;

		return strFileName;
	}

	#endregion file name from URL ---------------------------




	/////////////////////////////////////////////////////////////////////////////////////////////
	//	file cache path
	/////////////////////////////////////////////////////////////////////////////////////////////
	#region file cache path ---------------------------

	public static string GetHomeCachePath( string a_strDownloadURL
											, int a_nFileVersion = 0
											, string a_strCacheDirName = ".Caches"
											)
	{
		string	strCacheFilename	= HDownloadManager.UrlToFilename( a_strDownloadURL, a_nFileVersion );
		// An empty directory name falls back to .Caches.
		string	strCacheDirPath		= a_strCacheDirName.Length > 0 ? a_strCacheDirName : ".Caches";
		string	strCachePath		= HDownloadManager.shared().m_strHomeDirPath + strCacheDirPath + "/" + strCacheFilename;

		return strCachePath;
	}

	#endregion file cache path ---------------------------




	/////////////////////////////////////////////////////////////////////////////////////////////
	//	load from cache
	/////////////////////////////////////////////////////////////////////////////////////////////
	#region load from cache ---------------------------

	public static Sprite LoadSpriteFromHomeCache( string a_strDownloadURL
													, int a_nFileVersion = 0
													, string a_strCacheDirName = ".Caches"
													)
	{
		// Returns null when the URL has fewer than 7 characters or no cached file is found.
		if( a_strDownloadURL == null || a_strDownloadURL.Length < 7 )
		{
			return null;
		}

		Texture2D	texture		= LoadTextureFromHomeCache( a_strDownloadURL, a_nFileVersion, a_strCacheDirName );

		if( texture == null )
		{
			return null;
		}

		return Sprite.Create( texture, new Rect( 0f, 0f, texture.width, texture.height ), new Vector2( 0.5f, 0.5f ) );
	}

	public static Texture2D LoadTextureFromHomeCache( string a_strDownloadURL
														, int a_nFileVersion = 0
														, string a_strCacheDirName = ".Caches"
														)
	{
		if( a_strDownloadURL == null || a_strDownloadURL.Length < 7 )
		{
			return null;
		}

		byte[]		byteData	= LoadFileFromHomeCache( a_strDownloadURL, a_nFileVersion, a_strCacheDirName );

		if( byteData != null )
		{
			Texture2D	texture		= new Texture2D( 2, 2, TextureFormat.RGBA32, false );
			texture.LoadImage( byteData );
			return texture;
		}

		return null;
	}

	public static byte[] LoadFileFromHomeCache( string a_strDownloadURL
												, int a_nFileVersion = 0
												, string a_strCacheDirName = ".Caches"
												)
	{
		if( a_strDownloadURL == null || a_strDownloadURL.Length < 7 )
		{
			return null;
		}

		// Uses the same hashed name and directory that GetHomeCachePath builds, then reads the
		// file through LoadFileFromHomeDir.
		string	strCacheFilename	= HDownloadManager.UrlToFilename( a_strDownloadURL, a_nFileVersion );
		if( HDownloadManager.DEBUG_MODE )
		{
			UnityEngine.Debug.Log( "convert file name : " + a_strDownloadURL + " => " + strCacheFilename );
		}

		string		strCacheDirPath		= a_strCacheDirName.Length > 0 ? a_strCacheDirName : ".Caches";
		
		string		strCachePath		= HDownloadManager.shared().m_strHomeDirPath + strCacheDirPath + "/" + strCacheFilename;
		DateTime	lastModifiedTime	= System.IO.File.GetCreationTime( strCachePath );
		TimeSpan	diff				= ( DateTime.Now - lastModifiedTime );

		return LoadFileFromHomeDir( strCacheFilename, strCacheDirPath );
	}

	public static Sprite LoadSpriteFromHomeDir( string a_strFileName, string a_strDirNameInAsset = ".Download" )
	{
		if( a_strFileName == null || a_strFileName.Length < 1 || a_strDirNameInAsset == null || a_strDirNameInAsset.Length < 1 )
		{
			return null;
		}

		Texture2D		texture	= HDownloadManager.LoadTextureFromHomeDir( a_strFileName, a_strDirNameInAsset );
		
		if( texture == null )
		{
			return null;
		}

		return Sprite.Create( texture, new Rect( 0f, 0f, texture.width, texture.height ), new Vector2( 0.5f, 0.5f ) );
	}

	public static Texture2D LoadTextureFromHomeDir( string a_strFileName, string a_strDirNameInAsset = ".Download" )
	{
		if( a_strFileName == null || a_strFileName.Length < 1 || a_strDirNameInAsset == null || a_strDirNameInAsset.Length < 1 )
		{
			return null;
		}

		byte[]			byteData	= HDownloadManager.LoadFileFromHomeDir( a_strFileName, a_strDirNameInAsset );

		if( byteData != null )
		{
			Texture2D	texture		= new Texture2D( 2, 2, TextureFormat.RGBA32, false );
			texture.LoadImage( byteData );

			return texture;
		}

		return null;
	}

	public static byte[] LoadFileFromHomeDir( string a_strFileName, string a_strDirNameInAsset = ".Download" )
	{
		if( a_strFileName == null || a_strFileName.Length < 1 )
		{
			return null;
		}

		string	strpath		= HDownloadManager.shared().m_strHomeDirPath;

		try
		{
			// Returns null when the file is missing or reading throws; callers treat null as "not
			// stored".
			strpath	+= a_strDirNameInAsset + "/" + a_strFileName;
			
			if( File.Exists( strpath ) == true )
			{
				byte[]	byteData	= File.ReadAllBytes( strpath );

				if( HDownloadManager.DEBUG_MODE )
				{
					if( byteData != null )
					{
						UnityEngine.Debug.Log( "file load success => " + strpath );
					}
					else
					{
						UnityEngine.Debug.Log( "file load failed => " + strpath );
					}
				}

				return byteData;
			}
		}
		catch( System.Exception )
		{
		}
		
		return null;
	}

	public static Sprite LoadSpriteFromStorage( string a_strFileName, string a_strDirPath )
	{
		// The storage variants take a full directory path instead of a name under the home dir.
		if( a_strFileName == null || a_strFileName.Length < 1 || a_strDirPath == null || a_strDirPath.Length < 1 )
		{
			return null;
		}

		Texture2D		texture	= LoadTextureFromStorage( a_strFileName, a_strDirPath );
		
		if( texture == null )
		{
			return null;
		}

		return Sprite.Create( texture, new Rect( 0f, 0f, texture.width, texture.height ), new Vector2( 0.5f, 0.5f ) );
	}

	public static Texture2D LoadTextureFromStorage( string a_strFileName, string a_strDirPath )
	{
		if( a_strFileName == null || a_strFileName.Length < 1 || a_strDirPath == null || a_strDirPath.Length < 1 )
		{
			return null;
		}

		byte[]			byteData	= LoadFileFromStorage( a_strFileName, a_strDirPath );

		if( byteData != null )
		{
			Texture2D	texture		= new Texture2D( 2, 2, TextureFormat.RGBA32, false );
			texture.LoadImage( byteData );

			return texture;
		}

		return null;
	}

	public static byte[] LoadFileFromStorage( string a_strFileName, string a_strDirPath )
	{
		if( a_strFileName == null || a_strFileName.Length < 1 )
		{
			return null;
		}

		string	strpath		= a_strDirPath + "/" + a_strFileName;
		return LoadFileFromStorage( strpath );
	}

	public static Sprite LoadSpriteFromStorage( string a_strFilePath )
	{
		if( a_strFilePath == null || a_strFilePath.Length < 1 )
		{
			return null;
		}

		Texture2D		texture	= LoadTextureFromStorage( a_strFilePath );
		
		if( texture == null )
		{
			return null;
		}

		return Sprite.Create( texture, new Rect( 0f, 0f, texture.width, texture.height ), new Vector2( 0.5f, 0.5f ) );
	}

	public static Texture2D LoadTextureFromStorage( string a_strFilePath )
	{
		if( a_strFilePath == null || a_strFilePath.Length < 1 )
		{
			return null;
		}

		byte[]			byteData	= LoadFileFromStorage( a_strFilePath );

		if( byteData != null )
		{
			Texture2D	texture		= new Texture2D( 2, 2, TextureFormat.RGBA32, false );
			texture.LoadImage( byteData );

			return texture;
		}

		return null;
	}

	public static byte[] LoadFileFromStorage( string a_strFilePath )
	{
		// Paths under 7 characters are rejected outright.
		if( a_strFilePath == null || a_strFilePath.Length < 7 )
		{
			return null;
		}

		string	strpath		= a_strFilePath;

		try
		{
			if( File.Exists( strpath ) == true )
			{
				byte[]	byteData	= File.ReadAllBytes( strpath );

				if( HDownloadManager.DEBUG_MODE )
				{
					if( byteData != null )
					{
						UnityEngine.Debug.Log( "file load success => " + strpath );
					}
					else
					{
						UnityEngine.Debug.Log( "file load failed => " + strpath );
					}
				}

				return byteData;
			}
		}
		catch( System.Exception )
		{
		}
		
		return null;
	}

	#endregion load from cache ---------------------------




	/////////////////////////////////////////////////////////////////////////////////////////////
	//	save to file
	/////////////////////////////////////////////////////////////////////////////////////////////
	#region save to file ---------------------------

	public static string SaveTextureToHomeCache( Texture2D a_texture
													, string a_strDownloadURL
													, int a_nFileVersion = 0
													, string a_strCacheDirName = ".Caches"
													)
	{
		if( a_strDownloadURL == null || a_strDownloadURL.Length < 7 || a_texture == null )
		{
			return string.Empty;
		}

		string	strFileName		= HDownloadManager.UrlToFilename( a_strDownloadURL, a_nFileVersion );
		// The texture is re-encoded as PNG, so the stored bytes can differ from the downloaded
		// ones.
		byte[]	bytes			= a_texture.EncodeToPNG();

		return SaveFileToHomeDir( bytes, strFileName, a_strCacheDirName );
	}

	public static string SaveTextureToHomeDir( Texture2D a_texture, string a_strFileName, string a_strDirNameInAsset = ".Download" )
	{
		if( a_texture == null )
		{
			return string.Empty;
		}

		byte[]			bytes			= a_texture.EncodeToPNG();
		return SaveFileToHomeDir( bytes, a_strFileName, a_strDirNameInAsset );
	}

	public static string SaveTextureToStorage( Texture2D a_texture, string a_strFileName, string a_strDirPath )
	{
		if( a_texture == null )
		{
			return string.Empty;
		}

		byte[]			bytes			= a_texture.EncodeToPNG();
		return SaveFileToStorage( bytes, a_strFileName, a_strDirPath );
	}

	public static string SaveFileToHomeCache( byte[] a_byteData
										, string a_strDownloadURL
										, int a_nFileVersion = 0
										, string a_strCacheDirName = ".Caches"
										)
	{
		if( a_strDownloadURL == null || a_strDownloadURL.Length < 7 || a_byteData == null )
		{
			return string.Empty;
		}

		string	strFileName		= HDownloadManager.UrlToFilename( a_strDownloadURL, a_nFileVersion );
		// Stores the file under the same hashed name that LoadFileFromHomeCache reads, so a later
		// lookup with the same URL and version finds it.
		string	strCacheDirPath	= a_strCacheDirName.Length > 0 ? a_strCacheDirName : ".Caches";

		return SaveFileToHomeDir( a_byteData, strFileName, strCacheDirPath );
	}

	public static string SaveFileToHomeDir( byte[] a_byteData, string a_strFileName, string a_strDirNameInAsset = ".Download" )
	{
		// Creates the directory if needed and replaces an existing file. Returns the full path, or
		// an empty string on bad input or any I/O error.
		if( a_strFileName == null
			|| a_strFileName.Length < 1
			|| a_byteData == null
			|| a_strDirNameInAsset.Length < 1
			)
		{
			return string.Empty;
		}

		string	strpath		= HDownloadManager.shared().m_strHomeDirPath;

		try
		{
			strpath	+= a_strDirNameInAsset + "/";
			
			if( Directory.Exists( strpath ) == false )
			{
				Directory.CreateDirectory( strpath );
			}

			strpath	+= a_strFileName;
			
			if( File.Exists( strpath ) == true )
			{
				File.Delete( strpath );
			}

			File.WriteAllBytes( strpath, a_byteData );

			if( HDownloadManager.DEBUG_MODE )
			{
				UnityEngine.Debug.Log( "file saved => " + strpath );
			}
		}
		catch( System.Exception e )
		{
			UnityEngine.Debug.Log( e.ToString() );

			return string.Empty;
		}
		
		return strpath;
	}

	public static string SaveFileToStorage( byte[] a_byteData, string a_strFileName, string a_strDirPath )
	{
		if( a_strFileName == null
			|| a_strFileName.Length < 1
			|| a_byteData == null
			|| a_strDirPath == null
			|| a_strDirPath.Length < 1
			)
		{
			return string.Empty;
		}

		string	strpath		= a_strDirPath;

		// The directory is created here; the write and its error handling are in the single-path
		// overload.
		if( Directory.Exists( strpath ) == false )
		{
			Directory.CreateDirectory( strpath );
		}

		strpath	+= "/" + a_strFileName;


		return SaveFileToStorage( a_byteData, strpath );
	}

	public static string SaveFileToStorage( byte[] a_byteData, string a_strfilePath )
	{
		if( a_strfilePath == null
			|| a_strfilePath.Length < 1
			|| a_byteData == null
			)
		{
			return string.Empty;
		}

		string	strpath		= a_strfilePath;

		try
		{
			if( File.Exists( strpath ) == true )
			{
				File.Delete( strpath );
			}

			File.WriteAllBytes( strpath, a_byteData );

			if( HDownloadManager.DEBUG_MODE )
			{
				UnityEngine.Debug.Log( "file saved => " + strpath );
			}
		}
		catch( System.Exception e )
		{
			UnityEngine.Debug.Log( e.ToString() );

			return string.Empty;
		}
		
		return strpath;
	}

	#endregion save to file ---------------------------




	/////////////////////////////////////////////////////////////////////////////////////////////
	//	clean cache
	/////////////////////////////////////////////////////////////////////////////////////////////
	#region clean cache ---------------------------

	public static string	GetCacheHomeDirPath()
	{
		string	strCacheDirPath		= HDownloadManager.shared().m_strHomeDirPath + ".Caches/";

		return strCacheDirPath;
	}
	
	public static void		CleanCache( int a_nAllowDayDiff, bool a_bIncludeSubDirs, int a_nCleanInterval = 60 )
	{
		// Throttled: a call within a_nCleanInterval seconds of the last run returns at once.
		// Example: with an interval of 60 and a last run 45 seconds ago, nothing happens.
		if( ( DateTime.Now - m_lastCleanTime ).TotalSeconds < a_nCleanInterval )
		{
			return;
		}

		m_lastCleanTime		= new DateTime( DateTime.Now.Ticks );

		// Only .Caches/ under the home dir is cleaned; named saves in other folders are untouched.
		string	strCacheDirPath		= HDownloadManager.shared().m_strHomeDirPath + ".Caches/";

		HDownloadManager.CleanCache( strCacheDirPath, a_nAllowDayDiff, a_bIncludeSubDirs );
	}
	
	public static void		CleanCache( string a_strDirPath, int a_nAllowDayDiff, bool a_bIncludeSubDirs )
	{
		try
		{
			if( HDownloadManager.DEBUG_MODE )
			{
				UnityEngine.Debug.Log( "CleanCache => " + a_strDirPath );
			}

			string[]		strFiles	= Directory.GetFiles( a_strDirPath );

			for( int n = 0; n < strFiles.Length; n++ )
			{
				// Deletes files last accessed more than a_nAllowDayDiff days ago. With 7, a file
				// last read 8.5 days ago is removed and one read 6 days ago stays. Folders are
				// kept, and per-file errors are ignored.
				if( ( DateTime.Now - File.GetLastAccessTime( strFiles[ n ] ) ).TotalDays > a_nAllowDayDiff )
				{
					try
					{
						if( HDownloadManager.DEBUG_MODE )
						{
							UnityEngine.Debug.Log( "CleanCache => Delete File : " + strFiles[ n ] );
						}
						File.Delete( strFiles[ n ] );
					}
					catch( System.Exception )
					{
					}
				}
			}

			if( a_bIncludeSubDirs == true )
			{
				string[]	strDirs		= Directory.GetDirectories( a_strDirPath );

				for( int n = 0; n < strDirs.Length; n++ )
				{
					string	strPath	= strDirs[ n ];

					// Recurses into each subfolder with the same age limit.
					HDownloadManager.CleanCache( strDirs[ n ], a_nAllowDayDiff, a_bIncludeSubDirs );
				}
			}
		}
		catch( System.Exception )
		{
		}
	}

	#endregion clean cache ---------------------------


	public void CaptureScreen( string a_strFileName, string a_strDirPath )
	{
		// Runs as a coroutine because the capture must wait for the end of the frame.
		StartCoroutine( OnCaptureScreen( a_strFileName, a_strDirPath ) );
	}

	protected IEnumerator OnCaptureScreen( string a_strFileName, string a_strDirPath )
	{
		// Waiting for the end of the frame lets ReadPixels copy the fully rendered image. The
		// result is saved as a quality-100 JPEG without alpha through SaveFileToStorage, which
		// creates the folder if needed.
		yield return( new WaitForEndOfFrame() );
		Texture2D		texture		= new Texture2D( Screen.width, Screen.height, TextureFormat.RGB24, false );
		texture.ReadPixels( new Rect( 0f, 0f, Screen.width, Screen.height ), 0, 0, false ) ;
		texture.Apply();
		byte[]	imgByte	= texture.EncodeToJPG( 100 );
		HDownloadManager.SaveFileToStorage( imgByte, a_strFileName, a_strDirPath );
	}

}
