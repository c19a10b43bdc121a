// Stand-in for UnityEngine.ParticleSystem and its MainModule, MinMaxCurve and Particle (Unity engine particles), written for this project's callers.
using System;

namespace UnityEngine
{
    // No particles are emitted: the system only keeps its play state, its time and the particles a caller sets.
    public class ParticleSystem : Component
    {
        /// <summary>
        /// Holds only a constant in this stub, whereas Unity's curve can also be a curve or a
        /// random range between two constants or curves.
        /// </summary>
        public struct MinMaxCurve
        {
            public float constant;
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve(constant);
        }

        /// <summary>
        /// Carries only position and rotation, where Unity's particle also has velocity, size,
        /// colour, lifetime and more.
        /// </summary>
        public struct Particle
        {
            public Vector3 position { get; set; }
            public float rotation { get; set; }
        }

        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }

            public float duration { get => ps.duration; set => ps.duration = value; }
            public bool loop { get => ps.loop; set => ps.loop = value; }
            public bool playOnAwake { get => ps.playOnAwake; set => ps.playOnAwake = value; }
            public bool prewarm { get => ps.prewarm; set => ps.prewarm = value; }
            public float simulationSpeed { get => ps.simulationSpeed; set => ps.simulationSpeed = value; }
            public MinMaxCurve startRotation { get => ps.startRotation; set => ps.startRotation = value; }
        }

        internal float duration = 5f;
        internal bool loop = true;
        internal bool playOnAwake = true;
        internal bool prewarm;
        internal float simulationSpeed = 1f;
        internal MinMaxCurve startRotation;
        bool playing, paused;
        Particle[] particles = new Particle[0];

        public MainModule main => new MainModule(this);
        public bool isPlaying => playing && !paused;
        public bool isPaused => paused;
        public float time { get; set; }
        public int particleCount => particles.Length;

        void Each(bool withChildren, Action<ParticleSystem> act)
        {
            if (withChildren) foreach (var ps in GetComponentsInChildren<ParticleSystem>(true)) act(ps);
            else act(this);
        }

        public void Play(bool withChildren = true) => Each(withChildren, ps => { ps.playing = true; ps.paused = false; });
        public void Pause(bool withChildren = true) => Each(withChildren, ps => { if (ps.playing) ps.paused = true; });
        public void Stop(bool withChildren = true) => Each(withChildren, ps => { ps.playing = ps.paused = false; ps.time = 0f; });
        public void Clear(bool withChildren = true) => Each(withChildren, ps => ps.particles = new Particle[0]);

        // Runs the clock forward by t (from the start when restart) and leaves the system paused there.
        public void Simulate(float t, bool withChildren = true, bool restart = true) => Each(withChildren, ps =>
        {
            if (restart) { ps.time = 0f; ps.particles = new Particle[0]; }
            ps.playing = ps.paused = true;
            ps.Advance(t);
        });

        public int GetParticles(Particle[] buffer)
        {
            int n = Math.Min(buffer.Length, particles.Length);
            Array.Copy(particles, buffer, n);
            return n;
        }

        public void SetParticles(Particle[] buffer, int size)
        {
            particles = new Particle[Math.Min(size, buffer.Length)];
            Array.Copy(buffer, particles, particles.Length);
        }

        void Advance(float dt)
        {
            time += dt;
            if (time < duration) return;
            if (loop && duration > 0f) time %= duration;
            else { time = duration; playing = paused = false; }
        }

        void OnEnable() { if (playOnAwake) Play(false); }

        void Update() { if (playing && !paused) Advance(Time.deltaTime * simulationSpeed); }
    }
}
