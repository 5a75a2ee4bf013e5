// Stand-in for UnityEngine.TextGenerator (Unity text rendering). No font rasteriser here: every character, tags and line
// breaks included, gets one quad of half the font size in width and one line in height, words wrap at the width, and
// one closing quad follows, as Unity's generator of that era emitted.
using System.Collections.Generic;

namespace UnityEngine
{
    public class TextGenerator
    {
        private readonly List<UIVertex> m_Verts;

        public TextGenerator() : this(50) { }

        public TextGenerator(int initialCapacity)
        {
            m_Verts = new List<UIVertex>((initialCapacity + 1) * 4);
        }

        public IList<UIVertex> verts { get { return m_Verts; } }

        public void Invalidate()
        {
            m_Verts.Clear();
        }

        private static float Advance(TextGenerationSettings settings)
        {
            return settings.fontSize * 0.5f * (settings.scaleFactor > 0 ? settings.scaleFactor : 1f);
        }

        private static float LineHeight(TextGenerationSettings settings)
        {
            float spacing = settings.lineSpacing == 0 ? 1f : settings.lineSpacing;
            return settings.fontSize * spacing * (settings.scaleFactor > 0 ? settings.scaleFactor : 1f);
        }

        // Splits the text into lines of character indices, with the x offset of each character in its line.
        private static List<List<KeyValuePair<int, float>>> Layout(string str, TextGenerationSettings settings, out List<float> lineWidths)
        {
            float advance = Advance(settings);
            bool wrap = settings.horizontalOverflow == HorizontalWrapMode.Wrap && settings.generationExtents.x > 0;
            float maxWidth = settings.generationExtents.x;

            var lines = new List<List<KeyValuePair<int, float>>>();
            lineWidths = new List<float>();
            var line = new List<KeyValuePair<int, float>>();
            float x = 0f;
            bool inTag = false;

            for (int i = 0; i < str.Length; i++)
            {
                char c = str[i];
                if (settings.richText && c == '<')
                    inTag = true;
                float w = (inTag || c == '\n') ? 0f : advance;
                if (settings.richText && c == '>')
                    inTag = false;

                if (c == '\n')
                {
                    line.Add(new KeyValuePair<int, float>(i, x));
                    lines.Add(line);
                    lineWidths.Add(x);
                    line = new List<KeyValuePair<int, float>>();
                    x = 0f;
                    continue;
                }

                if (wrap && w > 0 && x + w > maxWidth && line.Count > 0)
                {
                    lines.Add(line);
                    lineWidths.Add(x);
                    line = new List<KeyValuePair<int, float>>();
                    x = 0f;
                }

                line.Add(new KeyValuePair<int, float>(i, x));
                x += w;
            }
            lines.Add(line);
            lineWidths.Add(x);
            return lines;
        }

        /// <summary>
        /// Lays the text out again on every call, where Unity's generator returns its last result
        /// when the text and settings match the previous call. It also returns true for any input,
        /// with no failure case.
        /// </summary>
        public bool Populate(string str, TextGenerationSettings settings)
        {
            Invalidate();
            if (str == null)
                str = string.Empty;

            List<float> lineWidths;
            var lines = Layout(str, settings, out lineWidths);
            float advance = Advance(settings);
            float lineHeight = LineHeight(settings);
            float scale = settings.scaleFactor > 0 ? settings.scaleFactor : 1f;

            Vector2 extents = settings.generationExtents * scale;
            Vector2 anchor = TextAnchorPivot(settings.textAnchor);
            // The rect in the generator's space has its pivot at the origin.
            float left = -extents.x * settings.pivot.x;
            float top = extents.y * (1f - settings.pivot.y);
            float textHeight = lines.Count * lineHeight;
            float firstLineTop = top - (extents.y - textHeight) * (1f - anchor.y);

            var quads = new Vector3[str.Length + 1];
            float lastX = left, lastTop = firstLineTop;
            for (int l = 0; l < lines.Count; l++)
            {
                float lineLeft = left + (extents.x - lineWidths[l]) * anchor.x;
                float lineTop = firstLineTop - l * lineHeight;
                foreach (var entry in lines[l])
                {
                    quads[entry.Key] = new Vector3(lineLeft + entry.Value, lineTop, 0f);
                    lastX = lineLeft + lineWidths[l];
                    lastTop = lineTop;
                }
            }
            quads[str.Length] = new Vector3(lastX, lastTop, 0f);

            Color32 color = settings.color;
            bool inTag = false;
            for (int i = 0; i <= str.Length; i++)
            {
                char c = i < str.Length ? str[i] : '\n';
                if (settings.richText && c == '<')
                    inTag = true;
                float w = (i == str.Length || inTag || c == '\n') ? 0f : advance;
                if (settings.richText && c == '>')
                    inTag = false;
                Vector3 p = quads[i];
                AddQuad(p.x, p.y, w, w > 0 ? lineHeight : 0f, color);
            }
            return true;
        }

        // Vertices go top-left, top-right, bottom-right, bottom-left, as Unity's.
        private void AddQuad(float x, float top, float width, float height, Color32 color)
        {
            var v = UIVertex.simpleVert;
            v.color = color;
            v.position = new Vector3(x, top, 0f); v.uv0 = new Vector2(0f, 1f); m_Verts.Add(v);
            v.position = new Vector3(x + width, top, 0f); v.uv0 = new Vector2(1f, 1f); m_Verts.Add(v);
            v.position = new Vector3(x + width, top - height, 0f); v.uv0 = new Vector2(1f, 0f); m_Verts.Add(v);
            v.position = new Vector3(x, top - height, 0f); v.uv0 = new Vector2(0f, 0f); m_Verts.Add(v);
        }

        internal static Vector2 TextAnchorPivot(TextAnchor anchor)
        {
            switch (anchor)
            {
                case TextAnchor.LowerLeft: return new Vector2(0, 0);
                case TextAnchor.LowerCenter: return new Vector2(0.5f, 0);
                case TextAnchor.LowerRight: return new Vector2(1, 0);
                case TextAnchor.MiddleLeft: return new Vector2(0, 0.5f);
                case TextAnchor.MiddleCenter: return new Vector2(0.5f, 0.5f);
                case TextAnchor.MiddleRight: return new Vector2(1, 0.5f);
                case TextAnchor.UpperLeft: return new Vector2(0, 1);
                case TextAnchor.UpperCenter: return new Vector2(0.5f, 1);
                case TextAnchor.UpperRight: return new Vector2(1, 1);
                default: return Vector2.zero;
            }
        }
    }
}
