using DG.Tweening;
using I2.Loc;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.Baseball
{
    /// <summary>
    /// Time gates the free gift in the shop
    /// </summary>
    public class GiftController : MonoBehaviour
    {
        // public
        public bool IsClaimable { get; private set; }

        // private
        [Header("Hierarchy References")]
        [SerializeField] private Button claimButton;
        [SerializeField] private Text countdownTimer;
        [SerializeField] private Text freeGiftHeader;
        [SerializeField] private ClaimableItem claimableItem;

        [Header("Settings")]
        [SerializeField] private string freeGiftAvailable = "free gift available"; // the text to use for the free gift thing

        private DateTime startTime;
        private DateTime unlockTime;
        private StringBuilder sb = new StringBuilder();
        int sHours = -1;
        int sMinutes = -1;
        int sSeconds = -1;

        // save
        string freeGiftHeaderOriginal;

        /// <summary>
        /// Called on scene load
        /// </summary>
        public void Initialize()
        {
            IsClaimable = false; // defaults to false

            // save the current text in the free gift header
            freeGiftHeaderOriginal = freeGiftHeader.text;

            // load
            // if the save file doesn't exist, initialize it so that the gifts now available
            if (ES2.Exists("giftCountdownStartTime"))
            {
                // Ticks were saved as a long, so this restores the exact saved start instant.
                startTime = new DateTime(ES2.Load<long>("giftCountdownStartTime")); // convert serialzed long 
            }
            else
            {
                // The start time must be set before CreateGiftValue, because that method also
                // saves startTime.Ticks. On first run the gift unlocks secondsToClaimReward after
                // this moment.
                startTime = GetCurrentTime();
                CreateGiftValue();
            }

            // create a target unlock time in the future
            unlockTime = startTime.AddSeconds(GameSettings.StoreSettings.StoreGiftSettings.secondsToClaimReward);

            // This reads "giftValue" from the save. It runs after CreateGiftValue so the key
            // exists on first run.
            UpdateGiftValue();
            UpdateInterface();
        }

        /// <summary>
        /// Updates the gift state every frame
        /// </summary>
        private void Update()
        {
            UpdateGiftClaimable();
            UpdateInterface();
        }

        /// <summary>
        /// checks whether the timer has elapsed and updates claimable status
        /// </summary>
        public void UpdateGiftClaimable()
        {
            // The comparison is strict, so the gift becomes claimable only once the clock has
            // passed unlockTime.
            IsClaimable = GetCurrentTime() > unlockTime;
        }

        /// <summary>
        /// Creates a new gift value 
        /// </summary>
        private void CreateGiftValue()
        {            
            // generate a new claimable value
            float f = UnityEngine.Random.Range(GameSettings.StoreSettings.StoreGiftSettings.hardCurrencyMin, GameSettings.StoreSettings.StoreGiftSettings.hardCurrencyMax);  // random float
            // Rounds to a multiple of 5, e.g. 37.4 -> 7.48 -> 35, and 38 -> 7.6 -> 40. The result
            // can fall up to 2.5 outside the min/max range: with a min of 12, a roll of 12.1 gives
            // 10.
            int giftValue = Mathf.RoundToInt(f / 5F) * 5;   // round to nearest 5

            ES2.Save(giftValue, "giftValue");
            // The start time is saved rather than the unlock time, so a changed
            // secondsToClaimReward also applies to a countdown already running on the next load.
            ES2.Save(startTime.Ticks, "giftCountdownStartTime");
        }

        /// <summary>
        /// Player claims reward, reset the timer and generate a new value
        /// </summary>
        public void Claim()
        {
            if(IsClaimable)
            {
                // Grants the current value before CreateGiftValue overwrites it.
                claimableItem.Claim();  // give the player it          

                // reset timers and generate a new gift value
                startTime = GetCurrentTime();
                // unlockTime must be reset here. Otherwise the next Update still sees the old
                // unlock time and the gift stays claimable.
                unlockTime = startTime.AddSeconds(GameSettings.StoreSettings.StoreGiftSettings.secondsToClaimReward);
                CreateGiftValue();

                UpdateGiftValue();
                AudioController.Play("ButtonPress");
            }
        }

        /// <summary>
        /// Update the UI values
        /// </summary>
        private void UpdateInterface()
        {
            // The countdown is shown only while the gift is locked.
            countdownTimer.gameObject.SetActive(!IsClaimable);

            // update button
            claimButton.interactable = IsClaimable;

            // update description
            freeGiftHeader.text = IsClaimable ? LocalizationManager.GetTermTranslation(freeGiftAvailable) : LocalizationManager.GetTermTranslation(freeGiftHeaderOriginal);

            // update the timer with new values          
            if (!IsClaimable)
                UpdateTimer();            
        }

        /// <summary>
        /// updates timer text
        /// </summary>
        private void UpdateTimer()
        {
            // GetCurrentTime is read again here and can be slightly past unlockTime. A negative
            // result keeps the last text.
            TimeSpan timeLeft = unlockTime - GetCurrentTime();

            // Try to draw the string, if there is still time left
            if(timeLeft.Ticks >= 0)
            {
                // using this method to stop garbage collection
                if
                (
                    (timeLeft.Hours != sHours) ||
                    (timeLeft.Minutes != sMinutes) ||
                    (timeLeft.Seconds != sSeconds)
                )
                {
                    // The cached values start at -1, so the first call always writes. Hours is the
                    // hours component only (0-23), so a 25 hour wait shows 01:00:00.
                    sHours = timeLeft.Hours;
                    sMinutes = timeLeft.Minutes;
                    sSeconds = timeLeft.Seconds;

                    // write the string out
                    sb.Length = 0;
                    sb.AppendFormat("{0:D2}:{1:D2}:{2:D2}", sHours, sMinutes, sSeconds);
                    countdownTimer.text = sb.ToString();
                }
            }    
        }

        /// <summary>
        /// Updates free gift values
        /// </summary>
        private void UpdateGiftValue()
        {
            int giftValue = ES2.Load<int>("giftValue");
            claimableItem.SetValue(ClaimableItem.RewardType.CURRENCY_HARD, giftValue);
        }

        /// <summary>
        /// Returns current time from unbias time system
        /// </summary>
        private DateTime GetCurrentTime()
        {             
            // Both the saved ticks and every comparison use this clock. Switching the feature flag
            // changes which clock they are measured against.
            if(GameSettings.Features.UnbiasedTime)
                return UnbiasedTime.Instance.Now();
            return DateTime.Now;
        }
    }
}
