// Stand-in internals of the Unity engine (not a Unity API): Object.Instantiate. Clones a GameObject with its children and
// components; copies the fields Unity serializes (public or [SerializeField], serializable types, deep for arrays, lists and
// [Serializable] classes) and remaps references to objects inside the cloned hierarchy to their clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null)
            {
                // a type with a copy constructor (Material) copies through it, others member by member
                ConstructorInfo copyCtor = original.GetType().GetConstructor(new Type[] { original.GetType() });
                // A type without a copy constructor gets a shallow MemberwiseClone here, so its
                // array, list and class fields stay shared with the original, whereas Unity copies
                // the serialized fields of an asset it instantiates.
                Object copy = copyCtor != null ? (Object)copyCtor.Invoke(new object[] { original }) : (Object)MemberwiseCloneOf(original);
                copy.AssignNewInstanceId();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject sourceGo = go ?? comp.gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = CloneHierarchy(sourceGo, map);
            clone.name = sourceGo.name + "(Clone)";
            foreach (KeyValuePair<object, object> kv in new List<KeyValuePair<object, object>>(map))
            {
                Component src = kv.Key as Component;
                if (src != null) CopyComponent(src, (Component)kv.Value, map);
            }

            Transform t = clone.m_Transform;
            Transform srcT = sourceGo.m_Transform;
            if (parent != null)
            {
                t.SetParent(parent, false);
                // With worldPositionStays, only world position and rotation are restored here and
                // the copied local scale is left as it is, while Unity also adjusts the scale to
                // keep the world transform.
                if (worldPositionStays && !position.HasValue)
                {
                    t.position = srcT.position;
                    t.rotation = srcT.rotation;
                }
            }
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;

            clone.m_ActiveSelf = sourceGo.m_ActiveSelf;
            if (clone.activeInHierarchy) Engine.HierarchyActivationChanged(clone, true);
            if (comp != null) return (Object)map[comp];
            return clone;
        }

        static object MemberwiseCloneOf(object o)
        {
            MethodInfo m = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
            return m.Invoke(o, null);
        }

        /// <summary>Creates the GameObjects and empty components (inactive root, no lifecycle yet), filling the map.</summary>
        static GameObject CloneHierarchy(GameObject src, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(src.name);
            go.m_ActiveSelf = false;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            if (src.m_Transform is RectTransform) Engine.EnsureRectTransform(go);
            map[src.m_Transform] = go.m_Transform;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                Engine.Attach(go, nc);
                map[c] = nc;
            }
            foreach (Transform child in src.m_Transform.m_Children)
            {
                GameObject cgo = CloneHierarchy(child.m_GameObject, map);
                cgo.m_Transform.m_Parent = go.m_Transform;
                go.m_Transform.m_Children.Add(cgo.m_Transform);
                cgo.m_ActiveSelf = child.m_GameObject.m_ActiveSelf;
            }
            return go;
        }

        static void CopyComponent(Component src, Component dst, Dictionary<object, object> map)
        {
            Transform st = src as Transform;
            if (st != null)
            {
                Transform dt = (Transform)dst;
                dt.m_LocalRotation = st.m_LocalRotation;
                dt.m_LocalScale = st.m_LocalScale;
                if (st is RectTransform) CopyFields(typeof(RectTransform), src, dst, map, true);
                else dt.m_LocalPosition = st.m_LocalPosition;
                return;
            }
            Behaviour sb = src as Behaviour;
            if (sb != null) ((Behaviour)dst).m_Enabled = sb.m_Enabled;
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                CopyFields(t, src, dst, map, t.Assembly == s_EngineAssembly);
            }
        }

        /// <summary>Copies the fields declared on one type. Engine types copy all their state; game types only serialized fields.</summary>
        static void CopyFields(Type declaring, object src, object dst, Dictionary<object, object> map, bool allFields)
        {
            foreach (FieldInfo f in declaring.GetFields(FieldFlags))
            {
                if (f.IsInitOnly || f.IsLiteral) continue;
                if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                if (!allFields && !IsSerialized(f)) continue;
                object value = f.GetValue(src);
                bool ok;
                object copy = CopyValue(value, f.FieldType, map, 0, allFields, out ok);
                if (ok) f.SetValue(dst, copy);
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsNotSerialized) return false;
            if (!f.IsPublic && f.GetCustomAttributes(typeof(SerializeField), true).Length == 0) return false;
            return IsSerializableType(f.FieldType);
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            // An array of arrays or a list of lists passes this check and is copied, though
            // Unity's serializer skips such nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsGenericType) return false;
            if (t.IsValueType) return t.Assembly == s_EngineAssembly || t.IsSerializable;
            if (t.IsAbstract || t.IsInterface) return false;
            return t.IsSerializable;
        }

        static object CopyValue(object value, Type fieldType, Dictionary<object, object> map, int depth, bool engineState, out bool ok)
        {
            ok = true;
            // A null field stays null in the clone here, whereas Unity's serializer gives a null
            // array, list or [Serializable] class field a new empty instance.
            if (value == null) return null;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return value;
            Object uo = value as Object;
            if (!ReferenceEquals(uo, null))
            {
                object mapped;
                return map.TryGetValue(uo, out mapped) ? mapped : value;
            }
            if (depth > 10) { ok = false; return null; }
            if (t.IsArray)
            {
                Array a = (Array)value;
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    bool eok;
                    na.SetValue(CopyValue(a.GetValue(i), t.GetElementType(), map, depth + 1, engineState, out eok), i);
                }
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)value;
                IList nl = (IList)Activator.CreateInstance(t);
                Type et = t.GetGenericArguments()[0];
                foreach (object item in list)
                {
                    bool eok;
                    nl.Add(CopyValue(item, et, map, depth + 1, engineState, out eok));
                }
                return nl;
            }
            if (t.IsValueType)
            {
                if (t.Assembly == s_EngineAssembly) return value;
                object boxed = MemberwiseCloneOf(value);
                CopyNested(t, value, boxed, map, depth, engineState);
                return boxed;
            }
            if (t.IsSerializable && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object n = Activator.CreateInstance(t, true);
                CopyNested(t, value, n, map, depth, engineState);
                return n;
            }
            if (engineState) return value;
            ok = false;
            return null;
        }

        static void CopyNested(Type t, object src, object dst, Dictionary<object, object> map, int depth, bool engineState)
        {
            for (Type bt = t; bt != null && bt != typeof(object) && bt != typeof(ValueType); bt = bt.BaseType)
            {
                foreach (FieldInfo f in bt.GetFields(FieldFlags))
                {
                    // Unlike CopyFields, this skips no readonly field, so a nested class or struct
                    // gets the source's readonly values, which Unity's serializer does not copy.
                    if (f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!IsSerialized(f)) continue;
                    bool ok;
                    object v = CopyValue(f.GetValue(src), f.FieldType, map, depth + 1, engineState, out ok);
                    if (ok) f.SetValue(dst, v);
                }
            }
        }
    }
}
