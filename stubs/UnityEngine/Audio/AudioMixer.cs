// Stand-in for UnityEngine.Audio.AudioMixer, AudioMixerGroup, AudioMixerSnapshot (Unity engine API). The mixer asset is not
// here: groups and snapshots are made on first request by their path/name; exposed parameters keep what is set, and the Output hook
// is told of a change.
using System;
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, AudioMixerGroup> m_Groups = new Dictionary<string, AudioMixerGroup>();
        readonly Dictionary<string, AudioMixerSnapshot> m_Snapshots = new Dictionary<string, AudioMixerSnapshot>();
        readonly Dictionary<string, float> m_Parameters = new Dictionary<string, float>();

        /// <summary>An empty mixer (the Player or a test makes one where the scene had the asset).</summary>
        public AudioMixer() { }

        /// <summary>The last snapshot transitioned to.</summary>
        public AudioMixerSnapshot currentSnapshot { get; private set; }

        public AudioMixerGroup[] FindMatchingGroups(string subPath)
        {
            AudioMixerGroup g;
            if (!m_Groups.TryGetValue(subPath, out g))
            {
                g = new AudioMixerGroup(this);
                int slash = subPath.LastIndexOf('/');
                g.name = slash >= 0 ? subPath.Substring(slash + 1) : subPath;
                m_Groups[subPath] = g;
            }
            return new AudioMixerGroup[] { g };
        }
        public AudioMixerSnapshot FindSnapshot(string name)
        {
            AudioMixerSnapshot s;
            if (!m_Snapshots.TryGetValue(name, out s))
            {
                s = new AudioMixerSnapshot(this);
                s.name = name;
                m_Snapshots[name] = s;
            }
            return s;
        }
        public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
        {
            AudioMixerSnapshot best = null;
            float w = float.NegativeInfinity;
            for (int i = 0; i < snapshots.Length; i++)
            {
                float wi = weights != null && i < weights.Length ? weights[i] : 0f;
                if (snapshots[i] != null && wi > w) { best = snapshots[i]; w = wi; }
            }
            currentSnapshot = best;
        }
        /// <summary>The output: told of each exposed parameter whose value changes (the Player prints it).</summary>
        public static Action<string, float> Output;

        public bool SetFloat(string name, float value)
        {
            float old;
            bool changed = !m_Parameters.TryGetValue(name, out old) || old != value;
            m_Parameters[name] = value;
            if (changed && Output != null) Output(name, value);
            return true;
        }
    }

    public class AudioMixerGroup : Object
    {
        internal AudioMixerGroup(AudioMixer mixer) { audioMixer = mixer; }
        public AudioMixer audioMixer { get; private set; }
    }

    public class AudioMixerSnapshot : Object
    {
        internal AudioMixerSnapshot(AudioMixer mixer) { audioMixer = mixer; }
        public AudioMixer audioMixer { get; private set; }
    }
}
