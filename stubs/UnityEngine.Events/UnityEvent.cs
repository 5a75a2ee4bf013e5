// Stand-in for UnityEngine.Events.UnityEvent and its generic forms (Unity events); AddListener/RemoveListener/Invoke for real.
using System;

namespace UnityEngine.Events
{
    /// <summary>
    /// Invoke calls only listeners added through AddListener; Unity also calls the persistent
    /// listeners set in the Inspector.
    /// </summary>
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }

        public void Invoke()
        {
            foreach (var call in GetCalls())
                ((UnityAction)call)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

        public void Invoke(T0 arg0)
        {
            foreach (var call in GetCalls())
                ((UnityAction<T0>)call)(arg0);
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (var call in GetCalls())
                ((UnityAction<T0, T1>)call)(arg0, arg1);
        }
    }
}
