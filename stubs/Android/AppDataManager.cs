// Stand-in for the Android device: the Java class com.common.appdata.AppDataManager. It answers as the Java side does,
// by SendMessage to the "NativeManager" object on the main thread in a later frame; toasts and alerts are printed.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace com.common.appdata
{
	public static class AppDataManager
	{
		// 테스트가 직접 켤 때만 다음 한 번의 결제가 지불된다 (기본: 결제 취소)
		public static bool PayNextPurchase = false;

		// 스토어가 구매 데이터에 서명하는 키: 이 기기 흉내와 서버 흉내만 안다 (stubs/GameServer/GameApi.cs)
		private const string STORE_SIGNING_KEY = "store-stand-in-7f3a9c2e51d84b06";

		internal static void CallStatic(string a_strName, object[] a_args)
		{
			string strArg = a_args.Length > 0 ? Convert.ToString(a_args[0]) : null;
			switch (a_strName)
			{
				case "CallGameLoadComplete":
					// 게임이 뜨면 기기의 사진 폴더를 알려 준다 (VzUIGame 의 배경 저장)
					Answer("OnCaptureDirPath", Application.persistentDataPath + "/Pictures");
					break;
				case "CallUserLogin": case "CallCheckIabInventory":
					break;
				case "CallGoogleLogin":
					string strAccount = Environment.GetEnvironmentVariable("GOOGLE_TEST_ACCOUNT");
					Answer("OnGoogleLoginResult", "<rc>1</rc><email>" + (string.IsNullOrEmpty(strAccount) ? "tester@example.com" : strAccount) + "</email>");
					break;
				case "CallGoogleLogout":
					Answer("OnGoogleLogoutResult", "<rc>1</rc>");
					break;
				case "CallGetPushInfo":
					Answer("OnPushInfo", "<enable>" + (File.Exists(PushSettingPath()) ? File.ReadAllText(PushSettingPath()) : "Y") + "</enable><key>test-push-key</key><uuid>" + SystemInfo.deviceUniqueIdentifier + "</uuid>");
					break;
				case "CallSetPushEnable":
					// 기기의 앱 데이터에 남긴다: 다음 실행의 OnPushInfo
					File.WriteAllText(PushSettingPath(), strArg);
					EngineHost.Print("[push] enable " + strArg);
					break;
				case "CallBuyItemIAB":
					if (PayNextPurchase)
					{
						PayNextPurchase = false;
						string strOrderID = "GPA.TEST-" + Guid.NewGuid().ToString("N").Substring(0, 12);	// 실행마다 새 주문 번호
						string strData = "{\"orderId\":\"" + strOrderID + "\",\"productId\":\"" + strArg + "\",\"purchaseState\":0}";
						string strSignature = Convert.ToBase64String(HMACSHA256.HashData(Encoding.UTF8.GetBytes(STORE_SIGNING_KEY), Encoding.UTF8.GetBytes(strData)));
						EngineHost.Print("[billing] " + strArg + ": paid, order " + strOrderID);
						Answer("OnProcessIABResult", "<rc>0</rc><pid>" + strArg + "</pid><orderid>" + strOrderID + "</orderid><signature>" + strSignature + "</signature><data>" + strData + "</data>");
					}
					else
					{
						// IabHelper 의 사용자 취소 코드
						EngineHost.Print("[billing] " + strArg + ": cancelled, not paid");
						Answer("OnProcessIABResult", "<rc>-1005</rc><pid>" + strArg + "</pid>");
					}
					break;
				case "CallNAS": case "CallAdPOPcorn": case "CallTapjoy": case "CallTNK":
					// 오퍼월에서 아무것도 받지 않고 돌아온다
					EngineHost.Print("[offerwall] " + a_strName.Substring(4) + ": closed, nothing earned");
					Answer("OnResume", string.Empty);
					break;
				case "CallToast":
					EngineHost.Print("[toast] " + strArg);
					break;
				case "CallSimpleAlert":
					EngineHost.Print("[alert] " + strArg);
					break;
				case "CallBackButtonInMain":
					Application.Quit();
					break;
				case "CallKakaoLink":
					EngineHost.Print("[kakao link] " + strArg);
					break;
				case "CallKakaoStory":
					EngineHost.Print("[kakao story] " + strArg);
					break;
				case "CallMediaScanFile":
					EngineHost.Print("[media scan] " + strArg);
					break;
				default:
					EngineHost.Print("[device] " + a_strName + " " + string.Join(" ", a_args));
					break;
			}
		}

		private static string PushSettingPath()
		{
			return Path.Combine(Application.persistentDataPath, "push_enable");
		}

		private static void Answer(string a_strCallback, string a_strArg)
		{
			EngineHost.Post(() =>
			{
				GameObject obj = GameObject.Find("NativeManager");
				if (obj != null)
					obj.SendMessage(a_strCallback, a_strArg);
			});
		}
	}
}
