/*
 * Shows this object only when the pickup manager's enabled state matches enableOnPickups.
 */
using UnityEngine;

namespace Alrenix.Baseball
{
    public class TopHUDExpansion : MonoBehaviour
    {
        public bool enableOnPickups;

        void Awake()
        {
            gameObject.SetActive(PickupManager.Instance.enabled == enableOnPickups);
        }
    }
}
