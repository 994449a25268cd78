/*
 * Drives the pickup upgrade menu. Start binds four panels to their pickup types, and Update
 * refreshes all four together once per second. Opening and closing replay or reverse DOTween
 * animations chosen by screen shape, and isVisible records the last direction so the toggle
 * alternates.
 */
using System.Collections.Generic;
using UnityEngine;

using static PickupUpgradeManager;

public class PickupUpgradeUI : MonoBehaviour
{
	[SerializeField]
	private PickupUpgradePanel bouncerUpgradePanel = null;
	[SerializeField]
	private PickupUpgradePanel softCurrencyUpgradePanel = null;
	[SerializeField]
	private PickupUpgradePanel hardCurrencyUpgradePanel = null;
	[SerializeField]
	private PickupUpgradePanel luckUpgradePanel = null;
	[SerializeField]
	private List<GameObject> hideablePanels = null;

	[Header("Settings")]
	[SerializeField]
	private float minimumTallAspectRatio = 1.75f;

	/// <summary>
	/// The timer starts at zero, so the first Update already falls below zero and refreshes the
	/// panels at once; after that it is reset to one second.
	/// </summary>
	private const float updateInterval = 1.0f;
	private float timer;
	private bool isVisible;

	public static PickupUpgradeUI Instance;

	/// <summary>
	/// True when any of the four panels reports an available upgrade; the button indicator reads
	/// this every frame.
	/// </summary>
	public bool UpgradeAvailable
	{
		get
		{
			return bouncerUpgradePanel.UpgradeAvailable || softCurrencyUpgradePanel.UpgradeAvailable || hardCurrencyUpgradePanel.UpgradeAvailable || luckUpgradePanel.UpgradeAvailable;
		}
	}

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		bouncerUpgradePanel.Initialize(PickupType.BOUNCER);
		softCurrencyUpgradePanel.Initialize(PickupType.SOFT_CURRENCY);
		hardCurrencyUpgradePanel.Initialize(PickupType.HARD_CURRENCY);
		luckUpgradePanel.Initialize(PickupType.LUCK);
	}

	private void Update()
	{
		timer -= Time.deltaTime;

		if (timer < 0)
		{
			timer = updateInterval;

			bouncerUpgradePanel.UpdateUI();
			softCurrencyUpgradePanel.UpdateUI();
			hardCurrencyUpgradePanel.UpdateUI();
			luckUpgradePanel.UpdateUI();
		}
	}

	public void ToggleVisiblity()
	{
		if (isVisible)
		{
			Hide();
		}
		else
		{
			Show();
		}
	}


	public void Show()
	{
		// This is height over width: 1920 by 1080 portrait gives about 1.78, which meets 1.75 and
		// plays "openTall"; 1600 by 1080 gives about 1.48, which plays "open" and also moves the
		// hideable panels.
		float aspectRatio = (float)Camera.main.pixelHeight / Camera.main.pixelWidth;

		if (aspectRatio >= minimumTallAspectRatio)
		{
			DG.Tweening.DOTween.Restart(gameObject, "openTall");
		}
		else
		{
			DG.Tweening.DOTween.Restart(gameObject, "open");

			foreach (GameObject hideablePanel in hideablePanels)
			{
				DG.Tweening.DOTween.Restart(hideablePanel, "move");
			}
		}

		isVisible = true;
	}


	public void Hide()
	{
		// The ratio is recomputed here, so the reversed tweens match Show's only while the screen
		// shape is unchanged.
		float aspectRatio = (float)Camera.main.pixelHeight / Camera.main.pixelWidth;

		if (aspectRatio >= minimumTallAspectRatio)
		{
			DG.Tweening.DOTween.PlayBackwards(gameObject, "openTall");
		}
		else
		{
			DG.Tweening.DOTween.PlayBackwards(gameObject, "open");

			foreach (GameObject hideablePanel in hideablePanels)
			{
				DG.Tweening.DOTween.PlayBackwards(hideablePanel, "move");
			}
		}

		isVisible = false;
	}

	public void ShowButton()
	{
		// ShowButton and HideButton drive the same "hide" tween in opposite directions.
		DG.Tweening.DOTween.PlayBackwards(gameObject, "hide");
	}

	public void HideButton()
	{
		DG.Tweening.DOTween.Restart(gameObject, "hide");
	}
}
