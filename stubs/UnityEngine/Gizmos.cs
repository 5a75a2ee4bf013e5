// Stand-in for UnityEngine.Gizmos, GL and Graphics (Unity engine API): immediate-mode drawing, which draws nothing here;
// only the state the code sets is kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public static class GL
    {
        static readonly Stack<Rect> s_Viewports = new Stack<Rect>();
        static Rect s_Viewport = new Rect(0f, 0f, Screen.width, Screen.height);

        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { Clear(clearDepth, clearColor, backgroundColor, 1f); }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor, float depth) { }
        public static void PushMatrix() { s_Viewports.Push(s_Viewport); }
        public static void PopMatrix() { if (s_Viewports.Count > 0) s_Viewport = s_Viewports.Pop(); }
        public static void Viewport(Rect pixelRect) { s_Viewport = pixelRect; }
    }

    public static class Graphics
    {
        public static void DrawMeshNow(Mesh mesh, Matrix4x4 matrix) { }
    }
}
