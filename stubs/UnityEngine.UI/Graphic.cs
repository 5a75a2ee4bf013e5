// Stand-in for UnityEngine.UI.Graphic (Unity UI); keeps colour, material and dirty state and builds its mesh through VertexHelper and the mesh effects; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour, ICanvasElement
    {
        protected static Material s_DefaultUI = null;
        protected static Texture2D s_WhiteTexture = null;

        public static Material defaultGraphicMaterial
        {
            get
            {
                // Unity gets this from Canvas.GetDefaultCanvasMaterial; this stub makes a named
                // material with no shader.
                if (s_DefaultUI == null)
                    s_DefaultUI = new Material((Shader)null) { name = "Default UI Material" };
                return s_DefaultUI;
            }
        }

        [SerializeField]
        protected Material m_Material;
        [SerializeField]
        private Color m_Color = Color.white;

        [System.NonSerialized] private RectTransform m_RectTransform;
        [System.NonSerialized] private CanvasRenderer m_CanvasRenderer;
        [System.NonSerialized] private Canvas m_Canvas;
        [System.NonSerialized] private bool m_VertsDirty;
        [System.NonSerialized] private bool m_MaterialDirty;
        [System.NonSerialized] protected UnityAction m_OnDirtyVertsCallback;
        [System.NonSerialized] protected static Mesh s_Mesh;
        [System.NonSerialized] private static readonly VertexHelper s_VertexHelper = new VertexHelper();

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color == value)
                    return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        /// <summary>
        /// Unity also marks the layout dirty here; this stub has no layout pass.
        /// </summary>
        public virtual void SetAllDirty()
        {
            SetVerticesDirty();
            SetMaterialDirty();
        }

        // Queues a mesh rebuild and tells the listeners at once.
        public virtual void SetVerticesDirty()
        {
            if (!IsActive())
                return;
            m_VertsDirty = true;
            CanvasUpdateRegistry.RegisterCanvasElementForGraphicRebuild(this);
            if (m_OnDirtyVertsCallback != null)
                m_OnDirtyVertsCallback();
        }

        public virtual void SetMaterialDirty()
        {
            if (!IsActive())
                return;
            m_MaterialDirty = true;
            CanvasUpdateRegistry.RegisterCanvasElementForGraphicRebuild(this);
        }

        public RectTransform rectTransform
        {
            get
            {
                if (ReferenceEquals(m_RectTransform, null))
                    m_RectTransform = GetComponent<RectTransform>();
                return m_RectTransform;
            }
        }

        public Canvas canvas
        {
            get
            {
                if (m_Canvas == null)
                    m_Canvas = GetComponentInParent<Canvas>();
                return m_Canvas;
            }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (ReferenceEquals(m_CanvasRenderer, null))
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (ReferenceEquals(m_CanvasRenderer, null))
                        m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                }
                return m_CanvasRenderer;
            }
        }

        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }

        public virtual Material material
        {
            get { return (m_Material != null) ? m_Material : defaultMaterial; }
            set
            {
                if (m_Material == value)
                    return;
                m_Material = value;
                SetMaterialDirty();
            }
        }

        /// <summary>
        /// Unity passes the material through each IMaterialModifier on the object; this stub
        /// returns it unchanged.
        /// </summary>
        public virtual Material materialForRendering { get { return material; } }

        public virtual Texture mainTexture
        {
            get
            {
                if (s_WhiteTexture == null)
                    s_WhiteTexture = Texture2D.whiteTexture;
                return s_WhiteTexture;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_Canvas = null;
            SetAllDirty();
        }

        /// <summary>
        /// Unity also clears the canvas renderer and removes the graphic from the graphic registry
        /// here; this stub only drops the queued rebuild.
        /// </summary>
        protected override void OnDisable()
        {
            CanvasUpdateRegistry.UnRegisterCanvasElementForRebuild(this);
            base.OnDisable();
        }

        public virtual void Rebuild(CanvasUpdate update)
        {
            // Unity also skips the rebuild when the canvas renderer is culled; this stub has no
            // such check.
            if (update != CanvasUpdate.PreRender)
                return;
            if (m_VertsDirty)
            {
                UpdateGeometry();
                m_VertsDirty = false;
            }
            if (m_MaterialDirty)
            {
                UpdateMaterial();
                m_MaterialDirty = false;
            }
        }

        public virtual void GraphicUpdateComplete() { }

        protected virtual void UpdateMaterial()
        {
            if (!IsActive())
                return;
            canvasRenderer.materialCount = 1;
            canvasRenderer.SetMaterial(materialForRendering, 0);
            canvasRenderer.SetTexture(mainTexture);
        }

        // Builds the mesh with OnPopulateMesh, lets each mesh effect on the object change it, and hands it to the renderer.
        protected virtual void UpdateGeometry()
        {
            var rt = rectTransform;
            if (rt != null && rt.rect.width >= 0 && rt.rect.height >= 0)
                OnPopulateMesh(s_VertexHelper);
            else
                s_VertexHelper.Clear();

            foreach (var modifier in GetComponents<IMeshModifier>())
            {
                // Unity calls ModifyMesh on every modifier and leaves each effect to test its own
                // IsActive; this stub skips disabled ones itself.
                var behaviour = modifier as Behaviour;
                if (behaviour != null && !behaviour.enabled)
                    continue;
                modifier.ModifyMesh(s_VertexHelper);
            }

            s_VertexHelper.FillMesh(workerMesh);
            canvasRenderer.SetMesh(workerMesh);
        }

        protected static Mesh workerMesh
        {
            get
            {
                if (s_Mesh == null)
                {
                    s_Mesh = new Mesh();
                    s_Mesh.name = "Shared UI Mesh";
                    s_Mesh.hideFlags = HideFlags.HideAndDontSave;
                }
                return s_Mesh;
            }
        }

        // A quad over the rect in the graphic's colour.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = GetPixelAdjustedRect();
            var v = new Vector4(r.x, r.y, r.x + r.width, r.y + r.height);

            Color32 color32 = color;
            vh.Clear();
            vh.AddVert(new Vector3(v.x, v.y), color32, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(v.x, v.w), color32, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(v.z, v.w), color32, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(v.z, v.y), color32, new Vector2(1f, 0f));

            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        public virtual void SetNativeSize() { }

        // Without a canvas that snaps to pixels the point stays as it is.
        public Vector2 PixelAdjustPoint(Vector2 point)
        {
            // Unity snaps the point on a pixel-perfect screen-space canvas; this stub never does.
            return point;
        }

        public Rect GetPixelAdjustedRect()
        {
            // Unity snaps the rect on a pixel-perfect canvas; this stub never does, and gives an
            // empty rect without a RectTransform.
            return rectTransform != null ? rectTransform.rect : new Rect();
        }

        // The renderer's colour is set to the target at once; the fade itself is not played.
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (canvasRenderer == null || (!useRGB && !useAlpha))
                return;
            Color currentColor = canvasRenderer.GetColor();
            if (currentColor.Equals(targetColor))
                return;
            Color result = targetColor;
            if (!useRGB)
                result = new Color(currentColor.r, currentColor.g, currentColor.b, targetColor.a);
            else if (!useAlpha)
                result = new Color(targetColor.r, targetColor.g, targetColor.b, currentColor.a);
            canvasRenderer.SetColor(result);
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false);
        }

        public void RegisterDirtyVerticesCallback(UnityAction action) { m_OnDirtyVertsCallback += action; }
        public void UnregisterDirtyVerticesCallback(UnityAction action) { m_OnDirtyVertsCallback -= action; }

        Transform ICanvasElement.transform { get { return transform; } }
        bool ICanvasElement.IsDestroyed() { return IsDestroyed(); }
    }
}
