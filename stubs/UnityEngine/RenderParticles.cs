// Stand-in for Unity's ParticleSystem (with its main and trigger modules) and
// ParticleSystemRenderer. Particles are simulated lazily on the scaled clock whenever the system is read:
// emitted at emissionRate while playing (after startDelay, for duration unless looping) or by Emit, moved
// by their velocity and removed when their lifetime runs out. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }

    public class ParticleSystemRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position, velocity;
            public float remainingLifetime, startLifetime, startSize;
            public Color32 startColor;
        }

        [Serializable]
        public struct MinMaxCurve
        {
            /// <summary>
            /// Only a constant is held, so Unity's curve and random-between-values modes have no
            /// counterpart in this stub.
            /// </summary>
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        [Serializable]
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }

        /// <summary>Like Unity's modules: a handle whose setters write through to the system.</summary>
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }
            public MinMaxCurve startDelay { get { return ps.startDelay; } set { ps.startDelay = value; } }
            public MinMaxGradient startColor { get { return ps.startColor; } set { ps.startColor = value; } }
            public int maxParticles { get { return ps.maxParticles; } set { ps.maxParticles = value; } }
            public ParticleSystemSimulationSpace simulationSpace { get { return ps.simulationSpace; } set { ps.simulationSpace = value; } }
        }

        /// <summary>The colliders particles report hitting (nothing here reacts to them).</summary>
        public struct TriggerModule
        {
            readonly ParticleSystem ps;
            internal TriggerModule(ParticleSystem ps) { this.ps = ps; }
            public void SetCollider(int index, Component collider)
            {
                while (ps.triggerColliders.Count <= index) ps.triggerColliders.Add(null);
                ps.triggerColliders[index] = collider;
            }
        }

        // Settings, as in the inspector.
        public float duration = 5f;
        public bool loop = true;
        public MinMaxCurve startDelay = 0f, startLifetime = 5f, startSpeed = 5f, startSize = 1f, emissionRate = 10f;
        public MinMaxGradient startColor = Color.white;
        public int maxParticles = 1000;
        public ParticleSystemSimulationSpace simulationSpace = ParticleSystemSimulationSpace.Local;
        public bool enableEmission = true;
        List<Component> triggerColliders = new List<Component>();

        List<Particle> particles = new List<Particle>();
        bool playing, paused, emitOn;
        float elapsed, lastTick, emitDebt;

        public MainModule main => new MainModule(this);
        public TriggerModule trigger => new TriggerModule(this);

        public bool isPlaying { get { Tick(); return playing && (Emitting || particles.Count > 0); } }
        public bool isPaused { get { Tick(); return paused; } }
        public int particleCount { get { Tick(); return particles.Count; } }

        bool Emitting => emitOn && enableEmission && elapsed >= startDelay.constant && (loop || elapsed < startDelay.constant + duration);

        /// <summary>Brings the particles up to the current scaled time.</summary>
        void Tick()
        {
            float now = Time.time, dt = now - lastTick;
            lastTick = now;
            if (!playing || dt <= 0f) return;
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                Particle p = particles[i];
                p.remainingLifetime -= dt;
                p.position += p.velocity * dt;
                if (p.remainingLifetime <= 0f) particles.RemoveAt(i); else particles[i] = p;
            }
            float before = elapsed;
            elapsed += dt;
            if (emitOn && enableEmission && elapsed > startDelay.constant)
            {
                float from = Mathf.Max(before, startDelay.constant), to = loop ? elapsed : Mathf.Min(elapsed, startDelay.constant + duration);
                emitDebt += Mathf.Max(0f, to - from) * emissionRate.constant;
                int n = (int)emitDebt;
                emitDebt -= n;
                Spawn(n);
            }
        }

        void Spawn(int count)
        {
            bool world = simulationSpace == ParticleSystemSimulationSpace.World;
            for (int i = 0; i < count && particles.Count < maxParticles; i++)
                particles.Add(new Particle
                {
                    position = world ? transform.position : Vector3.zero,
                    velocity = (world ? transform.forward : Vector3.forward) * startSpeed.constant,
                    remainingLifetime = startLifetime.constant, startLifetime = startLifetime.constant,
                    startSize = startSize.constant, startColor = startColor.color
                });
        }

        IEnumerable<ParticleSystem> Systems(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
        }

        public void Play(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.Tick();
                if (!ps.paused && !(ps.playing && (ps.Emitting || ps.particles.Count > 0))) { ps.elapsed = 0f; ps.emitDebt = 0f; }
                ps.playing = ps.emitOn = true;
                ps.paused = false;
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (ParticleSystem ps in Systems(withChildren)) { ps.Tick(); if (ps.playing) { ps.playing = false; ps.paused = true; } }
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (ParticleSystem ps in Systems(withChildren))
            {
                ps.Tick();
                // Emission ends; live particles keep flying out their lifetime.
                ps.paused = ps.emitOn = false;
                ps.playing = ps.particles.Count > 0 && stopBehavior == ParticleSystemStopBehavior.StopEmitting;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) ps.particles.Clear();
            }
        }

        /// <summary>Emits count particles at once (at the system's position in world space).</summary>
        public void Emit(int count)
        {
            Tick();
            if (!playing && !paused) { playing = true; elapsed = 0f; }
            Spawn(count);
        }

        public int GetParticles(Particle[] buffer)
        {
            Tick();
            int n = Math.Min(buffer.Length, particles.Count);
            particles.CopyTo(0, buffer, 0, n);
            return n;
        }

        public void SetParticles(Particle[] buffer, int size)
        {
            particles = new List<Particle>();
            for (int i = 0; i < size && i < buffer.Length; i++) particles.Add(buffer[i]);
        }
    }
}
