// Stand-in for the publisher SDK's facade (VoodooSauce). On first use it reads its settings (the TextAsset
// Resources/VoodooSettings.json), initialises the project's FenvaZo.DalmevanAds with the interstitial and rewarded
// video ad units and display conditions, and connects the billing stand-in (VoodooIAP). Every ad call goes
// through DalmevanAds; analytics go to GameAnalytics; cross promo asks the CrossPromo stand-in (one test campaign).
// GDPR applies; its settings open as a native dialog. The player's A/B cohort and consent are kept in
// Application.persistentDataPath/voodoosauce.json ({"cohort": "", "gdprConsent": false}); no cohort -> null.
using System;
using System.IO;
using CrossPromo.Unity;
using FenvaZo;
using FenvaZo.IAP;
using GameAnalyticsSDK;
using UnityEngine;
using VoxelBusters.NativePlugins;

public static class VoodooSauce
{
    static bool initialized;
    static SavedConfig config;
    static Action<FenvaZo.CrossPromo.Models.AssetModel> crossPromoSuccess;
    static Action crossPromoFailure;

    [Serializable]
    class SavedConfig
    {
        public string cohort = "";
        public bool gdprConsent;
    }

    static string ConfigPath { get { return Path.Combine(Application.persistentDataPath, "voodoosauce.json"); } }

    static void EnsureInitialized()
    {
        if (initialized)
            return;
        initialized = true;

        VoodooSettings settings = VoodooSettings.Load();
        DalmevanAds.Init();
        DalmevanAds.SetInterstitialAdsDisplayConditions(settings.delayBeforeFirstInterstitial, settings.delayBetweenInterstitials, settings.gamesBetweenInterstitials);
        DalmevanAds.SetAdUnit(AdUnitType.Interstitial, settings.interstitialAdUnit);
        DalmevanAds.SetAdUnit(AdUnitType.RewardedVideo, settings.rewardedVideoAdUnit);
        VoodooIAP.Initialize(settings.products);

        CrossPromotion.Instance.Callback.shown += OnCrossPromoShown;
        CrossPromotion.Instance.Callback.error += OnCrossPromoError;
    }

    //////////////////////////////////////// Ads

    public static bool IsRewardedVideoAvailable()
    {
        EnsureInitialized();
        return DalmevanAds.IsRewardedVideoAvailable();
    }

    /// onComplete gets true only when the video was watched to the end.
    public static void ShowRewardedVideo(Action<bool> onComplete)
    {
        EnsureInitialized();
        DalmevanAds.ShowRewardedVideo(onComplete);
    }

    /// onComplete runs once: after the interstitial closed, or at once when none may or can show.
    public static void ShowInterstitial(Action onComplete)
    {
        EnsureInitialized();
        DalmevanAds.ShowInterstitial(onComplete);
    }

    //////////////////////////////////////// Game events

    public static void OnGameStarted()
    {
        EnsureInitialized();
        GameAnalytics.NewDesignEvent("Game:Started");
    }

    /// A finished game counts towards the interstitial display conditions.
    public static void OnGameFinished(float score)
    {
        EnsureInitialized();
        DalmevanAds.OnGamePlayed();
        GameAnalytics.NewDesignEvent("Game:Finished", score);
    }

    //////////////////////////////////////// Purchases

    public static void RegisterPurchaseDelegate(IPurchaseDelegate purchaseDelegate)
    {
        EnsureInitialized();
        VoodooIAP.RegisterPurchaseDelegate(purchaseDelegate);
    }

    public static void Purchase(string productId)
    {
        EnsureInitialized();
        VoodooIAP.Purchase(productId);
    }

    public static void RestorePurchases()
    {
        EnsureInitialized();
        VoodooIAP.RestorePurchases();
    }

    //////////////////////////////////////// Cross promo

    /// Asks for a cross promo; exactly one of the callbacks answers, unless HideCrossPromo comes first.
    public static void ShowCrossPromo(Action<FenvaZo.CrossPromo.Models.AssetModel> onSuccess, Action onFailure)
    {
        EnsureInitialized();
        crossPromoSuccess = onSuccess;
        crossPromoFailure = onFailure;
        CrossPromotion.Instance.Show();
    }

    public static void HideCrossPromo()
    {
        crossPromoSuccess = null;
        crossPromoFailure = null;
        CrossPromotion.Instance.Hide();
    }

    static void OnCrossPromoShown(CrossPromo.Unity.Models.AssetModel asset)
    {
        Action<FenvaZo.CrossPromo.Models.AssetModel> onSuccess = crossPromoSuccess;
        crossPromoSuccess = null;
        crossPromoFailure = null;
        if (onSuccess != null)
            onSuccess(new FenvaZo.CrossPromo.Models.AssetModel());
    }

    static void OnCrossPromoError(string message)
    {
        Action onFailure = crossPromoFailure;
        crossPromoSuccess = null;
        crossPromoFailure = null;
        if (onFailure != null)
            onFailure();
    }

    //////////////////////////////////////// Consent and A/B test

    /// Consent rules apply to every player here.
    public static void RequestGdprApplicability(Action<bool> callback)
    {
        if (callback != null)
            callback(true);
    }

    /// Opens the privacy settings as a native dialog; the answer is saved, then onSettingsClosed runs.
    public static void ShowGDPRSettings(Action onSettingsClosed)
    {
        string[] buttons = { "Accept", "Decline" };
        NPBinding.UI.ShowAlertDialogWithMultipleButtons("Privacy settings",
            "Allow personalised ads and analytics?" + (LoadConfig().gdprConsent ? " (currently allowed)" : " (currently declined)"),
            buttons, answer =>
            {
                LoadConfig().gdprConsent = answer == buttons[0];
                File.WriteAllText(ConfigPath, JsonUtility.ToJson(config));
                if (onSettingsClosed != null)
                    onSettingsClosed();
            });
    }

    /// The player's A/B cohort from the saved config, or null when none is set.
    public static string GetPlayerCohort()
    {
        string cohort = LoadConfig().cohort;
        return string.IsNullOrEmpty(cohort) ? null : cohort;
    }

    static SavedConfig LoadConfig()
    {
        if (config == null)
        {
            config = File.Exists(ConfigPath) ? JsonUtility.FromJson<SavedConfig>(File.ReadAllText(ConfigPath)) : null;
            if (config == null)
                config = new SavedConfig();
        }
        return config;
    }
}

/// The SDK settings: Resources/VoodooSettings.json. A missing file leaves every ad unit empty (no ads) and no products.
[Serializable]
internal class VoodooSettings
{
    [Serializable]
    public class ProductSetting
    {
        public string id;
        public string type;     // a UnityEngine.Purchasing.ProductType name
    }

    public string interstitialAdUnit;
    public string rewardedVideoAdUnit;
    public int delayBeforeFirstInterstitial = InterstitialAdDisplayConditions.DefaultDelayBeforeFirst;
    public int delayBetweenInterstitials = InterstitialAdDisplayConditions.DefaultDelayBetween;
    public int gamesBetweenInterstitials = InterstitialAdDisplayConditions.DefaultGamesBetween;
    public ProductSetting[] products = new ProductSetting[0];

    public static VoodooSettings Load()
    {
        TextAsset asset = Resources.Load<TextAsset>("VoodooSettings");
        if (asset == null)
        {
            Debug.LogWarning("VoodooSettings.json not found: no ad units and no products.");
            return new VoodooSettings();
        }
        return JsonUtility.FromJson<VoodooSettings>(asset.text);
    }
}
