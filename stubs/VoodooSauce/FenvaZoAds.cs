// Stand-in for the publisher SDK's ad classes that the project's FenvaZo.DalmevanAds and RewardedVideoAd use:
// AdUnitType, BannerAd, InterstitialAd, InterstitialAdDisplayConditions, AdZoneInit, MoPubWrapper,
// DalmevanAnalytics and DalmevanSauceBehaviour, over the MoPub stand-in.
using System;
using System.Collections;
using GameAnalyticsSDK;
using UnityEngine;

namespace FenvaZo
{
    public enum AdUnitType { Banner, Interstitial, RewardedVideo }

    /// A banner from one ad unit.
    public class BannerAd
    {
        public Action OnAdShown;
        private readonly string _adUnit;

        public BannerAd(string adUnit)
        {
            _adUnit = adUnit;
            MoPub.createBanner(_adUnit);
        }

        public void Show()
        {
            MoPub.showBanner(_adUnit, true);
            if (OnAdShown != null)
                OnAdShown();
        }

        public void Hide()
        {
            MoPub.showBanner(_adUnit, false);
        }

        public void Destroy()
        {
            MoPub.destroyBanner(_adUnit);
            OnAdShown = null;
        }
    }

    /// Manages the display of interstitials from one ad unit, like RewardedVideoAd does for rewarded videos.
    public class InterstitialAd
    {
        /// Called once when the shown interstitial is closed; cleared after each show.
        public Action OnComplete;

        private readonly string _adUnit;
        private bool _loaded;

        public InterstitialAd(string adUnit)
        {
            Debug.Log("Creating an interstitial for ad unit " + adUnit);
            _adUnit = adUnit;

            MoPubManager.onInterstitialLoadedEvent += OnMoPubLoadedEvent;
            MoPubManager.onInterstitialFailedEvent += OnMoPubFailedEvent;
            MoPubManager.onInterstitialShownEvent += OnMoPubShownEvent;
            MoPubManager.onInterstitialDismissedEvent += OnMoPubDismissedEvent;

            if (DalmevanAds.AutoFetch)
                Fetch();
        }

        public bool IsLoaded { get { return _loaded; } }

        private void Fetch()
        {
            Debug.Log("Fetching interstitial for ad unit " + _adUnit);
            _loaded = false;
            MoPub.requestInterstitialAd(_adUnit);
        }

        public void Show()
        {
            Debug.Log("Displaying interstitial for ad unit " + _adUnit);
            _loaded = false;
            MoPub.showInterstitialAd(_adUnit);
        }

        public void Destroy()
        {
            Debug.Log("Destroying interstitial for ad unit " + _adUnit);
            MoPubManager.onInterstitialLoadedEvent -= OnMoPubLoadedEvent;
            MoPubManager.onInterstitialFailedEvent -= OnMoPubFailedEvent;
            MoPubManager.onInterstitialShownEvent -= OnMoPubShownEvent;
            MoPubManager.onInterstitialDismissedEvent -= OnMoPubDismissedEvent;
            MoPub.destroyInterstitialAd(_adUnit);
            OnComplete = null;
        }

        private void OnMoPubLoadedEvent(string adUnit)
        {
            if (adUnit != _adUnit)
                return;
            Debug.Log("Interstitial loaded for ad unit " + _adUnit);
            _loaded = true;
        }

        private void OnMoPubFailedEvent(string error)
        {
            if (!error.Contains(_adUnit))
                return;
            Debug.Log("Interstitial for ad unit " + _adUnit + " failed to load, fetching again in 1 second ...");
            if (DalmevanAds.AutoFetch)
                DalmevanSauceBehaviour.InvokeAfter(Fetch, 1f);
        }

        private void OnMoPubShownEvent(string adUnit)
        {
            if (adUnit == _adUnit)
                Debug.Log("Displayed interstitial for ad unit " + _adUnit);
        }

        private void OnMoPubDismissedEvent(string adUnit)
        {
            if (adUnit != _adUnit)
                return;
            Debug.Log("Interstitial closed for ad unit " + _adUnit);
            if (DalmevanAds.AutoFetch)
                Fetch();

            Action onComplete = OnComplete;
            OnComplete = null;
            if (onComplete != null)
                onComplete();
        }
    }

