// Stand-in internals of the Unity engine (not a Unity API): finds and sends MonoBehaviour messages by reflection, like Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// The method the engine calls for a message: the most derived declaration with that name, any access level,
        /// taking paramCount parameters (0 or 1).
        /// </summary>
        internal static MethodInfo Find(Type type, string name, int paramCount)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!s_Cache.TryGetValue(type, out byName))
            {
                byName = new Dictionary<string, MethodInfo[]>();
                s_Cache[type] = byName;
            }
            MethodInfo[] found;
            if (!byName.TryGetValue(name, out found))
            {
                found = new MethodInfo[2];
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(Flags))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        int n = m.GetParameters().Length;
                        if (n <= 1 && found[n] == null) found[n] = m;
                    }
                    if (found[0] != null || found[1] != null) break;
                }
                byName[name] = found;
            }
            return paramCount >= 0 && paramCount <= 1 ? found[paramCount] : null;
        }

        internal static bool Has(MonoBehaviour mb, string name)
        {
            return Find(mb.GetType(), name, 0) != null;
        }

        /// <summary>Sends a message with no argument; exceptions are logged like Unity does. Returns whether a receiver existed.</summary>
        internal static bool Send(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name, 0);
            if (m == null) return false;
            Invoke(mb, m, null);
            return true;
        }

        /// <summary>Sends a message with one argument (the method may also take none).</summary>
        internal static bool Send(MonoBehaviour mb, string name, object arg)
        {
            Type type = mb.GetType();
            MethodInfo m = Find(type, name, 1);
            if (m != null && (arg == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
            {
                Invoke(mb, m, new object[] { arg });
                return true;
            }
            m = Find(type, name, 0);
            if (m == null) return false;
            Invoke(mb, m, null);
            return true;
        }

        static void Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                object result = m.Invoke(mb, args);
                IEnumerator routine = result as IEnumerator;
                if (routine != null && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) Coroutines.Start(mb, routine, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, mb);
            }
            catch (Exception e)
            {
                Debug.LogException(e, mb);
            }
        }
    }
}
