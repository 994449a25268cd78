/*
 * Moves an exploded object horizontally for a set time, slowing it each frame by a drag factor.
 * SetDataAndMove copies tuning from a template component, zeroes vertical velocity, starts the
 * movement coroutine and spawns the shared explosion particles. The most recently set-up instance
 * takes the static id, so only that instance keeps the particles following it.
 */
using System.Collections;
using UnityEngine;

public class MoveExplodingObject : MonoBehaviour
{
    [SerializeField] private float _velocityPercentage;
    [SerializeField] private float _drag;
    private float _moveTime = 5f;

    private Vector3 velocity;
    private int objectID;

    public float velocityPercentage
    {
        get => _velocityPercentage;
        set => _velocityPercentage = value;
    }

    public float drag
    {
        get => _drag;
        set => _drag = value;
    }

    public float moveTime
    {
        get => _moveTime;
        set => _moveTime = value;
    }
    
    public void SetDataAndMove(MoveExplodingObject original, Vector3 velocity)
    {
        objectID = gameObject.GetInstanceID();
        takenID = objectID;
        velocityPercentage = original.velocityPercentage;
        drag = original.drag;
        moveTime = original.moveTime;

        this.velocity = velocity;
        this.velocity.y = 0;
        
        StartCoroutine(MoveObject());
        DestructionManager.Instance.SpawnExplosionParticles(transform.position);
    }

    private static int takenID = 0;
    IEnumerator MoveObject()
    {   
        float moveTimer = 0;
        while (moveTimer < moveTime)
        {
            moveTimer += Time.deltaTime;

            //Move the thing
            velocity = velocity * (1f - Time.deltaTime * drag);
            // The line above scales velocity by 1 - deltaTime * drag each frame. With drag 2 and
            // 0.02 s frames, it keeps 96% of its speed per frame.
            transform.position += velocity * velocityPercentage * Time.deltaTime;

            if (takenID == objectID)
            {
                DestructionManager.Instance.MoveExplosionParticles(transform.position);
            }


            yield return null;
        }

        yield break;
    }
}
