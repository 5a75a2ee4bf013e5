// Stand-in for UnityEngine.Application (Unity engine API); a Linux player. Quit() sends OnApplicationQuit and sets Application.quitRequested.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Set by Quit(); the Player ends its frame loop when it sees it.</summary>
        public static bool quitRequested { get; internal set; }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "shaqfu");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }
        /// <summary>
        /// This is the app's base directory with no trailing separator; on a Linux player, Unity's
        /// dataPath is the build's _Data folder next to the executable instead.
        /// </summary>
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isConsolePlatform { get { return false; } }
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        public static void Quit()
        {
            foreach (MonoBehaviour mb in Engine.s_Behaviours.ToArray())
            {
                if (!mb.m_Destroyed) Messages.Send(mb, "OnApplicationQuit");
            }
            quitRequested = true;
        }

        /// <summary>
        /// This only logs the address, where Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        internal static void Reset()
        {
            quitRequested = false;
            targetFrameRate = -1;
            runInBackground = false;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17,
        WSAPlayerX86 = 18,
        WSAPlayerX64 = 19,
        WSAPlayerARM = 20,
        PS4 = 25,
        XboxOne = 27,
        tvOS = 31,
        Switch = 32
    }

    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }
}
