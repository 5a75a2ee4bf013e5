// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine API); a handle on a scene kept by the SceneManager stand-in.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly int m_Handle;

        internal Scene(int handle) { m_Handle = handle; }

        SceneManager.SceneData Data { get { return SceneManager.DataFor(m_Handle); } }

        public string name { get { SceneManager.SceneData d = Data; return d != null ? d.name : null; } }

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
