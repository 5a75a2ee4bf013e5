// Stand-in for UnityEngine.Camera (Unity engine API); projections computed for real from the transform and a perspective
// (or orthographic) projection over its rect of the Screen. Nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        internal static readonly List<Camera> s_Cameras = new List<Camera>();
        /// <summary>
        /// Once projectionMatrix is set, this override is used for good, and fieldOfView,
        /// orthographic and the other settings stop mattering; Unity also keeps a set matrix, but
        /// its ResetProjectionMatrix clears it, and this stub has no such call.
        /// </summary>
        Matrix4x4? m_Projection;
        /// <summary>
        /// A set aspect stays fixed over any later screen or rect change; Unity's ResetAspect
        /// returns to the computed ratio, which this stub has no call for, though setting zero or
        /// less does the same here.
        /// </summary>
        float m_Aspect = -1f;

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public RenderTexture targetTexture { get; set; }
        /// <summary>Normalised viewport rect on the screen.</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The first enabled camera tagged "MainCamera" (null if none).</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera c in s_Cameras)
                {
                    if (!c.m_Destroyed && c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                }
                return null;
            }
        }
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Camera c in s_Cameras) if (!c.m_Destroyed && c.isActiveAndEnabled) list.Add(c);
                return list.ToArray();
            }
        }

        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                Rect r = rect;
                return new Rect(r.x * w, r.y * h, r.width * w, r.height * h);
            }
        }
        public float aspect
        {
            get
            {
                if (m_Aspect > 0f) return m_Aspect;
                Rect pr = pixelRect;
                return pr.height > 0f ? pr.width / pr.height : 1f;
            }
            set { m_Aspect = value; }
        }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (m_Projection.HasValue) return m_Projection.Value;
                if (orthographic)
                {
                    float h = orthographicSize, w = h * aspect;
                    return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
                }
                return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            }
            set { m_Projection = value; }
        }

        /// <summary>World to camera space (camera looks down -z), like Unity.</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Matrix4x4 view = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
                return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * view;
            }
        }
        public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector4 clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1f);
            float w = clip.w != 0f ? clip.w : 1E-6f;
            return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -view.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Matrix4x4 invProj = projectionMatrix.inverse;
            float nx = position.x * 2f - 1f, ny = position.y * 2f - 1f;
            // a point on the ray through (nx, ny), in camera space, then scaled to the asked depth
            Vector3 near = invProj.MultiplyPoint(new Vector3(nx, ny, -1f));
            Vector3 far = invProj.MultiplyPoint(new Vector3(nx, ny, 1f));
            Vector3 view;
            if (orthographic)
            {
                view = new Vector3(near.x, near.y, -position.z);
            }
            else
            {
                Vector3 dir = far - near;
                float t = dir.z != 0f ? (-position.z - near.z) / dir.z : 0f;
                view = near + dir * t;
            }
            return cameraToWorldMatrix.MultiplyPoint3x4(view);
        }

        internal override void EngineAttached() { s_Cameras.Add(this); }
        internal override void EngineDestroy() { s_Cameras.Remove(this); }
    }
}
