using UnityEngine;

/// <summary>
/// Predicts a rigidbody's flight the way the physics steps it, without touching the body.
/// </summary>
public static class RigidbodyExtension
{
    /// <summary>
    /// Returns stepCount positions, one every stepSize physics steps (50 steps of 0.02 s = one
    /// second). addedSpeed is a velocity change; addedForce is a force applied as AddForce does,
    /// over one physics step. No ground: the path keeps falling below y = 0.
    /// </summary>
    public static Vector3[] CalculateMovement(this Rigidbody rigidbody, int stepCount, float stepSize, Vector3 addedSpeed, Vector3 addedForce)
    {
        float dt = Time.fixedDeltaTime;
        Vector3 velocity = rigidbody.velocity + addedSpeed + addedForce / (rigidbody.mass > 0f ? rigidbody.mass : 1f) * dt;
        Vector3 position = rigidbody.position;
        Vector3 gravity = rigidbody.useGravity ? Physics.gravity : Vector3.zero;
        // Linear drag, as the physics step and PickupManager's prediction apply it.
        float damping = Mathf.Max(0f, 1f - rigidbody.drag * dt);
        int substeps = Mathf.Max(1, Mathf.RoundToInt(stepSize));

        Vector3[] positions = new Vector3[stepCount];
        for (int i = 0; i < stepCount; i++)
        {
            for (int j = 0; j < substeps; j++)
            {
                velocity += gravity * dt;
                velocity *= damping;
                position += velocity * dt;
            }
            positions[i] = position;
        }
        return positions;
    }
}
