// Stand-in for UnityEngine.Animator and its structs (Unity engine API). The animator keeps its parameters; the current
// state's normalizedTime moves on with time. The controller asset is art: its placeholder may list states (name, tags,
// length, loop, the trigger that enters it from any state, events at normalized times, the root speed of its clip) and
// the triggers that return to its first state. A state's root speed (units per second in the body's own axes) is its
// clip's root motion: deltaPosition is that frame's move; with applyRootMotion on, a behaviour of the object that has
// OnAnimatorMove is sent it, else the animator moves the transform by it.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        readonly Dictionary<int, float> m_FloatVelocities = new Dictionary<int, float>();
        readonly Dictionary<int, int> m_Ints = new Dictionary<int, int>();
        readonly Dictionary<int, bool> m_Bools = new Dictionary<int, bool>();
        float m_StateTime;
        AnimatorState m_State;
        int m_NextEvent;
        Vector3 m_DeltaPosition;

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        /// <summary>The root motion of the last evaluated frame, in world axes.</summary>
        public Vector3 deltaPosition { get { return m_DeltaPosition; } }
        public Quaternion deltaRotation { get { return Quaternion.identity; } }

        #region Hashes
        static readonly uint[] s_CrcTable = BuildCrcTable();
        static uint[] BuildCrcTable()
        {
            uint[] table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[i] = c;
            }
            return table;
        }
        /// <summary>CRC-32 of the UTF-8 name: stable, equal for equal strings.</summary>
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty)) crc = s_CrcTable[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return (int)(crc ^ 0xFFFFFFFFu);
        }
        #endregion

        #region Parameters
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { m_Floats[id] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(StringToHash(name), value, dampTime, deltaTime); }
        public void SetFloat(int id, float value, float dampTime, float deltaTime)
        {
            float current = GetFloat(id), velocity;
            m_FloatVelocities.TryGetValue(id, out velocity);
            m_Floats[id] = dampTime > 0f ? Mathf.SmoothDamp(current, value, ref velocity, dampTime, Mathf.Infinity, deltaTime) : value;
            m_FloatVelocities[id] = velocity;
        }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; return m_Floats.TryGetValue(id, out v) ? v : 0f; }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { m_Ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { int v; return m_Ints.TryGetValue(id, out v) ? v : 0; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { m_Bools[id] = value; }
        public bool GetBool(string name) { bool v; return m_Bools.TryGetValue(StringToHash(name), out v) && v; }
        /// <summary>A trigger is a bool that stays set until a transition consumes it or it is reset.</summary>
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { m_Bools[id] = true; }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { m_Bools[id] = false; }
        #endregion

        #region States
        float StateLength
        {
            get
            {
                if (m_State != null) return m_State.length;
                return 1f;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(m_State != null ? m_State.tags : null, m_StateTime / StateLength);
        }

        public void ForceStateNormalizedTime(float normalizedTime) { m_StateTime = normalizedTime * StateLength; }

        /// <summary>
        /// Evaluates the animator by deltaTime seconds (scaled by speed): a set trigger that enters a state (or returns to
        /// the first one) is consumed, time moves on, the state's root motion is applied, the events passed are sent to the
        /// object's behaviours, and a state that does not loop returns to the first state at its end.
        /// </summary>
        public void Update(float deltaTime)
        {
            RuntimeAnimatorController c = runtimeAnimatorController;
            if (c == null || c.states.Count == 0)
            {
                m_StateTime += deltaTime * speed;
                m_DeltaPosition = Vector3.zero;
                return;
            }
            if (m_State == null) Enter(c.states[0]);
            foreach (string trigger in c.returnTriggers)
            {
                if (ConsumeTrigger(trigger)) Enter(c.states[0]);
            }
            foreach (AnimatorState state in c.states)
            {
                if (state.trigger != null && ConsumeTrigger(state.trigger)) Enter(state);
            }
            m_StateTime += deltaTime * speed;
            float normalized = m_StateTime / m_State.length;
            AnimatorState current = m_State;
            m_DeltaPosition = transform.rotation * (current.rootSpeed * (deltaTime * speed));
            if (applyRootMotion) ApplyRootMotion();
            while (m_State == current && m_NextEvent < current.events.Count && current.events[m_NextEvent].time <= normalized)
            {
                AnimationEvent e = current.events[m_NextEvent++];
                foreach (Component comp in gameObject.m_Components.ToArray())
                {
                    MonoBehaviour mb = comp as MonoBehaviour;
                    if (mb != null && !mb.m_Destroyed) Messages.Send(mb, e.functionName, e.stringParameter);
                }
            }
            if (m_State == current && !current.loop && normalized >= 1f) Enter(c.states[0]);
            else if (current.loop && normalized >= 1f)
            {
                m_StateTime -= (float)Math.Floor(normalized) * current.length;
                m_NextEvent = 0;
            }
        }

        /// <summary>A behaviour of the object that has OnAnimatorMove is sent it; with none, the transform moves.</summary>
        void ApplyRootMotion()
        {
            bool handled = false;
            foreach (Component comp in gameObject.m_Components.ToArray())
            {
                MonoBehaviour mb = comp as MonoBehaviour;
                if (mb != null && !mb.m_Destroyed && Messages.Send(mb, "OnAnimatorMove")) handled = true;
            }
            if (!handled) transform.position += m_DeltaPosition;
        }

        bool ConsumeTrigger(string name)
        {
            int id = StringToHash(name);
            bool set;
            if (!m_Bools.TryGetValue(id, out set) || !set) return false;
            m_Bools[id] = false;
            return true;
        }

        void Enter(AnimatorState state)
        {
            m_State = state;
            m_StateTime = 0f;
            m_NextEvent = 0;
        }
        #endregion

        internal override void EngineAttached() { Engine.RegisterUpdatable(this); }
        internal override void EngineUpdate(float deltaTime, float unscaledDeltaTime)
        {
            if (!m_Enabled) return;
            Update(updateMode == AnimatorUpdateMode.UnscaledTime ? unscaledDeltaTime : deltaTime);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly float m_NormalizedTime;
        readonly string[] m_Tags;

        internal AnimatorStateInfo(string[] tags, float normalizedTime)
        {
            m_Tags = tags;
            m_NormalizedTime = normalizedTime;
        }

        public float normalizedTime { get { return m_NormalizedTime; } }
        public bool IsTag(string tag) { return m_Tags != null && Array.IndexOf(m_Tags, tag) >= 0; }
    }

    public enum AnimatorCullingMode
    {
        AlwaysAnimate = 0,
        CullUpdateTransforms = 1,
        BasedOnRenderers = 1,
        CullCompletely = 2
    }

    public enum AnimatorUpdateMode
    {
        Normal = 0,
        AnimatePhysics = 1,
        UnscaledTime = 2
    }

    public class RuntimeAnimatorController : Object
    {
        readonly AnimationClip[] m_Clips = new AnimationClip[0];

        public RuntimeAnimatorController() { }

        /// <summary>The placeholder's states; the first is the default state.</summary>
        public readonly List<AnimatorState> states = new List<AnimatorState>();
        /// <summary>Triggers that return to the default state from any state.</summary>
        public readonly List<string> returnTriggers = new List<string>();

        public AnimationClip[] animationClips { get { return m_Clips; } }
    }

    /// <summary>
    /// A state of a placeholder controller: length in seconds; entered from any state by its trigger; the root speed of its
    /// clip (units per second in the body's own axes, zero for a clip that does not move it).
    /// </summary>
    public class AnimatorState
    {
        public string name;
        public string[] tags;
        public float length = 1f;
        public bool loop;
        public string trigger;
        public Vector3 rootSpeed;
        public readonly List<AnimationEvent> events = new List<AnimationEvent>();
    }

    /// <summary>An animation event: the message sent to the object's behaviours at a normalized time of its state.</summary>
    public class AnimationEvent
    {
        public float time;
        public string functionName;
        public string stringParameter;
    }

    public class AnimationClip : Object
    {
        public AnimationClip() { }

        public float length { get; set; }
    }

    /// <summary>Legacy Animation component: only its enabled flag is used.</summary>
    public sealed class Animation : Behaviour
    {
    }
}
