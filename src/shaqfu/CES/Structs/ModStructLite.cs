/*
 * Pairs an IMod reference with copies of a float, a vector and a rotate target. As a struct it is
 * copied by value, while the mod it points to stays shared by reference.
 */
using com.lordazo.shaqfu.CES.Components.Mods;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Structs
{
    public struct ModStructLite
    {
        public IMod mod;

        public float FloatValueCopy;
        public Vector3 VectorCopy;
        public string RotateTargetCopy;
    }
}
