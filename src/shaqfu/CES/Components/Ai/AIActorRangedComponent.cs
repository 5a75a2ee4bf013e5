/*
 * Ranged AI settings; ApplyDefault copies the authored shortDistance into the run-time
 * ShortDistance property and leaves the field as the base value.
 */
using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components.Ai
{
    public struct AIActorRangedComponent : IDefaultValueComponent
    {
        public float distance;
        public float shortDistance;
        public float shortDistanceStep;
        public int kickCount;
        public float activationDistance;

        public bool IsBusy {get; set;}

        public float ShortDistance { get; set;}
        public void ApplyDefault(int entityIndex = -1)
        {
            ShortDistance = shortDistance;
        }
    }
}
