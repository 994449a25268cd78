// Stand-in for the particleAttractorMove script: pulls this object's live particles toward target.
using UnityEngine;

public class particleAttractorMove : MonoBehaviour
{
    public Transform target;
    public float speed = 5f;

    ParticleSystem ps;
    ParticleSystem.Particle[] particles = new ParticleSystem.Particle[0];

    void Start()
    {
        ps = GetComponent<ParticleSystem>();
    }

    void Update()
    {
        if (ps == null || target == null) return;
        if (particles.Length < ps.particleCount) particles = new ParticleSystem.Particle[ps.particleCount];
        int alive = ps.GetParticles(particles);
        float step = speed * Time.deltaTime;
        for (int n = 0; n < alive; n++)
            particles[n].position = Vector3.LerpUnclamped(particles[n].position, target.position, step);
        ps.SetParticles(particles, alive);
    }
}
