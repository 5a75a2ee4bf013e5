// Stand-in for UnityEngine.Material (Unity engine API); keeps its properties (colours, textures, offsets).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();

        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (KeyValuePair<string, Color> kv in source.m_Colors) m_Colors[kv.Key] = kv.Value;
            foreach (KeyValuePair<string, Texture> kv in source.m_Textures) m_Textures[kv.Key] = kv.Value;
            foreach (KeyValuePair<string, Vector2> kv in source.m_Offsets) m_Offsets[kv.Key] = kv.Value;
            foreach (KeyValuePair<string, Vector2> kv in source.m_Scales) m_Scales[kv.Key] = kv.Value;
        }

        public Shader shader { get; set; }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        /// <summary>
        /// Unlike Unity, which asks the material's shader, this stub reports true for _Color and
        /// _MainTex on any shader, and otherwise only for names given to SetColor or SetTexture;
        /// offsets and scales set here are not counted.
        /// </summary>
        public bool HasProperty(string name)
        {
            return m_Colors.ContainsKey(name) || m_Textures.ContainsKey(name)
                || name == "_Color" || name == "_MainTex";
        }

        public void SetColor(string name, Color value) { m_Colors[name] = value; }
        public void SetTexture(string name, Texture value) { m_Textures[name] = value; }
        public Texture GetTexture(string name) { Texture t; return m_Textures.TryGetValue(name, out t) ? t : null; }
        public void SetTextureOffset(string name, Vector2 value) { m_Offsets[name] = value; }
        public void SetTextureScale(string name, Vector2 value) { m_Scales[name] = value; }

        /// <summary>Activates a pass for immediate drawing; nothing is drawn by the stand-in, the pass exists.</summary>
        public bool SetPass(int pass) { return true; }
    }
}
