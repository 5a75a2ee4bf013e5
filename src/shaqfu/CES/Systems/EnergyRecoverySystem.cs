/*
 * Refills energy in fixed steps: each time energyRecoveryDelay seconds have built up, the entity
 * gains energyRecoveryAmount, and any extra time carries over to the next step.
 */
namespace com.lordazo.shaqfu.CES.Systems
{
    using com.lordazo.DRAROLOR.CES.Components;
    using com.lordazo.DRAROLOR.CES.Systems;
    using com.lordazo.DRAROLOR.Utils.Collections;
    using System;
    using UnityEngine;

    /// <summary>
    /// Manages an entity's energy recovery over time.
    /// </summary>
    public class EnergyRecoverySystem : EntitySystem
    {
        private EventedList<EnergyComponent> energyComponents;

        public EnergyRecoverySystem():base(new Type[] { typeof(EnergyComponent) })
        {
        }

        protected override void Begin()
        {
            base.Begin();
            this.energyComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<EnergyComponent>();
        }

        public override void ProcessEntity(int i)
        {
            // Entities with no positive recovery amount, or with full energy, return before the
            // timer is touched, so no time builds up while they are full.
            if(this.energyComponents[i].energyRecoveryAmount <= 0 || this.energyComponents[i].IsFull)
            {
                return;
            }

            EnergyComponent energy = this.energyComponents[i];

            if (energy.timeSinceLastRecovery >= energy.energyRecoveryDelay)
            {
                energy.AddEnergy(energy.energyRecoveryAmount);
                // Subtracting the delay instead of zeroing the timer keeps the extra time. For
                // example, a delay of 1.0 and a timer of 1.2 leave 0.2 before this frame's
                // deltaTime is added. At most one step is granted per frame.
                energy.timeSinceLastRecovery -= energy.energyRecoveryDelay;
            }
            energy.timeSinceLastRecovery += Time.deltaTime;
            this.energyComponents.SetElement(i, energy);
        }
    }
}
