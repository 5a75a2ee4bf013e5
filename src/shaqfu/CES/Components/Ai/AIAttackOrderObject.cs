/*
 * Describes one AI attack order: timing, limits, range and resource cost. ParseResources turns
 * ResourceCost into a name-to-amount dictionary that GetParsedResources returns, and the two delay
 * methods draw random delays scaled by the current game difficulty.
 */
using com.lordazo.shaqfu.Core;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

namespace com.lordazo.shaqfu.CES.Components.Ai
{
    public struct AIAttackOrderObject
    {
        private Dictionary<string, int> parsedResources;
        public string OrderName { get; set; }
        public float EasyTimeScale { get; set;}
        public float HardTimeScale { get; set; }
        /// <summary>
        /// The getters are private, so the raw delay bounds are read only by the random-delay
        /// methods and ToString.
        /// </summary>
        public float InitialDelayMin { private get; set; }
        public float InitialDelayMax { private get; set; }
        public float DelayMin { private get; set; }
        public float DelayMax { private get; set; }
        public int MaxLive { get; set; }
        public float PlayerKnockdownDelay { get; set; }
        public float StunDelay { get; set; }
        public bool AnyPoint { get; set; }
        public bool ReleaseSlot { get; set; }
        public bool CloseAttack { get; set; }
        public string ResourceCost { get; set; }
        public string ResourcePool { get; set; }
        public float RangeMin { get; set; }
	    public float RangeMax { get; set; }
        public bool IgnoreTimer { get; set; }
        public string[] DenyPlayerMods { get; set; }
        public string UniqueOrderGroup { get; set; }
        public float UniqueOrderDelay { get; set; }
        public bool InterruptAttack { get; set; }

        public Dictionary<string, int> GetParsedResources()
        {
            return parsedResources;
        }
        
        /// <summary>
        /// Parses ResourceCost such as "a=2;b=1" into {a: 2, b: 1}. parsedResources stays null when
        /// ResourceCost is empty, and a second call on the same instance throws on the repeated
        /// keys.
        /// </summary>
        public void ParseResources()
        {
            if(string.IsNullOrEmpty(ResourceCost))
            {
                return;
            }
            var elements = ResourceCost.Split(';');
            foreach(var element in elements)
            {
                var keyValue = element.Split('=');
                // An element without '=', including the empty one after a trailing ';', logs an
                // error and stops parsing, keeping the entries already added.
                if(keyValue.Length <= 1)
                {
                    Debug.LogError("Can't parse resource string: " + ResourceCost);
                    return;
                }
                if(null == parsedResources)
                {
                    parsedResources = new Dictionary<string, int>();
                }

                // Only the first two '='-separated parts are used; an amount that isn't an integer
                // makes int.Parse throw.
                parsedResources.Add(keyValue[0], int.Parse(keyValue[1]));
            }
        }

        public override string ToString()
        {
            // Lists only the name, the four delay bounds and the cost.
            return new StringBuilder().Append("OrderName: ").Append(OrderName).Append(", ")
                                    .Append("InitialDelayMin: ").Append(InitialDelayMin.ToString()).Append(", ")
                                    .Append("InitialDelayMax: ").Append(InitialDelayMax.ToString()).Append(", ")
                                    .Append("DelayMin: ").Append(DelayMin.ToString()).Append(", ")
                                    .Append("DelayMax: ").Append(DelayMax.ToString()).Append(", ")
                                    .Append("ResourceCost: ").Append(ResourceCost).ToString();
        }

        public float GetRandomInitialDelay()
        {
            float min = InitialDelayMin;
            float max = InitialDelayMax;

            // The easy scale applies only on EASY difficulty and the hard scale only on HARD, each
            // only when above zero; otherwise the bounds stay unscaled. Example: bounds 2 and 4
            // with EasyTimeScale 1.5 on EASY draw from 3 to 6.
            if(EasyTimeScale > 0f
                && ShaqFuGame.Instance.Profile.Difficulty == (int) Settings.Difficulty.EASY)
            {
                min *= EasyTimeScale;
                max *= EasyTimeScale;
            }
            else if(HardTimeScale > 0f 
                && ShaqFuGame.Instance.Profile.Difficulty == (int) Settings.Difficulty.HARD)
            {
                min *= HardTimeScale;
                max *= HardTimeScale;
            }
            // Unity's float Random.Range includes both bounds.
            float output = Random.Range(min, max);
            return output;
        }

        public float GetRandomDelay()
        {
            float min = DelayMin;
            float max = DelayMax;

            // Same difficulty scaling as GetRandomInitialDelay, applied to DelayMin and DelayMax.
            if(EasyTimeScale > 0f
                && ShaqFuGame.Instance.Profile.Difficulty == (int) Settings.Difficulty.EASY)
            {
                min *= EasyTimeScale;
                max *= EasyTimeScale;
            }
            else if(HardTimeScale > 0f 
                && ShaqFuGame.Instance.Profile.Difficulty == (int) Settings.Difficulty.HARD)
            {
                min *= HardTimeScale;
                max *= HardTimeScale;
            }
            float output = Random.Range(min, max);
            return output;
        }
    }
}
