/*
 * Builds a list of sound source settings from parameter groups named "audioSources", one
 * CustomSoundSource per such group. Each group's parameters are flattened into a name-to-string
 * map, then read with defaults for the optional keys.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Model;

namespace com.lordazo.shaqfu.CES.Components {

    /// <summary>
    /// A reference type, so entries in SoundSources are shared by every copy of the struct holding
    /// the list; SetupParamGroups fills only the config fields, not TimeToNextTrack, AudioSource or
    /// Animator.
    /// </summary>
    public class CustomSoundSource {
        public bool customLoop = false;
        public float TimeToNextTrack { get; set; }
        public float nextDelayMin;
        public float nextDelayMax;
        public string themeName;
        public string socketName;
        public string animBoolName;

        public AudioSource AudioSource { get; set; }

        public Animator Animator { get; set; }
    }

    public struct SoundComponent : IParamGroupComponent {

        public List<CustomSoundSource> SoundSources { get; set; }
        public string soundTrigger;

        public void SetupParamGroups(ParametersGroupSL[] paramGroups) {
            
            var paramDict = new Dictionary<string, string>();
            
            for (var i = 0; i < paramGroups.Length; i++) {
                var paramGroup = paramGroups[i];

                if (paramGroup.name != "audioSources") continue;
                
                paramDict.Clear();

                if (paramGroup.parameters == null) continue;
                
                for (var j = 0; j < paramGroup.parameters.Length; j++) {
                    var paramVal = paramGroup.parameters[j];
                    
                    // Dictionary.Add throws if a group repeats a parameter name.
                    paramDict.Add(paramVal.name, paramVal.GetString);
                }

                // themeName is required and its absence throws; a missing socket gives an empty
                // string, a missing animBoolName gives null, missing delays give 0, and customLoop
                // is true only if present and parsing as true.
                var aSource = new CustomSoundSource {
                    themeName = paramDict["themeName"],
                    socketName = paramDict.ContainsKey("socket") ? paramDict["socket"] : string.Empty,
                    customLoop =  paramDict.ContainsKey("customLoop") && bool.Parse(paramDict["customLoop"]),
                    animBoolName = paramDict.ContainsKey("animBoolName") ? paramDict["animBoolName"] : null,
                    nextDelayMin = paramDict.ContainsKey("nextDelayMin") ? float.Parse(paramDict["nextDelayMin"], CultureInfo.InvariantCulture) : 0f,
                    nextDelayMax = paramDict.ContainsKey("nextDelayMax") ? float.Parse(paramDict["nextDelayMax"], CultureInfo.InvariantCulture) : 0f
                };
                
                // Created lazily, so SoundSources stays null when no audioSources group is found.
                if (SoundSources == null) SoundSources = new List<CustomSoundSource>();
                
                SoundSources.Add(aSource);
            }
        }
    }
}
