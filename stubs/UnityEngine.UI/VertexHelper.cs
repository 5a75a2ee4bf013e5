// Stand-in for UnityEngine.UI.VertexHelper (Unity UI); builds a UI mesh from real vertex and index lists.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class VertexHelper : IDisposable
    {
        private List<Vector3> m_Positions = new List<Vector3>();
        private List<Color32> m_Colors = new List<Color32>();
        private List<Vector2> m_Uv0S = new List<Vector2>();
        private List<Vector2> m_Uv1S = new List<Vector2>();
        private List<Vector2> m_Uv2S = new List<Vector2>();
        private List<Vector2> m_Uv3S = new List<Vector2>();
        private List<Vector3> m_Normals = new List<Vector3>();
        private List<Vector4> m_Tangents = new List<Vector4>();
        private List<int> m_Indices = new List<int>();

        private static readonly Vector4 s_DefaultTangent = new Vector4(1.0f, 0.0f, 0.0f, -1.0f);
        private static readonly Vector3 s_DefaultNormal = Vector3.back;

        public VertexHelper() { }

        public void Clear()
        {
            m_Positions.Clear();
            m_Colors.Clear();
            m_Uv0S.Clear();
            m_Uv1S.Clear();
            m_Uv2S.Clear();
            m_Uv3S.Clear();
            m_Normals.Clear();
            m_Tangents.Clear();
            m_Indices.Clear();
        }

        public int currentVertCount { get { return m_Positions.Count; } }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex.position = m_Positions[i];
            vertex.color = m_Colors[i];
            vertex.uv0 = m_Uv0S[i];
            vertex.uv1 = m_Uv1S[i];
            vertex.uv2 = m_Uv2S[i];
            vertex.uv3 = m_Uv3S[i];
            vertex.normal = m_Normals[i];
            vertex.tangent = m_Tangents[i];
        }

        public void SetUIVertex(UIVertex vertex, int i)
        {
            m_Positions[i] = vertex.position;
            m_Colors[i] = vertex.color;
            m_Uv0S[i] = vertex.uv0;
            m_Uv1S[i] = vertex.uv1;
            m_Uv2S[i] = vertex.uv2;
            m_Uv3S[i] = vertex.uv3;
            m_Normals[i] = vertex.normal;
            m_Tangents[i] = vertex.tangent;
        }

        public void FillMesh(Mesh mesh)
        {
            mesh.Clear();
            if (m_Positions.Count >= 65000)
                throw new ArgumentException("Mesh can not have more than 65000 vertices");

            mesh.vertices = m_Positions.ToArray();
            var colors = new Color[m_Colors.Count];
            for (int i = 0; i < colors.Length; i++)
                colors[i] = m_Colors[i];
            mesh.colors = colors;
            // Only uv0 reaches the mesh. Unity's VertexHelper also writes the uv1, uv2 and uv3
            // lists to the mesh's other UV channels.
            mesh.uv = m_Uv0S.ToArray();
            mesh.normals = m_Normals.ToArray();
            mesh.tangents = m_Tangents.ToArray();
            mesh.triangles = m_Indices.ToArray();
        }

        public void Dispose()
        {
            Clear();
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0, Vector2 uv1, Vector3 normal, Vector4 tangent)
        {
            m_Positions.Add(position);
            m_Colors.Add(color);
            m_Uv0S.Add(uv0);
            m_Uv1S.Add(uv1);
            m_Uv2S.Add(Vector2.zero);
            m_Uv3S.Add(Vector2.zero);
            m_Normals.Add(normal);
            m_Tangents.Add(tangent);
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            AddVert(position, color, uv0, Vector2.zero, s_DefaultNormal, s_DefaultTangent);
        }

        public void AddVert(UIVertex v)
        {
            m_Positions.Add(v.position);
            m_Colors.Add(v.color);
            m_Uv0S.Add(v.uv0);
            m_Uv1S.Add(v.uv1);
            m_Uv2S.Add(v.uv2);
            m_Uv3S.Add(v.uv3);
            m_Normals.Add(v.normal);
            m_Tangents.Add(v.tangent);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            m_Indices.Add(idx0);
            m_Indices.Add(idx1);
            m_Indices.Add(idx2);
        }

        // Four vertices in order make a quad of two triangles.
        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int startIndex = currentVertCount;
            for (int i = 0; i < 4; i++)
                AddVert(verts[i]);
            AddTriangle(startIndex, startIndex + 1, startIndex + 2);
            AddTriangle(startIndex + 2, startIndex + 3, startIndex);
        }

        // Every three vertices of the stream make a triangle.
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            if (verts == null)
                return;
            int start = currentVertCount;
            foreach (var v in verts)
                AddVert(v);
            for (int i = 0; i < verts.Count; i++)
                m_Indices.Add(start + i);
        }

        // The triangles as a flat vertex list: three vertices per triangle, in index order.
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            if (stream == null)
                return;
            stream.Clear();
            foreach (int index in m_Indices)
            {
                var v = new UIVertex();
                PopulateUIVertex(ref v, index);
                stream.Add(v);
            }
        }
    }
}
