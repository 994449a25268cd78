/*
 * Gives the ball's reward when a collider tagged "Ball" enters the trigger. The reward depends on
 * pickupType: currency, a bounce, or only a log line. On enable the pickup registers passive
 * particles. On disable it releases them and hands the GameObject to PickupManager.DisablePickup.
 * OnTriggerEnter calls OnDisable itself right after the reward.
 */
using UnityEngine;

namespace Alrenix.Baseball
{
	public class PickupItem : MonoBehaviour 
	{
		/// <summary>
		/// Null has no effect of its own and falls to the default case in OnPickup.
		/// </summary>
		public enum PickupType { Null, HardCurrency, SoftCurrency, Bouncer }
		public PickupType pickupType;
        /// <summary>
        /// Passed only to the hard-currency pickup; soft currency ignores it.
        /// </summary>
        public int pickupValue = 1;
        public bool spawnOnCollectOnBallPosition = true;

        private void OnTriggerEnter(Collider coll)
        {
            if (coll.CompareTag("Ball"))
            {
                OnPickup(coll);
                // Called directly, so the particles are released and PickupManager is told even
                // though the component stays enabled at this point.
                OnDisable();
            }
        }

		
		private void OnEnable()
		{
            PickupParticleController.Instance.RegisterPassiveParticles(transform);
        }

        private void OnDisable()
        {
            PickupParticleController.Instance.ReleasePassiveParticles(transform);
            PickupManager.Instance.DisablePickup(gameObject);
        }

        /// <summary>
        /// Releases the particles again for a pickup destroyed without being disabled first.
        /// </summary>
        void OnDestroy()
        {
            PickupParticleController.Instance.ReleasePassiveParticles(transform);
        }

        private void OnPickup(Collider ballCollider)
        {
            // Where the collect particles appear: at the ball if spawnOnCollectOnBallPosition is
            // true, else at the pickup.
            Vector3 spawnPosition = spawnOnCollectOnBallPosition ? ballCollider.transform.position : transform.position;
            switch (pickupType)
			{
				case PickupType.HardCurrency:
                    AudioController.Play("PickupGemCollected");
                    // The counter animation always starts at the pickup, whatever
                    // spawnOnCollectOnBallPosition says.
                    HardCurrencyAnimateCounter.Instance.SpawnAnimator(transform.position);
                    HardCurrency.instance.AddCurrencyPickup(pickupValue);
                    PickupParticleController.Instance.SpawnPickupParticles(spawnPosition);
                    break;

				case PickupType.SoftCurrency:
                    AudioController.Play("PickupMoneyCollected");
                    Currency.instance.AddCurrencyPickup();
                    PickupParticleController.Instance.SpawnSoftCurrencyParticles(spawnPosition);
                    break;

				case PickupType.Bouncer:
                    AudioController.Play("SpringBoost");
                    Ball.Instance.DoBouncerJump();
                    PickupParticleController.Instance.SpawnBouncerParticles(spawnPosition);
                    break;

				// Reached for PickupType.Null, which gives nothing and only logs.
				default:
					Debug.Log("Picked up pickup! Type = " + pickupType.ToString());
					break;
			}
		}
	}
}
