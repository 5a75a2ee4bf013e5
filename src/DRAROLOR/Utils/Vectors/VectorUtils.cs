/*
 * Static Unity vector helpers: turning a rotation into a scaled direction, finding a bounding-box
 * center, turning a Transform with a per-axis mask, picking random points on a circle or sphere,
 * getting box-collider corners in world space and parsing a separated string into a Vector3.
 */
using System.Globalization;
using UnityEngine;

namespace com.lordazo.DRAROLOR.Utils.Vectors
{
public class VectorUtils
{
    public static Vector3 GetVectorWithMagnitude(float magnitude, Quaternion quaternion)
    {
        Vector3 v = quaternion * Vector3.forward;
        return v * magnitude;
    }

    public static Vector3 GetVerticesCenterPoint(Vector3[] vertices)
    {
        Vector3 centerPoint = Vector3.zero;

        // Computes the center of the axis-aligned bounds, (min + max) / 2 per axis; for x values 2
        // and 6 it gives 6 - 4 * 0.5 = 4. An empty array leaves the sentinels in place and yields
        // infinite components.
        float minX = float.MaxValue, maxX = float.MinValue;
        float minY = float.MaxValue, maxY = float.MinValue;
        float minZ = float.MaxValue, maxZ = float.MinValue;

        for(int i = 0; i < vertices.Length; i++)
        {
            if(minX > vertices[i].x)
                minX = vertices[i].x;

            if(minY > vertices[i].y)
                minY = vertices[i].y;

            if(minZ > vertices[i].z)
                minZ = vertices[i].z;


            if(maxX < vertices[i].x)
                maxX = vertices[i].x;

            if(maxY < vertices[i].y)
                maxY = vertices[i].y;

            if(maxZ < vertices[i].z)
                maxZ = vertices[i].z;
        }

        centerPoint = new Vector3(maxX - ((maxX - minX) * 0.5f), maxY - ((maxY - minY) * 0.5f), maxZ - ((maxZ - minZ) * 0.5f));
        return centerPoint;
    }

    public static void RotateTowards(Vector3 dir, Transform tr, Vector3 euler, float turningSpeed = 1)
    {
        // A zero direction has no look rotation, so the transform is left as it is.
        if(dir == Vector3.zero) { return; }
        
        Quaternion lookAtRotation = tr.rotation;
        Quaternion goalRotation = Quaternion.LookRotation(dir);

        // A turningSpeed of 0 snaps straight to the goal; otherwise each call slerps by
        // turningSpeed * deltaTime.
        lookAtRotation = (0 != turningSpeed) ? lookAtRotation = Quaternion.Slerp(lookAtRotation, goalRotation, turningSpeed*UnityEngine.Time.deltaTime) : goalRotation;
        
        Vector3 lookAtRotationEuler = lookAtRotation.eulerAngles;
        // euler multiplies each resulting angle, so (0, 1, 0) keeps only the yaw and zeroes pitch
        // and roll.
        lookAtRotationEuler.x *= euler.x;
        lookAtRotationEuler.y *= euler.y;
        lookAtRotationEuler.z *= euler.z;

        lookAtRotation = Quaternion.Euler(lookAtRotationEuler);

        tr.rotation = lookAtRotation;
    }

    public static Vector2 RandomOnUnitCircle2(float radius)
    {
        Vector2 p = Random.insideUnitCircle;
        p.Normalize();
        p *= radius;
    
        return p;
    }

    public static Vector3 RandomOnUnitSphere(float radius)
    {
        Vector3 p = Random.insideUnitSphere;
        p.Normalize();
        p *= radius ;
    
        return p;
    }

    public static Vector3[] GetColliderVertexPositions(GameObject go, float scaleX = 1f, float scaleY = 1f, float scaleZ = 1f) 
    {
        Vector3[] vertices = new Vector3[8];
        var collider = go.GetComponent<Collider>() as BoxCollider;

        // If the Collider that GetComponent returns isn't a BoxCollider, eight zero vectors come
        // back.
        if (null == collider) {
            return vertices;
        }

        Vector3 center = collider.center;
        Vector3 extents = new Vector3(collider.size.x * 0.5f * scaleX, collider.size.y * 0.5f * scaleY, collider.size.z * 0.5f * scaleZ);

        // Bits 0, 1 and 2 of i pick the sign on x, y and z, so the eight values of i cover every
        // corner; i = 5 gives (-x, +y, -z).
        for (int i = 0; i < 8; i++) {
            Vector3 
                point = extents;
            point.Scale(
                new Vector3(
                    ((i & 1) == 0) ? 1 : -1,
                    ((i & 2) == 0) ? 1 : -1,
                    ((i & 4) == 0) ? 1 : -1
                    )
                );
            point = center + point;
            vertices[i] = collider.transform.TransformPoint(point);
        }

        return vertices;
    }

    public static Vector3 ParseStrToVec3(string str, char separator = ';') 
    {
        var splitStr = str.Split(separator);

        // Parsing uses the invariant culture, so "1.5;2;3" gives (1.5, 2, 3) in any locale; fewer
        // than three parts return zero, and extra parts are ignored.
        if(splitStr.Length < 3){ return Vector3.zero;}

        Vector3 value = new Vector3(float.Parse(splitStr[0], CultureInfo.InvariantCulture), float.Parse(splitStr[1], CultureInfo.InvariantCulture), float.Parse(splitStr[2], CultureInfo.InvariantCulture));

        return value;
    }

}
}
