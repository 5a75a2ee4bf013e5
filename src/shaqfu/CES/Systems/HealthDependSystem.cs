/*
 * Deactivates entities that are tied to an actor once that actor dies. Each HealthDependComponent
 * holds an actor's entity index in ActorId, and when that index's HealthComponent reports IsDead,
 * the dependent entity is deactivated.
 */
namespace com.lordazo.shaqfu.CES.Systems
{
    using com.lordazo.DRAROLOR.CES.Components;
    using com.lordazo.DRAROLOR.CES.Systems;
    using com.lordazo.DRAROLOR.Utils.Collections;
    using com.lordazo.shaqfu.CES.Components;
    using com.lordazo.shaqfu.Managers;
    using System;
    using UnityEngine;

    public class HealthDependSystem : EntitySystem
    {
        private EventedList<HealthDependComponent> healthDependComponents;
        private EventedList<HealthComponent> healthComponents;
        public HealthDependSystem() : base(new Type[] { typeof(HealthDependComponent) })
        {
        }

        public HealthDependSystem(params Type[] types) : base(types)
        {
        }

        protected override void Begin()
        {
            base.Begin();
            this.healthDependComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<HealthDependComponent>();
            this.healthComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<HealthComponent>();
        }

        public override void ProcessEntity(int i)
        {
            if (this.entityWorld.IsEntityActive(i) == false) return;
            // A negative ActorId means the entity is tied to no actor and is left alone.
            if (this.healthDependComponents[i].ActorId < 0) return;

            // ActorId is used directly as an index into the health map. The check runs every time
            // the entity is processed, so an actor that dies later still causes the dependent
            // entity to be deactivated.
            if (this.healthComponents[this.healthDependComponents[i].ActorId].IsDead == true)
            {
                this.entityWorld.DeactivateEntity(i, true);
            }
        }
    }
}
