/*
 * Measures how far the ball travels along z from the character, keeps the best distance and the
 * ball position where it was reached across sessions, and ends each run. Instance is set in Awake,
 * and Start caches the ball and character that Update and GetBallDistance read. RecordDistance
 * compares the run with the record, moves the best or current marker, reports the score and pays
 * currency. It then schedules a restart, or opens the run-end screen every RunDoublerInterval runs
 * when that feature is on. RestartGame resets the world and HUD, then may show the rate prompt, a
 * forced subscription screen or an interstitial.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using GameAnalyticsSDK;

namespace Alrenix.Baseball
{
	public class DistanceManager : MonoBehaviour
	{

		public static DistanceManager Instance;
		
		/// <summary>
		/// Ball z and y at the record run, restored in Awake and used to place the best marker in
		/// Start.
		/// </summary>
		private float DistancePosition;
		private float DistancePositionY;


		//other singletons
		private Ball ball;
		private CharacterManager character;

		public GameObject currencyGain;
		/// <summary>
		/// PreviousRecord is copied from DistanceRecord before a run can overwrite it, so after a
		/// new best it still holds the old value.
		/// </summary>
		public float DistanceRecord { get; private set; } = 0;
		public float PreviousRecord { get; private set; }
		public float LastDistance { get; private set; }
		public float CurrentDistance { get; private set; } = 0;
		/// <summary>
		/// Counts runs down to the next run-end screen and is refilled from RunDoublerInterval.
		/// </summary>
		private int runEndScreenCounter;
		private void Awake()
		{
			Instance = this;

			// Each saved value falls back to 0 when its key does not exist yet.
			if(ES2.Exists("DistanceRecord"))
			{
				DistanceRecord = ES2.Load<float>("DistanceRecord");
			}
			else
			{
				DistanceRecord = 0f;
			}

			if(ES2.Exists("DistancePosition"))
            {
				DistancePosition = ES2.Load<float>("DistancePosition");
            }
            else
            {
				DistancePosition = 0f;
            }

			if(ES2.Exists("DistancePositionY"))
            {
				DistancePositionY = ES2.Load<float>("DistancePositionY");
            }
            else
            {
				DistancePositionY = 0f;
            }

			PreviousRecord = DistanceRecord;


		}

		private void Start()
		{
			runEndScreenCounter = BalanceSettings.ActiveSettings.generalSettings.RunDoublerInterval;
			character = CharacterManager.Instance;
			ball = Ball.Instance;
			
			DistanceIndicator.BestIndicator.SetPosition(DistancePosition, DistancePositionY);
			DistanceIndicator.BestIndicator.SetValue(DistanceRecord);

			// Resets the current marker to z 0, y -1000, the same reset RestartGame applies.
			DistanceIndicator.CurrentIndicator.SetPosition(0, -1000);
			DistanceIndicator.CurrentIndicator.SetValue(0f);
		
		}

		private void Update()
		{

			// CurrentDistance only updates while the ball is active and keeps its last value
			// otherwise.
			if (ball.isActive)
			{
				CurrentDistance = GetBallDistance();
			}

		}

		private void OnDestroy()
		{
			DistanceRecord = 0f;
		}

		public float GetBallDistance()
		{
			// Only the z difference counts, so sideways or vertical travel adds nothing. For
			// example, a ball at z 120 and a character at z 5 gives 115.
			return Mathf.Abs(ball.transform.position.z - character.transform.position.z);
		}

		public void RecordDistance()
		{
			// Pre-decrement with an interval of 3: the counter goes 2, 1, 0, so the third run
			// takes the doubler path if RunEndDoubler is on, and the counter is refilled to 3. The
			// countdown runs even with the feature off.
			bool runEndDoubler = --runEndScreenCounter <= 0 && GameSettings.Features.RunEndDoubler;
			if (runEndScreenCounter <= 0) runEndScreenCounter = BalanceSettings.ActiveSettings.generalSettings.RunDoublerInterval;
			float distance = GetBallDistance();
			float positionIndicator = ball.transform.position.z;
			float animTime = 0f;

			// The comparison is strictly greater, so matching the record takes the ordinary path.
			if (distance > DistanceRecord)
			{
				PreviousRecord = DistanceRecord;
				DistanceRecord = distance;
				DistancePosition = positionIndicator;
				DistancePositionY = ball.transform.position.y;
				ES2.Save<float>(distance, "DistanceRecord");
				ES2.Save<float>(positionIndicator, "DistancePosition");
				ES2.Save<float>(ball.transform.position.y, "DistancePositionY");
				DistanceIndicator.BestIndicator.SetPosition(positionIndicator, float.MinValue);
				DistanceIndicator.BestIndicator.SetValue(distance);
				animTime = DistanceIndicator.BestIndicator.Animate();
				Leaderboards.instance.SubmitScore((long)DistanceRecord);
				AudioController.Play("DistanceIndicatorHighscore");
				// The ball's run data from the record run is stored as JSON under BestRunGhost.
				ES2.Save<string>(JsonUtility.ToJson(ball.RunData), "BestRunGhost");
			}
			else
			{
				PreviousRecord = DistanceRecord;
				DistanceIndicator.CurrentIndicator.SetPosition(positionIndicator, float.MinValue);
				DistanceIndicator.CurrentIndicator.SetValue(distance);
				animTime = DistanceIndicator.CurrentIndicator.Animate();
                AudioController.Play("DistanceIndicator");
			}
			Debug.Log("Dist = " + distance);

			LastDistance = distance;
			// A zero distance sends no score event and no daily challenge stat.
			if(LastDistance != 0f)
            {
				int dist = Mathf.RoundToInt(LastDistance);
				// The event name rounds the distance to a hundred: 149 gives ScoreNew:100, and 160
				// gives ScoreNew:200.
				GameAnalytics.NewDesignEvent("ScoreNew:" + (Mathf.RoundToInt(dist / 100f) * 100).ToString(), dist);
				VoodooSauce.OnGameFinished(LastDistance);
				DailyChallenges.DailyChallengeManager.UpdateStat(DailyChallenges.StatOptions.MetersTraveled, dist);
			}
			

			// The doubler path pays nothing here and opens the run-end screen after the marker
			// animation.
			if (!runEndDoubler)
			{
                if (currencyGain)
                {
					// For example, 200 m × 0.5 currency per distance × a 1.2 bat multiplier gives
					// a payout of 120.
					var payout = LastDistance * BalanceSettings.ActiveSettings.generalSettings.CurrencyPerDistanceGained * CharacterManager.Instance.runProperties.batCurrencyGain;
					CurrencyGain.CurrencyGainedCount = payout;
					Currency.instance.AddCurrencyWithDelay(payout, GameSettings.GeneralSettings.CurrencyAddDelay);
					var g = Instantiate(currencyGain, ball.transform.position, Quaternion.identity);
					Destroy(g, animTime);
				}
                // TriggerRestart adds another 0.5 s, so RestartGame runs exactly animTime +
                // CurrencyAddDelay from now. With animTime 2 and a delay of 1, TriggerRestart
                // fires at 2.5 s and the restart happens at 3 s.
                Invoke("TriggerRestart", animTime + GameSettings.GeneralSettings.CurrencyAddDelay - 0.5f);
			}
			else
            {
                Invoke("TriggerEndMenu", animTime);
			}
		}

		/// <summary>
		/// An out-of-bounds run pays nothing and sets LastDistance to 0, which skips the post-run
		/// ad logic in RestartGame.
		/// </summary>
		public void RecordFailure()
		{
			PreviousRecord = DistanceRecord;
			LastDistance = 0f;
			Invoke("TriggerRestart", 0f);
			GameAnalytics.NewDesignEvent("OutOfBounds");
			VoodooSauce.OnGameFinished(LastDistance);
		}

		private void TriggerEndMenu()
        {
			if (GameSettings.Debug.DisableUI)
			{
				TriggerRestart();
				return;
			}
			RunEndScreen.instance.OpenScreen();
		}

		public void TriggerRestart()
		{
			Invoke("RestartGame", 0.5f);
			FadeScreen.FadeDelayed(0f);
		}

		public void RestartGame()
		{
			if(DistanceScaler.Instance != null)
            {
				DistanceScaler.Instance.Reset();
            }

			TopHUD.Instance.OnCloseMenu(TopHUD.MenuType.None);
			
			CurrentDistance = 0;
			ball.Reset(false);
			CameraMovement.Instance.SetCameraToBase();
			CharacterManager.Instance.Reset();
			
			HUDPanel.instance.UpdateProgressBar();
			HUDPanel.instance.Reset();
			ChunksManager.Instance.Reset();
			DestructionManager.Instance.Reset();
			PickupManager.Instance.InitializeAvailableTypes();

			DistanceIndicator.CurrentIndicator.SetPosition(0, -1000);
			DistanceIndicator.CurrentIndicator.SetValue(0f);

			// When the rate prompt returns true, neither an ad nor the subscription screen is
			// attempted for this run.
			bool rateUs = RateUs.instance.OnRateRequest();

			bool interstitial = false;

			if(!rateUs && LastDistance > 0f && !TutorialController.instance.TutorialIsActive())
            {
				if (!GameSettings.Features.Subscription)
				{
					ShowInterstitial();
				}
				else
                {
                    // A forced subscription screen needs this run to equal the record, enough
                    // plays, no earlier forced showing, no active subscription and enough days
                    // since first launch. Each of these conditions that fails falls back to an
                    // interstitial.
                    if (LastDistance == DistanceRecord && GameManager.Instance.PlayCount >= GameSettings.StoreSettings.SubscriptionSettings.PlaysTillForceShow
                        && !SubscriptionScreen.instance.ForceShownScreen && !IAPManager.IsSubscribed)
					{
						if ((System.DateTime.Now - GameManager.Instance.FirstLaunchDate).TotalDays >= GameSettings.StoreSettings.SubscriptionSettings.DaysTillForceShow)
						{
							SubscriptionScreen.instance.ForceShownScreen = true;
							// interstitial is set only on this branch. The subscription screen
							// then gets OnRunFinished as its callback instead of having it called
							// directly below.
							SubscriptionScreen.instance.Open(HUDExpandedPanel.instance.OnRunFinished);
							interstitial = true;
						}
						else
						{
							ShowInterstitial();
						}
					}
                    else
                    {
						ShowInterstitial();
					}
				}
			}

			if (!interstitial)
			{
				HUDExpandedPanel.instance.OnRunFinished();
			}
			UpgradePanel.instance.Refresh();
			if (PickupManager.Instance.enabled)
			{
				PickupManager.Instance.OnGameEnd();
			}
			System.GC.Collect();
		}

        private void ShowInterstitial()
        {
			// Ads are skipped when either the debug setting or the ad manager disables them.
			// OnInterstitial only logs the analytics event.
			if (!GameSettings.Debug.DisableAds && !AdManager.AdsDisabled())
			{
				VoodooSauce.ShowInterstitial(OnInterstitial);
			}
		}

		private void OnInterstitial()
		{
			GameAnalytics.NewDesignEvent("AdShown:Interstitial:RunEnd");
		}
	}
	
}
