/*
 * Restarts one serialized fade tween through static calls, either at once or after a delay. These
 * calls use the instance stored by the most recent Awake.
 */
using UnityEngine;
using DG.Tweening;

namespace Alrenix.Baseball
{
    public class FadeScreen : MonoBehaviour
    {
        private static FadeScreen instance;
        [SerializeField]
        private DOTweenAnimation fadeAnimation;

        void Awake()
        {
            instance = this;
        }

        private void DoFadeScreen()
        {
            fadeAnimation.DORestart();
        }

        public static void Fade()
        {
            instance.DoFadeScreen();
        }

        public static void FadeDelayed(float delay)
        {
            // Invoke finds DoFadeScreen by its name string, so renaming that method breaks delayed
            // fades.
            instance.Invoke("DoFadeScreen", delay);
        }
    }
}
