// Stand-in for UnityEngine.Resources (Unity engine API). Reads the Resources folder copied beside the program
// (AppContext.BaseDirectory/Resources): text files give TextAssets; prefabs are the ones the Player registers (any other
// answers null, as in Unity); an art asset that is not there gives a blank placeholder of the asked type (missing art),
// cached per path and type like a loaded asset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] s_TextExtensions = { ".xml", ".txt", ".csv", ".json", ".bytes", ".html", ".htm", ".yaml" };
        static readonly string[] s_AudioExtensions = { ".wav", ".ogg", ".mp3", ".aiff" };
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        // Assets that the editor made (prefabs): the Player registers them by path, as the project's asset files held them.
        public static readonly Dictionary<string, Object> Registered = new Dictionary<string, Object>();

        public static GameObject CreatePrefab(string path)
        {
            GameObject prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1), true);
            Registered[path] = prefab;
            return prefab;
        }

        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        static string FindFile(string path, string[] extensions)
        {
            string basePath = Path.Combine(Root, path.Replace('\\', '/'));
            foreach (string ext in extensions)
            {
                if (File.Exists(basePath + ext)) return basePath + ext;
            }
            return null;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null || systemTypeInstance == null) return null;
            Object registered;
            if (Registered.TryGetValue(path.Replace('\\', '/'), out registered))
            {
                GameObject prefab = registered as GameObject;
                // Asked for a type that is not a Component, a registered prefab comes back as the
                // GameObject, so Load<T> with, say, Texture2D throws on the cast, where Unity
                // finds no asset of that type and gives null.
                return prefab != null && typeof(Component).IsAssignableFrom(systemTypeInstance) ? prefab.GetComponent(systemTypeInstance) : registered;
            }
            string key = path.Replace('\\', '/') + "|" + systemTypeInstance.FullName;
            Object cached;
            if (s_Cache.TryGetValue(key, out cached) && cached != null) return cached;
            Object result = Create(path, systemTypeInstance);
            if (!ReferenceEquals(result, null)) s_Cache[key] = result;
            return result;
        }

        static Object Create(string path, Type type)
        {
            string assetName = path.Replace('\\', '/');
            int slash = assetName.LastIndexOf('/');
            if (slash >= 0) assetName = assetName.Substring(slash + 1);

            // Untyped, the asset at the path is a text or, as Unity finds any asset there, an audio clip.
            if (type == typeof(Object) && FindFile(path, s_TextExtensions) == null && FindFile(path, s_AudioExtensions) != null)
            {
                type = typeof(AudioClip);
            }
            // Untyped, only a text or audio file is found, so a path holding other art answers
            // null here, where Unity returns whatever asset sits at that path.
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                string file = FindFile(path, s_TextExtensions);
                if (file == null) return null;
                TextAsset ta = new TextAsset(File.ReadAllBytes(file));
                ta.name = assetName;
                return ta;
            }
            if (type == typeof(AudioClip))
            {
                string file = FindFile(path, s_AudioExtensions);
                AudioClip clip = file != null && file.EndsWith(".wav") ? AudioClip.FromWav(assetName, File.ReadAllBytes(file)) : new AudioClip();
                clip.name = assetName;
                return clip;
            }
            if (type == typeof(Texture) || type == typeof(Texture2D))
            {
                Texture2D blank = new Texture2D(1, 1);
                blank.name = assetName;
                return blank;
            }
            if (type == typeof(Sprite))
            {
                Texture2D tex = new Texture2D(1, 1);
                tex.name = assetName;
                Sprite s = Sprite.Create(tex, new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
                s.name = assetName;
                return s;
            }
            if (type == typeof(AssetBundle)) return null;
            if (type == typeof(Material))
            {
                Material m = new Material(Shader.Find("Standard"));
                m.name = assetName;
                return m;
            }
            if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
            {
                Object o = (Object)Activator.CreateInstance(type);
                o.name = assetName;
                return o;
            }
            return null;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (KeyValuePair<string, Object> kv in new List<KeyValuePair<string, Object>>(s_Cache))
            {
                if (ReferenceEquals(kv.Value, assetToUnload)) s_Cache.Remove(kv.Key);
            }
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            GC.Collect();
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }

        internal static void Reset()
        {
            s_Cache.Clear();
        }
    }
}
