// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): ads load and show at once; events are raised in the calling thread (a banner's load ends in the next frame, as does a rewarded video's failed load when a test sets no fill).
using System;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		private AdRequest()
		{
		}

		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize(320, 50);

		public AdSize(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public int Width { get; private set; }
		public int Height { get; private set; }
	}

	public enum AdPosition
	{
		Top = 0,
		Bottom = 1,
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class BannerView
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<EventArgs> OnAdClosed;
		private bool m_bDestroyed = false;
		private bool m_bShown = false;

		private string m_strPlace;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position)
		{
			m_strPlace = position.ToString().ToLower() + " " + adSize.Width + "x" + adSize.Height;
		}

		// 배너는 SDK 처럼 다음 프레임에 로드가 끝난다 (LoadAd 뒤에 건 OnAdLoaded 도 불린다)
		public void LoadAd(AdRequest request)
		{
			UnityEngine.EngineHost.Post(delegate
			{
				if (m_bDestroyed)
					return;
				m_bShown = true;
				UnityEngine.EngineHost.Print("[banner] shown (" + m_strPlace + ")");
				if (OnAdLoaded != null)
					OnAdLoaded(this, EventArgs.Empty);
			});
		}

		public void Hide()
		{
			if (m_bShown)
				UnityEngine.EngineHost.Print("[banner] hidden");
			m_bShown = false;
		}

		public void Destroy()
		{
			m_bDestroyed = true;
		}
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<EventArgs> OnAdClosed;
		private bool m_bLoaded = false;

		public InterstitialAd(string adUnitId)
		{
		}

		public void LoadAd(AdRequest request)
		{
			m_bLoaded = true;
			if (OnAdLoaded != null)
				OnAdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded()
		{
			return m_bLoaded;
		}

		// 보여 주고 바로 닫힌 것으로
		public void Show()
		{
			m_bLoaded = false;
			UnityEngine.EngineHost.Print("[interstitial] shown");
			if (OnAdClosed != null)
				OnAdClosed(this, EventArgs.Empty);
		}
	}

	public class RewardBasedVideoAd
	{
		private static readonly RewardBasedVideoAd s_instance = new RewardBasedVideoAd();
		private bool m_bLoaded = false;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public static RewardBasedVideoAd Instance { get { return s_instance; } }

		private bool m_bNoFill = false;

		// 테스트 전용: 채울 광고가 없다 (로드가 SDK 처럼 다음 프레임에 실패한다)
		public void SetNoFill(bool a_bNoFill)
		{
			m_bNoFill = a_bNoFill;
			m_bLoaded = false;
		}

		public void LoadAd(AdRequest request, string adUnitId)
		{
			if (m_bNoFill)
			{
				UnityEngine.EngineHost.Post(delegate
				{
					if (OnAdFailedToLoad != null)
						OnAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No fill" });
				});
				return;
			}
			m_bLoaded = true;
			if (OnAdLoaded != null)
				OnAdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded()
		{
			return m_bLoaded;
		}

		// 끝까지 본 것으로: 열림, 시작, 보상, 닫힘
		public void Show()
		{
			m_bLoaded = false;
			if (OnAdOpening != null)
				OnAdOpening(this, EventArgs.Empty);
			if (OnAdStarted != null)
				OnAdStarted(this, EventArgs.Empty);
			if (OnAdRewarded != null)
				OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 });
			if (OnAdClosed != null)
				OnAdClosed(this, EventArgs.Empty);
		}
	}
}
