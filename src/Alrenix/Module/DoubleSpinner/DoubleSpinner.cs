/*
 * Runs a two-ring prize wheel. A paid or ad-funded spin turns the inner ring. After it, an ad can
 * fund a double spin that turns the outer ring on top of the held inner result. Each ring is a
 * SpinLayer whose coroutines run on this component through the static Instance. When a ring stops
 * it folds its slot into the shared cumulativeReward and calls SpinCheck, which ends the spin once
 * no layer is turning. OnSpinEnd shows the Collect button, and Collect pays the reward. The spin
 * count refills by one every NewSpinAfterSeconds up to SpinMaxCount and is saved in PlayerPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Alrenix.Module.DoubleSpinner
{
    public class DoubleSpinner : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake and read by SpinLayer coroutines and settings, so only one spinner is
        /// expected in a scene.
        /// </summary>
        public static DoubleSpinner Instance;

        [Header("Debug")]
        public bool ForceOverwriteSave;

        [Header("Object references")]
        public Text SpinCounterText;
        /// <summary>
        /// Format strings fill {0} with string.Format; the collect one gets the float Reward.
        /// </summary>
        public string SpinCounterDescription = "Spins: {0}";
        public Text NewSpinText;
        public string NewSpinDescription = "New spin available afer {0}";
        public string NewSpinDescriptionFull = "No new spins currently available!";
        public Button SpinButton;
        private Color SpinButtonColor;
        public Text SpinButtonText;
        public string SpinButtonTextDescription = "Spin inner!";
        public string SpinButtonTextAd = "Spin outer for ad!";
        public Transform SpinButtonInnerContent;
        public Transform SpinButtonOuterContent;
        public Transform SpinButtonInnerVideo;
        public Transform SpinButtonInnerArrow;
        public Button CollectButton;
        private Color CollectButtonColor;
        public Text CollectButtonText;
        public string CollectButtonTextDescription = "Collect {0}!";
        public Image CollectButtonImage;
        public Color InactiveButtonColor;

        [Header("Tweak data")]
        public float SpinSpeedSlow = 3;
        public float SpinSpeed = 360;
        public float SpinTimeMin = 2;
        public float SpinTimeMax = 3;
        public float SpinSpeedFallTime = 1;
        public AnimationCurve SpinSpeedFallCurve;
        public SpinRewardType[] rewardTypes;
        public int SpinStartCount = 5;
        public int SpinMaxCount = 5;
        /// <summary>
        /// Interval for one refill; with 14400 a player at 2 of 5 spins waits 4 hours for the
        /// third.
        /// </summary>
        public float NewSpinAfterSeconds = 14400; // 4 hours

        /// <summary>
        /// Starts at -1 so the first assignment is seen as a change: setting 0 shows the video and
        /// arrow icons, and a positive value leaves them as they are.
        /// </summary>
        private int _spinCount = -1;
        public int SpinCount
        {
            get
            {
                return _spinCount;
            }
            set
            {
                // The icons toggle only when the count crosses zero, in either direction.
                if (_spinCount == 0 && value != 0)
                {
                    SpinButtonInnerVideo.gameObject.SetActive(false);
                    SpinButtonInnerArrow.gameObject.SetActive(false);
                }
                else if (value == 0 && _spinCount != 0)
                {
                    SpinButtonInnerVideo.gameObject.SetActive(true);
                    SpinButtonInnerArrow.gameObject.SetActive(true);
                }
                _spinCount = value;
                if (SpinCounterText)
                {
                    SpinCounterText.text = string.Format(SpinCounterDescription, _spinCount.ToString());
                }
            }
        }
        public float Reward { get; set; } = 0;

        public SpinLayer[] layers;

        public CumulativeReward cumulativeReward = new CumulativeReward();
        private DateTime _newSpinTime;
        public DateTime NewSpinTime
        {
            get
            {
                return _newSpinTime;
            }
            set
            {
                _newSpinTime = value;
            }
        }
        /// <summary>
        /// 1 while a spin started by InitiateSpin is in progress, 0 otherwise; it blocks new spins
        /// and Collect.
        /// </summary>
        private int isSpinning = 0;
        private RewardSpinType isSpinningType;

        /// <summary>
        /// Setting true disables the buttons through OnSpinStart; SpinCheck sets it false once
        /// every layer has stopped.
        /// </summary>
        private bool waitingForSpinResult;
        public bool WaitingForSpinResult
        {
            get
            {
                return waitingForSpinResult;
            }
            set
            {
                waitingForSpinResult = value;
                if(value)
                {
                    OnSpinStart();
                }
            }
        }

        /// <summary>
        /// True between the end of a spin and Collect; it makes the spin button start an ad double
        /// spin instead of a paid spin.
        /// </summary>
        private bool rewardOpen = false;

        private bool _buttonsActive = true;
        /// <summary>
        /// The normal colors restored here are the ones read from the buttons in Start.
        /// </summary>
        private bool ButtonsActive
        {
            get
            {
                return _buttonsActive;
            }
            set
            {
                _buttonsActive = value;
                SpinButton.interactable = value;
                CollectButton.interactable = value;
                if (value)
                {
                    SpinButton.image.color = SpinButtonColor;
                    CollectButton.image.color = CollectButtonColor;
                }
                else
                {
                    SpinButton.image.color = InactiveButtonColor;
                    CollectButton.image.color = InactiveButtonColor;
                }
            }
        }

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            // With no save, or with ForceOverwriteSave, the player gets SpinStartCount spins and
            // the first refill is one interval away.
            if (!PlayerPrefs.HasKey("SpinCount") || ForceOverwriteSave)
            {
                SpinCount = SpinStartCount;
                NewSpinTime = GetTime().AddSeconds(NewSpinAfterSeconds);
            }
            else
            {
                SpinCount = PlayerPrefs.GetInt("SpinCount");
                // The saved time is DateTime.ToBinary written as a string by OnDestroy, so both
                // keys are expected to be present together.
                NewSpinTime = DateTime.FromBinary(long.Parse(PlayerPrefs.GetString("SpinCountNew")));
            }

            // Builds the ring slots for each layer, then starts that layer's idle rotation.
            for (int i = 0, iMax = layers.Length; i < iMax; i++)
            {
                int colorIndex = 0;
                SpinLayer currentLayer = layers[i];
                for (int j = 0; j < currentLayer.Rewards.Length; ++j)
                {
                    // RingReward works as a template: a copy goes under RingTransform for each
                    // reward and is switched on.
                    DoubleSpinnerItem item = Instantiate(currentLayer.RingReward.gameObject, currentLayer.RingTransform).GetComponent<DoubleSpinnerItem>();
                    item.gameObject.SetActive(true);
                    // Slots sit at equal angles; with 8 rewards slot j is at j*45 degrees.
                    item.transform.localEulerAngles = Vector3.forward * (360f / currentLayer.Rewards.Length) * j;
                    item.itemText.text = currentLayer.Rewards[j].displayName;
                    if (item.typeImage != null && currentLayer.Rewards[j].type != RewardType.Null)
                    {
                        Sprite image = GetSpinRewardTypeInfo(currentLayer.Rewards[j].type)?.image;
                        if (image == null)
                        {
                            item.typeImage.gameObject.SetActive(false);
                        }
                        else
                        {
                            item.typeImage.gameObject.SetActive(true);
                            item.typeImage.sprite = image;
                        }
                    }
                    if (item.colorImage != null && currentLayer.Colors != null && currentLayer.Colors.Length > 0)
                    {
                        // Colors cycle per layer: with 3 colors, slots 0..5 get colors
                        // 0,1,2,0,1,2.
                        item.colorImage.color = currentLayer.Colors[colorIndex++ % currentLayer.Colors.Length];
                    }
                }
                // Even layers idle counter-clockwise and odd ones clockwise, the same split Spin
                // uses.
                layers[i].StandardSpin(i % 2 == 0);
            }

            if (SpinButtonText)
            {
                SpinButtonText.text = SpinButtonTextDescription;
            }

            // Collect stays hidden until OnSpinEnd shows it.
            CollectButton.gameObject.SetActive(false);

            if (SpinButton)
            {
                SpinButtonColor = SpinButton.image.color;
            }
            if(CollectButton)
            {
                CollectButtonColor = CollectButton.image.color;
            }
        }

        /// <summary>
        /// Saves the count and next refill time that Start reads back.
        /// </summary>
        private void OnDestroy()
        {
            PlayerPrefs.SetInt("SpinCount", SpinCount);
            PlayerPrefs.SetString("SpinCountNew", NewSpinTime.ToBinary().ToString());
        }

        private void Update()
        {
            // Below the cap the countdown text is refreshed every frame until NewSpinTime passes,
            // then spins are added.
            if (SpinCount < SpinMaxCount)
            {
                if(NewSpinTime > GetTime())
                {
                    if (NewSpinText)
                    {
                        TimeSpan timeLeft = NewSpinTime - GetTime();
                        // Drops the fractional seconds so the text shows 01:23:45 instead of
                        // 01:23:45.6780000.
                        timeLeft = new TimeSpan((timeLeft.Ticks / TimeSpan.TicksPerSecond) * TimeSpan.TicksPerSecond);
                        NewSpinText.text = string.Format(NewSpinDescription, timeLeft.ToString());
                    }
                }
                else
                {
                    // Catches up on every interval that elapsed while the game was closed, one
                    // spin per interval, up to SpinMaxCount.
                    int i = 0;
                    do
                    {
                        // Example: 2 of 5 spins, NewSpinTime T, now T+10h with a 4h interval:
                        // three passes give 5 spins, stopping at the cap.
                        SpinCount += 1;
                        NewSpinTime = NewSpinTime.AddSeconds(NewSpinAfterSeconds);
                        i++;
                    } while (i < 100 && SpinCount < SpinMaxCount && NewSpinTime <= GetTime());
                }
            }
            else
            {
                // At the cap the refill time keeps moving forward, so the countdown starts a full
                // interval after a spin is used.
                NewSpinTime = GetTime().AddSeconds(NewSpinAfterSeconds);
                NewSpinText.text = NewSpinDescriptionFull;
            }
        }

        /// <summary>
        /// Linear search of rewardTypes; the first entry with a matching type wins.
        /// </summary>
        private SpinRewardType GetSpinRewardTypeInfo(RewardType typeEnum)
        {
            for (int i = 0; i < rewardTypes.Length; ++i)
            {
                if (rewardTypes[i].type == typeEnum)
                {
                    return rewardTypes[i];
                }
            }
            // Returns null for a type with no entry.
            return null;
        }

        /// <summary>
        /// Local clock time, used for both saving and comparing refill times.
        /// </summary>
        private DateTime GetTime()
        {
            return DateTime.Now;
        }

        /// <summary>
        /// Called by each layer when its spin coroutine ends; only the call that finds every layer
        /// stopped ends the spin.
        /// </summary>
        public void SpinCheck()
        {
            if (WaitingForSpinResult)
            {
                int layerCount = layers.Length;
                bool anyLayerSpinning = false;
                for (int i = 0; i < layerCount; ++i)
                {
                    if (layers[i].IsSpinning)
                    {
                        anyLayerSpinning = true;
                    }
                }
                if (!anyLayerSpinning)
                {
                    ButtonsActive = true;
                    WaitingForSpinResult = false;
                    rewardOpen = true;
                    OnSpinEnd();
                }
            }
        }

        /// <summary>
        /// One entry point for the spin button, chosen by state. With no held reward and spins left
        /// it starts a paid inner spin. With a reward held it asks for an ad double spin. With no
        /// spins and no reward it asks for an ad inner spin.
        /// </summary>
        public void StandardSpin() // Start a standard spin, for the inner layer
        {
            if (isSpinning == 0)
            {
                if (!rewardOpen && SpinCount > 0)
                {
                    InitiateSpin(true, false, false, RewardSpinType.Single);
                }
                else if (rewardOpen)
                {
                    AdSpin();
                }
                else if (SpinCount == 0)
                {
                    AdSpinInner();
                }
            }
        }

        /// <summary>
        /// Pays the held Reward and puts the UI back to the inner-spin state; ignored with no
        /// reward or while spinning.
        /// </summary>
        public void Collect()
        {
            if (rewardOpen && isSpinning == 0)
            {
                rewardOpen = false;
                // Paid before UnsetOnHold lets the rings turn again, and cumulativeReward still
                // holds the type that picks the currency.
                OnDoubleSpinnerReward(Reward);
                SpinButtonInnerContent.gameObject.SetActive(true);
                SpinButtonOuterContent.gameObject.SetActive(false);
                SpinButton.gameObject.SetActive(true);
                CollectButton.gameObject.SetActive(false);
                if (SpinButtonText)
                {
                    SpinButtonText.text = SpinButtonTextDescription;
                }
                for (int i = 0, iMax = layers.Length; i < iMax; i++)
                {
                    layers[i].UnsetOnHold();
                }
            }
        }

        public void AdSpin() // Play an ad to start a double spin
        {
            VoodooSauce.ShowRewardedVideo(OnAdSpin);
        }
        /// <summary>
        /// On a watched ad this spins only the outer ring, for free, as a Double spin that keeps
        /// the inner result.
        /// </summary>
        private void OnAdSpin(bool success)
        {
            if (success)
            {
                InitiateSpin(false, true, true, RewardSpinType.Double);
            }
        }

        public void AdSpinInner() // Play an ad to start an inner-layer spin when you have 0 regular spins
        {
            VoodooSauce.ShowRewardedVideo(OnAdSpinInner);
        }
        /// <summary>
        /// On a watched ad this spins only the inner ring for free, used when the count is zero.
        /// </summary>
        private void OnAdSpinInner(bool success)
        {
            if (success)
            {
                InitiateSpin(true, false, true, RewardSpinType.Single);
            }
        }

        /// <summary>
        /// True only when no layer is spinning and at least one spin is left.
        /// </summary>
        private bool CanSpin()
        {
            int layerCount = layers.Length;
            for (int i = 0; i < layerCount; ++i)
            {
                if (layers[i].IsSpinning)
                {
                    return false;
                }
            }
            if (SpinCount <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Starts the chosen rings. It does nothing if a layer is already turning, or if a paid
        /// spin finds no spins left. A paid spin costs one spin.
        /// </summary>
        private void InitiateSpin(bool spinInner, bool spinOuter, bool free, RewardSpinType spinType)
        {
            int layerCount = layers.Length;
            for (int i = 0; i < layerCount; ++i)
            {
                if (layers[i].IsSpinning)
                {
                    return;
                }
            }
            if(!free)
            {
                if (SpinCount <= 0)
                {
                    return;
                }
                SpinCount -= 1;
            }
            isSpinning = 1;
            isSpinningType = spinType;
            WaitingForSpinResult = true;

            // Only a Single spin clears the total; a Double spin builds on the inner result
            // already in cumulativeReward.
            if(isSpinningType == RewardSpinType.Single)
            {
                cumulativeReward.Reset();
            }

            for (int i = 0; i < layerCount; ++i)
            {
                // Only layers 0 (inner) and 1 (outer) can be spun; layer 0 turns
                // counter-clockwise.
                if ((i == 0 && spinInner) || (i == 1 && spinOuter))
                {
                    layers[i].Spin(i % 2 == 0);
                }
            }
        }

        private void OnSpinStart()
        {
            ButtonsActive = false;
        }

        private void OnSpinEnd()
        {
            bool advideoAvailable = VoodooSauce.IsRewardedVideoAvailable();
            // Cleared here so StandardSpin and Collect work again.
            isSpinning = 0;
            // After a double spin, or with no ad ready, the spin button hides and only Collect
            // remains; otherwise it offers the outer ad spin.
            if (isSpinningType == RewardSpinType.Double || advideoAvailable == false)
            {
                if(SpinButtonText)
                {
                    SpinButtonText.text = SpinButtonTextDescription;
                }
                SpinButton.gameObject.SetActive(false);
                SpinButtonInnerContent.gameObject.SetActive(true);
                SpinButtonOuterContent.gameObject.SetActive(false);
            }
            else
            {
                if (SpinButtonText)
                {
                    SpinButtonText.text = SpinButtonTextAd;
                }
                SpinButtonInnerContent.gameObject.SetActive(false);
                SpinButtonOuterContent.gameObject.SetActive(true);
            }
            // Holding stops the idle rotation so the landed slot stays in place; only the rings
            // that spun are held.
            layers[0].SetOnHold();
            if (isSpinningType == RewardSpinType.Double)
            {
                layers[1].SetOnHold();
            }
            // Example: inner lands Equals 100 and outer Multiply 2, giving 100*2+0 = 200.
            Reward = cumulativeReward.Evaluate();
            if (CollectButtonImage != null)
            {
                // The type is NullReward until a reward with a type lands. A type with no entry in
                // rewardTypes shows no image.
                Sprite image = GetSpinRewardTypeInfo(cumulativeReward.GetRewardType())?.image;
                if (image == null)
                {
                    CollectButtonImage.gameObject.SetActive(false);
                }
                else
                {
                    CollectButtonImage.gameObject.SetActive(true);
                    CollectButtonImage.sprite = image;
                }
            }
            CollectButton.gameObject.SetActive(true);
            CollectButtonText.text = string.Format(CollectButtonTextDescription, Reward);
        }

        [Serializable]
        public class SpinRewardType
        {
            public RewardType type;
            public string name;
            public Sprite image;
        }

        [Serializable]
        public class SpinReward
        {
            public string displayName;
            public RewardType type;
            public RewardEffect effect;
            public float value;
        }


        /// <summary>
        /// Running total for one spin round: Evaluate gives Base*Modification+Addition, so the
        /// order in which results land does not change the sum. Reset starts it at 1*1+0 = 1.
        /// </summary>
        public class CumulativeReward
        {
            float Base;
            float Modification;
            float Addition;
            RewardType Type;

            public void Reset()
            {
                Base = 1f;
                Modification = 1f;
                Addition = 0f;
                Type = RewardType.Null;
            }
            /// <summary>
            /// Add and Subtract change the offset, Multiply and Divide scale, and Equals replaces
            /// the base.
            /// </summary>
            public void ApplyModification(RewardEffect effect, float value)
            {
                switch(effect)
                {
                    case RewardEffect.Add:
                        Addition += value;
                        break;
                    case RewardEffect.Subtract:
                        Addition -= value;
                        break;
                    case RewardEffect.Multiply:
                        Modification *= value;
                        break;
                    case RewardEffect.Divide:
                        Modification /= value;
                        break;
                    case RewardEffect.Equals:
                        Base = value;
                        break;
                }
            }
            /// <summary>
            /// A Null type keeps the earlier type, so a typeless outer result still pays the inner
            /// ring's currency.
            /// </summary>
            public void ApplyType(RewardType type)
            {
                if(type != RewardType.Null)
                {
                    Type = type;
                }
            }
            public float Evaluate()
            {
                return Base * Modification + Addition;
            }
            public RewardType GetRewardType()
            {
                return Type;
            }
        }

        /// <summary>
        /// One ring: its slots, rewards and colors, plus the coroutines that idle-rotate it and
        /// spin it to a slot. Its coroutines run on DoubleSpinner.Instance.
        /// </summary>
        [Serializable]
        public class SpinLayer
        {
            public string layerName;
            public RectTransform RingTransform;
            public bool IsSpinning { get; private set; } = false;
            bool spinEnabled = false;
            bool onHold = false;
            public DoubleSpinnerItem RingReward;
            public Color[] Colors;
            public SpinReward[] Rewards;
            SpinReward spunReward;

            public void SetOnHold()
            {
                onHold = true;
            }

            public void UnsetOnHold()
            {
                onHold = false;
            }

            /// <summary>
            /// Ignored while already spinning, so a layer runs only one SpinC at a time.
            /// </summary>
            public void Spin(bool ccw = false)
            {
                if(!IsSpinning)
                {
                    IsSpinning = true;
                    spinEnabled = true;
                    DoubleSpinner.Instance.StartCoroutine(SpinC(ccw));
                }
            }

            IEnumerator SpinC(bool ccw)
            {
                // Degrees per frame rather than per second: each step waits one frame, so with
                // SpinSpeed 360 and a fixed step of 0.02 s the ring turns 7.2 degrees every frame.
                float spinSpeed = (ccw ? DoubleSpinner.Instance.SpinSpeed : -DoubleSpinner.Instance.SpinSpeed) * Time.fixedDeltaTime;
                float originalSpinSpeed = spinSpeed;
                float spinTime = 0;
                float targetSpinTime = UnityEngine.Random.Range(DoubleSpinner.Instance.SpinTimeMin, DoubleSpinner.Instance.SpinTimeMax);
                // The full-speed phase lasts a random SpinTimeMin..SpinTimeMax seconds, or ends
                // early after StopSpin.
                while (spinEnabled && spinTime <= targetSpinTime)
                {
                    spinTime += Time.deltaTime;
                    RingTransform.Rotate(0f, 0f, spinSpeed);
                    yield return Wait;
                }
                float fallTimer = 0;
                while(fallTimer < DoubleSpinner.Instance.SpinSpeedFallTime)
                {
                    fallTimer += Time.deltaTime;
                    // The curve is sampled from 0 to 1 over SpinSpeedFallTime and scales the
                    // starting speed.
                    spinSpeed = originalSpinSpeed * DoubleSpinner.Instance.SpinSpeedFallCurve.Evaluate(fallTimer / DoubleSpinner.Instance.SpinSpeedFallTime);
                    RingTransform.Rotate(0f, 0f, spinSpeed);
                    yield return Wait;
                }
                // The approach turns no slower than the idle rotation, so a fall curve that ends at
                // zero still brings the ring onto a slot.
                spinSpeed = Mathf.Sign(originalSpinSpeed) * Mathf.Max(Mathf.Abs(spinSpeed), DoubleSpinner.Instance.SpinSpeedSlow * Time.fixedDeltaTime);
                float targetRotation = 0f;
                int optionCount = Rewards.Length;
                float minAngleDiff = 360f; // Initialise to high value so that it's correctly updated
                // Slot i sits at the top when the ring is at -i*360/n. Example with 8 slots, ring
                // at 350 and speed +1: slot 0 is 10 away and the next step brings it to 9, so it
                // is chosen. Slot 1 at 315 is 35 away and gets farther, so it is skipped.
                for (int i = 0; i < optionCount; ++i)
                {
                    float thisRotation = 360f / optionCount * -i;
                    float thisDiff = Mathf.Abs(Mathf.DeltaAngle(RingTransform.localEulerAngles.z, thisRotation));
                    float nextDiff = Mathf.Abs(Mathf.DeltaAngle(RingTransform.localEulerAngles.z + spinSpeed, thisRotation));
                    // Choose new stopping rotation if the next point is closer to the current AND closer to the target rotation than the last choice (slow spin can bugger up the initial rotation without this)
                    if (nextDiff < thisDiff && thisDiff < minAngleDiff)
                    {
                        minAngleDiff = thisDiff;
                        targetRotation = thisRotation;
                        spunReward = Rewards[i];
                    }
                }
                // Creeps at that speed until the target is within one step.
                while(Mathf.MoveTowardsAngle(RingTransform.localEulerAngles.z, targetRotation, Mathf.Abs(spinSpeed)) != targetRotation)
                {
                    RingTransform.Rotate(0f, 0f, spinSpeed);
                    yield return Wait;
                }
                // The landed slot is folded into the shared total before IsSpinning clears, so
                // SpinCheck reads the finished sum.
                DoubleSpinner.Instance.cumulativeReward.ApplyModification(spunReward.effect, spunReward.value);
                DoubleSpinner.Instance.cumulativeReward.ApplyType(spunReward.type);
                // Snaps exactly onto the slot after the last partial step.
                RingTransform.localEulerAngles = Vector3.forward * targetRotation;
                IsSpinning = false;
                // Must come after IsSpinning is false, or SpinCheck would still count this layer
                // as spinning.
                DoubleSpinner.Instance.SpinCheck();
            }
            public void StopSpin()
            {
                spinEnabled = false;
            }

            /// <summary>
            /// Started once per layer from Start; the coroutine never ends.
            /// </summary>
            public void StandardSpin(bool ccw = false)
            {
                DoubleSpinner.Instance.StartCoroutine(StandardSpinC(ccw));
            }

            /// <summary>
            /// Idles at SpinSpeedSlow degrees per frame and pauses while spinning or on hold,
            /// without ending.
            /// </summary>
            IEnumerator StandardSpinC(bool ccw = false)
            {
                float spinSpeed = (ccw ? DoubleSpinner.Instance.SpinSpeedSlow : -DoubleSpinner.Instance.SpinSpeedSlow) * Time.fixedDeltaTime;
                while (true)
                {
                    if (!IsSpinning && !onHold)
                    {
                        RingTransform.Rotate(0f, 0f, spinSpeed);
                    }
                    yield return Wait;
                }
            }
        }

        public enum RewardSpinType
        {
            Single,
            Double
        }

        public enum RewardType
        {
            Null,
            SoftCurrency,
            HardCurrency
        }

        public enum RewardEffect
        {
            Equals,
            Add,
            Multiply,
            Divide,
            Subtract
        }

        /// <summary>
        /// Shared yield object for every ring coroutine, so each step lasts one frame.
        /// </summary>
        public static WaitForEndOfFrame Wait = new WaitForEndOfFrame();
        public static WaitForFixedUpdate WaitFixed = new WaitForFixedUpdate();

        /// <summary>
        /// Pays into hard currency only for a HardCurrency result; Null and SoftCurrency results
        /// both go to soft currency.
        /// </summary>
        public void OnDoubleSpinnerReward(float value)
        {
            Debug.Log("Received reward: " + value);
            if (cumulativeReward.GetRewardType() == RewardType.HardCurrency)
                Alrenix.Baseball.HardCurrency.instance.AddCurrency(value);
            else
                Alrenix.Baseball.Currency.instance.AddCurrency(value);
        }
    }
}
