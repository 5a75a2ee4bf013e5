// Stand-in for ArcReactor_Arc (ArcReactor lightning asset, global namespace); keeps the arc's shape points, the renderer is a stand-in.
using UnityEngine;

public class ArcReactor_Arc : MonoBehaviour
{
    // The arc runs through these transforms, or through shapePoints when no transforms are set.
    public Transform[] shapeTransforms;
    public Vector3[] shapePoints;
}
