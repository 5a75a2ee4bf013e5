// Stand-in for UnityEngine.Canvas / CanvasGroup / CanvasRenderer (Unity engine API); keep the state the UI reads, nothing is drawn.
// A root screen-space canvas sizes its RectTransform to the Screen, like Unity.
using System;

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;

        public static event WillRenderCanvases willRenderCanvases;
        public delegate void WillRenderCanvases();

        public RenderMode renderMode
        {
            get { return m_RenderMode; }
            set { m_RenderMode = value; FitScreen(); }
        }
        public float scaleFactor { get; set; } = 1f;

        internal override void EngineAttached() { FitScreen(); }

        /// <summary>A root screen-space canvas covers the screen.</summary>
        internal void FitScreen()
        {
            if (m_RenderMode == RenderMode.WorldSpace || transform.parent != null) return;
            RectTransform rt = transform as RectTransform;
            if (rt == null) return;
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width, Screen.height);
            rt.anchoredPosition = new Vector2(Screen.width / 2f, Screen.height / 2f);
            rt.localScale = Vector3.one;
        }

        public static void ForceUpdateCanvases()
        {
            WillRenderCanvases handler = willRenderCanvases;
            if (handler != null) handler();
        }
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    public sealed class CanvasGroup : Behaviour
    {
        public bool interactable { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public sealed class CanvasRenderer : Component
    {
        Color m_Color = Color.white;

        public int materialCount { get; set; }

        public void SetColor(Color color) { m_Color = color; }
        public Color GetColor() { return m_Color; }
        /// <summary>
        /// SetMaterial, SetTexture and SetMesh keep nothing in this stub, unlike Unity, whose
        /// CanvasRenderer holds them for drawing; only the color set here can be read back through
        /// GetColor.
        /// </summary>
        public void SetMaterial(Material material, int index) { }
        public void SetTexture(Texture texture) { }
        public void SetMesh(Mesh mesh) { }
    }
}
