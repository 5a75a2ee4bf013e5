// Stand-in for UnityEngine.Component (Unity engine API); a part attached to a GameObject, with engine lifecycle hooks.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;
        /// <summary>Awake done (the GameObject was active in hierarchy once while this was attached).</summary>
        internal bool m_Awoken;
        /// <summary>OnEnable has been sent and OnDisable not yet.</summary>
        internal bool m_EnableCalled;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject != null ? m_GameObject.m_Transform : null; } }
        public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

        internal override string GetNameInternal() { return m_GameObject != null ? m_GameObject.name : base.GetNameInternal(); }
        internal override void SetNameInternal(string value)
        {
            if (m_GameObject != null) m_GameObject.name = value; else base.SetNameInternal(value);
        }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
        public void GetComponents<T>(List<T> results) { m_GameObject.GetComponents(results); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
        public T GetComponentInParent<T>(bool includeInactive) { return m_GameObject.GetComponentInParent<T>(includeInactive); }

        #region Engine hooks (stand-in internals)
        /// <summary>True when the component counts as enabled for OnEnable/OnDisable (Behaviour overrides).</summary>
        internal virtual bool IsEnabledForLifecycle { get { return true; } }
        /// <summary>Called once right after the component is attached, before Awake.</summary>
        internal virtual void EngineAttached() { }
        internal virtual void EngineAwake() { }
        internal virtual void EngineEnable() { }
        internal virtual void EngineDisable() { }
        internal virtual void EngineDestroy() { }
        /// <summary>Per-frame engine work of built-in components (animators, audio, video); see Engine.RegisterUpdatable.</summary>
        internal virtual void EngineUpdate(float deltaTime, float unscaledDeltaTime) { }

        internal override void DestroyInternal()
        {
            Engine.DestroyComponent(this);
        }
        #endregion
    }
}
