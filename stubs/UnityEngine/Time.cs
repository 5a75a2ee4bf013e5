// Stand-in for UnityEngine.Time (Unity engine API); advanced by PlayerLoop.RunFrame by a fixed step per frame, honouring timeScale.
namespace UnityEngine
{
    public static class Time
    {
        internal static float s_FrameStep = 1f / 60f;
        static float s_TimeScale = 1f;
        static float s_Time;
        static float s_UnscaledTime;
        static float s_DeltaTime;
        static float s_UnscaledDeltaTime;
        static float s_FixedTime;
        static float s_FixedDeltaTime = 0.02f;
        static float s_LevelLoadTime;
        static int s_FrameCount;
        internal static bool s_InFixedStep;

        public static float time { get { return s_InFixedStep ? s_FixedTime : s_Time; } }
        public static float unscaledTime { get { return s_UnscaledTime; } }
        public static float deltaTime { get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; } }
        public static float unscaledDeltaTime { get { return s_UnscaledDeltaTime; } }
        public static float fixedDeltaTime { get { return s_FixedDeltaTime; } set { s_FixedDeltaTime = value > 0f ? value : 0.0001f; } }
        /// <summary>Simulated real time: advances by the frame step whatever the timeScale.</summary>
        public static float realtimeSinceStartup { get { return s_UnscaledTime; } }
        public static int frameCount { get { return s_FrameCount; } }
        public static float timeScale
        {
            get { return s_TimeScale; }
            set
            {
                // Only a negative value is refused here; Unity also refuses a value above 100, as
                // this message says, while this stub stores it.
                if (value < 0f) { Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100."); return; }
                s_TimeScale = value;
            }
        }

        internal static void BeginFrame()
        {
            s_FrameCount++;
            s_UnscaledDeltaTime = s_FrameStep;
            s_DeltaTime = s_FrameStep * s_TimeScale;
            s_UnscaledTime += s_UnscaledDeltaTime;
            s_Time += s_DeltaTime;
        }

        /// <summary>Moves fixed time one step on if it lags behind time; true when a FixedUpdate step is due.</summary>
        internal static bool NextFixedStep()
        {
            if (s_TimeScale <= 0f) return false;
            if (s_FixedTime + s_FixedDeltaTime > s_Time + 1E-5f) return false;
            s_FixedTime += s_FixedDeltaTime;
            return true;
        }

        internal static void LevelLoaded() { s_LevelLoadTime = s_Time; }

        internal static void Reset()
        {
            s_TimeScale = 1f;
            s_Time = 0f;
            s_UnscaledTime = 0f;
            s_DeltaTime = 0f;
            s_UnscaledDeltaTime = 0f;
            s_FixedTime = 0f;
            s_FixedDeltaTime = 0.02f;
            s_LevelLoadTime = 0f;
            s_FrameCount = 0;
            s_InFixedStep = false;
        }
    }
}
