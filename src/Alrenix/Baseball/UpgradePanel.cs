/*
 * Drives the upgrade panel: each tab shows one upgrade from the active balance settings, with
 * either a paid button or a free button that grants the upgrade after a rewarded video. The
 * selected tab, the free-offer upgrade id and a run counter are saved through ES2 and restored in
 * Start. Refresh lowers the counter once per call; the offer appears while the counter is at or
 * below zero and is rerolled once the counter reaches minus IgnoreMax. Update polls currency and
 * play state each frame to tint and lock the buttons. The free path runs Upgrade, DoUpgradePress,
 * DoUpgradeAd, DoOnUpgradeReward and then DoUpgrade(true).
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using GameAnalyticsSDK;

namespace Alrenix.Baseball
{
	public class UpgradePanel : MonoBehaviour 
	{
		/// <summary>
		/// Set in Awake so other scripts can reach the last panel that woke.
		/// </summary>
		static public UpgradePanel instance;

		public I2.Loc.Localize upgradePanelName;
		public I2.Loc.Localize upgradeText;
		public Text upgradeCost;

		public Transform payButton;
		public Transform freeButton;

		public Button[] tabButtons;

		Image[] tabButtonImages;
		public Image[] tabImages;
		public Image[] tabIndicators;
		public Image tabIndicator;

		public ParticleSystem buttonupgradeParticles;
		
		public ParticleSystem freeUpgradeParticles;
		public ParticleSystem freeConfirmParticles;
	
		public DOTweenAnimation buttonUpgradeAnimation;
		public DOTweenAnimation freeUpgradeAnimation;
		public DOTweenAnimation freeUpgradeUpAnimation;

		public Button upgradeButton;
		public Button freeUpgradeButton;

		public Upgrade currentUpgrade;
		public int currentTab;

		public bool currentUpgradeFree;

		/// <summary>
		/// The backing fields are read directly, but the properties below are used for writes so
		/// that every change is saved under its ES2 key right away.
		/// </summary>
		private int _freeUpgradeID;
		private int _freeUpgradeRunCounter; 

		public bool debugFree;

		private int freeUpgradeID
		{
			get { return _freeUpgradeID; }
			set
			{
				ES2.Save<int>(value, "FreeUpgradeID");
				_freeUpgradeID = value;
			}
		}

		private int freeUpgradeRunCounter
		{
			get { return _freeUpgradeRunCounter; }
			set
			{
				ES2.Save<int>(value, "FreeUpgradeRunCounter");
				_freeUpgradeRunCounter = value;
			}
		}

		[Header("Not Enough Currency")]
       	public Color notEnough;
		public Color enough;
		public Image upgradeButtonImage;


		[Header("Free Upgrade")]
		public Color freeUpgradeColor;
		public Color freeUpgradeColorUnavailable;

		public Color freeUpgradeIconColor;
		public Color freeUpgradeIconColorUnavailable;

		public Image [] freeUpgradeIcons;
		public Transform[] enableOnFreeButton;

		public DOTweenAnimation freeUpgradeRecolor;

		public Button freeButtonTapArea;

		/// <summary>
		/// Cleared by every Refresh and set by DoUpgrade only when the paid or free upgrade was
		/// affordable.
		/// </summary>
		static public bool UpgradeBought { get; set; }

		void Awake () 
		{
			instance = this;
		}

		void Start () 
		{
			// Filled before SetTab so that Update can read tabButtonImages[currentTab]; SetTab
			// also sets currentUpgrade, which Update reads every frame.
			tabButtonImages = new Image[tabButtons.Length];
			for (int i = 0; i < tabButtons.Length; i++ ) 
			{
				tabButtonImages[i] = tabButtons[i].GetComponent<Image>();
			}

			if (ES2.Exists("SelectedPanelID"))
			{
				currentTab = ES2.Load<int>("SelectedPanelID");
			}

			if (ES2.Exists("FreeUpgradeID"))
			{
				freeUpgradeID = ES2.Load<int>("FreeUpgradeID");
			}
			else
			{
				// On first launch one upgrade index is picked at random; the property setter saves
				// it at once.
				freeUpgradeID = Random.Range(0, BalanceSettings.ActiveSettings.upgradeData.Upgrades.Length);
			}

			if (ES2.Exists("FreeUpgradeRunCounter"))
			{
				freeUpgradeRunCounter = ES2.Load<int>("FreeUpgradeRunCounter");
			}
			else
			{
				freeUpgradeRunCounter = BalanceSettings.ActiveSettings.upgradeProperties.RunInterval;
			}

			enableActiveFreeUpgrade = true;

			SetTab(currentTab);
		}

		/// <summary>
		/// Both start at -1, which matches neither 0 nor 1, so the first Update always applies the
		/// playing or idle styling.
		/// </summary>
		int currencyAvailable = -1;
		int isPlaying = -1;

		private bool enableActiveFreeUpgrade = true;

		bool wasPremium;

		void Update ()
		{
			// Runs once, when ads become disabled: Refresh re-evaluates the free offer, and
			// AllowFreeUpgrade then hides it.
			if (!wasPremium && AdManager.AdsDisabled())
			{
				wasPremium = true;
				Refresh();
			}

			// A pending free upgrade counts as affordable, so the upgrade button stays usable even
			// without enough currency.
			int canBuy = Currency.instance.CheckCurrency(currentUpgrade.CurrentPrice) || currentUpgradeFree ? 1 : 0;
			int playing = CharacterManager.Instance.IsPlaying() ? 1 : 0;

			if (canBuy == 1)
			{
				upgradeButtonImage.color = tabButtonImages[currentTab].color;
				upgradeButton.interactable = true;
			}
			else
			{
				upgradeButtonImage.color = notEnough;
				upgradeButton.interactable = false;
			}

			if (canBuy != currencyAvailable)
			{
				currencyAvailable = canBuy;
			}

			// The free button styling changes only when the play state flips, not every frame, so
			// the recolor tween is paused or restarted once per change.
			if (playing != isPlaying)
			{
				if (playing == 1)
				{
					freeUpgradeButton.interactable = false;
					freeButtonTapArea.interactable = false;

					freeUpgradeRecolor.DOPauseAllById(freeUpgradeRecolor.id);
					freeUpgradeButton.image.color = freeUpgradeColorUnavailable;

					for (int i = 0; i < freeUpgradeIcons.Length; i++)
					{
						freeUpgradeIcons[i].color = freeUpgradeIconColorUnavailable;
					}

					for (int i = 0; i < enableOnFreeButton.Length; i++)
					{
						enableOnFreeButton[i].gameObject.SetActive(false);
					}
				}
				else
				{
					freeUpgradeButton.interactable = true;
					freeButtonTapArea.interactable = true;

					freeUpgradeButton.image.color = freeUpgradeColor;

					freeUpgradeRecolor.CreateTween();
					freeUpgradeRecolor.DORestartById(freeUpgradeRecolor.id);

					for (int i = 0; i < freeUpgradeIcons.Length; i++)
					{
						freeUpgradeIcons[i].color = freeUpgradeIconColor;
					}

					for (int i = 0; i < enableOnFreeButton.Length; i++)
					{
						enableOnFreeButton[i].gameObject.SetActive(true);
					}
				}

				isPlaying = playing;
			}
		}

		/// <summary>
		/// Indexes the upgrade array directly, so a tab id outside its range throws.
		/// </summary>
		Upgrade GetUpgrade(int id)
		{
			return BalanceSettings.ActiveSettings.upgradeData.Upgrades[id];
		}

		public void Refresh()
		{
			UpgradeBought = false;
			// Worked example: with RunInterval 3 and IgnoreMax 2, the counter goes 3, 2, 1, 0, -1.
			// The offer can show at 0 and -1, and at -2 the counter resets to 3 and a new id is
			// drawn.
			freeUpgradeRunCounter--;

			if (freeUpgradeRunCounter <= -BalanceSettings.ActiveSettings.upgradeProperties.IgnoreMax)
			{
				freeUpgradeRunCounter = BalanceSettings.ActiveSettings.upgradeProperties.RunInterval;
				int lastUpgradeID = freeUpgradeID;

				int i = 0;

				// Makes up to 100 random draws to get an id different from the last one; with a
				// single upgrade the loop runs out and the same id stays.
				do
				{
					freeUpgradeID = Random.Range(0, BalanceSettings.ActiveSettings.upgradeData.Upgrades.Length);

					if (freeUpgradeID != lastUpgradeID)
					{
						break;
					}
				}
				while (++i < 100);
			}

			ES2.Save<int>(freeUpgradeRunCounter, "FreeUpgradeRunCounter");

			// Gives a fresh chance at the offer after a paid purchase of the offered upgrade
			// turned it off.
			if (IsFreeUpgrade(freeUpgradeID))
			{
				enableActiveFreeUpgrade = true;
			}
			else
			{
				enableActiveFreeUpgrade = false;
			}
			
			SetTab(currentTab);
		}

		public void SetTab(int panelID)
		{
			Upgrade newUpgrade = GetUpgrade(panelID);
			currentTab = panelID;

			// The text is updated only for a non-null upgrade; the tab highlight and the saved tab
			// id change in both cases.
			if (newUpgrade != null)
			{
				SetText(newUpgrade);
			}

			EnableTab(panelID);
			ES2.Save<int>(panelID, "SelectedPanelID");
		}

		/// <summary>
		/// Picks the free path only when EnableTab last showed the free button for the current tab.
		/// </summary>
		public void Upgrade()
		{
			AudioController.Play("UpgradeButtonPress");

			if (!currentUpgradeFree)
			{
				DoUpgrade();
			}
			else
			{
				DoUpgradePress();
			}
			
		}

		void DoUpgradePress()
		{
			freeUpgradeAnimation.DORestartAllById("buttonDown");
			freeUpgradeParticles.Play();
			// Invoke finds the method by its name string, so renaming DoUpgradeAd breaks this call
			// without a compile error. The delay lets both press animations finish before the
			// video starts.
			Invoke("DoUpgradeAd", freeUpgradeAnimation.duration + freeUpgradeUpAnimation.duration);

		}

		void DoUpgradeAd()
		{
			VoodooSauce.ShowRewardedVideo(DoOnUpgradeReward);
		}

		/// <summary>
		/// Only a completed video grants the upgrade; a failed one just logs an analytics event and
		/// leaves the offer in place.
		/// </summary>
		void DoOnUpgradeReward(bool success)
		{
			if (success)
			{
				GameAnalytics.NewDesignEvent("AdShown:RewardedVideo:UpgradeStat");
				DoUpgrade(true);
			}
			else
			{
				GameAnalytics.NewDesignEvent("AdFailed:RewardedVideo:UpgradeStat");
			}
		}

		void DoUpgrade(bool free = false)
		{
			// The debugFree inspector flag turns every purchase into a free one.
			if (debugFree)
			{
				free = true;
			}

			Upgrade newUpgrade = GetUpgrade(currentTab);
			bool canAfford = Currency.instance.CheckCurrency(currentUpgrade.CurrentPrice);

			// A free grant restarts the counter at RunInterval, draws a different upgrade id and
			// withdraws the offer until a later Refresh finds the counter at zero again.
			if (free)
			{
				canAfford = true;
				newUpgrade.DoUpgradeFree();
				freeUpgradeRunCounter = BalanceSettings.ActiveSettings.upgradeProperties.RunInterval;

				int lastUpgradeID = freeUpgradeID;

				int i = 0;

				do
				{
					freeUpgradeID = Random.Range(0, BalanceSettings.ActiveSettings.upgradeData.Upgrades.Length);

					if (freeUpgradeID != lastUpgradeID)
					{
						break;
					}
				}
				while (++i < 100);

				enableActiveFreeUpgrade = false;
			}
			else
			{
				newUpgrade.DoUpgrade();

				// Buying the offered upgrade with currency also withdraws the free offer for this
				// round.
				if (freeUpgradeID == currentTab)
				{
					enableActiveFreeUpgrade = false;
				}
			}
			
			SetText(newUpgrade);

			if(canAfford)
			{
				if (!free)
				{
					buttonUpgradeAnimation.DORestartAllById("buttonDown");
					buttonupgradeParticles.Play();
				}
				else
				{
					freeConfirmParticles.Play();
					buttonUpgradeAnimation.DORestartAllById("buttonDown");
				}

				UpgradeBought = true;
			}

			SetTab(currentTab);
		}

		public void SetText(Upgrade upgrade)
		{
			// The term is set first and the [value] placeholder is then replaced in the Text it
			// produced, so the level appears in the title.
			upgradePanelName.SetTerm(upgrade.upgradeName + " ([value])");
			upgradePanelName.GetComponent<Text>().text = upgradePanelName.GetComponent<Text>().text.Replace("[value]", upgrade.level.ToString());
			upgradeCost.text = Settings.currencyPrefix + upgrade.CurrentPrice.ValueString;

			int percentage = upgrade.GetIncreasePercentage();

			// A negative percentage is shown as what remains of 100, for example -20 is shown as
			// 80.
			if (percentage < 0)
			{
				percentage = 100 + percentage;
			}

			upgradeText.SetTerm(upgrade.description);
			upgradeText.GetComponent<Text>().text = upgradeText.GetComponent<Text>().text.Replace("[value]", percentage.ToString());

			currentUpgrade = upgrade;
		}

		void EnableTab(int id)
		{
			for (int i = 0; i < tabButtons.Length; i++ )
			{
				// The selected tab gets full alpha, the others 0.5; only the alpha changes and the
				// RGB stays as it was.
				Color prevColour = tabImages[i].color;
				Color newColour = tabButtons[i].GetComponent<Image>().color;

				if (i == id)
				{
					tabButtons[i].interactable = false;

					tabImages[i].color = new Color(prevColour.r, prevColour.g, prevColour.b, 1);
					tabIndicator.color = newColour;
					tabIndicators[i].gameObject.SetActive(false);

					var mainModule = buttonupgradeParticles.main;
					// Tints the paid-upgrade particles with the selected tab button color while
					// keeping their existing alpha.
					mainModule.startColor = new Color(newColour.r, newColour.g, newColour.b, buttonupgradeParticles.main.startColor.color.a);

					if (IsFreeUpgrade(id) && AllowFreeUpgrade() && enableActiveFreeUpgrade)
					{
						freeButton.gameObject.SetActive(true);
						payButton.gameObject.SetActive(false);

						currentUpgradeFree = true;

						// When the tab changes during play, Update does not run its styling again,
						// so the recolor tween that CreateTween may have restarted is paused here.
						if (isPlaying > 0)
						{
							freeUpgradeRecolor.DOPauseAllById(freeUpgradeRecolor.id);
						}
					}
					else
					{
						freeButton.gameObject.SetActive(false);
						payButton.gameObject.SetActive(true);

						currentUpgradeFree = false;
					}
				}
				else
				{
					tabButtons[i].interactable = true;
					tabImages[i].color = new Color(prevColour.r, prevColour.g, prevColour.b, 0.5f);
				
					// Unselected tabs show their indicator only when they hold the currently
					// offered free upgrade.
					tabIndicators[i].gameObject.SetActive(IsFreeUpgrade(i) && AllowFreeUpgrade() && enableActiveFreeUpgrade);
				}
			}
		}

		private bool IsFreeUpgrade(int id)
		{
			// All four must hold: the id is the offered one, its level is at least
			// MinUpgradeLevel, the run counter is at or below zero, and a rewarded video is ready.
			return id == freeUpgradeID && GetUpgrade(id).level >= BalanceSettings.ActiveSettings.upgradeProperties.MinUpgradeLevel && freeUpgradeRunCounter <= 0 && VoodooSauce.IsRewardedVideoAvailable();
		}

		bool AllowFreeUpgrade()
		{
			return !AdManager.AdsDisabled();
		}
	}
}
