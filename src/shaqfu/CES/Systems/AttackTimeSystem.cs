/*
 * Runs a repeating timer for each entity's attack. Each pass adds Time.deltaTime to the
 * AttackTimeComponent counter. When the counter reaches its time value, the counter restarts and
 * the AttackComponent at the same index has its affected targets cleared. Both components are
 * stored back with SetElement after each change.
 */
using com.lordazo.DRAROLOR.CES.Systems;
using UnityEngine;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.Utils.Collections;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class AttackTimeSystem : ActiveSystem
    {
        private EventedList<AttackComponent> attackComponents;
        private EventedList<AttackTimeComponent> attackTimeComponents;

        public AttackTimeSystem()
            : base(typeof (AttackTimeComponent))
        {

        }

        protected override void Begin()
        {
            base.Begin();
            attackComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackComponent>();
            attackTimeComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackTimeComponent>();
        }

        public override void ProcessEntity(int i)
        {
            var attackTimeComponent = attackTimeComponents[i];
            attackTimeComponent.TimeCounter += Time.deltaTime;
            // The counter is set to 0 instead of being reduced by time, so any overshoot is
            // dropped. With time 0.5 and a counter going from 0.49 to 0.51, the next cycle starts
            // at 0, not 0.01.
            if (attackTimeComponent.TimeCounter >= attackTimeComponent.time)
            {
                attackTimeComponent.TimeCounter = 0;
                var attackComponent = attackComponents[i];
                attackComponent.ClearAffectedTargets();
                attackComponents.SetElement(i, attackComponent);
            }
            attackTimeComponents.SetElement(i, attackTimeComponent);

        }

        

        public override void DeactivateEntity(int entityIndex)
        {
            base.DeactivateEntity(entityIndex);
            var attackTimeComponent = attackTimeComponents[entityIndex];
            // After the base deactivation, the timer component is reset through ApplyDefault and
            // stored back so the reset takes effect in the list.
            attackTimeComponent.ApplyDefault(-1);
            attackTimeComponents.SetElement(entityIndex, attackTimeComponent);
        }
    }
}
