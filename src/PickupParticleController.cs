/*
 * Drives one shared passive particle system for all pickups: other code registers pickup
 * transforms, and a repeating timer moves the system to each registered position in turn and emits
 * there. Separate one-shot systems are moved and restarted for currency pickups and bouncers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PickupParticleController : MonoBehaviour {
    [SerializeField]
    public ParticleSystem passiveParticles;
    [SerializeField]
    ParticleSystem hardCurrencyPickupParticles;
    [SerializeField]
    ParticleSystem softCurrencyParticles;
    [SerializeField]
    ParticleSystem bouncerParticles;
    [SerializeField]
    Transform particleDestroyer;

    List<Transform> passivePositions = new List<Transform>();

    public static PickupParticleController Instance;

    void Awake()
    {
        // A later copy destroys its own GameObject and returns before the timer is set up, so only
        // the first instance emits.
        if (Instance != null)
        {
            DestroyImmediate(gameObject);
            return;
        }
        Instance = this;
        InvokeRepeating("EmitPassiveParticles", 2f / 3f, 2f / 3f);
    }

    public void RegisterPassiveParticles(Transform pickup)
    {
        passivePositions.Add(pickup);
    }

    public void ReleasePassiveParticles(Transform pickup)
    {
        passivePositions.Remove(pickup);
        if(particleDestroyer!=null)
        {
            particleDestroyer.position = pickup.position;
        }
    }

    public void SpawnPickupParticles(Vector3 position)
    {
         hardCurrencyPickupParticles.transform.position = position;
        // Stopping before Play restarts the burst even while the previous one is still playing.
        hardCurrencyPickupParticles.Stop();
        hardCurrencyPickupParticles.Play();
    }

    public void SpawnSoftCurrencyParticles(Vector3 position)
    {
        softCurrencyParticles.transform.position = position;
        softCurrencyParticles.Stop();
        softCurrencyParticles.Play();
    }

    public void SpawnBouncerParticles(Vector3 position)
    {
        bouncerParticles.transform.position = position;
        bouncerParticles.Stop();
        bouncerParticles.Play();
    }


    void EmitPassiveParticles()
    {
        EmitPassiveParticles(1);
    }

    void EmitPassiveParticles(int amount = 1)
    {
        for (int i = 0; i < passivePositions.Count; i++)
        {
            // The system is moved before each Emit, so three registered pickups give three
            // one-particle bursts per tick, one at each pickup.
            passiveParticles.transform.position = passivePositions[i].position;
            passiveParticles.Emit(amount);
        }
    }

    IEnumerator DelayedSpawn(Vector3 position, float delay)
    {
        yield return new WaitForSeconds(delay);
    }
}
