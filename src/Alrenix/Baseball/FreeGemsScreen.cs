using System;
using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.Baseball
{
    /// <summary>
    /// Subscribers' free gems: FreeGemsCount for each day since the last claim, up to
    /// FreeGemsMax. Opened after the offline earnings prompt, which leaves the NoUIBlock swing bit
    /// set for this screen to release.
    /// </summary>
    public class FreeGemsScreen : MonoBehaviour
    {
        public static FreeGemsScreen instance;

        public GameObject holder;
        public Text gemsText;

        private const string lastClaimKey = "FreeGemsLastClaim";
        private int gems;

        private void Awake()
        {
            instance = this;
        }

        public bool ShouldShow()
        {
            return GameSettings.Features.Subscription && IAPManager.IsSubscribed && GetFreeGems() > 0;
        }

        public void Open()
        {
            gems = GetFreeGems();
            gemsText.text = gems.ToString();
            holder.SetActive(true);
            AudioController.Play("HUDOpen");
        }

        /// <summary>
        /// The collect button's handler: pays the gems, starts a new day and closes the screen.
        /// </summary>
        public void Collect()
        {
            AudioController.Play("CurrencyClaim");
            HardCurrency.instance.AddCurrencyImmediate(gems);
            ES2.Save(GetCurrentTime().Date.Ticks, lastClaimKey);
            gems = 0;

            holder.SetActive(false);
            CharacterManager.Instance.CanSwing = CharacterManager.Instance.CanSwing.UnsetBit(eCanSwing.NoUIBlock);
        }

        /// <summary>
        /// Whole calendar days since the last claim; a first claim counts as one day.
        /// </summary>
        private int GetFreeGems()
        {
            int days = ES2.Exists(lastClaimKey) ? (GetCurrentTime().Date - new DateTime(ES2.Load<long>(lastClaimKey))).Days : 1;
            var settings = BalanceSettings.ActiveSettings.generalSettings;
            return Mathf.Clamp(days * settings.FreeGemsCount, 0, settings.FreeGemsMax);
        }

        private DateTime GetCurrentTime()
        {
            if (GameSettings.Features.UnbiasedTime)
                return UnbiasedTime.Instance.Now();
            return DateTime.Now;
        }
    }
}
