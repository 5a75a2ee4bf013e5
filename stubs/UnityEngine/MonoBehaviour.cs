// Stand-in for UnityEngine.MonoBehaviour (Unity engine API); messages (Awake, Start, Update, ...) are found by reflection and sent by the PlayerLoop.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;

        public bool useGUILayout { get; set; }

        public static void print(object message) { Debug.Log(message); }

        #region Coroutines
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return Coroutines.Start(this, routine, null);
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, value == null ? 0 : 1);
            if (m == null) m = Messages.Find(GetType(), methodName, 1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 0 ? null : new object[] { value };
            IEnumerator routine = (IEnumerator)m.Invoke(this, args);
            return Coroutines.Start(this, routine, methodName);
        }
        public void StopCoroutine(IEnumerator routine) { Coroutines.Stop(this, routine); }
        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, routine); }
        public void StopCoroutine(string methodName) { Coroutines.Stop(this, methodName); }
        public void StopAllCoroutines() { Coroutines.StopAll(this); }
        #endregion

        #region Engine hooks
        internal override void EngineAttached() { Engine.s_Behaviours.Add(this); }
        internal override void EngineAwake() { Messages.Send(this, "Awake"); }
        internal override void EngineEnable() { Messages.Send(this, "OnEnable"); }
        internal override void EngineDisable() { Messages.Send(this, "OnDisable"); }
        internal override void EngineDestroy() { Messages.Send(this, "OnDestroy"); }
        #endregion
    }
}
