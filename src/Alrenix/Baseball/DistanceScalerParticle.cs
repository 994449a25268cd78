/*
 * Registers this object's ParticleSystem with DistanceScaler, so its particles shift with the
 * root.
 */
using UnityEngine;

namespace Alrenix.Baseball
{
    public class DistanceScalerParticle : MonoBehaviour
    {
        void Start()
        {
            DistanceScaler.Instance.AddParticleSystem(GetComponent<ParticleSystem>());
        }
    }
}
