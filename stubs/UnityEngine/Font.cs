// Stand-in for UnityEngine.Font (Unity engine API); a named font, nothing is rendered.
namespace UnityEngine
{
    public sealed class Font : Object
    {
        public Font() { }
        public Font(string name) { this.name = name; }

        public Material material { get; set; }
        public int fontSize { get; internal set; }
        public bool dynamic { get { return true; } }
        public int lineHeight { get { return fontSize > 0 ? fontSize : 16; } }
    }
}
