// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine API); a handle on a scene kept by the SceneManager stand-in.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly int m_Handle;

        internal Scene(int handle) { m_Handle = handle; }

        public int handle { get { return m_Handle; } }
        SceneManager.SceneData Data { get { return SceneManager.DataFor(m_Handle); } }

        public string name { get { SceneManager.SceneData d = Data; return d != null ? d.name : null; } }
        public string path { get { SceneManager.SceneData d = Data; return d != null ? d.path : null; } }
        public int buildIndex { get { SceneManager.SceneData d = Data; return d != null ? d.buildIndex : -1; } }
        public bool isLoaded { get { SceneManager.SceneData d = Data; return d != null && d.isLoaded; } }
        public bool IsValid() { return Data != null; }
        public int rootCount { get { return GetRootGameObjects().Length; } }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> list = new List<GameObject>();
            GetRootGameObjects(list);
            return list.ToArray();
        }
        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            foreach (GameObject go in Engine.s_GameObjects)
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && go.m_SceneHandle == m_Handle) rootGameObjects.Add(go);
            }
        }

        public static bool operator ==(Scene lhs, Scene rhs) { return lhs.m_Handle == rhs.m_Handle; }
        public static bool operator !=(Scene lhs, Scene rhs) { return lhs.m_Handle != rhs.m_Handle; }
        public override bool Equals(object other) { return other is Scene && ((Scene)other).m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }

    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }
}
