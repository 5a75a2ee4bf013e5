/*
 * Holds special-move definitions parsed from parameter groups and the runtime state of the move
 * currently in progress. SetupParamGroups turns every group into a SpecialMoveObject keyed by its
 * "key" parameter. Once CurrentSpecialMoveKey is set, SetMoveQueue splits that move's step list
 * into MovesQueue and SetFailTimer loads its fail delay, while GetCurrentMoveObject returns the
 * same entry. Clear, also run by ApplyDefault, drops the current key, queue and timers but keeps
 * the parsed dictionary.
 */
using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.shaqfu.Managers;
using System.Globalization;
using com.lordazo.DRAROLOR.CES.Model;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Components {
    
    /// <summary>
    /// A value type: reading it from the dictionary or from GetCurrentMoveObject gives a copy,
    /// though its two maps are shared references.
    /// </summary>
    public struct SpecialMoveObject {
        public string Key { get; set; }
        public string Moves { get; set; }
        public bool ShowFailAnim { get; set; }
        public float TimeToFailDelay { get; set; }
        
        public string SuccessMoveSelfModsGroup { get; set; }
        public string SuccessMoveTargetModsGroup { get; set; }
        public string FailMoveSelfModsGroup  { get; set; }
        public string FailMoveTargetModsGroup  { get; set; }
        public string TimeMoveSelfModsGroup  { get; set; }
        public string TimeMoveTargetModsGroup { get; set; }
        public string SuccessSelfModsGroup { get; set; }
        public string SuccessTargetModsGroup { get; set; }

        public bool LookupDisableAttack { get; set; }
        
        public string DropDotSuccessMove { get; set; }

        /// <summary>
        /// Maps a move action to a mods group name, built from "action:group" strings; null when
        /// the group had no moveModGroup parameter.
        /// </summary>
        public Dictionary<string, string> MoveModGroup;
        public Dictionary<string, string> SuccessLookupModGroup;

        public override string ToString() {
            return "Key: " + Key + ", TimeDelay: " + TimeToFailDelay + ", Moves: " + Moves;
        }

        /// <summary>
        /// Returns null both when no map was configured and when the action has no entry.
        /// </summary>
        public string GetMoveActionModGroup(string moveAction) {
            if (MoveModGroup == null) return null;
            if (!MoveModGroup.ContainsKey(moveAction)) return null;

            return MoveModGroup[moveAction];
        }
    }
    
    public struct SpecialMoveComponent : IParamGroupComponent, IDefaultValueComponent {
        /// <summary>
        /// Filled by SetupParamGroups; the lookup methods below need it non-null whenever
        /// CurrentSpecialMoveKey is non-empty.
        /// </summary>
        public Dictionary<string, SpecialMoveObject> moveDictionary;
        public float successAnimationDelay;
        public float timeAnimationDelay;

        public string CurrentSpecialMoveKey { get; set; }
        public Queue<string> MovesQueue { get; set; }

        public bool WaitForRelease { get; set; }
        public float FailTimer { get; set; }
        public float WaitDelay { get; set; }

        /// <summary>
        /// Splits Moves on ';' into a fresh queue in order, so "jab;jab;kick" enqueues three steps
        /// with jab first, and empty segments as in "a;;b" are kept as empty steps. With no key or
        /// an unknown key the previous queue is left as is.
        /// </summary>
        public void SetMoveQueue() {
            
            if (string.IsNullOrEmpty(CurrentSpecialMoveKey)) return;
            if (!moveDictionary.ContainsKey(CurrentSpecialMoveKey)) return;

            var moveObj = moveDictionary[CurrentSpecialMoveKey];

            var moves = moveObj.Moves.Split(new char[] {';'});
            MovesQueue = new Queue<string>(moves.Length);

            for (var i = 0; i < moves.Length; i++) {
                var mov = moves[i];
                MovesQueue.Enqueue(mov);
            }
        }

        /// <summary>
        /// Copies the move's TimeToFailDelay, which is 0 when the config omitted it; an empty or
        /// unknown key leaves FailTimer unchanged.
        /// </summary>
        public void SetFailTimer() {
            if (string.IsNullOrEmpty(CurrentSpecialMoveKey)) return;
            if (!moveDictionary.ContainsKey(CurrentSpecialMoveKey)) return;

            var moveObj = moveDictionary[CurrentSpecialMoveKey];
            FailTimer = moveObj.TimeToFailDelay;
        }

        public SpecialMoveObject GetCurrentMoveObject() {
            
            // An empty or unknown key yields the default struct, with null strings and maps, false
            // flags and zero delay; callers can tell it apart from a real move by its null Key.
            if (string.IsNullOrEmpty(CurrentSpecialMoveKey)) return default(SpecialMoveObject);
            if (!moveDictionary.ContainsKey(CurrentSpecialMoveKey)) return default(SpecialMoveObject);
            
            var moveObj = moveDictionary[CurrentSpecialMoveKey];
            return moveObj;
        }

        /// <summary>
        /// Every group becomes one move, whatever its name, and calling again adds to the existing
        /// dictionary. "key" and "moves" are required, and a repeated key throws from
        /// Dictionary.Add.
        /// </summary>
        public void SetupParamGroups(ParametersGroupSL[] paramGroups) {

            if (moveDictionary == null) moveDictionary = new Dictionary<string, SpecialMoveObject>();
            
            for (var i = 0; i < paramGroups.Length; i++) {
                var paramGroup = paramGroups[i];
                
                var paramDict = new Dictionary<string, string>();
                var paramDictMods = new Dictionary<string, string[]>();

                if (paramGroup.parameters != null) {
                    for (var j = 0; j < paramGroup.parameters.Length; j++) {
                        var paramVal = paramGroup.parameters[j];

                        // Only these two parameters are read as string arrays; each element is a
                        // "name:value" pair parsed below.
                        if (paramVal.name == "moveModGroup" || paramVal.name == "successLookupModGroup") {
                            paramDictMods.Add(paramVal.name, paramVal.GetStringArray);
                        } else {
                            paramDict.Add(paramVal.name, paramVal.GetString);
                        }
                    }
                }
                
                // A missing "key" or "moves" parameter throws KeyNotFoundException here.
                var so = new SpecialMoveObject {
                    Key = paramDict["key"],
                    Moves = paramDict["moves"]
                };

                if (paramDict.ContainsKey("timeToFailDelay")) {
                    so.TimeToFailDelay = float.Parse(paramDict["timeToFailDelay"], CultureInfo.InvariantCulture);
                }
                
                if (paramDict.ContainsKey("showFailAnim")) {
                    so.ShowFailAnim = bool.Parse(paramDict["showFailAnim"]);
                }

                if (paramDict.ContainsKey("successMoveSelfModsGroup")) {
                    so.SuccessMoveSelfModsGroup = paramDict["successMoveSelfModsGroup"];
                }
                
                if (paramDict.ContainsKey("successMoveTargetModsGroup")) {
                    so.SuccessMoveTargetModsGroup = paramDict["successMoveTargetModsGroup"];
                }
                
                if (paramDict.ContainsKey("failMoveSelfModsGroup")) {
                    so.FailMoveSelfModsGroup = paramDict["failMoveSelfModsGroup"];
                }
                
                if (paramDict.ContainsKey("failMoveTargetModsGroup")) {
                    so.FailMoveTargetModsGroup = paramDict["failMoveTargetModsGroup"];
                }
                
                if (paramDict.ContainsKey("timeMoveSelfModsGroup")) {
                    so.TimeMoveSelfModsGroup = paramDict["timeMoveSelfModsGroup"];
                }
                
                if (paramDict.ContainsKey("timeMoveTargetModsGroup")) {
                    so.TimeMoveTargetModsGroup = paramDict["timeMoveTargetModsGroup"];
                }
                
                if (paramDict.ContainsKey("successSelfModsGroup")) {
                    so.SuccessSelfModsGroup = paramDict["successSelfModsGroup"];
                }
                
                if (paramDict.ContainsKey("successTargetModsGroup")) {
                    so.SuccessTargetModsGroup = paramDict["successTargetModsGroup"];
                }

                // False unless the parameter is present and parses as true; bool.Parse throws on
                // text other than true or false in any letter case.
                so.LookupDisableAttack = paramDict.ContainsKey("lookupDisableAttack") && bool.Parse(paramDict["lookupDisableAttack"]);

                if (paramDictMods.ContainsKey("successLookupModGroup")) {
                    var successLookupMods = paramDictMods["successLookupModGroup"];
                    so.SuccessLookupModGroup = new Dictionary<string, string>();

                    for (var j = 0; j < successLookupMods.Length; j++) {
                        var successLookupMod = successLookupMods[j];
                        // Only the first two colon parts are used, so "punch:heavyMods:x" stores
                        // punch mapped to heavyMods; items without a colon are skipped and a
                        // repeated name throws.
                        var kv = successLookupMod.Split(new char[] {':'});

                        if (kv.Length < 2) continue;

                        var key = kv[0];
                        var value = kv[1];
                        
                        so.SuccessLookupModGroup.Add(key, value);
                    }
                }

                if (paramDictMods.ContainsKey("moveModGroup")) {
                    var specialMoveMods = paramDictMods["moveModGroup"];
                    so.MoveModGroup = new Dictionary<string, string>(specialMoveMods.Length);

                    for (var j = 0; j < specialMoveMods.Length; j++) {
                        var specialMoveMod = specialMoveMods[j];
                        var kv = specialMoveMod.Split(new char[] {':'});

                        if (kv.Length < 2) continue;

                        var key = kv[0];
                        var value = kv[1];
                        
                        so.MoveModGroup.Add(key, value);
                    }
                }

                moveDictionary.Add(so.Key, so);
                
                paramDict.Clear();
            }
        }

        /// <summary>
        /// Resets runtime state only; moveDictionary, the two animation delays and WaitForRelease
        /// keep their values.
        /// </summary>
        public void ApplyDefault(int entityIndex = -1) {
            Clear();
        }

        public void Clear() {
            CurrentSpecialMoveKey = null;
            MovesQueue = null;
            WaitDelay = 0f;
            FailTimer = 0f;
        }
    }
}
