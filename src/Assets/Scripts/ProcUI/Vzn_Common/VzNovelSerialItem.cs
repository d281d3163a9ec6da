/*
 * Describes one serial of a novel, filled from a tagged data string, and lazily owns its
 * VzStoryData. InitStoryData creates the story data once and keeps the caller's callback in
 * m_cbInitStoryData until the load result arrives. A failed load clears storyData so a later call
 * tries again. DestroyStoryData drops it and asks Unity to free unused assets.
 */
using UnityEngine;

public class VzNovelSerialItem
{
    public int nNovelNo;
    public int nSerialSeqNo;
    public int nStoryNo;
    public int nPrice;
    public int nLikeCount;
    public int nFreeRemainDay;
    public bool bActive = true;
    public VzStoryData storyData;

    private VzStoryData.CallbackFuncBool    m_cbInitStoryData;

    public string strSerialName = string.Empty;
    public string strSerialUrl = string.Empty;
    public string strXmlUrl = string.Empty;
    public string strRegDate = string.Empty;

    public VzNovelSerialItem()
    {

    }

    public void FromDataString( string a_strData )
    {
        HString cs = new HString(a_strData);
        nNovelNo = cs.ParsingXml( "nno", 0, -1, string.Empty).ToAtoi( 0 );
        nSerialSeqNo = cs.ParsingXml( "nsno", 0, -1, string.Empty ).ToAtoi( 0 );
        nStoryNo = cs.ParsingXml( "stno", 0, -1, string.Empty ).ToAtoi( 0 );
        // Only a value that converts to 1 marks the serial active, and any other number
        // deactivates it.
        bActive = (cs.ParsingXml( "atv", 0, -1, string.Empty ).ToAtoi( 1 ) == 1 ? true : false );
        nPrice = cs.ParsingXml( "pr", 0, -1, string.Empty ).ToAtoi( 0 );
        nLikeCount = cs.ParsingXml( "lcnt", 0, -1, string.Empty ).ToAtoi( 0 );
        strSerialName = cs.ParsingXml( "sname", 0, -1, string.Empty ).ToString();
        strSerialUrl = cs.ParsingXml( "imgurl", 0, -1, string.Empty ).ToString();
        strXmlUrl = cs.ParsingXml( "xmlurl", 0, -1, string.Empty ).ToString();
        strRegDate = cs.ParsingXml( "regdt", 0, -1, string.Empty ).ToString();
        nFreeRemainDay = cs.ParsingXml("frd", 0, -1, string.Empty).ToAtoi(0);
        // The name fallback runs before the inactive marking, so an inactive serial 3 with no name
        // shows as a red "[X]3화".
        if( strSerialName.Length < 1 )
            strSerialName = nSerialSeqNo + "화";
        if (bActive == false )
            strSerialName = "<color=#f00000>[X]" + strSerialName + "</color>";
        // Empty image and XML URLs are rebuilt from the server base URLs, the novel number and the
        // serial number.
        if( strSerialUrl.Length < 1 )
            strSerialUrl = VzDataManager.CDN_SERVER_URL + "/Imgs/04_140_80/" + nNovelNo + ".jpg";
        if( strXmlUrl.Length < 1 )
            strXmlUrl = VzDataManager.XML_SERVER_URL + "/Novel/" + nNovelNo + "/Xmls/" + nNovelNo + "-" + nSerialSeqNo + ".xml";
    }

    /// <summary>
    /// When story data already exists, the callback fires at once with true and the start line is
    /// not used.
    /// </summary>
    public void InitStoryData( int a_nStartStoryLine, VzStoryData.CallbackFuncBool a_cb )
    {
        if( storyData == null )
        {
            storyData = new VzStoryData();
            m_cbInitStoryData = a_cb;
            storyData.InitStoryData( this, OnInitStoryDataResult, a_nStartStoryLine );
        }
        else
        {
            a_cb( true );
        }
    }

    void OnInitStoryDataResult( bool a_bResult )
    {
        if( a_bResult == false )
        {
            storyData = null;
        }
        if( m_cbInitStoryData != null )
            m_cbInitStoryData( a_bResult );
    }

    public void DestroyStoryData()
    {
        storyData = null;
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

}
