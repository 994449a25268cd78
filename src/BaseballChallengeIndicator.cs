using DailyChallenges;
using UnityEngine;

/// <summary>
/// Toggles an indicator object when any challenge is completed and waiting.
/// </summary>
public class BaseballChallengeIndicator : MonoBehaviour
{
    public GameObject Indicator;
    public static BaseballChallengeIndicator Instance;

    private void Awake()
    {
        // Last instance to wake becomes the static Instance.
        Instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        //Listen to this event in case values require updating
        DailyChallengePrompt.Instance.UpdateChallengeIndicators.AddListener(CheckChallenges);
        // Relies on DailyChallengePrompt.Instance already being set when Start runs.
        DailyChallengePrompt.Instance.DisableChallengeIndicators.AddListener(DisableIndicator);
        // Also refreshes whenever a challenge completes, not only when the prompt asks.
        DailyChallengeManager.AddOnChallengeCompleteListener(CheckChallenges);

    }

    private void OnDestroy()
    {
        // The challenge event is static and outlives this object, so the listeners go with it.
        DailyChallengeManager.RemoveOnChallengeCompleteListener(CheckChallenges);
        if (DailyChallengePrompt.Instance)
        {
            DailyChallengePrompt.Instance.UpdateChallengeIndicators.RemoveListener(CheckChallenges);
            DailyChallengePrompt.Instance.DisableChallengeIndicators.RemoveListener(DisableIndicator);
        }
    }

    public void CheckChallenges()
    {
        Indicator.SetActive(DailyChallengeManager.ChallengesCompleted());
    }

    public void DisableIndicator()
    {
        Indicator.SetActive(false);
    }


}
