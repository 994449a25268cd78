// The game scene's prompts as the scene file holds them: the run-end screen, the offline earnings prompt, the
// free-gems screen, rate us, the daily challenges (rewards, prompt, indicator, challenge row prefab), the double
// spinner and the cross promo.
using Alrenix.Baseball;
using Alrenix.Module.DoubleSpinner;
using CrossPromo.Unity;
using DailyChallenges;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Alrenix.Example
{
    public static partial class Scenes
    {
        /// <summary>
        /// Opaque mid-grey (0.5 on each colour channel, alpha 1). It is shared by the run-end
        /// screen's disabled button and text colours and by the spinner's inactive button colour,
        /// so changing it changes all three.
        /// </summary>
        static readonly Color Greyed = new Color(0.5f, 0.5f, 0.5f, 1f);

        /// <summary>
        /// Builds every prompt under refs.Canvas, one builder per prompt. Only the offline earnings
        /// builder looks anything up in the scene, so the other calls have no order dependency
        /// between them.
        /// </summary>
        static void BuildPrompts(GameRefs refs)
        {
            BuildRunEnd(refs.Canvas);
            BuildOfflineEarnings(refs.Canvas);
            BuildFreeGems(refs.Canvas);
            BuildRateUs(refs.Canvas);
            BuildChallenges(refs.Canvas);
            BuildDoubleSpinner(refs.Canvas);
            // Cross promo: the example script starts a session with the cross-promo SDK
            Kit.Make<ExampleCrossPromoScript>("CrossPromo", refs.Canvas);
        }

        // Run-end screen (opened every RunDoublerInterval-th run): collect, double by video or for gems
        static void BuildRunEnd(Transform canvas)
        {
            // The RunEnd component sits on an object created without the false flag. Its visible
            // content goes in the separate RunEndScreen child, which is created with the false
            // flag. The free-gems holder, the challenge prompt and the spinner's outer content use
            // the same flag.
            var screen = Kit.Make<RunEndScreen>("RunEnd", canvas);
            screen.runEndScreen = Kit.Go("RunEndScreen", screen.transform, false).transform;
            // The canvas group is on the content child, so its alpha and interactivity settings
            // reach the panel and all three buttons beneath it, not the RunEnd object itself.
            screen.canvasGroup = screen.runEndScreen.gameObject.AddComponent<CanvasGroup>();
            screen.panel = Kit.Make<RectTransform>("RunEndPanel", screen.runEndScreen);
            Transform panel = screen.panel;
            // The returned tween is not stored, so it can only be reached through the panel
            // object's components.
            Kit.Anim(panel.gameObject, "runEndMoveIn", 0.3f);
            Kit.Label("RunEndTitle", panel, "Run earnings");
            screen.descriptionText = Kit.Label("RunEndEarnings", panel);

            // Each button gets its click handler as a method group. The amount and word labels are
            // children of the button, so they move and hide with it.
            Button single = Kit.Btn("RunEndCollect", panel, screen.AddCurrency);
            screen.singleButton = single.transform;
            screen.singleText = Kit.Label("RunEndCollectAmount", single.transform);
            screen.collectText = Kit.Label("RunEndCollectWord", single.transform, "Collect");

            Button twice = Kit.Btn("RunEndDouble", panel, screen.AddDoubleCurrency);
            screen.doubleButton = twice.transform;
            // Only the double button gets a background Image here; the collect and gem buttons get
            // none from this builder.
            screen.buttonBackground = twice.gameObject.AddComponent<Image>();
            screen.doubleText = Kit.Label("RunEndDoubleAmount", twice.transform);
            screen.doubleWordText = Kit.Label("RunEndDoubleWord", twice.transform, "Double");
            screen.tripleWordText = Kit.Label("RunEndTripleWord", twice.transform, "Triple");
            screen.quintWordText = Kit.Label("RunEndQuintWord", twice.transform, "x5");
            screen.videoIcon = Kit.Img("RunEndVideoIcon", twice.transform);
            screen.arrowIcon = Kit.Img("RunEndArrow", twice.transform);
            // textList holds only the double amount and the "Double" word. The "Triple" and "x5"
            // labels on the same button are reachable only through their own fields.
            screen.textList = new[] { screen.doubleText, screen.doubleWordText };
            screen.disabledButtonColor = Greyed;
            screen.disabledTextColor = Greyed;

            // The third button routes to AddDoubleCurrencyHard, the gem-priced double, and has its
            // own amount label.
            Button gems = Kit.Btn("RunEndDoubleGems", panel, screen.AddDoubleCurrencyHard);
            screen.doubleHardCurrencyButton = gems.transform;
            screen.doubleTextHardCurrency = Kit.Label("RunEndDoubleGemsAmount", gems.transform);

            screen.singleParticles = Kit.Make<ParticleSystem>("RunEndCollectParticles", panel);
            screen.doubleParticles = Kit.Make<ParticleSystem>("RunEndDoubleParticles", panel);
            Kit.Make<ResizeCrossPromo>("RunEndCrossPromo", panel);
        }

        // Offline earnings prompt: GameManager opens it on start and on resume after enough time away
        static void BuildOfflineEarnings(Transform canvas)
        {
            // Unlike RunEnd, the prompt's own object takes the false flag. Its canvas group, panel
            // and everything else therefore live on or below that one object.
            var prompt = Kit.Make<OfflineEarningsPrompt>("OfflinePrompt", canvas, false);
            prompt.offlineEarningsCanvasGroup = prompt.gameObject.AddComponent<CanvasGroup>();
            prompt.panel = Kit.Make<RectTransform>("OfflinePanel", prompt.transform);
            Transform panel = prompt.panel;
            // moveInAnimations is a one-element array holding the panel's move-in tween.
            prompt.moveInAnimations = new[] { Kit.Anim(panel.gameObject, "offlineMoveIn", 0.5f) };
            Kit.Label("OfflineTitle", panel, "While you were away");
            prompt.earningAmountText = Kit.Label("OfflineEarnings", panel);

            Button single = Kit.Btn("OfflineCollect", panel, prompt.Collect);
            prompt.singleButton = single.transform;
            prompt.buttonEarningAmountText = Kit.Label("OfflineCollectAmount", single.transform);

            Button twice = Kit.Btn("OfflineDouble", panel, prompt.WatchVideoToDoubleReward);
            prompt.doubleButton = twice.transform;
            prompt.doubleEarningAmountText = Kit.Label("OfflineDoubleAmount", twice.transform);
            prompt.videoIcon = Kit.Img("OfflineVideoIcon", twice.transform);

            Button gems = Kit.Btn("OfflineDoubleGems", panel, prompt.CollectForHardCurrency);
            prompt.doubleHardCurrencyButton = gems.transform;
            prompt.doubleEarningAmountTextHardCurrency = Kit.Label("OfflineDoubleGemsAmount", gems.transform);

            // Kit.Label takes no active flag here, so the loading text is created and then hidden
            // on the next line.
            prompt.loadingIndicator = Kit.Label("OfflineLoading", panel, "Loading video...").transform;
            prompt.loadingIndicator.gameObject.SetActive(false);
            prompt.singleParticles = Kit.Make<ParticleSystem>("OfflineCollectParticles", panel);
            prompt.doubleParticles = Kit.Make<ParticleSystem>("OfflineDoubleParticles", panel);
            Kit.Make<ResizeCrossPromo>("OfflineCrossPromo", panel);

            // The scene's GameManager (built with the world) points at this prompt
            GameManager manager = Object.FindObjectOfType<GameManager>();
            // Unity's object truth test fails when no GameManager exists yet. In that case the
            // prompt is built but never assigned, and nothing points at it.
            if (manager) manager.offlineEarningsPrompt = prompt;
        }

        // Subscribers' free gems, opened after the offline earnings prompt
        static void BuildFreeGems(Transform canvas)
        {
            // The title, amount and collect button all hang under the holder, which takes the
            // false flag. The FreeGems component stays on its own object outside that holder.
            var free = Kit.Make<FreeGemsScreen>("FreeGems", canvas);
            free.holder = Kit.Go("FreeGemsScreen", free.transform, false);
            Kit.Label("FreeGemsTitle", free.holder.transform, "Subscriber gems");
            free.gemsText = Kit.Label("FreeGemsAmount", free.holder.transform);
            Kit.Btn("FreeGemsCollect", free.holder.transform, free.Collect);
        }

        // Rate us (run counts from the data file) and the store review controller it asks first
        static void BuildRateUs(Transform canvas)
        {
            var rateUs = Kit.Make<RateUs>("RateUs", canvas);
            // Fills RateUs from the "RateUs" data before the store review controller is added to
            // the same object.
            Kit.Json(rateUs, "RateUs");
            rateUs.gameObject.AddComponent<StoreReviewController>();
        }

        // Daily challenges: the reward kinds and custom value the manager looks up, the prompt with its open
        // button and indicator, the two main reward panels and the challenge row prefab
        static void BuildChallenges(Transform canvas)
        {
            // The reward components and BaseballChallengeData1 share one object directly under the
            // canvas, outside the ChallengeMenu tree.
            GameObject rewards = Kit.Go("ChallengeRewards", canvas);
            rewards.AddComponent<SoftCurrencyReward>();
            rewards.AddComponent<HardCurrencyReward>();
            rewards.AddComponent<BallReward>();
            rewards.AddComponent<BaseballChallengeData1>();

            Transform menu = Kit.Go("ChallengeMenu", canvas).transform;
            var prompt = Kit.Make<DailyChallengePrompt>("DailyChallenges", menu);
            // Both events are created empty so they are not null. Invoking them before anything
            // subscribes runs nothing.
            prompt.UpdateChallengeIndicators = new UnityEvent();
            prompt.DisableChallengeIndicators = new UnityEvent();
            // TogglePrompt handles this open button and the close button below, so one method
            // handles both opening and closing.
            prompt.openPromptButton = Kit.Btn("Challenges", prompt.transform, prompt.TogglePrompt).gameObject;
            // The indicator component sits on the menu object. The "!" label it drives is a child
            // of the open button, so it hides whenever that button hides, and it starts inactive.
            var indicator = menu.gameObject.AddComponent<BaseballChallengeIndicator>();
            indicator.Indicator = Kit.Label("ChallengeIndicator", prompt.openPromptButton.transform, "!").gameObject;
            indicator.Indicator.SetActive(false);

            prompt.Prompt = Kit.Go("ChallengePrompt", prompt.transform, false);
            Transform box = prompt.Prompt.transform;
            // The default and tall settings point at the same array instance, so editing one edits
            // the other. The short setting is an empty array, not null.
            prompt.defaultMenuAnimations = prompt.tallMenuAnimations = new[] { Kit.Anim(prompt.Prompt, "challengeOpen", 0.3f) };
            prompt.shortMenuAnimations = new DOTweenAnimation[0];
            // The hide tween is on the open button, not on the prompt box.
            prompt.hideAnimations = new[] { Kit.Anim(prompt.openPromptButton, "challengeHide", 0.3f) };
            Kit.Label("ChallengesTitle", box, "Daily challenges");

            prompt.mainReward = Kit.Go("MainReward", box);
            // Both reward panels are children of MainReward. The "" and "Next" suffixes keep their
            // child names apart, and the secondary panel's root starts hidden.
            prompt.primaryPanel = MainRewardPanel(prompt.mainReward.transform, "");
            prompt.secondaryPanel = MainRewardPanel(prompt.mainReward.transform, "Next");
            prompt.secondaryPanel.mainReward.SetActive(false);
            // Runs from 0 at t=0 to 1 at t=1 with flat ends, giving 0.5 at t=0.5.
            prompt.sliderAddCurve = AnimationCurve.EaseInOut(0f, 0f, 1f, 1f);

            prompt.container = Kit.Go("ChallengeList", box).transform;
            // The row prefab is built once here. Rows made from it are meant for the ChallengeList
            // container set just above.
            prompt.dailyChallengePrefab = ChallengeRowPrefab();
            Kit.Btn("ChallengesClose", box, prompt.TogglePrompt);
        }

        /// <summary>
        /// Builds one reward panel under parent, appending suffix to every child name. The icon and
        /// ball each get a tween with the same "rewardAnim" id, but on separate objects.
        /// </summary>
        static DailyChallengePrompt.ContentPanel MainRewardPanel(Transform parent, string suffix)
        {
            GameObject root = Kit.Go("MainRewardPanel" + suffix, parent);
            Kit.Anim(root, "nextReward", 0.5f);
            var panel = new DailyChallengePrompt.ContentPanel { mainReward = root };
            panel.mainRewardText = Kit.Label("MainRewardTitle" + suffix, root.transform);
            panel.mainRewardDescription = Kit.Label("MainRewardDescription" + suffix, root.transform);
            panel.mainRewardProgress = Kit.Label("MainRewardProgress" + suffix, root.transform);
            panel.mainRewardSlider = Kit.Make<Slider>("MainRewardSlider" + suffix, root.transform);
            panel.mainRewardIconChallengeBadge = Kit.Img("MainRewardBadge" + suffix, root.transform);
            panel.mainRewardIcon = Kit.Img("MainRewardIcon" + suffix, root.transform);
            Kit.Anim(panel.mainRewardIcon.gameObject, "rewardAnim", 0.5f);
            panel.mainRewardBall = Kit.Go("MainRewardBall" + suffix, root.transform).transform;
            Kit.Anim(panel.mainRewardBall.gameObject, "rewardAnim", 0.5f);
            panel.mainRewardParticles = Kit.Make<ParticleSystem>("MainRewardParticles" + suffix, root.transform);
            return panel;
        }

        /// One challenge row: a shown panel and a spare one the reroll swaps in, the baseball claim effects.
        static GameObject ChallengeRowPrefab()
        {
            GameObject row = Kit.Prefab("DailyChallenge");
            // Only the ChallengeInfo and ChallengeTimer objects carry the "Swap" suffix. Children
            // inside the two panels share identical names such as Claim and Reroll.
            DailyChallengeLayout.ContentPanel shown = ChallengeRowPanel(row.transform, ""), spare = ChallengeRowPanel(row.transform, "Swap");
            // Hides only the spare info parent. Its timer is a separate child of the row and keeps
            // the flag it was created with.
            spare.challengeInfoParent.SetActive(false);

            var effects = row.AddComponent<BaseballSpecificLayout>();
            effects.hardCurrencyParticles = Kit.Make<ParticleSystem>("ChallengeGemParticles", row.transform);
            effects.softCurrencyParticles = Kit.Make<ParticleSystem>("ChallengeCoinParticles", row.transform);
            effects.badgeParticles = Kit.Make<ParticleSystem>("ChallengeBadgeParticles", row.transform);
            effects.badgeParticles.gameObject.AddComponent<particleAttractorMove>();
            // Each panel gets its own array, but both arrays hold the same BaseballSpecificLayout,
            // so the shown and spare panels drive one set of particles.
            shown.gameSpecificLayouts = new GameSpecificLayout[] { effects };
            spare.gameSpecificLayouts = new GameSpecificLayout[] { effects };

            var layout = row.AddComponent<DailyChallengeLayout>();
            layout.primaryPanel = shown;
            layout.secondaryPanel = spare;
            // RowNumbering's Awake renames the objects in each row made from this prefab. The
            // rename covers the row's children, including those inside the inactive spare panel.
            row.AddComponent<RowNumbering>();
            return row;
        }

        static DailyChallengeLayout.ContentPanel ChallengeRowPanel(Transform row, string suffix)
        {
            var panel = new DailyChallengeLayout.ContentPanel();
            panel.challengeInfoParent = Kit.Go("ChallengeInfo" + suffix, row);
            Kit.Anim(panel.challengeInfoParent, "skipChallenge", 0.4f);
            Transform info = panel.challengeInfoParent.transform;
            panel.challengeName = Kit.Label("ChallengeName", info);
            panel.challengeDescription = Kit.Label("ChallengeDescription", info);
            panel.challengeProgressParent = Kit.Go("ChallengeProgressBar", info);
            panel.challengeProgress = Kit.Label("ChallengeProgress", panel.challengeProgressParent.transform);
            panel.challengeProgressSlider = Kit.Make<Slider>("ChallengeProgressSlider", panel.challengeProgressParent.transform);
            panel.rewardImage = Kit.Img("ChallengeRewardIcon", info);
            panel.rewardAmount = Kit.Label("ChallengeReward", info);
            panel.mainRewardAmount = Kit.Label("ChallengeBadges", info);
            // claimRewardObjects is a single-element array holding the "Completed!" label.
            panel.claimRewardObjects = new[] { Kit.Label("ChallengeDone", info, "Completed!").gameObject };
            panel.claimRewardButton = Kit.Btn("Claim", info);
            panel.claimRewardIndicator = Kit.Img("ClaimMarker", info).transform;
            panel.rerollButton = Kit.Btn("Reroll", info);
            // The timer parent is a child of the row, not of the info object. It is created with
            // the false flag, so each panel's timer is shown and hidden independently of its info.
            panel.challengeTimerParent = Kit.Go("ChallengeTimer" + suffix, row, false);
            panel.resetTimer = Kit.Label("ChallengeNextIn", panel.challengeTimerParent.transform);
            return panel;
        }

        // Double spinner module: a two-ring prize wheel; nothing in the game opens or closes it, so it stands on
        // the canvas. Its rewards come from the data file.
        static void BuildDoubleSpinner(Transform canvas)
        {
            var spinner = Kit.Make<DoubleSpinner>("DoubleSpinner", canvas);
            // The loop at the end iterates spinner.layers, so this data load must come first. An
            // empty layer list builds no rings.
            Kit.Json(spinner, "DoubleSpinner");
            Transform root = spinner.transform;
            spinner.SpinCounterText = Kit.Label("SpinCount", root);
            spinner.NewSpinText = Kit.Label("NewSpin", root);

            spinner.SpinButton = Kit.Btn("Spin", root, spinner.StandardSpin);
            spinner.SpinButton.gameObject.AddComponent<Image>();
            Transform spin = spinner.SpinButton.transform;
            spinner.SpinButtonText = Kit.Label("SpinLabel", spin);
            spinner.SpinButtonInnerContent = Kit.Go("SpinInner", spin).transform;
            spinner.SpinButtonInnerVideo = Kit.Img("SpinVideoIcon", spinner.SpinButtonInnerContent).transform;
            spinner.SpinButtonInnerArrow = Kit.Img("SpinArrow", spinner.SpinButtonInnerContent).transform;
            // Both inner icons are created and then hidden. The outer content was already created
            // with the false flag, so only the label starts visible in the spin button.
            spinner.SpinButtonInnerVideo.gameObject.SetActive(false);
            spinner.SpinButtonInnerArrow.gameObject.SetActive(false);
            spinner.SpinButtonOuterContent = Kit.Go("SpinOuter", spin, false).transform;
            Kit.Img("SpinOuterVideoIcon", spinner.SpinButtonOuterContent);

            spinner.CollectButton = Kit.Btn("SpinCollect", root, spinner.Collect);
            spinner.CollectButton.gameObject.AddComponent<Image>();
            spinner.CollectButtonText = Kit.Label("SpinCollectLabel", spinner.CollectButton.transform);
            spinner.CollectButtonImage = Kit.Img("SpinRewardIcon", spinner.CollectButton.transform);
            spinner.InactiveButtonColor = Greyed;
            // Linear from 1 at t=0 down to 0 at t=1; for example, t=0.25 gives 0.75.
            spinner.SpinSpeedFallCurve = AnimationCurve.Linear(0f, 1f, 1f, 0f);

            // Each ring and the slot prefab it repeats for every reward
            foreach (DoubleSpinner.SpinLayer layer in spinner.layers)
            {
                // The ring is a scene child of the spinner, while the slot is a separate prefab.
                // Its label takes the same name as the slot and becomes its child.
                layer.RingTransform = Kit.Make<RectTransform>(layer.layerName + "Ring", root);
                GameObject slot = Kit.Prefab(layer.layerName + "Slot");
                Text slotText = Kit.Label(layer.layerName + "Slot", slot.transform);
                // RingReward is the DoubleSpinnerItem on that slot prefab, with itemText pointing
                // at the slot's label.
                layer.RingReward = slot.AddComponent<DoubleSpinnerItem>();
                layer.RingReward.itemText = slotText;
            }
        }
    }

    /// Device aid, not a game script: the console presses buttons by name, so each cloned challenge row adds its
    /// place in the list to its objects' names (Claim1, Reroll2, ...), as a player tells rows apart by position.
    public class RowNumbering : MonoBehaviour
    {
        /// <summary>
        /// Runs once per row instance when it first becomes active. It takes the row's position
        /// from GetSiblingIndex, which counts every child of the parent, not only rows.
        /// </summary>
        void Awake()
        {
            // The index is zero-based, so the number added is one higher. For example, the third
            // child (index 2) turns Claim into Claim3 and ChallengeInfoSwap into
            // ChallengeInfoSwap3. Passing true includes inactive children, and the row itself is
            // skipped.
            string number = (transform.GetSiblingIndex() + 1).ToString();
            foreach (Transform t in GetComponentsInChildren<Transform>(true))
                if (t != transform) t.name += number;
        }
    }
}
