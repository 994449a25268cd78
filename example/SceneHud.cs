// The game scene's HUD and menus as the scene file holds them: the top bar (settings, shop, pickup upgrades,
// characters/bats/balls), the level bar, the stat upgrade panel, the shop with its free gift, gem packs, remove
// ads and subscription entry, the subscription screen, the currency fly-ins and the KTPlay button. IAPManager is a
// root object (it keeps itself across scene loads). Gem packs and the shop's placeholder prices: Resources/Shop.json.
using System;
using System.Collections.Generic;
using Alrenix.Baseball;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.Example
{
    public static partial class Scenes
    {
        static void BuildHud(GameRefs refs)
        {
            Kit.Make<IAPManager>("IAPManager");
            ShopData shop = JsonUtility.FromJson<ShopData>(Resources.Load<TextAsset>("Shop").text);
            Transform top = Kit.Make<TopHUD>("TopHUD", refs.Canvas).transform;
            BuildSettings(top);
            BuildShop(top, shop);
            BuildPickupUpgrades(top);
            BuildCharacterMenus(top);
            BuildLevelBar(refs.Canvas);
            BuildUpgradePanel(refs.Canvas);
            BuildSubscription(refs.Canvas, shop);
            BuildCurrencyEffects(refs.Canvas);

            // KTPlay community button (KTPButton.Start hides it and turns its Show/Hide off)
            var ktp = Kit.Make<KTPButton>("KTPlayHolder", refs.Canvas);
            Button ktpButton = Kit.Btn("KTPlay", ktp.transform, ktp.ButtonPressed);
            ktp.button = ktpButton.gameObject;
            ktp.openAnimation = Kit.Anim(ktp.button, "open", 0.3f);
        }

        // Settings: the top-bar button toggles the menu (audio toggle, privacy settings)
        static void BuildSettings(Transform top)
        {
            Transform holder = Kit.Go("SettingsHUD", top).transform;
            var settings = Kit.Make<HUDSettingsPanel>("SettingsPanel", holder);
            settings.openButton = Kit.Btn("SettingsButton", settings.transform, settings.ToggleMenu).gameObject;
            settings.menu = Kit.Go("SettingsMenu", settings.transform, false);
            var audio = settings.gameObject.AddComponent<HUDSettingsAudio>();
            audio.audioToggle = Kit.Make<Toggle>("Audio", settings.menu.transform);
            audio.audioToggle.onValueChanged.AddListener(audio.SetAudio);
            Button privacyButton = Kit.Btn("Privacy", settings.menu.transform);
            var privacy = privacyButton.gameObject.AddComponent<HUDSettingsPrivacy>();
            privacyButton.onClick.AddListener(privacy.OpenPrivacySettings);
            // Without audio the privacy button moves into the hidden toggle's place.
            privacyButton.gameObject.AddComponent<RectTransform>();
            var move = privacyButton.gameObject.AddComponent<MoveOnSplitTest>();
            move.splitTestToActivate = "withoutAudio";
            move.newXPosition = audio.audioToggle.transform.localPosition.x;
        }

        // Shop: its top-bar button and screen (free gift, gem packs, remove ads, subscription entry, restore)
        static void BuildShop(Transform top, ShopData data)
        {
            var store = Kit.Make<IAPStore>("Shop", top);
            Kit.Anim(store.gameObject, "hide", 0.3f);
            Kit.Btn("ShopButton", store.transform, store.ToggleVisiblity);
            GameObject screen = Kit.Go("ShopScreen", store.transform, false);
            Transform s = screen.transform;
            Kit.Set(store, "hudPanel", s);
            Kit.Set(store, "panel", Fade(screen, "open", 0f, 1f));
            Fade(screen, "openTall", 0f, 1f);
            Kit.Set(store, "hideablePanels", new List<DOTweenAnimation>());
            Kit.Label("ShopTitle", s, "Shop");
            Text gems = Kit.Label("ShopGems", s);
            gems.gameObject.AddComponent<HardCurrencyCounter>().valueText = gems;
            Kit.Set(store, "hardCurrencyCounter", gems.transform);

            // Free gift: counts down, then its gems can be claimed
            var gift = Kit.Make<GiftController>("FreeGift", s);
            Kit.Set(store, "giftController", gift);
            Kit.Set(gift, "freeGiftHeader", Kit.Label("FreeGiftHeader", gift.transform, "free gift in"));
            Kit.Set(gift, "countdownTimer", Kit.Label("FreeGiftCountdown", gift.transform));
            Kit.Set(gift, "claimableItem", Claimable("FreeGiftGems", gift.transform, null, 0, null));
            Kit.Set(gift, "claimButton", Kit.Btn("ClaimGift", gift.transform, gift.Claim));

            // Gem packs bought through billing
            for (int i = 0; i < data.gemPacks.Length; i++)
                Claimable("GemPack" + (i + 1), s, data.gemPacks[i].buyID, data.gemPacks[i].rewardAmount, data.gemPacks[i].price);

            // Remove ads (hidden for subscribers) and the subscription entry (only with the feature on)
            store.noAdsIAP = Kit.Go("NoAds", s).transform;
            Kit.Label("NoAdsTitle", store.noAdsIAP, "Remove ads");
            Kit.Set(store, "premiumPriceText", Kit.Label("NoAdsPrice", store.noAdsIAP, data.noAdsPrice));
            Kit.Btn("BuyNoAds", store.noAdsIAP, () => IAPManager.instance.PurchaseRemoveAds());
            Transform premium = Kit.Go("Premium", s).transform;
            Kit.Label("PremiumTitle", premium, "Premium: daily gems, no ads");
            Kit.Btn("PremiumOpen", premium, store.OnSubscriptionButton);
            store.gameObject.AddComponent<EnableOnSubscriptionEnabled>().transform = premium;

            Kit.Btn("RestorePurchases", s, () => IAPManager.instance.Restore());
            Kit.Btn("ShopClose", s, store.ToggleVisiblity);
        }

        /// A hard-currency item: the free gift's (no product) or a gem pack with its price and buy button.
        static ClaimableItem Claimable(string name, Transform parent, string buyID, int amount, string price)
        {
            var item = Kit.Make<ClaimableItem>(name, parent);
            Kit.Set(item, "valueText", Kit.Label(name + "Amount", item.transform));
            Kit.Set(item, "particleSystem", Kit.Make<ParticleSystem>(name + "Particles", item.transform));
            Kit.Set(item, "rewardType", ClaimableItem.RewardType.CURRENCY_HARD);
            Kit.Set(item, "rewardAmount", amount);
            if (buyID != null)
            {
                Kit.Set(item, "buyID", buyID);
                Kit.Set(item, "priceText", Kit.Label(name + "Price", item.transform, price));
                Kit.Btn("Buy" + name, item.transform, item.BuyClaim);
            }
            return item;
        }

        // Pickup upgrades (top-bar expansion shown with pickups on): button with its marker, the menu's four rows
        static void BuildPickupUpgrades(Transform top)
        {
            var expansion = Kit.Make<TopHUDExpansion>("TopHUDExpansion", top);
            expansion.enableOnPickups = true;
            var ui = Kit.Make<Baseball.PickupUpgradeUI>("PickupUpgrades", expansion.transform);
            Fade(ui.gameObject, "hide", 1f, 0f);
            Button open = Kit.Btn("PickupUpgradesButton", ui.transform, ui.ToggleVisiblity);
            var marker = open.gameObject.AddComponent<Baseball.PickupUpgradeUIButton>();
            Kit.Set(marker, "pickupUpgradeUI", ui);
            Kit.Set(marker, "availableUpgradeIndicator", Kit.Label("PickupUpgradeAvailable", open.transform, "!").gameObject);

            ui.panelGameObject = Kit.Go("PickupUpgradeMenu", ui.transform);
            Transform menu = ui.panelGameObject.transform;
            Kit.Set(ui, "panel", Fade(ui.panelGameObject, "open", 0f, 1f));
            Fade(ui.panelGameObject, "openTall", 0f, 1f);
            Kit.Set(ui, "hideablePanels", new List<DOTweenAnimation>());
            Kit.Label("PickupUpgradesTitle", menu, "Pickup upgrades");
            Kit.Set(ui, "bouncerUpgradePanel", PickupRow("Bouncer", menu));
            Kit.Set(ui, "softCurrencyUpgradePanel", PickupRow("Coins", menu));
            Kit.Set(ui, "hardCurrencyUpgradePanel", PickupRow("GemPickups", menu));
            Kit.Set(ui, "luckUpgradePanel", PickupRow("Luck", menu));
            Kit.Btn("PickupUpgradesClose", menu, ui.ToggleVisiblity);
        }

        /// One pickup row: name, description, buy button with the gem cost, level pips, the maxed checkmark.
        static PickupUpgradePanel PickupRow(string kind, Transform parent)
        {
            var row = Kit.Make<PickupUpgradePanel>(kind + "Upgrade", parent);
            Transform r = row.transform;
            Kit.Set(row, "pickupName", Kit.Label(kind + "Name", r));
            Kit.Set(row, "description", Kit.Label(kind + "Description", r));
            Button buy = Kit.Btn("Buy" + kind, r, row.PurchaseNextLevel);
            Kit.Anim(buy.gameObject, "buttonDown", 0.15f);
            Kit.Anim(buy.gameObject, "allUpgradesUnlocked", 0.3f);
            Kit.Set(row, "purchaseButton", buy);
            Kit.Set(row, "purchaseCost", Kit.Label(kind + "Cost", buy.transform));
            var pips = new GameObject[4];
            for (int i = 0; i < pips.Length; i++)
            {
                pips[i] = Kit.Label(kind + "Level" + (i + 1), r, "*").gameObject;
                Kit.Anim(pips[i], "upgrade", 0.3f);
                pips[i].SetActive(false);
            }
            Kit.Set(row, "upgradeLevelIndicators", pips);
            GameObject maxed = Kit.Label(kind + "Maxed", r, "max").gameObject;
            maxed.SetActive(false);
            Kit.Set(row, "checkmarkIcon", maxed);
            return row;
        }

        // Characters, bats and balls: the top-bar button, the tabbed menu and each tab's panel list (panels are
        // prefabs both lists instantiate; the object stays active, as the bat list scrolls by coroutine)
        static void BuildCharacterMenus(Transform top)
        {
            GameObject root = Kit.Go("Characters", top);
            var bats = root.AddComponent<HUDExpandedPanel>();
            var extra = root.AddComponent<HUDExpandedPanelExtra>();
            extra.openButton = Kit.Btn("CharactersButton", root.transform, extra.ToggleExpandedPanel).gameObject;
            extra.buttonMarker = Marker("CharactersNew", extra.openButton.transform);
            extra.menu = Kit.Go("CharacterMenu", root.transform);
            Transform menu = extra.menu.transform;
            string[] tabs = { "Bats", "Characters", "Balls" };
            var markers = new GameObject[tabs.Length];
            for (int i = 0; i < tabs.Length; i++)
            {
                int tab = i;
                markers[i] = Marker(tabs[i] + "New", Kit.Btn("Tab" + tabs[i], menu, () => extra.SelectTab(tab)).transform);
            }
            extra.batsMarker = markers[0];
            extra.boysMarker = markers[1];
            extra.ballsMarker = markers[2];
            bats.batScrollRect = ScrollList("BatsTab", menu);
            extra.boyScrollRect = ScrollList("CharactersTab", menu);
            extra.ballScrollRect = ScrollList("BallsTab", menu);
            extra.batsTab = bats.batScrollRect.gameObject;
            extra.boysTab = extra.boyScrollRect.gameObject;
            extra.ballsTab = extra.ballScrollRect.gameObject;
            bats.batPanelPrefab = PanelPrefab("BatPanel", false);
            extra.boyPanelPrefab = PanelPrefab("CharacterPanel", true);
            extra.ballPanelPrefab = PanelPrefab("BallPanel", false);
        }

        static GameObject Marker(string name, Transform parent)
        {
            GameObject marker = Kit.Label(name, parent, "new").gameObject;
            marker.SetActive(false);
            return marker;
        }

        static ScrollRect ScrollList(string name, Transform parent)
        {
            var scroll = Kit.Make<ScrollRect>(name, parent);
            scroll.horizontal = false;
            scroll.content = Kit.Make<RectTransform>(name + "Content", scroll.transform);
            return scroll;
        }

        /// A selectable item panel: name, unlock level, icon, lock mark, selection indicator (with its tween),
        /// unlock particles and tween; characters also get a gem buy button.
        static DiscoveryPanel PanelPrefab(string name, bool buyable)
        {
            GameObject go = Kit.Prefab(name);
            go.AddComponent<Image>();
            Transform t = go.transform;
            var panel = go.AddComponent<DiscoveryPanel>();
            go.AddComponent<Button>().onClick.AddListener(panel.OnSelection);
            panel.discoveryNameText = Kit.Label("Name", t);
            panel.discoveryValueText = Kit.Label("Unlock", t);
            panel.icon = Kit.Img("Icon", t);
            panel.questionMark = Kit.Label("QuestionMark", t, "?").gameObject;
            panel.levelNrText = Kit.Label("LevelNr", t);
            panel.selectionIndicator = Kit.Img("SelectionIndicator", t);
            Kit.Anim(panel.selectionIndicator.gameObject, "selected", 0.2f);
            Kit.Label("Selected", panel.selectionIndicator.transform, "selected");
            panel.selectionIndicator.gameObject.SetActive(false);
            panel.discoveryParticle = Kit.Make<ParticleSystem>("DiscoveryParticles", t);
            panel.unlockAnimation = Kit.Anim(go, "unlock", 0.5f);
            if (buyable)
            {
                panel.buyButton = Kit.Btn("Buy", t, panel.UnlockCharacter);
                panel.buyButtonText = Kit.Label("GemPrice", panel.buyButton.transform);
                panel.buyButtonDiamond = Kit.Img("GemIcon", panel.buyButton.transform);
            }
            go.AddComponent<DiscoveryPanelButtons>();
            return panel;
        }

        // Level bar: current and next level around the record's progress through the level
        static void BuildLevelBar(Transform canvas)
        {
            var hud = Kit.Make<HUDPanel>("LevelBar", canvas);
            Transform t = hud.transform;
            hud.currentLevelText = Kit.Label("Level", t);
            var bar = Kit.Make<ProgressBar>("LevelProgressBar", t);
            bar.progressBarFill = Kit.Img("LevelProgressFill", bar.transform);
            bar.progressBarFill.fillAmount = 0f;
            bar.fillParticleTransform = Kit.Make<RectTransform>("LevelProgressTip", bar.transform);
            bar.fillParticle = bar.fillParticleTransform.gameObject.AddComponent<ParticleSystem>();
            bar.filledParticle = Kit.Make<ParticleSystem>("LevelFullParticles", bar.transform, false).gameObject;
            hud.progressBar = bar;
            hud.nextLevelText = Kit.Label("NextLevel", t);
            Kit.Label("LevelProgress", t).gameObject.AddComponent<FillReadout>().fill = bar.progressBarFill;
        }

        // Stat upgrades: strength / speed / bounciness tabs, level and effect texts, the pay and free-video buttons
        static void BuildUpgradePanel(Transform canvas)
        {
            var up = Kit.Make<UpgradePanel>("UpgradePanel", canvas);
            Transform t = up.transform;
            string[] tabs = { "Strength", "Speed", "Bounciness" };
            Color[] colours = { new Color(0.95f, 0.35f, 0.3f, 1f), new Color(0.3f, 0.6f, 0.95f, 1f), new Color(0.4f, 0.85f, 0.4f, 1f) };
            up.tabButtons = new Button[tabs.Length];
            up.tabImages = new Image[tabs.Length];
            up.tabIndicators = new Image[tabs.Length];
            for (int i = 0; i < tabs.Length; i++)
            {
                int tab = i;
                Button button = Kit.Btn("Tab" + tabs[i], t, () => up.SetTab(tab));
                button.gameObject.AddComponent<Image>().color = colours[i];
                up.tabButtons[i] = button;
                up.tabImages[i] = Kit.Img("Tab" + tabs[i] + "Icon", button.transform);
                up.tabIndicators[i] = Kit.Img("Tab" + tabs[i] + "Free", button.transform);
                Kit.Label("Tab" + tabs[i] + "FreeLabel", up.tabIndicators[i].transform, "free");
                up.tabIndicators[i].gameObject.SetActive(false);
            }
            up.tabIndicator = Kit.Img("TabIndicator", t);
            up.upgradePanelName = Kit.Label("UpgradeLevel", t).gameObject.AddComponent<Localize>();
            up.upgradeText = Kit.Label("UpgradeEffect", t).gameObject.AddComponent<Localize>();
            up.notEnough = new Color(0.5f, 0.5f, 0.5f, 1f);
            up.enough = Color.white;

            // Pay button: soft currency
            up.payButton = Kit.Go("PayButton", t).transform;
            up.upgradeButton = Kit.Btn("Upgrade", up.payButton, up.Upgrade);
            up.upgradeButtonImage = up.upgradeButton.gameObject.AddComponent<Image>();
            up.upgradeCost = Kit.Label("UpgradePrice", up.upgradeButton.transform);
            up.buttonUpgradeAnimation = Kit.Anim(up.upgradeButton.gameObject, "buttonDown", 0.15f);
            up.buttonupgradeParticles = Kit.Make<ParticleSystem>("UpgradeParticles", up.payButton);

            // Free button: the offered upgrade for a rewarded video
            up.freeButton = Kit.Go("FreeButton", t, false).transform;
            up.freeUpgradeButton = Kit.Btn("FreeUpgrade", up.freeButton, up.Upgrade);
            up.freeUpgradeButton.gameObject.AddComponent<Image>();
            up.freeButtonTapArea = up.freeUpgradeButton;
            up.freeUpgradeAnimation = Kit.Anim(up.freeUpgradeButton.gameObject, "buttonDown", 0.15f);
            up.freeUpgradeUpAnimation = Kit.Anim(up.freeUpgradeButton.gameObject, "buttonUp", 0.15f);
            up.freeUpgradeRecolor = Kit.Anim(up.freeUpgradeButton.gameObject, "freeUpgradeRecolor", 0.5f);
            up.freeUpgradeIcons = new[] { Kit.Img("FreeUpgradeVideoIcon", up.freeUpgradeButton.transform) };
            up.enableOnFreeButton = new[] { Kit.Label("FreeUpgradeLabel", up.freeUpgradeButton.transform, "free upgrade (video)").transform };
            up.freeUpgradeColor = new Color(1f, 0.8f, 0.2f, 1f);
            up.freeUpgradeColorUnavailable = up.freeUpgradeIconColorUnavailable = new Color(0.5f, 0.5f, 0.5f, 1f);
            up.freeUpgradeIconColor = Color.white;
            up.freeUpgradeParticles = Kit.Make<ParticleSystem>("FreeUpgradeParticles", up.freeButton);
            up.freeConfirmParticles = Kit.Make<ParticleSystem>("FreeUpgradeConfirmParticles", up.freeButton);
        }

        // Subscription screen: daily gems, buy (or "subscribed"), terms and privacy links, close
        static void BuildSubscription(Transform canvas, ShopData data)
        {
            var sub = Kit.Make<SubscriptionScreen>("Subscription", canvas);
            sub.holder = Kit.Go("SubscriptionScreen", sub.transform, false).transform;
            Transform h = sub.holder;
            sub.moveAnimations = new[] { Kit.Anim(h.gameObject, "subscriptionMove", 0.3f) };
            Kit.Label("SubscriptionTitle", h, "Premium");
            sub.dailyGemText = Kit.Label("SubscriptionDailyGems", h, "[value] gems every day, no ads");
            sub.disableOnSubscription = Kit.Go("SubscriptionOffer", h).transform;
            Kit.Label("SubscriptionPrice", sub.disableOnSubscription, data.subscriptionPrice);
            Button buy = Kit.Btn("Subscribe", sub.disableOnSubscription, sub.OnSubscriptionButton);
            sub.buttonText = Kit.Label("SubscribeLabel", buy.transform, "start free trial");
            sub.enableOnSubscription = Kit.Label("Subscribed", h, "you are subscribed").transform;
            Kit.Btn("SubscriptionTerms", h, sub.OnTermsPress);
            Kit.Btn("SubscriptionPrivacy", h, sub.OnPrivacyPressed);
            Kit.Btn("SubscriptionClose", h, sub.Close);
        }

        // Currency effects: gems fly to the gem counter (built with the world), coin pop-ups
        static void BuildCurrencyEffects(Transform canvas)
        {
            var fly = Kit.Make<HardCurrencyAnimateCounter>("GemFlyIn", canvas);
            fly.animatorPrefab = Kit.Prefab("FlyingGem");
            fly.animatorPrefab.AddComponent<Image>();
            fly.target = canvas.Find("Gems") as RectTransform;

            var coins = Kit.Make<SoftCurrencyAnimateObject>("CoinPopups", canvas);
            coins.dtas = new DOTweenAnimation[3];
            coins.texts = new TMP_Text[3];
            for (int i = 0; i < coins.texts.Length; i++)
            {
                coins.texts[i] = Kit.Make<TextMeshProUGUI>("CoinPopup", coins.transform, false);
                coins.dtas[i] = Kit.Anim(coins.texts[i].gameObject, "pop", 0.5f);
            }
        }

        /// A fade of the object's CanvasGroup (added, at the start alpha, if missing) that the game plays by id.
        static DOTweenAnimation Fade(GameObject go, string id, float from, float to)
        {
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            if (!group) group = go.AddComponent<CanvasGroup>();
            group.alpha = from;
            DOTweenAnimation anim = Kit.Anim(go, id, 0.3f);
            anim.animationType = DOTweenAnimation.AnimationType.Fade;
            anim.endValueFloat = to;
            return anim;
        }
    }

    /// Resources/Shop.json: the gem packs (product, gems) and the price labels the shop shows until the store
    /// reports prices.
    [Serializable]
    public class ShopData
    {
        [Serializable]
        public class GemPack
        {
            public string buyID;
            public int rewardAmount;
            public string price;
        }

        public GemPack[] gemPacks;
        public string noAdsPrice;
        public string subscriptionPrice;
    }

    /// Device aid, not a game script: the console presses buttons by name, so each cloned item panel is named after
    /// its item (BatSteel, CharacterRobot, BallRandom; a character's buy button BuyRobot).
    public class DiscoveryPanelButtons : MonoBehaviour
    {
        void Start()
        {
            var panel = GetComponent<DiscoveryPanel>();
            string item = panel.ID < 0 ? "Random"
                : panel.panelType == DiscoveryPanel.PanelType.Bat ? BalanceSettings.ActiveSettings.batProperties.Bats[panel.ID].Name
                : panel.panelType == DiscoveryPanel.PanelType.Boy ? GameSettings.CharacterProperties.GetCharacterByID(panel.ID).name
                : GameSettings.BallProperties.GetBallByID(panel.ID).name;
            name = (panel.panelType == DiscoveryPanel.PanelType.Boy ? "Character" : panel.panelType.ToString()) + item;
            if (panel.buyButton) panel.buyButton.name = "Buy" + item;
        }
    }

    /// Device aid, not a game script: the console draws no bars, so the level bar's fill shows as a percentage.
    public class FillReadout : MonoBehaviour
    {
        public Image fill;

        void LateUpdate()
        {
            GetComponent<Text>().text = Mathf.RoundToInt(fill.fillAmount * 100f) + "%";
        }
    }
}
