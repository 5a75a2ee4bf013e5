/*
 * Plain data for an AI actor's attack: distance, kick counts and a busy flag.
 */
namespace com.lordazo.shaqfu.CES.Components.Ai
{
    public struct AIActorAttackComponent 
    {
        public float distance;
        public int jumpKickCount;
        public int specKickCount;
        public bool IsBusy { get; set; }
    }
}
