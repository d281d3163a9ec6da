/*
 * Shows a Twitter post preview and posts it, with an optional image. On start it sets up Twitter
 * through SocialManager, shows PostText and, when UploadImageURL is set, downloads that image into
 * m_imageUpload. The post button refuses with a wait alert until that download has produced bytes.
 * The post result goes to Callback together with ObjArg, and then the popup closes itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIPopupPostTwitter : HPopup {
	public Text					m_textTwitterText;
	public Image				m_imageUpload;

	public object				ObjArg;
	public CallbackFuncResult	Callback;

	public string				UploadImageURL = string.Empty;
	public string				PostText = string.Empty;

	private HDownloadManager.HFileItem		m_uploadFileItem;

	private DataManager.AppData	m_appData;

	public delegate void CallbackFuncResult(string a_strData, object a_obj);

	private void Awake()
	{
		m_appData = DataManager.shared().appData;

		InitCanvas();
	}

	void Start()
	{
		OnInit();
	}

	private void OnInit()
	{
		SocialManager.share().InitTwitter();

		m_textTwitterText.text = PostText;

		if (UploadImageURL.Length > 0)
		{
			HDownloadManager.DownloadImageFromURL(UploadImageURL, m_imageUpload, OnPostImageDownloadEnd);
		}
	}

	private void OnPostImageDownloadEnd(HDownloadManager.HFileItem a_fileItem)
	{
		// A download is kept only if it has bytes; otherwise m_uploadFileItem stays null and, with
		// a URL set, the post button keeps showing the wait alert.
		if (a_fileItem.bytes != null)
		{
			m_uploadFileItem = a_fileItem;

			// Resizing a UI image is Unity API work, so it is deferred to the main thread through
			// the parameterless overload below.
			HProcManager.RunOnMainThread(OnPostImageDownloadEnd);
		}
	}
	private void OnPostImageDownloadEnd()
	{
		m_imageUpload.SetNativeSize();
	}

	public void OnBtnClose()
	{
		SuperView.current.PopPopup(this);
	}

	public void OnBtnPostTwitter()
	{
		if (UploadImageURL.Length > 0 && m_uploadFileItem == null)
		{
			SuperView.current.PushPopupAlert(Language.GetString("TWITTER_POST_POPUP_WAIT_MESSAGE"), null);
			return;
		}

		// With no URL set, the status is posted as text only, with null image bytes.
		SocialManager.share().TwitterPostStatusUpdate(PostText, m_uploadFileItem == null ? null : m_uploadFileItem.bytes, OnPostTwitterResult);
	}

	private void OnPostTwitterResult(string a_strData, object	a_obj)
	{
		if (Callback != null)
		{
			Callback(a_strData, ObjArg);
		}

		SuperView.current.PopPopup(this);
	}
}
