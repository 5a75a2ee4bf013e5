// Stand-in for UnityEngine.Video.VideoPlayer and VideoClip (Unity engine API). A player "plays" for its clip's length
// with time moving on with the frames, then raises loopPointReached. Nothing is decoded or shown.
// A URL source names a video file that is not here (missing art): it plays as a placeholder of a plain fixed length,
// UrlPlaceholderLength (5 s).
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);

        bool m_Prepared;
        bool m_Playing;
        bool m_Paused;
        double m_Time;
        string m_Url;
        VideoClip m_Clip;

        public event EventHandler prepareCompleted;
        public event EventHandler started;
        public event EventHandler loopPointReached;

        public VideoSource source { get; set; } = VideoSource.VideoClip;
        public string url
        {
            get { return m_Url; }
            set { m_Url = value; source = VideoSource.Url; m_Prepared = false; }
        }
        public RenderTexture targetTexture { get; set; }
        public bool isLooping { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float playbackSpeed { get; set; } = 1f;
        public bool isPrepared { get { return m_Prepared; } }
        public bool isPlaying { get { return m_Playing && !m_Paused; } }
        /// <summary>The length of the missing video a URL names.</summary>
        public const double UrlPlaceholderLength = 5.0;

        public double length
        {
            get
            {
                if (source == VideoSource.Url) return string.IsNullOrEmpty(m_Url) ? 0.0 : UrlPlaceholderLength;
                return m_Clip != null ? m_Clip.length : 0.0;
            }
        }

        public void Prepare()
        {
            if (m_Prepared) return;
            m_Prepared = true;
            EventHandler h = prepareCompleted;
            if (h != null) h(this);
        }
        public void Play()
        {
            Prepare();
            m_Playing = true;
            m_Paused = false;
            EventHandler h = started;
            if (h != null) h(this);
        }
        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_Time = 0.0;
            m_Prepared = false;
        }

        internal override void EngineAttached() { Engine.RegisterUpdatable(this); }
        internal override void EngineEnable()
        {
            if (playOnAwake && (m_Clip != null || !string.IsNullOrEmpty(m_Url))) Play();
        }
        internal override void EngineDisable() { Stop(); }
        internal override void EngineUpdate(float deltaTime, float unscaledDeltaTime)
        {
            if (!isPlaying) return;
            m_Time += deltaTime * playbackSpeed;
            if (m_Time >= length)
            {
                EventHandler h = loopPointReached;
                if (isLooping && length > 0.0) m_Time %= length;
                else
                {
                    m_Playing = false;
                    m_Time = 0.0;
                }
                if (h != null) h(this);
            }
        }
    }

    public sealed class VideoClip : Object
    {
        public double length { get; private set; }
    }

    public enum VideoSource
    {
        VideoClip = 0,
        Url = 1
    }
}
