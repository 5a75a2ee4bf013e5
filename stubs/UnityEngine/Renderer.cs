// Stand-in for UnityEngine.Renderer, MeshRenderer, SkinnedMeshRenderer, LineRenderer and MeshFilter (Unity engine API);
// they keep the materials, meshes and flags the code reads. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_SharedMaterials = new Material[0];
        Material[] m_Instances;

        public bool enabled { get; set; } = true;
        /// <summary>Visible means drawn by some camera; the stand-in counts an enabled renderer on an active object with a camera present.</summary>
        public bool isVisible
        {
            get { return enabled && m_GameObject.activeInHierarchy && Camera.allCameras.Length > 0; }
        }

        public Material sharedMaterial
        {
            get { return m_SharedMaterials.Length > 0 ? m_SharedMaterials[0] : null; }
            set
            {
                if (m_SharedMaterials.Length == 0) m_SharedMaterials = new Material[1];
                m_SharedMaterials[0] = value;
                m_Instances = null;
            }
        }
        public Material[] sharedMaterials
        {
            get { return (Material[])m_SharedMaterials.Clone(); }
            set { m_SharedMaterials = (Material[])(value ?? new Material[0]).Clone(); m_Instances = null; }
        }
        /// <summary>The renderer's own copy of its first material (made on first access, like Unity).</summary>
        public Material material
        {
            get
            {
                Material[] mats = materials;
                return mats.Length > 0 ? mats[0] : null;
            }
            set { sharedMaterial = value; m_Instances = new Material[] { value }; }
        }
        public Material[] materials
        {
            get
            {
                if (m_Instances == null)
                {
                    m_Instances = new Material[m_SharedMaterials.Length];
                    for (int i = 0; i < m_Instances.Length; i++)
                    {
                        Material src = m_SharedMaterials[i];
                        if (src == null) continue;
                        m_Instances[i] = new Material(src);
                        m_Instances[i].name = src.name + " (Instance)";
                    }
                    m_SharedMaterials = (Material[])m_Instances.Clone();
                }
                return (Material[])m_Instances.Clone();
            }
            set { sharedMaterials = value; m_Instances = (Material[])m_SharedMaterials.Clone(); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[2];

        public int positionCount
        {
            get { return m_Positions.Length; }
            set { System.Array.Resize(ref m_Positions, value < 0 ? 0 : value); }
        }
        public void SetPosition(int index, Vector3 position) { m_Positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_Positions[index]; }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
    }
}
