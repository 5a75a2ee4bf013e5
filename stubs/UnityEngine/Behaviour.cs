// Stand-in for UnityEngine.Behaviour (Unity engine API); a component that can be enabled or disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                Engine.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled { get { return m_Enabled && m_EnableCalled && !m_Destroyed; } }

        internal override bool IsEnabledForLifecycle { get { return m_Enabled; } }
    }
}
