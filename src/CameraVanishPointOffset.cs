/*
 * Moves a camera's vanishing point by rebuilding its projection as an off-center frustum of the
 * same size. Update, which also runs in the editor, reapplies the inspector offset every frame
 * through SetVanishingPoint.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraVanishPointOffset : MonoBehaviour {
    public Vector2 offset;
    public static void SetVanishingPoint(Camera cam, Vector2 perspectiveOffset) {
        var projectionMatrix = cam.projectionMatrix;
        // m00 equals 2·near/width, so this recovers the near-plane width. For example, near 0.3
        // and m00 1 give w 0.6, and offset.x 0.1 then gives l -0.4 and r 0.2.
        var w = 2.0f * cam.nearClipPlane / projectionMatrix.m00;
        var h = 2.0f * cam.nearClipPlane / projectionMatrix.m11;
        // The offset is measured from the centered frustum, not the current one, so applying it
        // every frame does not add up.
        var l = -w / 2.0f - perspectiveOffset.x;
        var r = l + w;
        var b = -h / 2.0f - perspectiveOffset.y;
        var t = b + h;

        cam.projectionMatrix = PerspectiveOffCenter(l, r, b, t, cam.nearClipPlane, cam.farClipPlane);
    }

    /// <summary>
    /// Builds the standard OpenGL-style off-center perspective matrix from the near-plane rectangle
    /// and the clip distances.
    /// </summary>
    public static Matrix4x4 PerspectiveOffCenter(float left, float right, float bottom, float top, float near, float far) {
        float x = 2.0f * near / (right - left);
        float y = 2.0f * near / (top - bottom);
        float a = (right + left) / (right - left);
        float b = (top + bottom) / (top - bottom);
        float c = -(far + near) / (far - near);
        float d = -(2.0f * far * near) / (far - near);
        float e = -1.0f;
        var m = new Matrix4x4();
        m[0,0] = x;  m[0,1] = 0f; m[0,2] = a;  m[0,3] = 0f;
        m[1,0] = 0f; m[1,1] = y;  m[1,2] = b;  m[1,3] = 0f;
        m[2,0] = 0f; m[2,1] = 0f; m[2,2] = c;  m[2,3] = d;
        m[3,0] = 0f; m[3,1] = 0f; m[3,2] = e;  m[3,3] = 0f;

        return m;
    }

    public void Update() {
        SetVanishingPoint(GetComponent<Camera>(), offset);
    }
}
