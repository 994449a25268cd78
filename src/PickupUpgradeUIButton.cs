/*
 * Each frame, shows the indicator object only while some upgrade panel reports an available
 * upgrade.
 */
using UnityEngine;
using static PickupUpgradeManager;

public class PickupUpgradeUIButton : MonoBehaviour
{
	[SerializeField]
	private GameObject availableUpgradeIndicator = null;
	[SerializeField]
	private PickupUpgradeUI pickupUpgradeUI = null;

	private void Update()
	{
		availableUpgradeIndicator.SetActive(pickupUpgradeUI.UpgradeAvailable);
	}
}
