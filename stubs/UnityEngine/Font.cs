// Stand-in for UnityEngine.Font (Unity engine API); a named font, nothing is rendered.
namespace UnityEngine
{
    public sealed class Font : Object
    {
        public Font() { }

        public Material material { get; set; }
    }
}
