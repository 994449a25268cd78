/*
 * Drives the daily challenge manager by hand in the editor. Keyed messages send stat updates with
 * a random amount, an optional coroutine updates every stat every two seconds, and inspector
 * buttons initialize, save, collect and log. UpdateStat does nothing until
 * InitializeDailyChallengeManager has run, so initialization must come first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace DailyChallenges
{
    public class DailyChallengeTester : MonoBehaviour
    {
        public List<MessageTest> messages;
        public bool automaticallyTestChallenges = false;

        private void Update()
        {
            foreach (var m in messages)
            {
                if (Input.GetKeyDown(m.keycode))
                {
                    Debug.Log("Updating stat:" + m.statType);

                    if (m.hasSecondValue)
                    {
                        
                        // Random.Range with int arguments excludes the upper bound, so the amount
                        // is 1 to 9.
                        DailyChallengeManager.UpdateStat(m.statType, UnityEngine.Random.Range(1, 10), m.secondValue);
                    }
                    else
                    {
                        DailyChallengeManager.UpdateStat(m.statType, UnityEngine.Random.Range(1, 10), 0);
                    }
                }
            }
            
        }

        private void Start()
        {
            if(automaticallyTestChallenges)
                StartCoroutine(TestChallenges());
        }

        private IEnumerator TestChallenges()
        {
            while (true)
            {
                foreach (StatOptions value in Enum.GetValues(typeof(StatOptions)))
                {
                    // The second value is also random from 1 to 9, so a challenge with a second
                    // value advances only when it happens to match.
                    DailyChallengeManager.UpdateStat(value, UnityEngine.Random.Range(1, 10), UnityEngine.Random.Range(1, 10));
                }

                yield return new WaitForSeconds(2);
            }
            
        }


        [Button(ButtonSizes.Small)]
        public void InitializeDailyChallengeData()
        {
            DailyChallengeManager.InitializeDailyChallengeManager();
        }
        
        [Button(ButtonSizes.Small)]
        public void SaveDailyChallengeData()
        {
            DailyChallengeManager.SaveChallengeData();
        }
        
        /// <summary>
        /// ShowIf calls ChallengesToCollect, so the button appears only while some completed
        /// challenge is still uncollected.
        /// </summary>
        [Button(ButtonSizes.Small)]
        [ShowIf("ChallengesToCollect", true)]
        public void CollectCompletedChallenges()
        {
            // CollectDailyChallenge returns early for slots that are out of range, not completed
            // or already collected, so those slots are simply passed over.
            for (int i = 0; i < ChallengeData.Instance.AmountOfDailyChallenges; i++)
            {
                DailyChallengeManager.CollectDailyChallenge(i);
            }
            
        }

        [Button(ButtonSizes.Small)]
        public void LogChallengeInfo()
        {
            DailyChallengeManager.DebugPrintActiveChallenges();
        }
        
        private bool ChallengesToCollect()
        {
            return DailyChallengeManager.ChallengesCompleted();
        }
    }

    [Serializable]
    public class MessageTest
    {
        public KeyCode keycode;
        public StatOptions statType;
        public bool hasSecondValue = false;
        [ShowIf("hasSecondValue", true)]
        public int secondValue;
    }
}
