/*
 * Parses wave configuration: every parameter group becomes one WaveSpawnObject appended to actors,
 * describing what to spawn, how many, where, and with which timing and flags. Parameters with a
 * values array are stored as string arrays and the rest as strings in one object map. Each field
 * is then read back by casting to string, with a default when the key is absent.
 */
using System.Collections.Generic;
using System.Globalization;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Model;

namespace com.lordazo.shaqfu.CES.Components {

    /// <summary>
    /// A value type kept in a List, so reading actors[i] yields a copy; changes to fields such as
    /// Timer must be written back to the list to persist.
    /// </summary>
    public struct WaveSpawnObject {
        public string Name { get; set; }
        public int TotalToSpawn { get; set; }
        public float Period { get; set; }
        public float Timer { get; set; }
        public bool InstantWave;
        public bool DelaySkip { get; set; }
        
        public string SpawnPoint { get; set; }
        public string SpawnName { get; set; }
        public List<string> RandomSpawnNames { get; set; } 
        public float ChangeLayerZ { get; set; }
        public int Armed { get; set; }
        public bool LookAtRight { get; set; }
        public bool Hide { get; set; }
        public bool ActorShouldNotIncreaseDeadCount { get; set; }

        public override string ToString() {
            return "Name: " + Name + ", TotalToSpawn: " + TotalToSpawn + ", SpawnPoint: " + SpawnPoint;
        }
    }
    
    public struct WaveComponent : IParamGroupComponent {

        public const string SPAWN_LEFT = "left";
        public const string SPAWN_RIGHT = "right";

        public int ZoneIndex { get; set; }
        public bool Pre { get; set; }
        public int deathCountTrigger;
        public float timeTrigger;
        public bool Started { get; set; }
        public float offsetMinX, offsetMaxX;
        public string dialogue;
        public string hintText;
        public float delay;
        public bool notResetDeadCount;
        public int powerHintIndex;
        public string powerHint;

        public List<WaveSpawnObject> actors;

        public void SetupParamGroups(ParametersGroupSL[] paramGroups) {

            if (actors == null) actors = new List<WaveSpawnObject>();
            
            for (var i = 0; i < paramGroups.Length; i++) {
                var paramGroup = paramGroups[i];

                // Values are stored as object because a parameter may hold one string or a string
                // array; the casts below throw InvalidCastException if a key read as a string was
                // given as an array.
                var paramDict = new Dictionary<string, object>();
                
                if (paramGroup.parameters != null) {

                    for (var j = 0; j < paramGroup.parameters.Length; j++) {
                        var paramVal = paramGroup.parameters[j];

                        if (paramVal.values != null) {
                            paramDict.Add(paramVal.name, paramVal.GetStringArray);
                        } else {
                            paramDict.Add(paramVal.name, paramVal.GetString);
                        }
                        
                    }
                }

                // name and count are required: a missing key throws KeyNotFoundException, and a
                // non-integer count makes int.Parse throw.
                var so = new WaveSpawnObject {
                    Name = (string) paramDict["name"],
                    TotalToSpawn = int.Parse((string) paramDict["count"])
                };

                if (paramDict.ContainsKey("spawnPoint")) {
                    so.SpawnPoint = (string) paramDict["spawnPoint"];
                }
                
                if (paramDict.ContainsKey("spawnName")) {
                    var spawnName = (string) paramDict["spawnName"];
                    var spawnsNames = spawnName.Split(new char[]{ ';' });

                    // spawnName "grunt;thug" splits into two parts and becomes RandomSpawnNames
                    // with SpawnName left null, while "grunt" stays a single SpawnName. A trailing
                    // ';' as in "grunt;" also gives two parts, one of them empty.
                    if (spawnsNames.Length >= 2) {
                        so.RandomSpawnNames = new List<string>(spawnsNames);
                    } else {
                        so.SpawnName = (string) paramDict["spawnName"];
                    }
                }

                if (paramDict.ContainsKey("delay")) {
                    // The config "delay" seeds Timer, not Period; period is read separately below.
                    so.Timer = float.Parse((string) paramDict["delay"], CultureInfo.InvariantCulture);
                }

                if (paramDict.ContainsKey("period")) {
                    so.Period = float.Parse((string) paramDict["period"], CultureInfo.InvariantCulture);
                }

                so.ActorShouldNotIncreaseDeadCount = paramDict.ContainsKey("actorShouldNotIncreaseDeadCount") && bool.Parse((string) paramDict["actorShouldNotIncreaseDeadCount"]);
                so.Hide = paramDict.ContainsKey("hide") && bool.Parse((string) paramDict["hide"]);
                so.InstantWave = paramDict.ContainsKey("instantWave") && bool.Parse((string) paramDict["instantWave"]);
                so.DelaySkip = paramDict.ContainsKey("delaySkip") && bool.Parse((string) paramDict["delaySkip"]);

                if (paramDict.ContainsKey("changeLayerZ")) {
                    so.ChangeLayerZ = float.Parse((string) paramDict["changeLayerZ"], CultureInfo.InvariantCulture);
                } else {
                    // A missing changeLayerZ becomes positive infinity, larger than any finite Z,
                    // rather than 0.
                    so.ChangeLayerZ = float.PositiveInfinity;
                }
                
                so.LookAtRight = paramDict.ContainsKey("lookAtRight") && bool.Parse((string) paramDict["lookAtRight"]);
                // -1 when armed is missing, which keeps unset apart from an explicit 0.
                so.Armed = paramDict.ContainsKey("armed") ? int.Parse((string) paramDict["armed"]) : -1;

                actors.Add(so);
                
                paramDict.Clear();
            }
        }
    }
}
