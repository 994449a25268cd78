// Stand-in for the MoPub Unity SDK (MoPub, MoPubManager): a test ad network that fills every request.
// A requested ad loads LoadSeconds of real time later. Showing a
// loaded rewarded video raises shown, reward and closed; showing an interstitial raises shown and
// dismissed. Nothing is drawn: each shown ad prints one "[ad]" line on the console.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class MoPub
{
    static bool sdkInitialized;
    static bool rewardedVideoInitialized;

    static MoPubManager Bridge
    {
        get
        {
            if (!sdkInitialized || MoPubManager.Instance == null)
                throw new InvalidOperationException("MoPub SDK is not initialized");
            return MoPubManager.Instance;
        }
    }

    public static void initializeSdk()
    {
        if (MoPubManager.Instance == null)
            throw new InvalidOperationException("MoPubManager must exist before the MoPub SDK is initialized");
        sdkInitialized = true;
        Debug.Log("MoPub SDK initialized (test ad network)");
    }

    public static void initializeRewardedVideo()
    {
        if (Bridge != null)     // Bridge throws while the SDK is not initialized
            rewardedVideoInitialized = true;
    }

    public static void loadRewardedVideoPluginsForAdUnits(string[] adUnitIds)
    {
        Bridge.rewardedUnits.UnionWith(adUnitIds);
    }

    public static void requestRewardedVideo(string adUnitId, object mediationSettings = null, string keywords = null,
        double latitude = 99999, double longitude = 99999, string customerId = null)
    {
        if (!rewardedVideoInitialized)
            throw new InvalidOperationException("MoPub rewarded videos are not initialized");
        Bridge.Request(adUnitId, true);
    }

    public static bool hasRewardedVideo(string adUnitId)
    {
        return Bridge.loadedRewarded.Contains(adUnitId);
    }

    public static void showRewardedVideo(string adUnitId)
    {
        Bridge.ShowRewardedVideo(adUnitId);
    }

    public static void requestInterstitialAd(string adUnitId, string keywords = "")
    {
        Bridge.Request(adUnitId, false);
    }

    public static void showInterstitialAd(string adUnitId)
    {
        Bridge.ShowInterstitial(adUnitId);
    }

    public static void destroyInterstitialAd(string adUnitId)
    {
        Bridge.loadedInterstitials.Remove(adUnitId);
    }

    public static void createBanner(string adUnitId)
    {
        Bridge.banners.Add(adUnitId);
    }

    public static void showBanner(string adUnitId, bool shouldShow)
    {
        if (Bridge.banners.Contains(adUnitId))
            Console.WriteLine("[ad] banner " + (shouldShow ? "shown" : "hidden"));
    }

    public static void destroyBanner(string adUnitId)
    {
        Bridge.banners.Remove(adUnitId);
    }
}

/// The network's bridge object: loads ads over time and raises the network's events.
public class MoPubManager : MonoBehaviour
{
    public class RewardedVideoData
    {
        public string adUnitId;
    }

    public static event Action<string> onRewardedVideoLoadedEvent;
    public static event Action<string> onRewardedVideoFailedEvent;     // carries an error text naming the ad unit
    public static event Action<string> onRewardedVideoFailedToPlayEvent;
    public static event Action<string> onRewardedVideoExpiredEvent;
    public static event Action<string> onRewardedVideoShownEvent;
    public static event Action<string> onRewardedVideoClickedEvent;
    public static event Action<string> onRewardedVideoClosedEvent;
    public static event Action<string> onRewardedVideoLeavingApplicationEvent;
    public static event Action<RewardedVideoData> onRewardedVideoReceivedRewardEvent;

    public static event Action<string> onInterstitialLoadedEvent;
    public static event Action<string> onInterstitialFailedEvent;      // carries an error text naming the ad unit
    public static event Action<string> onInterstitialShownEvent;
    public static event Action<string> onInterstitialDismissedEvent;

    public static MoPubManager Instance { get; private set; }

    const float LoadSeconds = 1f;

    internal readonly HashSet<string> rewardedUnits = new HashSet<string>();
    internal readonly HashSet<string> loadedRewarded = new HashSet<string>();
    internal readonly HashSet<string> loadedInterstitials = new HashSet<string>();
    internal readonly HashSet<string> banners = new HashSet<string>();
    readonly HashSet<string> loading = new HashSet<string>();      // requests in flight, as "rv:unit" / "fs:unit"

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// A request for an ad unit that is already loading is answered by that load.
    internal void Request(string adUnitId, bool rewarded)
    {
        if (loading.Add((rewarded ? "rv:" : "fs:") + adUnitId))
            StartCoroutine(Load(adUnitId, rewarded));
    }

    IEnumerator Load(string adUnitId, bool rewarded)
    {
        yield return new WaitForSecondsRealtime(LoadSeconds);
        loading.Remove((rewarded ? "rv:" : "fs:") + adUnitId);

        string error = null;
        if (rewarded && !rewardedUnits.Contains(adUnitId))
            error = "No rewarded video plugins loaded for ad unit " + adUnitId;

        if (rewarded)
        {
            if (error != null) { if (onRewardedVideoFailedEvent != null) onRewardedVideoFailedEvent(error); yield break; }
            loadedRewarded.Add(adUnitId);
            if (onRewardedVideoLoadedEvent != null) onRewardedVideoLoadedEvent(adUnitId);
        }
        else
        {
            if (error != null) { if (onInterstitialFailedEvent != null) onInterstitialFailedEvent(error); yield break; }
            loadedInterstitials.Add(adUnitId);
            if (onInterstitialLoadedEvent != null) onInterstitialLoadedEvent(adUnitId);
        }
    }

    internal void ShowRewardedVideo(string adUnitId)
    {
        if (!loadedRewarded.Remove(adUnitId))
        {
            if (onRewardedVideoFailedToPlayEvent != null) onRewardedVideoFailedToPlayEvent(adUnitId);
            return;
        }

        // All three events fire synchronously inside this call, whereas on a device they arrive
        // later as the ad plays and closes.
        Console.WriteLine("[ad] rewarded video shown");
        if (onRewardedVideoShownEvent != null) onRewardedVideoShownEvent(adUnitId);
        Console.WriteLine("[ad] rewarded video watched to the end: reward");
        if (onRewardedVideoReceivedRewardEvent != null) onRewardedVideoReceivedRewardEvent(new RewardedVideoData { adUnitId = adUnitId });
        Console.WriteLine("[ad] rewarded video closed");
        if (onRewardedVideoClosedEvent != null) onRewardedVideoClosedEvent(adUnitId);
    }

    internal void ShowInterstitial(string adUnitId)
    {
        if (!loadedInterstitials.Remove(adUnitId))
        {
            if (onInterstitialFailedEvent != null) onInterstitialFailedEvent("No interstitial loaded for ad unit " + adUnitId);
            return;
        }

        // Shown and dismissed fire back to back inside this call, whereas on a device dismissed
        // comes only once the player closes the ad.
        Console.WriteLine("[ad] interstitial shown");
        if (onInterstitialShownEvent != null) onInterstitialShownEvent(adUnitId);
        Console.WriteLine("[ad] interstitial closed");
        if (onInterstitialDismissedEvent != null) onInterstitialDismissedEvent(adUnitId);
    }
}
