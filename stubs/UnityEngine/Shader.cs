// Stand-in for UnityEngine.Shader (Unity engine API); a named shader, property names get stable ids.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();
        static readonly Dictionary<string, int> s_PropertyIds = new Dictionary<string, int>();

        Shader() { }

        public static Shader Find(string name)
        {
            Shader s;
            if (!s_Shaders.TryGetValue(name, out s))
            {
                s = new Shader();
                s.name = name;
                s_Shaders[name] = s;
            }
            return s;
        }
        public static int PropertyToID(string name)
        {
            int id;
            if (!s_PropertyIds.TryGetValue(name, out id))
            {
                id = s_PropertyIds.Count + 1;
                s_PropertyIds[name] = id;
            }
            return id;
        }
        internal static string NameOfID(int id)
        {
            foreach (KeyValuePair<string, int> kv in s_PropertyIds) if (kv.Value == id) return kv.Key;
            return null;
        }
        public static void WarmupAllShaders() { }
        public bool isSupported { get { return true; } }
    }
}
