/*
 * Fetches two ad lists from one server endpoint, a single "fad" ad and a list of "qad" exit ads,
 * and preloads their images as sprites. GetFADData and GetQADData post a request through a
 * coroutine run on AppManager.current. Their response handlers parse <result> nodes, keep entries
 * whose rc is 1 and whose platform flag is active, and pass the list by SendMessage to the
 * GameObject named 2CatsManager. There, ReadyFad picks one random ad and GetExitAd keeps them all,
 * each downloading images through ResManager. Start must have run first, because the requests read
 * the API URL from m_appData.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

public class Common2catManager : MonoBehaviour {

    /// <summary>
    /// Static and true by default, so every request's arguments and every full response body are
    /// written to the log.
    /// </summary>
    public static bool DEBUG_MODE = true;

    #region Callback

    /// <summary>
    /// Receives -1 and an empty string when there is no connection or an exception occurs;
    /// otherwise it receives the rc of the last parsed result item and the raw response text.
    /// </summary>
    public delegate void CallbackFuncResponse(int a_nRcode, string a_strResponse);

    #endregion

    DataManager.AppData m_appData;
    /// <summary>
    /// Set in Start, so it stays null until this component has started, and the instance that
    /// started last replaces it.
    /// </summary>
    public static Common2catManager current;
    public FAdvertise fad;
    public Sprite m_fadFileSprite;
    public List<FAdvertise> qad;
    public Sprite[] m_qadFileSprite;

    void Start()
    {
        current = this;
        m_appData = DataManager.shared().appData;
    }

    // Update is called once per frame
    void Update () {
		
	}

    public void GetStartFad()
    {
        GetFADData();
    }

    void ReadyFad(List<FAdvertise> a_fad)
    {

        // The integer overload of Random.Range excludes its maximum, so for 3 ads the index is 0,
        // 1 or 2. The list is never empty here, because the response handler sends it only when
        // Count > 0.
        fad = a_fad[UnityEngine.Random.Range(0,a_fad.Count)];

        // The download finishes asynchronously, so m_fadFileSprite keeps its previous value until
        // OnPostImageDownloadEnd runs.
        ResManager.shared().PrepareSprite(fad.ImgUrl, OnPostImageDownloadEnd);
    }

    void OnPostImageDownloadEnd(ResManager.LoadSpriteItem a_sprite, ResManager.LoadSpriteItem.LoadSpriteItemCallback a_cbInfo)
    {
        // A failed download leaves the previously stored sprite in place.
        if(a_sprite.sprite != null)
        {
            m_fadFileSprite = a_sprite.sprite;
        }
    }

    void GetStartQad()
    {
        GetQADData();
    }

    void GetExitAd(List<FAdvertise> a_fad)
    {

        qad= a_fad;

        // The array is sized to match qad, so each ad's sprite sits at that ad's index. Slots
        // whose download fails stay null.
        m_qadFileSprite = new Sprite[qad.Count];

        for (int index = 0; index < qad.Count; index++) {

            int tmpPosition = index;

            // The index is passed as the callback's int argument, because downloads can finish in
            // any order and the callback needs it to find its slot.
            ResManager.shared().PrepareSprite(qad[index].ImgUrl, OnQAdImageDownloadEnd, null, tmpPosition);

        }

    }

    void OnQAdImageDownloadEnd(ResManager.LoadSpriteItem a_sprite, ResManager.LoadSpriteItem.LoadSpriteItemCallback a_cbInfo)
    {
        if(a_sprite.sprite != null)
        {
            // This is the index given to PrepareSprite in GetExitAd. For example, the third ad's
            // image lands in m_qadFileSprite[2].
            int tmpPosition = a_cbInfo.nIntArg;

            m_qadFileSprite[tmpPosition] = a_sprite.sprite;
        }
    }

    /// <summary>
    /// Only one pending callback is kept per request type. A new call replaces it, so a response
    /// that arrives afterwards is reported to the newer caller.
    /// </summary>
    CallbackFuncResponse m_cbGetFADData = null;

    CallbackFuncResponse m_cbGetQADData = null;

    public void GetFADData(CallbackFuncResponse a_bCB = null)
    {
		// When offline, the callback is answered at once with -1 and the stored callback is left
		// unchanged.
		if (HUtil.IsConnectedInternet () == false) {
			if (a_bCB != null)
				a_bCB( -1, string.Empty);
			return;
		}

        m_cbGetFADData = a_bCB;

        try
        {
            string strURL = this.m_appData.appValue.strRenleToApiHJURL;
            HURLRequest request = new HURLRequest(strURL);

			// 2CATS API (getfad, getquad)
			request.AddArgument( "f", "GetFadData" );
			// The server is told the platform as "IOS" or "AND", and the response handler reads
			// the matching actIos or actAnd flag.
			request.AddArgument( "t", DataManager.bIsIOS == true ? "IOS" : "AND" );
			request.AddArgument( "pkgname", Language.GetString("APP_PACKAGE_NAME") );

            if(DEBUG_MODE == true)
                Debug.Log("GetFADData => " + request.ToArgumentsString());

            // The coroutine runs on AppManager.current rather than on this component, so
            // AppManager.current must exist.
            AppManager.current.StartCoroutine( request.RequestPost( GetGameFADResponse ) );
        }
        catch(Exception e)
        {
            Debug.Log(e.ToString());

            if (m_cbGetFADData != null)
                m_cbGetFADData(-1, string.Empty);
        }
    }

	void GetGameFADResponse( WWW a_response )
	{
		try {
			HString cstr = new HString(Encoding.UTF8.GetString(a_response.bytes));

            if (DEBUG_MODE == true)
                Debug.Log("GetGameFADResponse => " + cstr.ToString());

			// Each <result> node is one ad entry, and the loop below reads its child elements.
			List<HString> ustrResultList = cstr.ParsingXmlAllNodes ("result", 0, -1);

			List<FAdvertise> ret = new List<FAdvertise>();

			// Overwritten by every item, so the callback gets the rc of the last item. For results
			// with rc 1 then 0 it receives 0, and with no results it receives 0.
			int nRcode = 0;

			for (int i = 0; i < ustrResultList.Count; i++) {
				
                HString resultItem = ustrResultList [i];

				nRcode = resultItem.ParsingXml ("rc", 0, -1, string.Empty).ToAtoi(0);

				if (nRcode == 1) {

                    string strNo = resultItem.ParsingXml ("no", 0, -1, string.Empty).ToString();

                    string strName = resultItem.ParsingXml ("name", 0, -1, string.Empty).ToString();

                    string strActiveAnd = resultItem.ParsingXml ("actAnd", 0, -1, string.Empty).ToString();

                    string strActiveIos = resultItem.ParsingXml ("actIos", 0, -1, string.Empty).ToString();

                    string strImgUrl = resultItem.ParsingXml ("imgUrl", 0, -1, string.Empty).ToString();

                    string strAndUrl = resultItem.ParsingXml ("andUrl", 0, -1, string.Empty).ToString();

                    string strIosUrl = resultItem.ParsingXml ("iosUrl", 0, -1, string.Empty).ToString();

                    string strReg = resultItem.ParsingXml ("reg", 0, -1, string.Empty).ToString();

					if (DataManager.bIsIOS)
					{
						int nActiveIos;
						// An ad is active when the flag parses to 1 or when it equals this app's
						// package name. For example, a flag of "1" or of the exact package string
						// both add the ad.
						if((int.TryParse(strActiveIos, out nActiveIos) && nActiveIos == 1) || strActiveIos.CompareTo (Language.GetString("APP_PACKAGE_NAME")) == 0)
						{
							ret.Add (new FAdvertise () {
								ImgUrl = strImgUrl,
								LinkUrl = strIosUrl
							});
						}
					}
					else
					{
						int nActiveAnd;
						if( (int.TryParse(strActiveAnd, out nActiveAnd) && nActiveAnd == 1) || strActiveAnd.CompareTo (Language.GetString("APP_PACKAGE_NAME")) == 0)
						{
							ret.Add (new FAdvertise () {
								ImgUrl = strImgUrl,
								LinkUrl = strAndUrl
							});
						}
					}
				} 
			}

			// The handler goes through Unity messaging, so it runs on whichever component of the
			// object named 2CatsManager has a ReadyFad method. Nothing is sent if that object is
			// missing or no ad is active.
			if (ret.Count > 0 && GameObject.Find ("2CatsManager")) {
				GameObject.Find ("2CatsManager").SendMessage ("ReadyFad", ret);
			}

			// The callback runs after ReadyFad has been sent, but the image download it started
			// may still be pending.
			if( m_cbGetFADData != null )
				m_cbGetFADData( nRcode, cstr.ToString() );
            
		} catch (Exception e) {
			Debug.Log (e.ToString ());
			if( m_cbGetFADData != null)
				m_cbGetFADData( -1, string.Empty );
		}     
	}


    /// <summary>
    /// Same flow as GetFADData, except the request carries no package name and the results go to
    /// GetExitAd.
    /// </summary>
    public void GetQADData(CallbackFuncResponse a_bCB = null)
    {
		if (HUtil.IsConnectedInternet () == false) {
			if (a_bCB != null)
				a_bCB( -1, string.Empty);
			return;
		}

        m_cbGetQADData = a_bCB;

        try
        {
			string strURL = this.m_appData.appValue.strRenleToApiHJURL;
            HURLRequest request = new HURLRequest(strURL);

			// 2CATS API (getfad, getquad)
			request.AddArgument( "f", "GetQadData" );
			request.AddArgument( "t", DataManager.bIsIOS == true ? "IOS" : "AND" );

            if (DEBUG_MODE == true)
                Debug.Log("GetQADData => " + request.ToArgumentsString());

            AppManager.current.StartCoroutine( request.RequestPost( GetGameQADResponse ) );
        }
        catch(Exception e)
        {
            Debug.Log(e.ToString());

            if (m_cbGetQADData != null)
                m_cbGetQADData(-1, string.Empty);
        }
    }

	void GetGameQADResponse( WWW a_response )
	{
		try {
			HString cstr = new HString(Encoding.UTF8.GetString(a_response.bytes));

            if (DEBUG_MODE == true)
                Debug.Log("GetGameQADResponse => " + cstr.ToString());

            List<HString> ustrResultList = cstr.ParsingXmlAllNodes ("result", 0, -1);

			List<FAdvertise> ret = new List<FAdvertise>();

			int nRcode = 0;

			for (int i = 0; i < ustrResultList.Count; i++) {

				HString resultItem = ustrResultList [i];

                nRcode = resultItem.ParsingXml ("rc", 0, -1, string.Empty).ToAtoi(0);

                if (nRcode == 1) {

                    string strNo = resultItem.ParsingXml ("no", 0, -1, string.Empty).ToString();

                    string strName = resultItem.ParsingXml ("name", 0, -1, string.Empty).ToString();

                    string strActiveAnd = resultItem.ParsingXml ("actAnd", 0, -1, string.Empty).ToString();

                    string strActiveIos = resultItem.ParsingXml ("actIos", 0, -1, string.Empty).ToString();

                    string strImgUrl = resultItem.ParsingXml ("imgUrl", 0, -1, string.Empty).ToString();

                    string strAndUrl = resultItem.ParsingXml ("andUrl", 0, -1, string.Empty).ToString();

                    string strIosUrl = resultItem.ParsingXml ("iosUrl", 0, -1, string.Empty).ToString();

                    string strReg = resultItem.ParsingXml ("reg", 0, -1, string.Empty).ToString();

					if( DataManager.bIsIOS ) {

						// Unlike the fad handler, only a flag value of 1 counts, and the ad also
						// keeps its Name.
						if(HString.ToAtoi(strActiveIos) == 1)
						{
							ret.Add (new FAdvertise () {
								ImgUrl = strImgUrl,
								LinkUrl = strIosUrl,
								Name = strName
							});
						}

					} else {
						if( HString.ToAtoi(strActiveAnd) == 1)
						{
							ret.Add (new FAdvertise () {
								ImgUrl = strImgUrl,
								LinkUrl = strAndUrl,
								Name = strName
							});
						}
					}
				}
			}

			// Sends the whole filtered list. GetExitAd replaces qad and the sprite array on every
			// successful response.
			if (ret.Count > 0 && GameObject.Find ("2CatsManager")) {
				GameObject.Find ("2CatsManager").SendMessage ("GetExitAd", ret);
			}

			if( m_cbGetQADData != null )
				m_cbGetQADData( nRcode, cstr.ToString() );

		} catch (Exception e) {
			Debug.Log (e.ToString ());
			if( m_cbGetQADData != null)
				m_cbGetQADData( -1, string.Empty );
		}     
	}
}
