// Stand-in for UnityEngine.QualitySettings, Cursor and SystemInfo (Unity engine API): the settings keep what is set;
// SystemInfo reports this machine where .NET can tell, and fixed desktop-class values for the graphics device.
using System;

namespace UnityEngine
{
    public static class QualitySettings
    {
        static readonly string[] s_Names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static int s_Level = 5;

        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            s_Level = Mathf.Clamp(index, 0, s_Names.Length - 1);
        }
        public static int masterTextureLimit { get; set; }
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class SystemInfo
    {
        public static int processorCount { get { return Environment.ProcessorCount; } }
        /// <summary>MHz; .NET cannot read it, a common desktop value.</summary>
        public static int processorFrequency { get { return 3000; } }
        /// <summary>MB of memory available to the process.</summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        public static int graphicsMemorySize { get { return 2048; } }
        public static int maxTextureSize { get { return 16384; } }
        public static string graphicsDeviceVersion { get { return "OpenGL 4.5 (stand-in)"; } }
    }
}