    /// When an interstitial may show, on the real-time clock: never before DelayBeforeFirst seconds since these
    /// conditions were set; after that at once if none was shown yet, else when DelayBetween seconds have passed
    /// since the last interstitial (or rewarded video) OR GamesBetween games were played since then.
    public class InterstitialAdDisplayConditions
    {
        public const int DefaultDelayBeforeFirst = 30, DefaultDelayBetween = 30, DefaultGamesBetween = 3;

        private readonly int _delayBeforeFirst, _delayBetween, _gamesBetween;
        private readonly float _startTime;
        private float _lastAdTime = -1f;
        private int _gamesSinceLastAd;

        public InterstitialAdDisplayConditions() : this(DefaultDelayBeforeFirst, DefaultDelayBetween, DefaultGamesBetween) { }

        public InterstitialAdDisplayConditions(int delayInSecondsBeforeFirstInterstitialAd, int delayInSecondsBetweenInterstitialAds, int maxGamesBetweenInterstitialAds)
        {
            _delayBeforeFirst = delayInSecondsBeforeFirstInterstitialAd;
            _delayBetween = delayInSecondsBetweenInterstitialAds;
            _gamesBetween = maxGamesBetweenInterstitialAds;
            _startTime = Time.realtimeSinceStartup;
        }

        public bool AreConditionsMet()
        {
            float now = Time.realtimeSinceStartup;
            if (now - _startTime < _delayBeforeFirst)
                return false;
            return _lastAdTime < 0f || now - _lastAdTime >= _delayBetween || _gamesSinceLastAd >= _gamesBetween;
        }

        public void InterstitialDisplayed()
        {
            ResetInterstitialTiming();
        }

        public void ResetInterstitialTiming()
        {
            _lastAdTime = Time.realtimeSinceStartup;
            _gamesSinceLastAd = 0;
        }

        public void GamePlayed()
        {
            _gamesSinceLastAd++;
        }

        public override string ToString()
        {
            return _delayBeforeFirst + "s before the first interstitial, " + _delayBetween + "s OR " + _gamesBetween + " games between two";
        }
    }

    /// Starts the ad network's session (its ad zones).
    internal static class AdZoneInit
    {
        public static void Initialize()
        {
            Debug.Log("Initializing ad zones ...");
            MoPub.initializeSdk();
        }
    }

    /// Sets up the MoPub stand-in's bridge object and rewarded videos.
    internal static class MoPubWrapper
    {
        public static void InitializeMoPubManager()
        {
            if (MoPubManager.Instance == null)
                new GameObject("MoPubManager").AddComponent<MoPubManager>();
        }

        public static void initializeRewardedVideo()
        {
            MoPub.initializeRewardedVideo();
        }

        public static void loadRewardedVideoPluginsForAdUnits(string adUnit)
        {
            MoPub.loadRewardedVideoPluginsForAdUnits(new[] { adUnit });
        }
    }

    /// Ad analytics, sent to GameAnalytics.
    internal static class DalmevanAnalytics
    {
        public static void OnFsShown()
        {
            GameAnalytics.NewDesignEvent("Ads:Interstitial:Shown");
        }

        public static void OnRvShown()
        {
            GameAnalytics.NewDesignEvent("Ads:RewardedVideo:Shown");
        }
    }

    /// Hidden object that runs the SDK's delayed calls on real time.
    public class DalmevanSauceBehaviour : MonoBehaviour
    {
        private static DalmevanSauceBehaviour _instance;

        public static void InvokeAfter(Action action, float delayInSeconds)
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("DalmevanSauce");
                DontDestroyOnLoad(go);
                _instance = go.AddComponent<DalmevanSauceBehaviour>();
            }
            _instance.StartCoroutine(RunAfter(action, delayInSeconds));
        }

        private static IEnumerator RunAfter(Action action, float delayInSeconds)
        {
            yield return new WaitForSecondsRealtime(delayInSeconds);
            action();
        }
    }
}
