/*
 * Holds an action's authored settings alongside run-time state. AddDependMod records mods per
 * target actor that keep IsCompleted false, ApplyDefault resets the run-time state, and
 * SetupParamGroups fills the teleport targets and hint texts from named parameter groups.
 */
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Model;
using System.Collections.Generic;
using System.Globalization;
using com.lordazo.DRAROLOR.Utils.Vectors;
using com.lordazo.shaqfu.CES.Components.Mods;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Components
{
    public struct ActionComponent : IDefaultValueComponent, IParamGroupComponent
    {
        public float Timer { get; set; }
        public string cameraPosition;
        public string cameraTarget;
        public string movie;
        public string showStripes;
        public float stripesDelay;
        public string dialogue;
        public bool killAll;
        public string themeName;
        public bool dontShowCutsceneHUD;
        public string alert;
        public bool IsDirty { get; set; }
        public int HintIndex { get; set; }
        public SortedDictionary<float, string> HintText;
        public Dictionary<int, List<string>> DependMods;
        public bool forceShowHud;
        public Dictionary<string, Vector3> TeleportTo;

        public bool IsCompleted()
        {
            // Complete only when no depend mods are pending and IsDirty is false; an empty but
            // non-null DependMods also counts as none.
            return ( null != DependMods && 0 < DependMods.Count || true == IsDirty ) ? false : true;
        }

        /// <summary>
        /// Resets only run-time state; authored fields such as camera, dialogue and hint data keep
        /// their values.
        /// </summary>
        public void ApplyDefault(int entityIndex = -1)
        {
            IsDirty = false;
            DependMods = null;
            Timer = 0f;
            HintIndex = 0;
        }

        public void AddDependMod(int targetActorIndex, IMod mod)
        {
            if(null == DependMods)
            {
                DependMods = new Dictionary<int, List<string>>();
            }
            if(!DependMods.ContainsKey(targetActorIndex))
            {
                DependMods.Add(targetActorIndex, new List<string>());
            }
            // Mod names are grouped by target actor index; the same name can be added twice to one
            // list.
            DependMods[targetActorIndex].Add(mod.Name);
        }

        public void SetupParamGroups(ParametersGroupSL[] paramGroups)
        {
            if(null == TeleportTo)
            {
                TeleportTo = new Dictionary<string, Vector3>();
            }
            // Reused across groups but cleared after each one, so a group sees only its own
            // parameters; a name repeated within one group makes Dictionary.Add throw.
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            foreach(var paramGroup in paramGroups)
            {
                if(null != paramGroup.parameters)
                {
                    foreach (var paramValue in paramGroup.parameters)
                    {
                        parameters.Add(paramValue.name, paramValue.GetString);
                    }
                }

                switch(paramGroup.name)
                {
                    case "teleportTo":
                        // Needs lookupName and position parameters; a missing one throws, and a
                        // lookupName that is already present throws on Add.
                        TeleportTo.Add(parameters["lookupName"], VectorUtils.ParseStrToVec3(parameters["position"]));
                    break;

                    case "hintTexts":
                    // Each hintTexts group replaces HintText; every parameter name must parse as a
                    // float, so "2.5" becomes key 2.5f, and entries stay sorted by that key.
                    HintText = new SortedDictionary<float, string>();
                        foreach(var ht in parameters)
                        {
                            HintText.Add(float.Parse(ht.Key, CultureInfo.InvariantCulture), ht.Value);
                        }
                    break;
                    default:
                    break;
                }
                parameters.Clear();
            }
        }
    }
}
