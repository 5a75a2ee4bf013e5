// Stand-in for UnityEngine.Object (Unity engine API); destroyed objects compare equal to null, Instantiate clones for real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextInstanceId;
        int m_InstanceId;
        string m_Name = string.Empty;
        internal bool m_Destroyed;

        public Object()
        {
            m_InstanceId = --s_NextInstanceId;
        }

        public string name
        {
            get { return GetNameInternal(); }
            set { SetNameInternal(value); }
        }
        internal virtual string GetNameInternal() { return m_Name; }
        internal virtual void SetNameInternal(string value) { m_Name = value ?? string.Empty; }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return m_InstanceId; }
        internal void AssignNewInstanceId() { m_InstanceId = --s_NextInstanceId; }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o == null && other != null && !(other is Object)) return false;
            return CompareBaseObjects(this, o);
        }
        public override int GetHashCode() { return m_InstanceId; }

        static bool IsNativeNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }
        static bool CompareBaseObjects(Object lhs, Object rhs)
        {
            bool lnull = IsNativeNull(lhs), rnull = IsNativeNull(rhs);
            if (lnull && rnull) return true;
            if (lnull || rnull) return false;
            return ReferenceEquals(lhs, rhs);
        }
        public static bool operator ==(Object x, Object y) { return CompareBaseObjects(x, y); }
        public static bool operator !=(Object x, Object y) { return !CompareBaseObjects(x, y); }
        public static implicit operator bool(Object exists) { return !IsNativeNull(exists); }

        #region Destroy
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNativeNull(obj)) return;
            Engine.QueueDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
        /// <summary>
        /// allowDestroyingAssets is ignored here, and any object goes to Engine.DestroyNow. Unity
        /// refuses to destroy an asset unless this argument is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNativeNull(obj)) return;
            Engine.DestroyNow(obj);
        }

        /// <summary>Marks this object destroyed; overridden by GameObject/Component to run the engine's teardown.</summary>
        internal virtual void DestroyInternal()
        {
            m_Destroyed = true;
        }
        #endregion

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNativeNull(target)) return;
            GameObject go = target as GameObject;
            if (go == null && target is Component) go = ((Component)target).gameObject;
            if (go == null) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.MoveToScene(SceneManagement.SceneManager.DontDestroyOnLoadHandle);
        }

        #region Instantiate
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, false, null, null);
        }
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Cloner.Clone(original, parent, false, null, null);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, null, true, position, rotation);
        }
        #endregion

        #region Find
        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in Engine.FindObjects(type, false)) return o;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<Object> list = Engine.FindObjects(typeof(T), false);
            T[] arr = new T[list.Count];
            for (int i = 0; i < list.Count; i++) arr[i] = (T)list[i];
            return arr;
        }
        #endregion
    }
}
