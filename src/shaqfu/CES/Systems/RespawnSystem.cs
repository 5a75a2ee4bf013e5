/*
 * Brings deactivated entities back after a per-entity delay. SetupEntity parks the timer at
 * positive infinity, and DeactivateEntity loads it from the configured time. ProcessEntities
 * counts it down only while the entity is inactive; when it reaches zero, ProcessEntity
 * reactivates the entity and applies its respawnMods group.
 */
using System;

using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;

using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Mods;

using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class RespawnSystem : EntitySystem
    {
        private EventedList<ModInventoryComponent> modInventoryComponents;
        private EventedList<ModComponent> modComponents;
        private EventedList<RespawnComponent> respawnComponents;
        
        public RespawnSystem() : base(new [] { typeof(RespawnComponent) })
        {
        }

        public RespawnSystem(params Type[] types) : base(types)
        {
        }

        protected override void Begin()
        {
            base.Begin();
            this.modInventoryComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
            this.modComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            this.respawnComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<RespawnComponent>();
        } 
        
        public override void ProcessEntities(int entitiesCount)
        {
            if (CachedEntities == null)
            {
                return;
            }

            
            for (int i = 0; i < CachedEntities.Count; i++)
            {
                int entityIndex = CachedEntities[i];
                // Unlike the usual filter, this passes only inactive entities; an infinite timer
                // means no respawn is pending.
                if (this.entityWorld.IsEntityActive(entityIndex) || float.IsInfinity(this.respawnComponents[entityIndex].Timer))
                {
                    continue;
                }



                ProcessEntity(entityIndex);


            }

        }

        public override void ProcessEntity(int entityIndex)
        {
            RespawnComponent respawnComponent = this.respawnComponents[entityIndex];
            // The timer drops by frame time; for example, a time of 3 at 0.02 seconds per frame
            // reaches zero after 150 frames.
            respawnComponent.Timer -= Time.deltaTime;
            this.respawnComponents.SetElement(entityIndex, respawnComponent); 
            if (respawnComponent.Timer <= 0)
            {
                // Once active, the entity fails the inactive check, so the countdown stops even
                // though the timer is not reset here.
                this.entityWorld.ActivateEntity(entityIndex);
                // The entity is both the target and the source of its respawn mods.
                ModHelper.ApplyModGroup(this.entityWorld, entityIndex, "respawnMods", entityIndex);
            }
        }

        public override void SetupEntity(int entityIndex)
        {
            base.SetupEntity(entityIndex);
            // Fetched here as well, so setup does not depend on Begin having run first.
            this.respawnComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<RespawnComponent>(); 
  
            RespawnComponent respawnComponent = this.respawnComponents[entityIndex];
            respawnComponent.Timer = float.PositiveInfinity;
            this.respawnComponents.SetElement(entityIndex, respawnComponent);
        }

        public override void DeactivateEntity(int entityIndex)
        {
            base.DeactivateEntity(entityIndex);
            RespawnComponent respawnComponent = this.respawnComponents[entityIndex];
            // Starts the countdown; a time of zero or less respawns on the next processed pass.
            respawnComponent.Timer = respawnComponent.time; 
            this.respawnComponents.SetElement(entityIndex, respawnComponent);
        }
    }
}
