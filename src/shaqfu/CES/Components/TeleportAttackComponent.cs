/*
 * Settings for a teleport attack: an animator event name, a distance, a target Z and a custom
 * position string.
 */
using UnityEngine;

using com.lordazo.shaqfu.CES.Components.Mods;



namespace com.lordazo.shaqfu.CES.Components
{
    public struct TeleportAttackComponent
    {
        public string animatorEvent;

        public float distance;

        public float targetZ;

        public string customPosition;
    }
}
