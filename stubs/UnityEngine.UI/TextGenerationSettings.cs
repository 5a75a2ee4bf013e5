// Stand-in for UnityEngine.TextGenerationSettings (Unity text rendering); the layout settings a TextGenerator uses.
namespace UnityEngine
{
    public struct TextGenerationSettings
    {
        public Color color;
        public int fontSize;
        public float lineSpacing;
        public bool richText;
        public float scaleFactor;
        public TextAnchor textAnchor;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
        public Vector2 pivot;
    }
}
