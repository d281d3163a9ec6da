// Facebook / Twitter 연동
public class SocialManager
{
	public delegate void CallbackFuncResult(string a_strData, object a_obj);

	private static SocialManager m_instance = null;

	/// <summary>
	/// Sets up the Facebook wrapper and creates the singleton; Twitter is set up separately through
	/// InitTwitter.
	/// </summary>
	public static void Init()
	{
		Social.Facebook.Init();

		share();
	}

	public static SocialManager share()
	{
		if (m_instance == null)
		{
			m_instance = new SocialManager();
		}
		return m_instance;
	}

	public void FacebookLogin(CallbackFuncResult a_cb)
	{
		// Each wrapper adapts the one-string result to CallbackFuncResult with a null object; a_cb
		// is invoked without a null check, so it must be given.
		Social.Facebook.Login(delegate(string a_strResult) { a_cb(a_strResult, null); });
	}

	public void FacebookFeedShare(string a_strParams, CallbackFuncResult a_cb)
	{
		Social.Facebook.FeedShare(a_strParams, delegate(string a_strResult) { a_cb(a_strResult, null); });
	}

	public void InitTwitter()
	{
		Social.Twitter.Init();
	}

	public void TwitterPostStatusUpdate(string a_strText, byte[] a_image, CallbackFuncResult a_cb)
	{
		Social.Twitter.PostStatusUpdate(a_strText, a_image, delegate(string a_strResult) { a_cb(a_strResult, null); });
	}
}
