// Stand-in for Unity Ads (UnityEngine.Advertisements): always supported and ready; an ad shown is reported as watched to the end.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed = 0,
		Skipped = 1,
		Finished = 2,
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		private static bool s_bInitialized = false;
		private static bool s_bShowing = false;

		public static bool isSupported { get { return true; } }

		public static bool isInitialized { get { return s_bInitialized; } }

		public static bool isShowing { get { return s_bShowing; } }

		public static void Initialize(string gameId, bool testMode)
		{
			s_bInitialized = true;
		}

		public static bool IsReady(string placementId)
		{
			return true;
		}

		// 결과는 메인 스레드에서 다음 프레임 전에 알린다
		public static void Show(string placementId, ShowOptions showOptions)
		{
			s_bShowing = true;
			EngineHost.Post(() =>
			{
				s_bShowing = false;
				if (showOptions != null && showOptions.resultCallback != null)
					showOptions.resultCallback(ShowResult.Finished);
			});
		}
	}
}
