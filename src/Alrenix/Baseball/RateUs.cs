using Alrenix.Baseball;
using System;
using UnityEngine;
using VoxelBusters.NativePlugins;


namespace Alrenix.Baseball
{
    public class RateUs : MonoBehaviour
    {

        /// <summary>
        /// Set this value to set the minimal runs until the user is asked for a rating the first time.
        /// </summary>
        public int MinimumRuns;

        /// <summary>
        /// Set this value to set the amount of runs before we're asking again.
        /// </summary>
        public int IntervalRuns;

        /// <summary>
        /// The current amount of remaining runs in this interval.
        /// </summary>
        private int requestCount;


        /// <summary>
        /// Set this to false to deactivate automatic rating requests for this device.
        /// </summary>
        private bool requestEnabled = true;

        /// <summary>
        /// The answer string descriptions.
        /// </summary>
        private string[] answerString;


        /// <summary>
        /// Static reference for the RateUs.
        /// </summary>
        public static RateUs instance;

        void Awake()
        {
            instance = this;

            // The first launch starts the countdown at MinimumRuns. After that the saved remaining
            // count is used.
            requestCount = PlayerPrefs.GetInt("rateUsRequestCount", MinimumRuns);
            requestEnabled = PlayerPrefs.GetInt("rateUsEnabled", 1) == 0 ? false : true;
        }

        /// <summary>
        /// Informs Rate Us about a positive run end. That is used to decrease the request counter.
        /// Also starts a rate request when all requirements are met. See return value.
        /// </summary>
        /// <returns>Is true when request was sent, otherwise false</returns>
        public bool OnRateRequest()
        {
            // decrease request counter
            requestCount--;

            // While requests are disabled, the counter keeps falling below zero and is still
            // saved. It is reset to IntervalRuns only when a request goes out. Example:
            // MinimumRuns 5 and IntervalRuns 10 ask on the 5th call and again on the 15th.
            if (requestCount <= 0 && requestEnabled)
            {
                // reset counter
                requestCount = IntervalRuns;
                PlayerPrefs.SetInt("rateUsRequestCount", requestCount);
            }
            else
            {
                PlayerPrefs.SetInt("rateUsRequestCount", requestCount);
                return false;
            }

            bool result = false;
            try
            {
                // An exception leaves result false, so the custom dialog is shown instead.
                result = StoreReviewController.instance.requestReview();
            }
            catch (Exception)
            {
                // can mean there is a lack of support for the in-app rating
                Debug.Log("RateUs: Could not determine availability of store view controller. Going on without it.");
            }

            if (result)
            {
                // successful store request, count it
                var tries = PlayerPrefs.GetInt("rateUsTries", 0) + 1;
                PlayerPrefs.SetInt("rateUsTries", tries);

                // disable after third try
                if (tries >= 3)
                {
                    requestEnabled = false;
                    PlayerPrefs.SetInt("rateUsEnabled", 0);
                }
            }
            else
            {
                // seems that store controller is not available, showing custom dialog

                // get translations
                var title = I2.Loc.LocalizationManager.GetTermTranslation("having fun?");
                var text = I2.Loc.LocalizationManager.GetTermTranslation("do you want to rate us?");

                var answerYes = I2.Loc.LocalizationManager.GetTermTranslation("yes");
                var answerNo = I2.Loc.LocalizationManager.GetTermTranslation("no");
                var answerLater = I2.Loc.LocalizationManager.GetTermTranslation("later");

                // set string list
                answerString = new string[] { answerYes, answerNo, answerLater };

                // show dialog
                NPBinding.UI.ShowAlertDialogWithMultipleButtons(title,
                                                                    text,
                                                                    answerString,
                                                                    OnRequestAnswer);
            }



            // Also true when only the custom dialog was shown.
            return true;
        }

        private void OnRequestAnswer(string answer)
        {
            // user wants to rate the app
            if (answer == answerString[0])
            {
                requestEnabled = false;
                PlayerPrefs.SetInt("rateUsEnabled", 0);

                OpenRateScreen();
            }
            // user does not want to rate the app
            else if (answer == answerString[1])
            {
                requestEnabled = false;
                PlayerPrefs.SetInt("rateUsEnabled", 0);
            }
            // rate later 
            else if (answer == answerString[2])
            {
                // reactivate
                requestEnabled = true;
                // The counter was already reset to IntervalRuns, so the next request comes after
                // another full interval.
                PlayerPrefs.SetInt("rateUsEnabled", 1);
            }
        }


        void OpenRateScreen()
        {
            // Opens the store page for this app's own bundle identifier.
            NPBinding.Utility.OpenStoreLink(NPBinding.Utility.GetBundleIdentifier());
        }
    }

}
