// Stand-in for the Android device: the Java class com.common.appdata.AppDataManager. It answers as the Java side does,
// by SendMessage to the "NativeManager" object on the main thread in a later frame; toasts and alerts are printed.
using System;
using UnityEngine;

namespace com.common.appdata
{
	public static class AppDataManager
	{
		// 테스트가 직접 켤 때만 다음 한 번의 결제가 지불된다 (기본: 결제 취소)
		public static bool PayNextPurchase = false;

		private static int s_nOrderNo = 0;

		internal static void CallStatic(string a_strName, object[] a_args)
		{
			string strArg = a_args.Length > 0 ? Convert.ToString(a_args[0]) : null;
			switch (a_strName)
			{
				case "CallGameLoadComplete":
					// 게임이 뜨면 기기의 사진 폴더를 알려 준다 (VzUIGame 의 배경 저장)
					Answer("OnCaptureDirPath", Application.persistentDataPath + "/Pictures");
					break;
				case "CallUserLogin": case "CallCheckCheat": case "CallCheckIabInventory": case "CallCheckFreeChargeReward":
					break;
				case "CallGoogleLogin":
					string strAccount = Environment.GetEnvironmentVariable("GOOGLE_TEST_ACCOUNT");
					Answer("OnGoogleLoginResult", "<rc>1</rc><email>" + (string.IsNullOrEmpty(strAccount) ? "tester@example.com" : strAccount) + "</email>");
					break;
				case "CallGoogleLogout":
					Answer("OnGoogleLogoutResult", "<rc>1</rc>");
					break;
				case "CallGoogleWithdraw":
					Answer("OnGoogleWithdrawResult", "<rc>1</rc>");
					break;
				case "CallGetPushInfo":
					Answer("OnPushInfo", "<enable>Y</enable><key>test-push-key</key><uuid>" + SystemInfo.deviceUniqueIdentifier + "</uuid>");
					break;
				case "CallBuyItemIAB":
					if (PayNextPurchase)
					{
						PayNextPurchase = false;
						string strOrderID = "GPA.TEST-" + (++s_nOrderNo);
						EngineHost.Print("[billing] " + strArg + ": paid, order " + strOrderID);
						Answer("OnProcessIABResult", "<rc>0</rc><pid>" + strArg + "</pid><orderid>" + strOrderID + "</orderid><signature>TEST</signature><data>{\"orderId\":\"" + strOrderID + "\",\"productId\":\"" + strArg + "\",\"purchaseState\":0}</data>");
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
				case "CallYesNoAlert":
					// 객체`콜백`예`아니오`내용 -> "아니오" (0) 로 답한다
					string[] fields = strArg.Split(new char[] { '`' }, 5);
					EngineHost.Print("[alert] " + fields[4] + " [" + fields[2] + " / " + fields[3] + "] -> " + fields[3]);
					Answer(fields[0], fields[1], "0");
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
				case "CallSetClipboardText":
					EngineHost.Print("[clipboard] " + strArg);
					break;
				default:
					EngineHost.Print("[device] " + a_strName + " " + string.Join(" ", a_args));
					break;
			}
		}

		private static void Answer(string a_strCallback, string a_strArg)
		{
			Answer("NativeManager", a_strCallback, a_strArg);
		}

		private static void Answer(string a_strObject, string a_strCallback, string a_strArg)
		{
			EngineHost.Post(() =>
			{
				GameObject obj = GameObject.Find(a_strObject);
				if (obj != null)
					obj.SendMessage(a_strCallback, a_strArg);
			});
		}
	}
}
