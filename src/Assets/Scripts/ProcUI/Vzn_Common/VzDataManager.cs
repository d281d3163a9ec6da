using UnityEngine;

/// <summary>
/// Vz(연재 소설) 데이터 관리자
/// </summary>
public class VzDataManager
{
	private static VzDataManager m_instance = null;

	public AppData appData = new AppData();

	// getAppData 가 준 CDN 주소 (없으면 빈 문자열)
	public static string CDN_SERVER_URL
	{
		get { return DataManager.shared().appData.appValue.strRenletoCdnBaseURL; }
	}

	public static string XML_SERVER_URL
	{
		get { return DataManager.shared().appData.appValue.strRenletoCdnBaseURL; }
	}

	public static VzDataManager shared()
	{
		if (m_instance == null)
		{
			m_instance = new VzDataManager();
		}
		return m_instance;
	}

	public class AppData
	{
		public VzGameData game = new VzGameData();

		// 화면 캡쳐 저장 폴더 (단말이 알려준 폴더)
		public string strCaptureDirPath
		{
			get { return DataManager.shared().appData.device.strCaptureDirPath; }
		}
	}
}
