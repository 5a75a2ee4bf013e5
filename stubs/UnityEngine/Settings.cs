// Stand-in for UnityEngine.QualitySettings, Cursor and SystemInfo (Unity engine API): the settings keep what is set
// (not the quality level, which nothing reads back); SystemInfo reports this machine, and no graphics device.
using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class QualitySettings
    {
        public static void SetQualityLevel(int index) { }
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
        /// <summary>MHz, as the kernel reports the first core; 0 where it does not.</summary>
        public static int processorFrequency
        {
            get
            {
                string path = "/proc/cpuinfo";
                string line = File.Exists(path) ? File.ReadLines(path).FirstOrDefault(l => l.StartsWith("cpu MHz")) : null;
                return line == null ? 0 : (int)double.Parse(line.Substring(line.IndexOf(':') + 1), CultureInfo.InvariantCulture);
            }
        }
        /// <summary>MB of memory available to the process.</summary>
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        // No graphics device: the renderer is a stand-in, so it has no memory, no texture size and no version.
        public static int graphicsMemorySize { get { return 0; } }
        public static int maxTextureSize { get { return 0; } }
        public static string graphicsDeviceVersion { get { return string.Empty; } }
    }
}
