/*
 * Holds a mod waiting to run, together with its time, a StartAfter name, and copies of a rotate
 * target, a float value and a vector.
 */
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Components.Mods
{
    public struct DelayedModWrapper
    {
        public float Time;
        public IMod DelayedMod;
        public string StartAfter;

        public string rotateTargetCopy;
        public float floatValueCopy;
        public Vector3 vectorCopy;
    }
}
