// Stand-in for UnityEngine.Events.UnityEventBase (Unity events); keeps the runtime listeners and calls them in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        private readonly List<Delegate> m_Calls = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            if (call != null)
                m_Calls.Add(call);
        }

        // Like Unity, removes every registration of the same target and method.
        protected void RemoveCall(Delegate call)
        {
            if (call == null)
                return;
            m_Calls.RemoveAll(c => c.Equals(call));
        }

        public void RemoveAllListeners()
        {
            m_Calls.Clear();
        }

        // Listeners added or removed while the event runs take effect on the next Invoke.
        protected Delegate[] GetCalls()
        {
            return m_Calls.ToArray();
        }
    }
}
