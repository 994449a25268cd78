using UnityEngine;

namespace Alrenix.Baseball
{
    /// <summary>
    /// First-run hint: shown until the player's first hit launches the ball, then saved as done.
    /// </summary>
    public class TutorialController : MonoBehaviour
    {
        public static TutorialController instance;
        public GameObject hint;

        private const string doneKey = "TutorialDone";
        private bool isActive;

        private void Awake()
        {
            instance = this;
            isActive = PlayerPrefs.GetInt(doneKey, 0) == 0;
            if (hint)
            {
                hint.SetActive(isActive);
            }
        }

        private void Update()
        {
            // The ball is active from the launch of the first hit until it stops.
            if (isActive && Ball.Instance && Ball.Instance.isActive)
            {
                isActive = false;
                PlayerPrefs.SetInt(doneKey, 1);
                if (hint)
                {
                    hint.SetActive(false);
                }
            }
        }

        public bool TutorialIsActive()
        {
            return isActive;
        }
    }
}
