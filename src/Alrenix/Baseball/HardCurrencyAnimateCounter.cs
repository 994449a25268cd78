using System.Collections;
using UnityEngine;

namespace Alrenix.Baseball
{
    /// <summary>
    /// The gem fly-in: a gem icon flies from a collected pickup on screen to the gem counter.
    /// </summary>
    public class HardCurrencyAnimateCounter : MonoBehaviour
    {
        public static HardCurrencyAnimateCounter Instance;

        public GameObject animatorPrefab;
        public RectTransform target;
        public float duration = 0.6f;

        private void Awake()
        {
            Instance = this;
        }

        public void SpawnAnimator(Vector3 worldPosition)
        {
            GameObject gem = Instantiate(animatorPrefab, transform);
            gem.SetActive(true);
            StartCoroutine(FlyIn(gem.transform, Camera.main.WorldToScreenPoint(worldPosition)));
        }

        /// <summary>
        /// Unscaled, so slow motion and speed-up do not change the flight.
        /// </summary>
        private IEnumerator FlyIn(Transform gem, Vector3 start)
        {
            float time = 0f;
            while (time < duration)
            {
                time += Time.unscaledDeltaTime;
                gem.position = Vector3.Lerp(start, target.position, time / duration);
                yield return null;
            }
            Destroy(gem.gameObject);
        }
    }
}
