/*
 * Shows or removes a target object at Awake depending on whether the subscription feature is on,
 * unless checkEnabled is cleared.
 */
using UnityEngine;

namespace Alrenix.Baseball
{
    public class EnableOnSubscriptionEnabled : MonoBehaviour
    {
        public Transform transform;
        public bool checkEnabled = true;

        private void Awake()
        {
            if (!checkEnabled)
            {
                return;
            }

            if (GameSettings.Features.Subscription)
            {
                transform.gameObject.SetActive(true);
            }
            else
            {
                transform.gameObject.SetActive(false);
                // Detached before the end-of-frame Destroy so it leaves its parent's hierarchy at
                // once.
                transform.SetParent(null);
                Destroy(transform.gameObject);
            }
        }
    }
}
