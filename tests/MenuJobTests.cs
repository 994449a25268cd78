using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Alrenix.Tests
{
    /// Jobs 6-23 played from the start program, some from a prepared save folder.
    public class MenuJobTests
    {
        static int Digits(string text) => int.Parse(Regex.Replace(text, "[^0-9]", ""), CultureInfo.InvariantCulture);

        // Job 6: strength costs $30 then $41 (x1.35); $29 left can't buy the $55 level; the speed tab shows its own.
        [Fact]
        public void StatUpgradeIsPaidWithSoftCurrencyUntilTooDear()
        {
            using var game = new GameProcess();
            game.Save("CurrencyValue", 100);
            game.Save("CurrencyExpo", 0);
            string[] s = GameProcess.Screens(game.Play("wait 3", "press Upgrade", "press Upgrade", "press Upgrade", "screen", "press TabSpeed", "screen"));
            Assert.Equal("strength (3)", GameProcess.Last(s[0], "UpgradeLevel"));
            Assert.Equal("$29", GameProcess.Last(s[0], "SoftCurrency"));
            Assert.Equal("$55", GameProcess.Last(s[0], "UpgradePrice"));
            Assert.Contains("[Upgrade] (disabled)", s[0]);
            Assert.Equal("speed (1)", GameProcess.Last(s[1], "UpgradeLevel"));
            Assert.Equal("$30", GameProcess.Last(s[1], "UpgradePrice"));
        }

        // Job 6: the run counter reaching 0 offers the chosen upgrade free for a rewarded video.
        [Fact]
        public void FreeUpgradeIsOfferedAfterTheRunIntervalAndGrantedByVideo()
        {
            using var game = GameProcess.Steady();
            game.Save("FreeUpgradeRunCounter", 1);
            game.Save("FreeUpgradeID", 0);
            game.Save("UpgradeLevel_strength", 2);   // MinUpgradeLevel
            string[] s = GameProcess.Screens(game.Play("wait 3", "tap", "wait 20", "screen", "press FreeUpgrade", "wait 2", "screen"));
            Assert.Contains("[FreeUpgrade]", s[0]);
            int money = Digits(GameProcess.Last(s[0], "SoftCurrency"));
            Assert.Equal("strength (3)", GameProcess.Last(s[1], "UpgradeLevel"));
            Assert.Equal(money, Digits(GameProcess.Last(s[1], "SoftCurrency")));
            Assert.DoesNotContain("[FreeUpgrade]", s[1]);
        }

        // Job 7: 100 gems light the marker; luck level 1 costs 15 and the next costs 30; the menu closes.
        [Fact]
        public void PickupUpgradeIsBoughtWithGems()
        {
            using var game = new GameProcess();
            game.Save("HardCurrencyValue", 100);
            game.Save("HardCurrencyExpo", 0);
            string[] s = GameProcess.Screens(game.Play("wait 3", "screen", "press PickupUpgradesButton", "wait 1", "press BuyLuck", "screen",
                "press PickupUpgradesClose", "wait 2", "screen"));
            Assert.Equal("!", GameProcess.Last(s[0], "PickupUpgradeAvailable"));
            Assert.Equal("*", GameProcess.Last(s[1], "LuckLevel1"));
            Assert.Equal("Pickups +1", GameProcess.Last(s[1], "LuckDescription"));   // level 1's value, not level 2's
            Assert.Equal("30", GameProcess.Last(s[1], "LuckCost"));
            Assert.Null(GameProcess.Last(s[2], "LuckCost"));
            Assert.Equal("85", GameProcess.Last(s[2], "Gems"));
            Assert.Equal("1", game.Saved("upgradeLevel_LUCK"));
        }

        // Job 7: in the UpgradeablePickups cohort with no ground pickup kind unlocked, no ground batch has been
        // spawned yet; buying a level still refreshes the pickups without an error.
        [Fact]
        public void PickupUpgradeIsBoughtBeforeAnyGroundPickupKindIsUnlocked()
        {
            using var game = GameProcess.Steady();
            game.Save("upgradeLevel_SOFT_CURRENCY", 0);
            game.Save("upgradeLevel_HARD_CURRENCY", 0);
            game.Save("HardCurrencyValue", 100);
            game.Save("HardCurrencyExpo", 0);
            string output = game.Play("wait 3", "press PickupUpgradesButton", "wait 1", "press BuyLuck", "wait 1", "screen");
            Assert.DoesNotContain("Exception", output);
            Assert.Equal("85", GameProcess.Last(output, "Gems"));
            Assert.Equal("1", game.Saved("upgradeLevel_LUCK"));
        }

        // Job 7: below the cheapest price (10) the marker is off and the buy buttons are disabled.
        [Fact]
        public void PickupUpgradeMarkerIsOffWhenNothingIsAffordable()
        {
            using var game = new GameProcess();
            game.Save("HardCurrencyValue", 9);
            game.Save("HardCurrencyExpo", 0);
            string output = game.Play("wait 3", "press PickupUpgradesButton", "wait 1", "press BuyCoins", "screen");
            Assert.Null(GameProcess.Last(output, "PickupUpgradeAvailable"));
            Assert.Contains("'BuyCoins' can't be pressed now", output);
            Assert.Equal("9", GameProcess.Last(output, "Gems"));
        }

        // Job 10: while the shop is open a tap doesn't swing; purchases are declined (nothing granted); restore.
        [Fact]
        public void ShopBlocksSwingsAndDeclinedPurchasesGrantNothing()
        {
            using var game = new GameProcess();
            string output = game.Play("wait 3", "press ShopButton", "wait 1", "tap", "wait 1", "press BuyGemPack1", "press BuyNoAds",
                "press RestorePurchases", "wait 1", "screen", "press ShopClose", "wait 1", "tap", "wait 2", "screen");
            string[] s = GameProcess.Screens(output);
            Assert.Equal("Tap to swing!", GameProcess.Last(s[0], "TutorialHint"));
            Assert.Equal("$0.99", GameProcess.Last(s[0], "GemPack1Price"));
            Assert.Contains("purchase of com.miterix.ta3.gems1 failed: PaymentDeclined", output);
            Assert.Contains("purchase of com.miterix.ta3.noads failed: PaymentDeclined", output);
            Assert.Contains("[store] restore purchases: 0 restored", output);
            Assert.Equal("0", GameProcess.Last(s[0], "Gems"));
            Assert.Contains("[BuyNoAds]", s[0]);
            Assert.DoesNotContain("[ShopClose]", s[1]);
            Assert.Null(GameProcess.Last(s[1], "TutorialHint"));   // closed: the tap swung
        }

        // Job 10: a shop closed at once after opening gives back the buttons it hid, the challenges button too.
        [Fact]
        public void ShopClosedAtOnceGivesTheHiddenButtonsBack()
        {
            using var game = new GameProcess();
            string output = game.Play("wait 3", "press ShopButton", "press ShopClose", "wait 2", "screen");
            Assert.Contains("[Challenges]", output);
            Assert.Contains("[ShopButton]", output);
        }

        // Job 10: a gift whose countdown ran out is claimed for its saved value and the countdown restarts.
        [Fact]
        public void DueFreeGiftIsClaimedOnce()
        {
            using var game = new GameProcess();
            game.Save("giftCountdownStartTime", DateTime.Now.AddHours(-5).Ticks);
            game.Save("giftValue", 25);
            string[] s = GameProcess.Screens(game.Play("wait 3", "press ShopButton", "wait 1", "screen", "press ClaimGift", "wait 2", "press ClaimGift", "screen"));
            Assert.Equal("Free gift available!", GameProcess.Last(s[0], "FreeGiftHeader"));
            Assert.Equal("25", GameProcess.Last(s[0], "FreeGiftGemsAmount"));
            Assert.Equal("25", GameProcess.Last(s[1], "Gems"));
            Assert.Equal("Free gift in", GameProcess.Last(s[1], "FreeGiftHeader"));
            Assert.StartsWith("03:59:", GameProcess.Last(s[1], "FreeGiftCountdown"));
            Assert.Contains("[ClaimGift] (disabled)", s[1]);
        }

        // Job 11: opened from the shop it shows BalanceSettings' daily gems; subscribing is declined; it closes.
        [Fact]
        public void SubscriptionScreenOpensFromShopAndDeclinedBuyLeavesNoSubscription()
        {
            using var game = new GameProcess();
            string output = game.Play("wait 3", "press ShopButton", "wait 1", "press PremiumOpen", "wait 1", "screen",
                "press Subscribe", "wait 1", "press SubscriptionClose", "wait 1", "screen");
            string[] s = GameProcess.Screens(output);
            Assert.Equal("20 gems every day, no ads", GameProcess.Last(s[0], "SubscriptionDailyGems"));
            Assert.Contains("purchase of com.miterix.ta3.subscription failed: PaymentDeclined", output);
            Assert.DoesNotContain("[Subscribe]", s[1]);
            Assert.Equal("False", game.Saved("IAPSubscribed"));
        }

        // Job 11: a saved subscription the store no longer confirms ends: the premium ball goes back to the first
        // ball and the ads the subscription turned off come back; the offline prompt, opened once the store has
        // answered, offers no subscriber's free double.
        [Fact]
        public void ExpiredSubscriptionSwapsThePremiumBallBackAndReEnablesAds()
        {
            using var game = new GameProcess();
            game.Save("IAPSubscribed", true);
            game.Save("BallID", 5);          // Golden, premium in GameSettings.json
            game.Save("playerprefs.json", "{\"AdsDisabledBySubscription\":[\"i\",\"1\"]}");
            game.AwayAnHour();
            string output = game.Play("wait 3", "screen");
            Assert.Contains("[OfflineCollect]", output);
            Assert.Equal("False", game.Saved("IAPSubscribed"));
            Assert.Equal("0", game.Saved("BallID"));
            Assert.Contains("\"AdsDisabledBySubscription\":[\"i\",\"0\"]", game.Saved("playerprefs.json"));
        }

        // Job 12: claim pays the reward and fills the main reward; a reroll uses the last one; a run's meters
        // advance Long Haul; all of it survives a second start (saved on quit).
        [Fact]
        public void ChallengesAdvanceFromPlayPayOnClaimRerollAndSurviveARestart()
        {
            using var game = GameProcess.Steady();
            game.SaveChallenges(0, 1, ("Long Haul", ChallengeSlot.Open, DateTime.Now), ("Gem Collector", ChallengeSlot.Completed, DateTime.Now),
                ("Perfect Batter", ChallengeSlot.Open, DateTime.Now));
            string first = game.Play("wait 3", "screen", "press Challenges", "wait 1", "press Claim2", "press Reroll3", "wait 2", "screen");
            Assert.Equal("!", GameProcess.Last(GameProcess.Screens(first)[0], "ChallengeIndicator"));   // on start
            Assert.Equal("5", GameProcess.Last(first, "Gems"));
            Assert.Equal("1/5", GameProcess.Last(first, "MainRewardProgress"));
            Assert.NotNull(GameProcess.Last(first, "ChallengeNextIn2"));          // cooling down
            string rerolled = GameProcess.Last(first, "ChallengeName3");
            Assert.NotEqual("Perfect Batter", rerolled);
            Assert.DoesNotContain("[Reroll", first);                             // none left today

            string second = game.Play("wait 3", "tap", "wait 20", "press Challenges", "wait 1", "screen");
            Assert.Equal(rerolled, GameProcess.Last(second, "ChallengeName3"));
            Assert.Equal("1/5", GameProcess.Last(second, "MainRewardProgress"));
            int meters = Digits(GameProcess.Last(second, "BestDistance"));
            Assert.InRange(meters, 1, 999);
            Assert.Equal(meters + "/1000", GameProcess.Last(second, "ChallengeProgress1"));
        }

        // Job 13: buying a character pays its gem price, selects it and raises the next price; too few gems
        // refuse the next; random is saved for balls.
        [Fact]
        public void CharacterIsBoughtWithEnoughGemsOnlyAndRandomBallIsSelected()
        {
            using var game = new GameProcess();
            game.Save("HardCurrencyValue", 60);
            game.Save("HardCurrencyExpo", 0);
            string output = game.Play("wait 3", "press CharactersButton", "wait 1", "press TabCharacters", "press BuyGirl", "wait 2",
                "press BuyRobot", "wait 1", "screen", "press TabBalls", "press BallRandom", "wait 1");
            Assert.Equal("10", GameProcess.Last(output, "Gems"));
            Assert.Equal("75", GameProcess.Last(output, "GemPrice"));
            Assert.Equal("True", game.Saved("CharacterUnlocked1"));
            Assert.Equal("1", game.Saved("CharacterID"));
            Assert.False(File.Exists(Path.Combine(game.Saves, "CharacterUnlocked2")));
            Assert.Equal("True", game.Saved("BallRandom"));
        }

        // Job 15: the run that uses up the count asks; the count restarts at IntervalRuns; "No" turns the
        // requests off, "Later" keeps them on.
        [Theory]
        [InlineData("No", "0")]
        [InlineData("Later", "1")]
        public void RateUsAsksWhenTheRunsAreUsedUpAndRemembersTheAnswer(string answer, string enabled)
        {
            using var game = GameProcess.Steady();
            game.Save("playerprefs.json", "{\"rateUsRequestCount\":[\"i\",\"1\"],\"TutorialDone\":[\"i\",\"1\"]}");   // MinimumRuns - 1 runs played
            string output = game.Play("wait 3", "tap", "wait 20", "screen", "tap", "answer " + answer, "screen");
            string[] s = GameProcess.Screens(output);
            Assert.Contains("dialog: Having fun? - Do you want to rate us? <Yes> <No> <Later>", s[0]);
            Assert.Contains("a dialog is open", s[0]);   // the alert is modal: the tap starts no run
            Assert.DoesNotContain("dialog:", s[1]);
            string prefs = game.Saved("playerprefs.json");
            Assert.Contains("\"rateUsRequestCount\":[\"i\",\"10\"]", prefs);
            Assert.Contains("\"rateUsEnabled\":[\"i\",\"" + enabled + "\"]", prefs);
        }

        // Job 16: audio off is saved and restored; privacy asks for consent and saves it; withoutAudio hides it.
        [Fact]
        public void SettingsKeepAudioOffAndPrivacyConsentAndTheCohortHidesAudio()
        {
            using var game = new GameProcess();
            game.Play("wait 3", "press SettingsButton", "wait 1", "press Audio", "press Privacy", "answer Accept");
            Assert.Contains("\"gdprConsent\":true", game.Saved("voodoosauce.json"));
            string again = game.Play("wait 3", "press SettingsButton", "wait 1", "screen");
            Assert.Contains("[Audio] off", again);

            using var cohort = new GameProcess();
            cohort.Save("voodoosauce.json", "{\"cohort\":\"withoutAudio\",\"gdprConsent\":false}");
            string hidden = cohort.Play("wait 3", "press SettingsButton", "wait 1", "screen");
            Assert.Contains("[Privacy]", hidden);
            Assert.DoesNotContain("[Audio]", hidden);
        }

        // Job 20: the inner spin uses a stored spin, the ad spin multiplies it by the outer ring, collect pays it.
        [Fact]
        public void SpinnerMultipliesTheInnerPrizeAndCollectPaysIt()
        {
            using var game = new GameProcess();
            // 4 spins and the next one due 9 hours ago: the refill stops at SpinMaxCount 5
            game.Save("playerprefs.json", "{\"SpinCount\":[\"i\",\"4\"],\"SpinCountNew\":[\"s\",\"" + DateTime.Now.AddHours(-9).ToBinary() + "\"]}");
            // a ring's approach to its slot can take up to about 12 s at the idle speed, as the scene's slow-down curve ends at zero
            string[] s = GameProcess.Screens(game.Play("wait 3", "press Spin", "wait 20", "screen", "press Spin", "wait 20", "screen", "press SpinCollect", "wait 2", "screen"));
            Assert.Equal("Spins: 4", GameProcess.Last(s[0], "SpinCount"));
            int inner = Digits(GameProcess.Last(s[0], "SpinCollectLabel"));
            int total = Digits(GameProcess.Last(s[1], "SpinCollectLabel"));
            Assert.Contains(total / inner, new[] { 2, 3, 5, 10 });
            Assert.Equal(0, total % inner);
            string paidInto = inner < 100 ? "Gems" : "SoftCurrency";   // the inner gem slots are 5 and 10
            Assert.Equal(total, Digits(GameProcess.Last(s[2], paidInto)));
        }

        // Job 22: KTPlay is not enabled, so the button stays hidden even when a swing asks to show it; the
        // record the run sets goes to the leaderboard.
        [Fact]
        public void KTPlayButtonStaysHiddenAndTheRecordGoesToTheLeaderboard()
        {
            using var game = GameProcess.Steady();
            string output = game.Play("wait 3", "tap", "wait 1", "screen", "wait 19", "screen");
            Assert.Null(GameProcess.Last(output, "TutorialHint"));   // swung
            Assert.DoesNotContain("[KTPlay]", output);
            int best = Digits(GameProcess.Last(output, "BestDistance"));
            Match reported = Regex.Match(output, @"\[leaderboard\] distance: reported (\d+)");
            Assert.True(reported.Success);
            Assert.InRange(int.Parse(reported.Groups[1].Value, CultureInfo.InvariantCulture), best - 1, best);   // shown rounded, sent cut
        }

        // Job 23: the challenge tester's P key sends 1-9 perfect hits to the active Perfect Batter challenge.
        [Fact]
        public void ChallengeTesterKeyAdvancesAChallenge()
        {
            using var game = new GameProcess();
            game.SaveChallenges(0, 3, ("Perfect Batter", ChallengeSlot.Open, DateTime.Now), ("Gem Collector", ChallengeSlot.Open, DateTime.Now),
                ("Long Haul", ChallengeSlot.Open, DateTime.Now));
            string output = game.Play("wait 3", "key P", "press Challenges", "wait 1", "screen");
            string progress = GameProcess.Last(output, "ChallengeProgress1");
            Assert.EndsWith("/10", progress);
            Assert.InRange(Digits(progress.Split('/')[0]), 1, 9);
            Assert.Equal("0/1000", GameProcess.Last(output, "ChallengeProgress3"));
        }
    }
}
