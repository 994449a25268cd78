/*
 * Turns a hit by a fast, burning ball into an explosion, and can undo that later. TryDestroy
 * checks the ball. DestroyObject then puts the target's mesh and material on a spawned explosion
 * object, explodes it, sends what Explode returns drifting with the ball's velocity, and disables
 * the target. Lists of hit targets and spawned explosions let Reset reactivate the targets and
 * destroy the explosions. Registered destructibles are switched on or off together, and one shared
 * particle system is moved to each new explosion.
 */
using System.Collections.Generic;
using Alrenix.Baseball;
using UnityEngine;

public class DestructionManager : MonoBehaviour
{
    public static DestructionManager Instance;

    [SerializeField] private GameObject explosionPrefab;
    [SerializeField] private ParticleSystem explosionParticles;

    /// <summary>
    /// Filled only by DestroyObject and emptied only by Reset.
    /// </summary>
    private List<GameObject> hitObjects = new List<GameObject>();
    private List<GameObject> spawnedExplosions = new List<GameObject>();

    private List<Destructible> destructableObjects = new List<Destructible>();

    private void Awake()
    {
        Instance = this;
    }

    public bool TryDestroy(Destructible destructible, GameObject ball)
    {
        var velocity = ball.GetComponent<Rigidbody>().velocity;

        Debug.Log("Destructible: Ball velocity - " + velocity.magnitude + " (threshold: "
                  + GameSettings.DestructionSettings.minimumBallVelocity + ")");
        // Both conditions must hold, and the speed test is strict, so a ball moving at exactly the
        // threshold destroys nothing.
        if (Ball.Instance.isOnFire &&
            velocity.magnitude > GameSettings.DestructionSettings.minimumBallVelocity)
        {
            DestroyObject(destructible, velocity);
            return true;
        }

        return false;
    }

    public void EnableDestruction()
    {
        for (var i = 0; i < destructableObjects.Count; i++)
        {
            destructableObjects[i].EnableDestruction();
        }
    }
    
    public void DisableDestruction()
    {
        for (var i=0; i < destructableObjects.Count; i++)
        {
            destructableObjects[i].DisableDestruction();
        }
    }

    public void RegisterDestructible(Destructible destructible)
    {
        destructableObjects.Add(destructible);
    }
    

    public void DeregisterDestructible(Destructible destructible)
    {
        destructableObjects.Remove(destructible);
    }
    
    public void Reset()
    {
        foreach (var o in hitObjects)
        {
            o.SetActive(true);
        }

        foreach (var exp in spawnedExplosions)
        {
            Destroy(exp);
        }
        
        hitObjects.Clear();
        spawnedExplosions.Clear();
    }
    
    private void DestroyObject(Destructible destructible, Vector3 velocity)
    {
        AudioController.Play("CarDestroyed");
        var obj = destructible.gameObject;
        var exp = Instantiate(explosionPrefab, obj.transform.position, obj.transform.rotation);
        spawnedExplosions.Add(exp);
        hitObjects.Add(obj);
        var meshExploder = exp.GetComponent<MeshExploder>();
        var meshRenderer = exp.GetComponent<MeshRenderer>();
        var meshFilter = exp.GetComponent<MeshFilter>();
        // The explosion object takes the target's own mesh and material so its result looks like
        // the target. Its own renderer is then hidden before Explode runs.
        meshFilter.mesh = obj.GetComponent<MeshFilter>().mesh;
        meshRenderer.material = obj.GetComponent<MeshRenderer>().material;
        meshRenderer.enabled = false;
        meshExploder.SetupMeshExploder();
        var exploded = meshExploder.Explode();
        var move = exploded.AddComponent<MoveExplodingObject>();
        // The new mover copies its tuning from the MoveExplodingObject on the spawned explosion,
        // and gets the ball's velocity.
        move.SetDataAndMove(exp.GetComponent<MoveExplodingObject>(), velocity);
        destructible.Disable();
    }

    public void SpawnExplosionParticles(Vector3 position)
    {
        explosionParticles.transform.position = position;
        // Calling Stop before Play restarts the shared system at the new position, even if an
        // earlier explosion is still playing.
        explosionParticles.Stop();
        explosionParticles.Play();
    }

    public void MoveExplosionParticles(Vector3 position)
    {
        explosionParticles.transform.position = position;
    }
}
