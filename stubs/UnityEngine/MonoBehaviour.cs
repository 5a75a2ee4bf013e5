// Stand-in for UnityEngine.MonoBehaviour (Unity engine API); messages (Awake, Start, Update, ...) are found by reflection and sent by the PlayerLoop.
using System;
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Started;

        #region Coroutines
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return Coroutines.Start(this, routine, null);
        }
        public void StopCoroutine(Coroutine routine) { Coroutines.Stop(this, routine); }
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
