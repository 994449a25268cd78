/*
 * Moves this root, which Awake makes the parent of every ChunksManager that has no parent,
 * backwards by whole multiples of step once the ball rises more than 2500 units above it.
 * World-space particle systems registered through AddParticleSystem are shifted by the same
 * offset, so their particles stay in place relative to the root. All of them share one particle
 * buffer sized for the largest system. Start reads Ball.Instance, and Reset returns both the root
 * and the ball to the origin.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Alrenix.Baseball
{
    /// <summary>
    /// Shifts the chunk root back towards the scene origin
    /// once the ball has travelled far. When distances are
    /// high, the float imprecision becomes an issue and it
    /// makes the display flicker. World space particles are
    /// shifted by the same offset.
    /// </summary>
    public class DistanceScaler : MonoBehaviour
    {
        public static DistanceScaler Instance;
        public int step = 10000;
        Transform targetTransform;

        ParticleSystem.Particle[] parts = null;
        List<ParticleSystem> particleSystems = null;

        void Awake()
        {
            Instance = this;
            // find and reparent all chunks if not already one level deeper
            ChunksManager[] managers = GameObject.FindObjectsOfType<ChunksManager>();
            for (int i = 0; i < managers.Length; ++i)
            {
                if (managers[i].transform.parent == null)
                    managers[i].transform.SetParent(transform, true);
            }
        }

        void Start()
        {
            targetTransform = Ball.Instance.transform;
        }

        void Update()
        {
            float heightAboveRoot = Ball.Instance.transform.position.y - transform.position.y;
            if (heightAboveRoot > 2500)
            {
                // z snaps down to a multiple of step: with step 10000, a ball at z 23500 gives
                // 20000.
                int z = Mathf.FloorToInt(Ball.Instance.transform.position.z / step) * step;
                // The 2500-unit margin is kept: a ball at y 12600 gives 10000, and one at y 3000
                // gives 0.
                int y = Mathf.FloorToInt((Ball.Instance.transform.position.y - 2500) / step) * step;
                // Negative z is clamped, so the root is never moved forwards.
                if (z < 0) z = 0;
                // Nothing moves until at least one offset reaches a full step.
                if ((z != 0 || y != 0))
                {
                    transform.Translate(0, -y, -z);
                    Vector3 posDiff = new Vector3(0, -y, -z);
                    if (particleSystems != null)
                    {
                        foreach (ParticleSystem ps in particleSystems)
                        {
                            // The state is read before pausing, so only systems that were playing
                            // are restarted.
                            bool isPaused = ps.isPaused;
                            bool isPlaying = ps.isPlaying;
                            if (!isPaused)
                                ps.Pause();

                            // parts holds the largest maxParticles of any registered system, so
                            // every system's particles fit.
                            int len = ps.GetParticles(parts);
                            for (int i = 0; i < len; ++i)
                                parts[i].position += posDiff;
                            ps.SetParticles(parts, len);

                            if (isPlaying)
                                ps.Play();
                        }
                    }
                }
            }
        }

        public void AddParticleSystem(ParticleSystem ps)
        {
            // Systems that have no capacity or do not simulate in world space are not tracked.
            if (ps.main.maxParticles <= 0)  return;
            if (ps.main.simulationSpace != ParticleSystemSimulationSpace.World)  return;
            if (particleSystems == null)
            {
                particleSystems = new List<ParticleSystem>();
            }
            particleSystems.Add(ps);
            int maxParticles = ps.main.maxParticles;
            if (parts == null || parts.Length < maxParticles)
                parts = new ParticleSystem.Particle[maxParticles];
        }

        public void Reset()
        {
            transform.position = Vector3.zero;
            // targetTransform is assigned in Start, so Reset depends on Start having run.
            targetTransform.position = Vector3.zero;
        }
    }
}
