/*
 * DeviceData holds per-device values: Init fills the device ID and a model/OS string from Unity's
 * SystemInfo, then prepares a Temp folder under the persistent data path. GiftItem is a field-only
 * record for one gift and its reward.
 */
using UnityEngine;

public class DeviceData
{
	public long lDiskFreeSpace = 0;
	
	public string strDeviceID = string.Empty;
	
	public string strPushToken = string.Empty;
	
	public string strHomeDirPath = string.Empty;
	
	public string strCaptureDirPath = string.Empty;
	
	public string strRecCode = string.Empty;

	public string strDeviceInfo = string.Empty;
	
	public DeviceData() 
	{
	}
	
	public void Init()
	{
		// 단말식별 UnityEngine.SystemInfo.deviceUniqueIdentifier 통한 값 셋팅
		strDeviceID = SystemInfo.deviceUniqueIdentifier;

		strDeviceInfo = SystemInfo.deviceModel + "/"+ SystemInfo.operatingSystem;

		// 스크린 샷 용 임시 폴더지정
		strCaptureDirPath = Application.persistentDataPath + "/Temp/";
		
		// The folder is created only when absent, so repeated Init calls leave an existing folder
		// alone.
		if (!System.IO.Directory.Exists(strCaptureDirPath))
		{
			System.IO.Directory.CreateDirectory(strCaptureDirPath);
		}
	}
}

public class GiftItem
{
	public int GiftID;
	
	public string strSender;
	
	public string strMessage;
	
	public string EndTime;
	
	public int RewardNo;
	
	public string RewardType;
	
	public string RewardData;
	
	public string RewardExtra;
	
	public GiftItem()
	{
	}
}
