/*
 * Describes one downloadable resource file parsed from tagged markup through HString.ParsingXml,
 * plus runtime fields for download and extraction progress. nResNo is offset by FILE_RES_NO_START,
 * which places entries with non-negative file numbers at one million and above.
 */
using UnityEngine;

public class ResFileItem : ResItem
{
	public const int	FILE_RES_NO_START = 1000000;

	public int nFileNo = 0;
	
	public string strResourceName = string.Empty;
	public string strResourceExt = string.Empty;
	public string strRelativePath = string.Empty;
	public string strVersionCode = string.Empty;
	public string strDecryptKey = string.Empty;
	public string strFileName = string.Empty;
	public long lFileSize = 0;

	public string[] strExtraData;
	public string strDownloadedFilePath = string.Empty;
	public bool bDownloadCompleted = false;
	public bool bExtractCompleted = false;
	public int[] nExtractProgress;
	public object objArg;

	
	public ResFileItem()
	{
		strResType = "ResFileItem";
		// Allocating here means strExtraData is not null on a new item. FromDataString replaces it
		// with a fresh array.
		strExtraData = new string[3];
	}
	
	public void FromDataString( string a_strData )
	{
		// An empty string leaves every field at its default, including an nResNo of 0.
		if (a_strData.Length > 0)
		{
			nFileNo = HString.ParsingXml(a_strData, "A").ToAtoi();
			strResourceName = HString.ParsingXml(a_strData, "B").ToString();
			strResourceExt = HString.ParsingXml(a_strData, "C").ToString();
			strRelativePath = HString.ParsingXml(a_strData, "D").ToString();
			strVersionCode = HString.ParsingXml(a_strData, "E").ToString();
			strDecryptKey = HString.ParsingXml(a_strData, "F").ToString();
			strFileName = HString.ParsingXml(a_strData, "G").ToString();
			lFileSize = HString.ParsingXml(a_strData, "H").ToAtol();
			// For example, file number 25 gives nResNo 1000025.
			nResNo = nFileNo + FILE_RES_NO_START;
	
			strExtraData = new string[3];
			strExtraData[0] = HString.ParsingXml(a_strData, "I").ToString();
			strExtraData[1] = HString.ParsingXml(a_strData, "J").ToString();
			strExtraData[2] = HString.ParsingXml(a_strData, "K").ToString();
		}
	}
}
