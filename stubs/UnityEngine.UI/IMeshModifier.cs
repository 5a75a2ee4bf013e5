// Stand-in for UnityEngine.UI.IMeshModifier (Unity UI); a component that changes a Graphic's mesh.
namespace UnityEngine.UI
{
    public interface IMeshModifier
    {
        void ModifyMesh(VertexHelper verts);
    }
}
