// Stand-in for UnityEngine.Shader (Unity engine API); a named shader.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        Shader() { }

        /// <summary>
        /// Any name gives a shader here, kept one per name; Unity's Find returns null for a shader
        /// it does not have.
        /// </summary>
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
        public static void WarmupAllShaders() { }
    }
}
