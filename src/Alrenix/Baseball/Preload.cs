/*
 * Loads the scene after this one in build order: at once on devices outside the ImprovedChunks
 * split-test cohort, otherwise only after chunk and character loading have both finished, while a
 * slider shows chunk load progress every frame.
 */
using Sirenix.OdinInspector;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Alrenix.Baseball
{
    public class Preload : MonoBehaviour
    {
        public Slider displayProgress;

        bool instantLoad = false;

        void Awake()
        {
            // Do not wait when not in test group
            if (!SplitTestManager.IsInCohort("ImprovedChunks"))
            {
                // LoadScene only takes effect after the current frame, so Start still runs; this
                // flag stops Start from beginning a second load.
                instantLoad = true;
                SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
            }
        }

        void Start()
        {
            if (!instantLoad)
                StartCoroutine(SceneLoadRoutine());
        }

        private void Update()
        {
            displayProgress.value = ChunksManager.Instance.LoadProgress;
        }

        IEnumerator SceneLoadRoutine()
        {
            yield return new WaitUntil(() => ChunksManager.Instance.Loaded && CharacterLoader.Instance.LoadFinished == true);
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }
    }
}
