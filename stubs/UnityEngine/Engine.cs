// Stand-in internals of the Unity engine (not a Unity API): object registry, component lifecycle, deferred Destroy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        /// <summary>Every live GameObject in a scene, in creation order (assets are not here).</summary>
        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        /// <summary>Every MonoBehaviour attached to a scene object, in creation order (destroyed ones are pruned each frame).</summary>
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        /// <summary>Built-in components that do per-frame work (Animator, AudioSource, VideoPlayer...).</summary>
        internal static readonly List<Component> s_Updatables = new List<Component>();

        struct PendingDestroy
        {
            public Object obj;
            public float time;
        }
        static readonly List<PendingDestroy> s_DestroyQueue = new List<PendingDestroy>();

        internal static void RegisterUpdatable(Component c)
        {
            if (c.m_GameObject != null && !c.m_GameObject.m_IsAsset) s_Updatables.Add(c);
        }

        #region Components and lifecycle
        internal static Component AddComponent(GameObject go, Type type, bool runLifecycle)
        {
            if (go == null || go.m_Destroyed) throw new MissingReferenceException("The object of type 'GameObject' has been destroyed but you are still trying to access it.");
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.IsInterface)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (type == typeof(Transform)) return go.m_Transform;
            if (type == typeof(RectTransform)) return EnsureRectTransform(go);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type t in new Type[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (t == null) continue;
                    if (t == typeof(RectTransform)) EnsureRectTransform(go);
                    else if (go.GetComponent(t) == null && !t.IsAbstract) AddComponent(go, t, runLifecycle);
                }
            }
            // No DisallowMultipleComponent check is made, so a second instance is added, unlike
            // Unity, which refuses it and returns null.
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(go, c);
            if (runLifecycle && go.activeInHierarchy) Activate(c);
            return c;
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.m_GameObject = go;
            go.m_Components.Add(c);
            if (!go.m_IsAsset) c.EngineAttached();
        }

        /// <summary>Replaces a GameObject's Transform by a RectTransform, keeping its place in the hierarchy.</summary>
        internal static RectTransform EnsureRectTransform(GameObject go)
        {
            RectTransform rt = go.m_Transform as RectTransform;
            if (rt != null) return rt;
            Transform old = go.m_Transform;
            rt = new RectTransform();
            rt.m_GameObject = go;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            rt.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                int i = old.m_Parent.m_Children.IndexOf(old);
                old.m_Parent.m_Children[i] = rt;
            }
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = rt;
                rt.m_Children.Add(child);
            }
            old.m_Children.Clear();
            rt.LocalPos = old.m_LocalPosition;
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
            return rt;
        }

        /// <summary>The component's GameObject is (now) active in hierarchy: Awake once, then OnEnable if enabled.</summary>
        internal static void Activate(Component c)
        {
            if (c.m_Destroyed) return;
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                c.EngineAwake();
                if (c.m_Destroyed || !c.m_GameObject.activeInHierarchy) return;
            }
            if (c.IsEnabledForLifecycle && !c.m_EnableCalled)
            {
                c.m_EnableCalled = true;
                c.EngineEnable();
            }
        }

        internal static void Deactivate(Component c)
        {
            if (c.m_EnableCalled)
            {
                c.m_EnableCalled = false;
                c.EngineDisable();
            }
        }

        internal static void EnabledChanged(Component c)
        {
            if (c.m_Destroyed || c.m_GameObject == null || !c.m_Awoken || !c.m_GameObject.activeInHierarchy) return;
            if (c.IsEnabledForLifecycle && !c.m_EnableCalled)
            {
                c.m_EnableCalled = true;
                c.EngineEnable();
            }
            else if (!c.IsEnabledForLifecycle && c.m_EnableCalled)
            {
                c.m_EnableCalled = false;
                c.EngineDisable();
            }
        }

        /// <summary>activeInHierarchy of go (and so of its subtree) changed.</summary>
        internal static void HierarchyActivationChanged(GameObject go, bool nowActive)
        {
            if (nowActive)
            {
                foreach (GameObject g in Subtree(go))
                {
                    if (!g.activeInHierarchy) continue;
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        if (!g.activeInHierarchy) break;
                        Activate(c);
                    }
                }
            }
            else
            {
                foreach (GameObject g in Subtree(go))
                {
                    if (!g.m_ActiveSelf && g != go) continue;
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null) Coroutines.StopAll(mb);
                        Deactivate(c);
                    }
                }
            }
        }

        /// <summary>The GameObject and all its descendants, parents first.</summary>
        internal static List<GameObject> Subtree(GameObject go)
        {
            List<GameObject> list = new List<GameObject>();
            CollectSubtree(go.m_Transform, list);
            return list;
        }
        static void CollectSubtree(Transform t, List<GameObject> list)
        {
            list.Add(t.m_GameObject);
            foreach (Transform child in t.m_Children.ToArray()) CollectSubtree(child, list);
        }
        #endregion

        #region Destroy
        internal static void QueueDestroy(Object obj, float delay)
        {
            s_DestroyQueue.Add(new PendingDestroy { obj = obj, time = Time.time + Math.Max(0f, delay) });
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            obj.DestroyInternal();
        }

        /// <summary>Runs the Destroy calls that are due (end of the frame, or their delay elapsed).</summary>
        internal static void ProcessDestroyQueue()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                List<Object> due = new List<Object>();
                for (int i = s_DestroyQueue.Count - 1; i >= 0; i--)
                {
                    if (s_DestroyQueue[i].time <= Time.time)
                    {
                        due.Add(s_DestroyQueue[i].obj);
                        s_DestroyQueue.RemoveAt(i);
                    }
                }
                if (due.Count == 0) break;
                due.Reverse();
                foreach (Object o in due) DestroyNow(o);
            }
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Updatables.RemoveAll(c => c.m_Destroyed);
        }

        internal static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed) return;
            List<GameObject> subtree = Subtree(go);
            if (!go.m_IsAsset)
            {
                foreach (GameObject g in subtree)
                {
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null) Coroutines.StopAll(mb);
                        try { Deactivate(c); }
                        catch (Exception e) { Debug.LogException(e); }
                    }
                }
                foreach (GameObject g in subtree)
                {
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        if (c.m_Awoken && !c.m_Destroyed)
                        {
                            try { c.EngineDestroy(); }
                            catch (Exception e) { Debug.LogException(e); }
                        }
                    }
                }
            }
            Transform t = go.m_Transform;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            foreach (GameObject g in subtree)
            {
                foreach (Component c in g.m_Components) c.m_Destroyed = true;
                g.m_Destroyed = true;
                s_GameObjects.Remove(g);
            }
        }

        internal static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is Transform)
            {
                Debug.LogError("Destroying the Transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null) Coroutines.StopAll(mb);
            try
            {
                Deactivate(c);
                if (c.m_Awoken) c.EngineDestroy();
            }
            catch (Exception e) { Debug.LogException(e); }
            if (c.m_GameObject != null) c.m_GameObject.m_Components.Remove(c);
            c.m_Destroyed = true;
        }
        #endregion

        #region Find
        /// <summary>Live objects of a type on active GameObjects (GameObjects themselves for typeof(GameObject)).</summary>
        internal static List<Object> FindObjects(Type type, bool includeInactive)
        {
            List<Object> list = new List<Object>();
            bool wantGo = type.IsAssignableFrom(typeof(GameObject));
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (go.m_Destroyed) continue;
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (wantGo) list.Add(go);
                foreach (Component c in go.m_Components)
                {
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
                }
            }
            return list;
        }
        #endregion

        /// <summary>Destroys every object at once (PlayerLoop.Reset).</summary>
        internal static void DestroyAll()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
            }
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_Updatables.Clear();
            s_DestroyQueue.Clear();
        }
    }
}
