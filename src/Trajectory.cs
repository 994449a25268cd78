/*
 * Speeds up game time so that a simulated rigidbody path reaches a chosen step within a target
 * duration. ScaleTimeToSpeed simulates the positions, picks a step from their heights and sets
 * Time.timeScale from it; Reset restores normal speed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Trajectory : MonoBehaviour
{
    private const float TIMESTEP = 50;
    [SerializeField] private int stepCount = 75;

    public float TimeMultiplier { get; private set; }

    private void Start()
    {
        this.TimeMultiplier = 1;
    }

    public void ScaleTimeToSpeed(Rigidbody rigidbody, Vector3 force, int targetDuration)
    {
        Vector3[] locations = RigidbodyExtension.CalculateMovement(
            rigidbody, this.stepCount, TIMESTEP, Vector3.zero, force
        );

        int stepIndex = 0;
        Vector3 minBouncePosition = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);

        int localStepIndex = 0;

        foreach (Vector3 position in locations)
        {
            // Counting starts at 1, so stepIndex stays 0 only when no position was picked.
            ++localStepIndex;
            if (Mathf.Abs(position.y) < minBouncePosition.y)
            {
                minBouncePosition = position;
                stepIndex = localStepIndex;
            }
        }

        // With 150 steps and a target of 50 the multiplier is 3; with 30 steps, 0.6 is clamped to
        // 1, so time is never slowed.
        this.TimeMultiplier = Mathf.Max(1, stepIndex / (float)targetDuration);
        Time.timeScale = this.TimeMultiplier;

        Debug.Log($"It's (est.) going to take {stepIndex} seconds to reach {minBouncePosition}");
        Debug.Log($"Adjusting timeScale to {this.TimeMultiplier} to hit target in {targetDuration} seconds.");
    }

    public void Reset()
    {
        this.TimeMultiplier = 1;
        Time.timeScale = 1;
    }
}
