/*
 * On Awake, moves a UI element to a new anchored x when its cohort membership for the named split
 * test equals testEnabled, keeping its y.
 */
using UnityEngine;

namespace Alrenix.Baseball
{
    public class MoveOnSplitTest : MonoBehaviour
    {
        public string splitTestToActivate;
        public float newXPosition;

        public bool testEnabled = true;

        void Awake()
        {
            Debug.Log("MoveOnSplitTest on transform " + transform.name + " for split test " + splitTestToActivate);
            // With testEnabled false, the move applies to users outside the cohort instead.
            if (SplitTestManager.IsInCohort(splitTestToActivate) == testEnabled)
            {
                GetComponent<RectTransform>().anchoredPosition = new Vector2(newXPosition, GetComponent<RectTransform>().anchoredPosition.y);
            }
        }
    }
}
