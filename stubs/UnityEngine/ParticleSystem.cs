// Stand-in for UnityEngine.ParticleSystem (Unity engine API); keeps the play state and the module settings the code
// touches. No particles are simulated.
namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        bool m_Playing;
        bool m_Paused;
        float m_Time;
        internal bool m_EmissionEnabled = true;

        public bool isPlaying { get { return m_Playing && !m_Paused; } }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            m_Playing = true;
            m_Paused = false;
            if (withChildren) foreach (ParticleSystem ps in Children()) ps.Play(false);
        }
        public void Pause() { Pause(true); }
        public void Pause(bool withChildren)
        {
            if (m_Playing) m_Paused = true;
            if (withChildren) foreach (ParticleSystem ps in Children()) ps.Pause(false);
        }
        public void Clear() { Clear(true); }
        /// <summary>
        /// Unity's Clear removes the live particles; with no particles simulated here, it only
        /// zeroes the internal time counter, and the play and pause state are left as they were.
        /// </summary>
        public void Clear(bool withChildren)
        {
            m_Time = 0f;
            if (withChildren) foreach (ParticleSystem ps in Children()) ps.Clear(false);
        }

        ParticleSystem[] Children()
        {
            System.Collections.Generic.List<ParticleSystem> list = new System.Collections.Generic.List<ParticleSystem>();
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true))
            {
                if (ps != this) list.Add(ps);
            }
            return list.ToArray();
        }

        internal override void EngineAttached() { Engine.RegisterUpdatable(this); }
        internal override void EngineUpdate(float deltaTime, float unscaledDeltaTime)
        {
            if (isPlaying) m_Time += deltaTime;
        }

        /// <summary>A handle on the system's emission settings; writes go through to the system, like Unity's module structs.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }
            public bool enabled
            {
                get { return m_System.m_EmissionEnabled; }
                set { m_System.m_EmissionEnabled = value; }
            }
        }
    }
}
