/*
 * Places a world-space distance label along the run: one instance registers as the current marker
 * and another as the best marker through static fields set in Awake. SetPosition moves it to a
 * given z, then briefly toggles the object in a coroutine; SetValue fills the text, and Animate
 * reports how long its child tweens run.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Alrenix.Baseball
{
    public class DistanceIndicator : MonoBehaviour
    {
        public enum IndicatorType
        {
            CurrentIndicator = 1,
            BestIndicator = 2
        }

        public static DistanceIndicator CurrentIndicator = null;
        public static DistanceIndicator BestIndicator = null;
        public IndicatorType indicatorType;
        public DOTweenAnimation indicatorMeshAnimation;
        public TextMeshPro DistanceText;

        void Awake()
        {
            if (indicatorType == IndicatorType.BestIndicator)
                BestIndicator = this;
            else if (indicatorType == IndicatorType.CurrentIndicator)
                CurrentIndicator = this;
        }

        public float Animate()
        {
            float max = 0;
            foreach (DOTweenAnimation anim in GetComponentsInChildren<DOTweenAnimation>())
                max = Mathf.Max(max, anim.delay + anim.duration);
            // The latest end time among child tweens plus the run end delay; tweens ending at 0.5
            // s and 1.2 s with a 0.3 s delay give 1.5 s.
            return max + GameSettings.GeneralSettings.RunEndDelay;
        }

        public void SetPosition(float distance, float y = float.MinValue)
        {
            // float.MinValue means no height was given, so the ball's current height is used.
            if (y == float.MinValue)
                y = Ball.Instance.transform.position.y;
            transform.position = new Vector3(13.98f, y, distance);
            // The coroutine runs on DistanceManager because ReEnable deactivates this object, and
            // a deactivated object stops its own coroutines.
            DistanceManager.Instance.StartCoroutine(ReEnable());
        }

        private IEnumerator ReEnable()
        {
            gameObject.SetActive(false);
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            gameObject.SetActive(true);
            yield return new WaitForEndOfFrame();
            Vector3 pos = transform.position;
            // The x offset is applied only after the object is active again, using where the ball
            // is by then.
            pos.x =  Ball.Instance.transform.position.x + 1.5f;
            transform.position = pos;
        }

        public void SetValue(float distance)
        {
            DistanceText.text = distance.ToString("N0") + Settings.distanceSuffix;
        }
    }
}
