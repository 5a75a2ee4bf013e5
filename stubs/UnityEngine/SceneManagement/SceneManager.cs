// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine API). Scene content is made by the Player through
// SceneManager.SceneBuilder (called with the scene name; every GameObject created meanwhile belongs to that scene).
// Loads are carried out by PlayerLoop at the start of the next frame (LoadScene too, like Unity).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal sealed class SceneData
        {
            public int handle;
            public string name;
            public string path;
            public int buildIndex;
            public bool isLoaded;
        }

        struct PendingLoad
        {
            public string name;
            public LoadSceneMode mode;
            public AsyncOperation operation;
        }

        /// <summary>Builds the objects of the named scene (set by the Player). Null: scenes load empty.</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Scene names by build index (the build settings list), for LoadScene(int) and Scene.buildIndex.</summary>
        public static readonly List<string> BuildSettingsScenes = new List<string>();

        internal const int DontDestroyOnLoadHandle = 1;
        static readonly SceneData s_DontDestroyOnLoad = new SceneData { handle = DontDestroyOnLoadHandle, name = "DontDestroyOnLoad", path = "DontDestroyOnLoad", buildIndex = -1, isLoaded = true };
        static readonly List<SceneData> s_Scenes = new List<SceneData>();
        static readonly List<PendingLoad> s_Pending = new List<PendingLoad>();
        static int s_NextHandle = 2;
        static SceneData s_Active;
        static SceneData s_Building;

        static SceneManager() { Reset(); }

        internal static void Reset()
        {
            s_Scenes.Clear();
            s_Pending.Clear();
            s_Building = null;
            s_Active = NewScene("Untitled");
        }

        static SceneData NewScene(string name)
        {
            SceneData d = new SceneData
            {
                handle = s_NextHandle++,
                name = name,
                path = "Assets/Scenes/" + name + ".unity",
                buildIndex = BuildSettingsScenes.IndexOf(name),
                isLoaded = true
            };
            s_Scenes.Add(d);
            return d;
        }

        internal static SceneData DataFor(int handle)
        {
            if (handle == DontDestroyOnLoadHandle) return s_DontDestroyOnLoad;
            foreach (SceneData d in s_Scenes) if (d.handle == handle) return d;
            return null;
        }

        /// <summary>The scene a GameObject created now belongs to: the one being built, else the active one.</summary>
        internal static int HandleForNewObject()
        {
            if (s_Building != null) return s_Building.handle;
            return s_Active != null ? s_Active.handle : 0;
        }

        public static Scene GetActiveScene() { return new Scene(s_Active != null ? s_Active.handle : 0); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            s_Pending.Add(new PendingLoad { name = sceneName, mode = mode, operation = null });
        }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            s_Pending.Add(new PendingLoad { name = sceneName, mode = mode, operation = op });
            return op;
        }

        [Obsolete("Use SceneManager.UnloadSceneAsync. This function is not safe to use during triggers and under other circumstances. See Scripting reference for more details.")]
        public static bool UnloadScene(string sceneName)
        {
            foreach (SceneData d in s_Scenes.ToArray())
            {
                if (d.name == sceneName) { Unload(d); return true; }
            }
            return false;
        }

        /// <summary>Destroys the scene's root objects (DontDestroyOnLoad ones live in their own scene) and drops the scene.</summary>
        static void Unload(SceneData d)
        {
            foreach (GameObject go in Engine.s_GameObjects.ToArray())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && go.m_SceneHandle == d.handle) Object.DestroyImmediate(go);
            }
            d.isLoaded = false;
            s_Scenes.Remove(d);
            if (s_Active == d) s_Active = s_Scenes.Count > 0 ? s_Scenes[0] : null;
        }

        /// <summary>Carries out the pending loads (called by PlayerLoop at the start and at the end of a frame).</summary>
        internal static void ProcessPending()
        {
            if (s_Pending.Count == 0) return;
            PendingLoad[] pending = s_Pending.ToArray();
            s_Pending.Clear();
            for (int i = 0; i < pending.Length; i++)
            {
                PendingLoad p = pending[i];
                if (p.operation != null && !p.operation.allowSceneActivation)
                {
                    p.operation.SetProgress(0.9f);
                    s_Pending.Add(p);
                    continue;
                }
                Load(p.name, p.mode);
                if (p.operation != null) p.operation.Complete();
            }
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData d in s_Scenes.ToArray()) Unload(d);
            }
            SceneData scene = NewScene(sceneName);
            if (mode == LoadSceneMode.Single || s_Active == null) s_Active = scene;
            SceneData previous = s_Building;
            s_Building = scene;
            try
            {
                if (SceneBuilder != null) SceneBuilder(sceneName);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_Building = previous;
            }
            if (mode == LoadSceneMode.Single) Time.LevelLoaded();
        }
    }
}
