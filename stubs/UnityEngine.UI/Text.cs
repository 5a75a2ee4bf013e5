// Stand-in for UnityEngine.UI.Text (Unity UI); keeps the text and its settings, lays it out with the stand-in TextGenerator.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] private Font m_Font;
        [SerializeField] private int m_FontSize = 14;
        [SerializeField] private FontStyle m_FontStyle = FontStyle.Normal;
        [SerializeField] private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] private bool m_RichText = true;
        [SerializeField] private HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] private VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;
        [SerializeField] private float m_LineSpacing = 1.0f;
        [SerializeField] protected string m_Text = string.Empty;

        protected TextGenerator m_TextCache;

        public TextGenerator cachedTextGenerator
        {
            get { return m_TextCache ?? (m_TextCache = m_Text.Length != 0 ? new TextGenerator(m_Text.Length) : new TextGenerator()); }
        }

        public override Texture mainTexture
        {
            get
            {
                if (font != null && font.material != null && font.material.mainTexture != null)
                    return font.material.mainTexture;
                if (m_Material != null)
                    return m_Material.mainTexture;
                return base.mainTexture;
            }
        }

        public Font font
        {
            get { return m_Font; }
            set
            {
                if (m_Font == value)
                    return;
                m_Font = value;
                SetAllDirty();
            }
        }

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    if (string.IsNullOrEmpty(m_Text))
                        return;
                    m_Text = "";
                    SetVerticesDirty();
                }
                else if (m_Text != value)
                {
                    m_Text = value;
                    SetVerticesDirty();
                }
            }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set { if (m_Alignment == value) return; m_Alignment = value; SetVerticesDirty(); }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { if (m_FontSize == value) return; m_FontSize = value; SetVerticesDirty(); }
        }

        public VerticalWrapMode verticalOverflow
        {
            get { return m_VerticalOverflow; }
            set { if (m_VerticalOverflow == value) return; m_VerticalOverflow = value; SetVerticesDirty(); }
        }

        public FontStyle fontStyle
        {
            get { return m_FontStyle; }
            set { if (m_FontStyle == value) return; m_FontStyle = value; SetVerticesDirty(); }
        }

        // The canvas's scale factor (1 without a canvas).
        public float pixelsPerUnit
        {
            get
            {
                // Unity's Text uses the font's own size divided by fontSize when the font is not
                // dynamic. Here every font gets the canvas scale factor.
                var localCanvas = canvas;
                if (!localCanvas)
                    return 1;
                return localCanvas.scaleFactor;
            }
        }

        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            var settings = new TextGenerationSettings();

            // Font, font style and vertical overflow are not passed on, so fontStyle and
            // verticalOverflow never change the layout here, as they do in Unity.
            settings.generationExtents = extents;
            settings.fontSize = m_FontSize;
            settings.textAnchor = m_Alignment;
            settings.scaleFactor = pixelsPerUnit;
            settings.color = color;
            settings.pivot = rectTransform != null ? rectTransform.pivot : new Vector2(0.5f, 0.5f);
            settings.richText = m_RichText;
            settings.lineSpacing = m_LineSpacing;
            settings.horizontalOverflow = m_HorizontalOverflow;

            return settings;
        }

        public static Vector2 GetTextAnchorPivot(TextAnchor anchor)
        {
            return TextGenerator.TextAnchorPivot(anchor);
        }

        protected override void OnPopulateMesh(VertexHelper toFill)
        {
            if (font == null)
                return;

            Vector2 extents = rectTransform.rect.size;
            var settings = GetGenerationSettings(extents);
            cachedTextGenerator.Populate(text, settings);

            var verts = cachedTextGenerator.verts;
            float unitsPerPixel = 1 / pixelsPerUnit;
            int vertCount = verts.Count - 4;

            // Positions are only scaled. Unity's Text also shifts them by a rounding offset so the
            // first vertex lands on the pixel grid.
            toFill.Clear();
            var tempVerts = new UIVertex[4];
            for (int i = 0; i < vertCount; ++i)
            {
                int tempVertsIndex = i & 3;
                tempVerts[tempVertsIndex] = verts[i];
                tempVerts[tempVertsIndex].position *= unitsPerPixel;
                if (tempVertsIndex == 3)
                    toFill.AddUIVertexQuad(tempVerts);
            }
        }    }
}
