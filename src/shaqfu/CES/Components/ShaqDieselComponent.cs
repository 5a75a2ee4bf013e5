/*
 * Turns colon-separated config strings into lookup lists and picks a per-pressure profile from
 * them. ApplyDefault clears IsDashing and parses each list only while it is still null.
 * CalculateCurrentPressureKey maps a percent to the index of a matching pressure range. The four
 * getters then read the entry at that same index from the other lists, so entry i of every list is
 * meant to line up with range i.
 */
using System;
using System.Globalization;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.shaqfu.CES.Structs;
using com.lordazo.shaqfu.Utils.Collections;

namespace com.lordazo.shaqfu.CES.Components {
    public struct ShaqDieselComponent : IDefaultValueComponent, IResetableComponent {
        
        public string[] pressureKeys;
        public string[] attackOrders;
        public string[] powerOrders;
        public string[] specialEffectsIndex;
        public string[] speed;
        public bool isDodgeAvailable;
        public string modsGroupName;
        public string overheatMods;
        public float alertPercent;
        /// <summary>
        /// One entry per pressureKeys string, in config order; its positions are the indices stored
        /// in CurrentPressureIndex.
        /// </summary>
        public ReuseList<KeyRange<int>> PressureKeyRanges; 
        public ReuseList<SimpleKeyValue<string, int>> SpecialEffectsIndexDict;
        public ReuseList<SimpleKeyValue<string, string>> AttackOrdersDict;
        public ReuseList<SimpleKeyValue<string, string>> PowerOrdersDict;
        public ReuseList<SimpleKeyValue<string, float>> SpeedDict;
        /// <summary>
        /// Index into PressureKeyRanges and, by position, into the four parsed lists; 0 when no
        /// range matched.
        /// </summary>
        public int CurrentPressureIndex;

        public bool IsDashing;
		
        /// <summary>
        /// Each Parse method runs only while its target list is null, so calling ApplyDefault again
        /// neither re-parses nor duplicates entries; only IsDashing is reset every time.
        /// </summary>
        public void ApplyDefault(int entityIndex = -1) {
            IsDashing = false;
            
            if (PressureKeyRanges == null) ParsePressureKeys();
            if (SpecialEffectsIndexDict == null) ParseSpecialEffectsIndex();
            if (AttackOrdersDict == null) ParseAttackOrders();
            if (PowerOrdersDict == null) ParsePowerOrders();
            if (SpeedDict == null) ParseSpeed();
        }
        
        private void ParseSpecialEffectsIndex() {

            if (specialEffectsIndex == null) return;
            
            SpecialEffectsIndexDict = new ReuseList<SimpleKeyValue<string, int>>(specialEffectsIndex.Length);

            foreach (var specialEffectIndex in specialEffectsIndex) {
                // An entry like "hit:3" gives key "hit" and value 3; extra colon parts are
                // ignored, entries without a colon are skipped, and a non-numeric value makes
                // int.Parse throw.
                var data = specialEffectIndex.Split(new char[] { ':' });

                if (data.Length < 2) continue;

                SpecialEffectsIndexDict.Add(new SimpleKeyValue<string, int>(data[0], int.Parse(data[1])));
            }
        }

        private void ParseAttackOrders() {
            
            AttackOrdersDict = new ReuseList<SimpleKeyValue<string, string>>(attackOrders.Length);

            foreach (var atk in attackOrders) {
                var data = atk.Split(new char[] { ':' });

                if (data.Length < 2) continue;

                AttackOrdersDict.Add(new SimpleKeyValue<string, string>(data[0], data[1]));
            }
        }

        private void ParsePowerOrders() {
            
            PowerOrdersDict = new ReuseList<SimpleKeyValue<string, string>>(powerOrders.Length);

            foreach (var pwr in powerOrders) {
                var data = pwr.Split(new char[] { ':' });

                if (data.Length < 2) continue;

                PowerOrdersDict.Add(new SimpleKeyValue<string, string>(data[0], data[1]));
            }
        }
        
        private void ParseSpeed() {

            if (speed == null) return;
            
            SpeedDict = new ReuseList<SimpleKeyValue<string, float>>(speed.Length);

            foreach (var spd in speed) {
                var data = spd.Split(new char[] { ':' });

                if (data.Length < 2) continue;

                // Invariant culture means "1.5" parses as one and a half regardless of the system
                // locale's decimal separator.
                SpeedDict.Add(new SimpleKeyValue<string, float>(data[0], float.Parse(data[1], CultureInfo.InvariantCulture)));
            }
        }
        
        private void ParsePressureKeys() {
            PressureKeyRanges = new ReuseList<KeyRange<int>>(pressureKeys.Length);

            foreach (var pressureKey in pressureKeys) {
                
                var data = pressureKey.Split(new char[] { ':' });

                if (data.Length < 2) return;

                var key = data[0];
                // An entry "mid:40:70" yields min 40 and max 70; "top:90" has only two parts, so
                // min and max are both 90. With four or more parts the length check fails and max
                // stays equal to min.
                var min = int.Parse(data[1]);
                var max = min;

                if (data.Length == 3) {
                    max = int.Parse(data[2]);
                }

                var pressureKeyRange = new KeyRange<int>(key, min, max);
                
                PressureKeyRanges.Add(pressureKeyRange);
            }
        }
        
        /// <summary>
        /// Scans ranges in order and keeps the first one whose ContainsValue accepts percent, so
        /// overlapping ranges resolve to the earlier entry; with no match the index falls back to
        /// 0, the first range.
        /// </summary>
        public void CalculateCurrentPressureKey(int percent) {
            for (var i = 0; i < PressureKeyRanges.Total; i++) {
                var pressureRange = PressureKeyRanges[i];
                
                if (pressureRange.ContainsValue(percent)) {
                    CurrentPressureIndex = i;
                    return;
                }
            }
            
            CurrentPressureIndex = 0;
        }

        public int GetSpecialEffectIndex() {
            // Looks up by position, not by key: the value returned is whatever entry sits at
            // CurrentPressureIndex in this list. The three getters below work the same way.
            return SpecialEffectsIndexDict.InnerList[CurrentPressureIndex].Value;
        }

        public string GetAttackOrder() {
            return AttackOrdersDict.InnerList[CurrentPressureIndex].Value;
        }

        public string GetPowerOrder() {
            return PowerOrdersDict.InnerList[CurrentPressureIndex].Value;
        }

        public float GetSpeedMul() {
            return SpeedDict.InnerList[CurrentPressureIndex].Value;
        }

        #region IResetableComponent interface
        public void Reset() {
        }
        #endregion
    }
}
