/*
 * Revives a group of actors when an entity's resurrect component is marked dirty. ProcessEntities
 * picks active entities with IsDirty set, and ProcessEntity clears the flag. It then scans every
 * entity slot for active actors whose lookupGroup matches. For each one it restores health, marks
 * the actor as a living wave enemy, registers it with the zone, enables its hitbox colliders and
 * applies the ressurectMods group with the triggering entity as source. DeactivateEntity resets
 * the component to its defaults.
 */
using System;

using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;

using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.Managers;

using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class RessurectSystem : EntitySystem
    {
        private EventedList<RessurectComponent> ressurectComponents;
        private EventedList<ActorComponent> actorComponents;
        private EventedList<HealthComponent> healthComponents;
        private EventedList<ModComponent> modComponents;
        private EventedList<ModInventoryComponent> modInventoryComponents;
        private EventedList<BattleComponent> battleComponents;
        private EventedList<GameObjectComponent> goComponents;

        public RessurectSystem() : base(new [] { typeof(RessurectComponent) })
        {
        }

        public RessurectSystem(params Type[] types) : base(types)
        {
        }

        protected override void Begin()
        {
            base.Begin();
            this.ressurectComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<RessurectComponent>();
            this.actorComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<ActorComponent>();
            this.healthComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<HealthComponent>(); 
            this.modComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            this.modInventoryComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
            this.battleComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<BattleComponent>();
            this.goComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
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
                if (!this.entityWorld.IsEntityActive(entityIndex) || !this.ressurectComponents[entityIndex].IsDirty)
                {
                    continue;
                }

                ProcessEntity(entityIndex);
            }

        }

        public override void ProcessEntity(int entityIndex)
        {
            RessurectComponent ressurectComponent = this.ressurectComponents[entityIndex];
            // The flag is cleared and stored before the scan, so one dirty mark triggers exactly
            // one revival pass.
            ressurectComponent.IsDirty = false;
            this.ressurectComponents.SetElement(entityIndex, ressurectComponent);
            // Walks every entity slot, not just this system's cached entities, because the actors
            // to revive are found by lookup group rather than by owning a resurrect component.
            for (int i = 0; i < this.entityWorld.EntitiesBitMask.Count; i++)
            {
                // IsCreated filters out slots with no actor component. The match does not check
                // IsDead, so living actors in the group are also restored and re-registered.
                if (this.actorComponents[i].IsCreated && this.entityWorld.IsEntityActive(i))
                {
                    if (this.actorComponents[i].lookupGroup == ressurectComponent.lookupGroup)
                    {
                        HealthComponent healthComponent = this.healthComponents[i];
                        healthComponent.Restore();
                        this.healthComponents.SetElement(i, healthComponent); 
                        ActorComponent actorComponent = this.actorComponents[i];
                        // Cleared along with IsDead so the actor is treated as alive again, and
                        // flagged as a wave enemy to match the AddWaveEnemy call below.
                        actorComponent.RemoveTimer = 0f; 
                        actorComponent.IsDead = false; 
                        actorComponent.IsWaveEnemy = true;
                               
                        this.actorComponents.SetElement(i, actorComponent);  
 
                        ZoneManager.Instance.AddWaveEnemy(i);
                        // Death turned the hitboxes off; the revived actor can be struck again.
                        var hitboxes = this.battleComponents[i].hitboxIndexes.GetEnumerator();
                        while (hitboxes.MoveNext())
                        {
                            // Each hitbox value is an entity index into the GameObject components.
                            this.goComponents[hitboxes.Current.Value].collider.enabled = true;
                        }
                        // The revived actor is the target of these mods and the resurrecting
                        // entity is their source.
                        ModHelper.ApplyModGroup(this.entityWorld, i, "ressurectMods", entityIndex);
          
                    }
                }
            }
        }

        public override void DeactivateEntity(int entityIndex)
        {
            RessurectComponent ressurectComponent = this.ressurectComponents[entityIndex];
            // Restores the component's default values for this entity index.
            ressurectComponent.ApplyDefault(entityIndex);
            this.ressurectComponents.SetElement(entityIndex, ressurectComponent);
        }
    }
}
