using System;

/**
 * DalmevanAds should not be used directly.
 **/
namespace FenvaZo
{
	/// <summary>
	/// Holds at most one ad per type. Init must run first, because the display conditions are null
	/// until then and every interstitial timing call uses them.
	/// </summary>
	internal static class DalmevanAds
	{
		public static void Init()
		{
			UnityEngine.Debug.Log("Initializing Ads ...");

			_interstitialAdDisplayConditions = new InterstitialAdDisplayConditions();
			UnityEngine.Debug.Log("Interstitial ads display conditions set to : " + _interstitialAdDisplayConditions);

			UnityEngine.Debug.Log("Initializing Mopub and ad networks ...");
			MoPubWrapper.InitializeMoPubManager();

			AdZoneInit.Initialize();
		}

		/// <summary>
		/// Any type other than Banner or Interstitial is treated as a rewarded video.
		/// </summary>
		public static void SetAdUnit(AdUnitType adUnitType, string adUnit)
		{
			if (adUnitType == AdUnitType.Banner)
				UpdateBannerAdUnit(adUnit);
			else if (adUnitType == AdUnitType.Interstitial)
				UpdateInterstitialAdUnit(adUnit);
			else
				UpdateRewardedVideoAdUnit(adUnit);
		}

		//////////////////////////////////////////////////////////////////////////////////////// INTERSTITIALS ////////////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Reset the interstitial timer.
		/// </summary>
		public static void ResetInterstitialTiming(bool rewardWatched)
		{
			// The bool parameter lets this method be added to RewardedVideoAd.OnComplete, an
			// Action<bool>. The timer resets whether or not the video was watched to the end.
			_interstitialAdDisplayConditions.ResetInterstitialTiming();
		}

		/// Force interstitial display conditions.
		public static void SetInterstitialAdsDisplayConditions(int delayInSecondsBeforeFirstInterstitialAd, int delayInSecondsBetweenInterstitialAds, int maxGamesBetweenInterstitialAds)
		{
			UnityEngine.Debug.Log("Setting interstitial ad display conditions to : " +	delayInSecondsBeforeFirstInterstitialAd + "s before the first interstitial, " +
																						delayInSecondsBetweenInterstitialAds + "s OR " +
																						maxGamesBetweenInterstitialAds + " max games between two interstitial ads.");

			// Replaces the object built by Init. Calling this before Init has no lasting effect,
			// because Init overwrites it.
			_interstitialAdDisplayConditions = new InterstitialAdDisplayConditions(delayInSecondsBeforeFirstInterstitialAd, delayInSecondsBetweenInterstitialAds, maxGamesBetweenInterstitialAds);
		}

		//////////////////////////////////////////////////////////////////////////////////////// BANNER ADS ////////////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Shows a banner.
		/// </summary>
		public static void ShowBanner(Action onBannerDisplayed)
		{
			if (_bannerAd == null)
				return;

			UnityEngine.Debug.Log("Showing banner ...");
			// The handler is added on every call and is not removed in this class.
			_bannerAd.OnAdShown += onBannerDisplayed;
			_bannerAd.Show();
		}

		/// <summary>
		/// Hides banner.
		/// </summary>
		public static void HideBanner()
		{
			if (_bannerAd == null)
				return;

			UnityEngine.Debug.Log("Hiding banner ...");
			_bannerAd.Hide();
		}

		//////////////////////////////////////////////////////////////////////////////////////// INTERSTITIALS ////////////////////////////////////////////////////////////////////////////////////////

		internal static bool IsInterstitialAvailable()
		{
			return _interstitialAd != null && _interstitialAd.IsLoaded;
		}

		/// <summary>
		/// Shows an interstitial ad. The provided callback MUST be non-null.
		/// </summary>
		/// <param name="onComplete">The action to complete when the interstitial ad was shown in its entirety or the ad failed to load. Must be non-null.</param>
		public static void ShowInterstitial(Action onComplete)
		{
			// Every path that does not show an ad calls onComplete at once, so the caller always
			// gets one callback. The checks run in order: a unit is registered, an ad is loaded,
			// then the display conditions are met.
			if (_interstitialAd == null)
			{
				UnityEngine.Debug.Log("No registered interstitial ad unit.");

				if (onComplete != null)
					onComplete();
			}
			else if (!_interstitialAd.IsLoaded)
			{
				UnityEngine.Debug.Log("Interstitial ad is not loaded yet.");

				if (onComplete != null)
					onComplete();
			}
			else if (!_interstitialAdDisplayConditions.AreConditionsMet())
			{
				UnityEngine.Debug.Log("Interstitial ad display conditions not met.");

				if (onComplete != null)
					onComplete();
			}
			else
			{
				UnityEngine.Debug.Log("Displaying an interstitial ad ...");
				// Multicast delegates run in subscription order. The display conditions therefore
				// record the interstitial before the caller's callback runs.
				_interstitialAd.OnComplete += _interstitialAdDisplayConditions.InterstitialDisplayed;

				if (onComplete != null)
					_interstitialAd.OnComplete += onComplete;

				// Analytics records the display before Show is called.
				DalmevanAnalytics.OnFsShown();
				_interstitialAd.Show();
			}
		}

