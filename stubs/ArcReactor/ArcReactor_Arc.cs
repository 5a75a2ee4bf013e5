// Stand-in for ArcReactor_Arc (ArcReactor lightning asset, global namespace); keeps the arc's shape points, the renderer is a stand-in.
using UnityEngine;

public class ArcReactor_Arc : MonoBehaviour
{
    public Vector3[] shapePoints;
}
