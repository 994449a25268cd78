/*
 * Each frame, shows the upgrade indicator only while an upgrade is available and the upgrade panel
 * is hidden.
 */
namespace Alrenix.Baseball {
	using UnityEngine;

	public class PickupUpgradeUIButton : MonoBehaviour {

		[SerializeField] private GameObject availableUpgradeIndicator;
		[SerializeField] private PickupUpgradeUI pickupUpgradeUI;

		private void Update () {
			availableUpgradeIndicator.SetActive ( pickupUpgradeUI.UpgradeAvailable && !pickupUpgradeUI.isVisible );
		}
	}
}
