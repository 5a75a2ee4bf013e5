// Stand-in for UnityEngine.Animator and its structs (Unity engine API). No state machine: the animator keeps its
// parameters, and the current state's normalizedTime moves on with time (length 1 s unless the controller has a clip).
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
        string m_StateName = "Entry";
        float m_StateTime;

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }
        public AnimatorCullingMode cullingMode { get; set; }
        public AnimatorUpdateMode updateMode { get; set; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public Vector3 deltaPosition { get { return Vector3.zero; } }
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
        /// <summary>A trigger is a bool that stays set until reset (there is no state machine to consume it).</summary>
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
                RuntimeAnimatorController c = runtimeAnimatorController;
                if (c != null)
                {
                    foreach (AnimationClip clip in c.animationClips)
                    {
                        if (clip != null && clip.length > 0f && (clip.name == m_StateName || c.animationClips.Length == 1)) return clip.length;
                    }
                }
                return 1f;
            }
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float length = StateLength;
            return new AnimatorStateInfo(m_StateName, m_StateTime / length, length, speed);
        }

        public void ForceStateNormalizedTime(float normalizedTime) { m_StateTime = normalizedTime * StateLength; }

        /// <summary>Evaluates the animator by deltaTime seconds (scaled by speed).</summary>
        public void Update(float deltaTime) { m_StateTime += deltaTime * speed; }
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
        readonly string m_Name;
        readonly float m_NormalizedTime;
        readonly float m_Length;
        readonly float m_Speed;

        internal AnimatorStateInfo(string name, float normalizedTime, float length, float speed)
        {
            m_Name = name;
            m_NormalizedTime = normalizedTime;
            m_Length = length;
            m_Speed = speed;
        }

        public float normalizedTime { get { return m_NormalizedTime; } }
        /// <summary>States carry no tags (there is no controller asset).</summary>
        public bool IsTag(string tag) { return false; }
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
        AnimationClip[] m_Clips = new AnimationClip[0];

        public RuntimeAnimatorController() { }

        public AnimationClip[] animationClips
        {
            get { return m_Clips; }
            internal set { m_Clips = value ?? new AnimationClip[0]; }
        }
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
