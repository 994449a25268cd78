/*
 * Starts and rewinds a tween on a pickup as the ball comes near or moves away. Each enabled
 * instance sits in the static anims list. DoUpdate does the distance check only on the frames that
 * match the instance's random phase, so each pickup does its check once every updateTick frames.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Alrenix.Baseball
{
    public class PickupAnimation : MonoBehaviour
    {
        public DG.Tweening.DOTweenAnimation dta;
        /// <summary>
        /// Shared by every instance: OnEnable adds to it and OnDisable removes from it, so it holds
        /// only the enabled ones.
        /// </summary>
        public static List<PickupAnimation> anims = new List<PickupAnimation>();
        private bool isAnimating;

        int frameOffset;
        int updateTick = 60;

        private void OnEnable()
        {
            anims.Add(this);
        }

        private void OnDisable()
        {
            anims.Remove(this);
        }

        private void Awake()
        {
            // A random phase from 0 to 59 spreads the checks across frames; each one matches the
            // modulo once every updateTick frames.
            frameOffset = UnityEngine.Random.Range(0, updateTick);
        }

        public void DoUpdate()
        {
            // With updateTick 60 and frameOffset 17, the check runs on frames 17, 77, 137 and so
            // on.
            if (Time.frameCount % updateTick == frameOffset)
            {
                PeriodicCheck();
            }
        }

        void PeriodicCheck()
        {
            // The two limits differ: the tween starts inside 125 units and rewinds only beyond
            // 150, so a ball hovering near one distance does not flip it every check.
            if (!isAnimating)
            {
                if (Vector3.Distance(transform.position, Ball.BallPosition) < 125f)
                {
                    isAnimating = true;
                    dta.DORestart();
                }
            }
            else
            {
                if (Vector3.Distance(transform.position, Ball.BallPosition) > 150f)
                {
                    isAnimating = false;
                    dta.DORewind();
                }
            }
        }
    }
}
