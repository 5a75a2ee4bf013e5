// Stand-in for UnityEngine.AudioSource and AudioListener (Unity engine API): a source "plays" for its clip's length
// (time moves on with the frames, scaled by pitch); no sound is made: the Speakers hook is told what starts.
using UnityEngine.Audio;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        bool m_Playing;
        bool m_Paused;
        float m_Time;
        float m_Delay;

        public AudioClip clip { get; set; }
        float m_Volume = 1f;

        /// <summary>Clamped to 0..1, as Unity's.</summary>
        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = value < 0f ? 0f : value > 1f ? 1f : value; }
        }
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float spread { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public AudioRolloffMode rolloffMode { get; set; }
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        public bool isPlaying { get { return m_Playing && !m_Paused; } }
        public float time
        {
            get { return m_Time; }
            set { m_Time = value < 0f ? 0f : value; }
        }

        /// <summary>The speakers: told of each source that starts playing (the Player prints it).</summary>
        public static System.Action<AudioSource> Speakers;

        /// <summary>
        /// This starts even with no clip, unlike Unity, where a source with no clip does not play;
        /// here isPlaying is true until the next engine update finds a length of zero and stops it.
        /// </summary>
        public void Play()
        {
            m_Playing = true;
            m_Paused = false;
            m_Time = 0f;
            m_Delay = 0f;
            if (Speakers != null) Speakers(this);
        }
        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Time = 0f;
        }
        public void Pause() { if (m_Playing) m_Paused = true; }
        public void UnPause() { m_Paused = false; }

        internal override void EngineAttached() { Engine.RegisterUpdatable(this); }
        internal override void EngineEnable()
        {
            if (playOnAwake && clip != null) Play();
        }
        internal override void EngineDisable() { Stop(); }

        internal override void EngineUpdate(float deltaTime, float unscaledDeltaTime)
        {
            if (!m_Playing || m_Paused || AudioListener.pause) return;
            float dt = unscaledDeltaTime;
            if (m_Delay > 0f)
            {
                float used = System.Math.Min(m_Delay, dt);
                m_Delay -= used;
                dt -= used;
            }
            m_Time += dt * System.Math.Abs(pitch);
            float length = clip != null ? clip.length : 0f;
            if (m_Time >= length)
            {
                if (loop && length > 0f) m_Time %= length;
                else Stop();
            }
        }
    }

    public enum AudioRolloffMode
    {
        Logarithmic = 0,
        Linear = 1,
        Custom = 2
    }

    public sealed class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
    }
}