		//////////////////////////////////////////////////////////////////////////////////////// REWARDED VIDEOS ////////////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Check if a rewarded video is available or not.
		/// </summary>
		public static bool IsRewardedVideoAvailable()
		{
			return _rewardedVideoAd != null && _rewardedVideoAd.IsLoaded();
		}

		/// <summary>
		/// Shows a rewarded video. The provided callback MUST be non-null.
		/// </summary>
		/// <param name="onComplete">The action to complete when the rewarded video ad was shown in its entirety, or the ad failed to load. The function takes a boolean parameter which indicates whether or not the rewarded video was seen in its entirety. Must be non-null.</param>
		public static void ShowRewardedVideo(Action<bool> onComplete)
		{
			// Without an ad unit or a loaded ad, the caller immediately gets false, the same
			// result as a video that was not completed.
			if (_rewardedVideoAd == null)
			{
				UnityEngine.Debug.Log("No registered rewarded video ad unit.");

				if (onComplete != null)
					onComplete(false);
			}
			else if (!_rewardedVideoAd.IsLoaded())
			{
				UnityEngine.Debug.Log("Rewarded video ad is not loaded yet.");

				if (onComplete != null)
					onComplete(false);
			}
			else
			{
				// If a rewarded video is displayed, reset the interstitial timing
				ResetInterstitialTiming(false);

				UnityEngine.Debug.Log("Displaying a rewarded video ad ...");

				// The caller's callback is added before ResetInterstitialTiming, so it runs first.
				// The timer is reset here at show time and again when the video ends, so the delay
				// between interstitials counts from the end of the video.
				if (onComplete != null)
					_rewardedVideoAd.OnComplete += onComplete;

				_rewardedVideoAd.OnComplete += ResetInterstitialTiming;

				DalmevanAnalytics.OnRvShown();
				_rewardedVideoAd.Show();
			}
		}

		//////////////////////////////////////////////////////////////////////////////////////// TOOLS ////////////////////////////////////////////////////////////////////////////////////////

		public static void OnGamePlayed()
		{
			_interstitialAdDisplayConditions.GamePlayed();
		}

		//////////////////////////////////////////////////////////////////////////////////////// AD UNIT HANDLING ////////////////////////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Update the banner ad unit and cache another banner.
		/// </summary>
		/// <param name="adUnit">The new banner ad unit to use.</param>
		private static void UpdateBannerAdUnit(string adUnit)
		{
			if (_bannerAd != null)
			{
				_bannerAd.Destroy();
				_bannerAd = null;
			}

			// A null or empty ad unit turns banners off.
			if (string.IsNullOrEmpty(adUnit))
				UnityEngine.Debug.Log("Banner ad unit is empty, no banners will be fetched or displayed.");
			else
				_bannerAd = new BannerAd(adUnit);
		}

		/// <summary>
		/// Update the interstitial ad unit.
		/// </summary>
		/// <param name="adUnit">The new interstitial ad unit to use.</param>
		private static void UpdateInterstitialAdUnit(string adUnit)
		{
			if (_interstitialAd != null)
			{
				_interstitialAd.Destroy();
				_interstitialAd = null;
			}

			if (string.IsNullOrEmpty(adUnit))
				UnityEngine.Debug.Log("Interstitial ad unit is empty, no interstitial ad will be fetched or displayed.");
			else
				_interstitialAd = new InterstitialAd(adUnit);
		}

		/// <summary>
		/// Update the rewarded video ad unit.
		/// </summary>
		/// <param name="adUnit">The new rewarded video ad unit to use.</param>
		private static void UpdateRewardedVideoAdUnit(string adUnit)
		{
			// The old instance is destroyed first so its event handlers are gone. Otherwise two
			// instances could handle events for the same ad unit.
			if (_rewardedVideoAd != null)
			{
				_rewardedVideoAd.Destroy();
				_rewardedVideoAd = null;
			}

			// A null or empty ad unit turns rewarded videos off, since the previous ad has already
			// been destroyed.
			if (string.IsNullOrEmpty(adUnit))
				UnityEngine.Debug.Log("Rewarded video ad unit is empty, no rewarded video ad will be fetched or displayed.");
			else
				_rewardedVideoAd = new RewardedVideoAd(adUnit);
		}

		//////////////////////////////////////////////////////////////////////////////////////// ATTRIBUTES ////////////////////////////////////////////////////////////////////////////////////////

		public static bool									AutoFetch = true;

		private static BannerAd								_bannerAd;
		private static InterstitialAd						_interstitialAd;
		private static RewardedVideoAd						_rewardedVideoAd;
		private static InterstitialAdDisplayConditions		_interstitialAdDisplayConditions;
	}
}
