/*
 * Holds an AI busy flag and a maxLiveDropAttack limit.
 */
namespace com.lordazo.shaqfu.CES.Components.Ai
{
    public struct AIAttackComponent
    {
        public bool IsBusy {get; set;}
        public int maxLiveDropAttack;
    }
}
