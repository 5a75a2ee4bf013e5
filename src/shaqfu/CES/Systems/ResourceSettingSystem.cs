/*
 * Keeps a named resource at 1 or 0 in an actor's mana pool, depending on whether colliders are
 * currently inside that entity's attack trigger. Each entity's HitComponent names the actor whose
 * pool is written, and an optional grounded requirement limits which touching actors count. A
 * system-wide single flag, cleared in Begin, is raised whenever any entity sets the resource, and
 * entities marked single stop setting it once that flag is up. Writes only happen when the wanted
 * state differs from what the pool currently holds.
 */
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Model;
using System;
namespace com.lordazo.shaqfu.CES.Systems
{
    public class ResourceSettingSystem : EntitySystem
    {
        protected EventedList<ResourceSettingComponent> resourceSettingComponents; 
        protected EventedList<ModComponent> modComponents; 
        protected EventedList<AttackCollisionComponent> attackCollisionComponents;
        protected EventedList<HitComponent> hitComponents; 
        protected EventedList<ShaqCharacterControllerComponent> controllerComponents; 
  
        public ResourceSettingSystem() : base(new [] { typeof(ResourceSettingComponent) })
        {
           
        }
        
        public ResourceSettingSystem(params Type[] types) : base(types)
        {
        } 
        
        public override void SetupEntity(int entityIndex)
        {
            // Begin runs first so the component maps exist before the component is read; it also
            // clears the shared single flag.
            Begin();
            base.SetupEntity(entityIndex);
            ResourceSettingComponent resourceSettingComponent = this.resourceSettingComponents[entityIndex];
            if (!string.IsNullOrEmpty(resourceSettingComponent.isGrounded))
            {
                // The text form of the grounded requirement becomes a nullable bool. bool.Parse
                // accepts true or false in any case and throws on other text; an empty string
                // leaves IsGrounded as it was.
                resourceSettingComponent.IsGrounded = bool.Parse(resourceSettingComponent.isGrounded);
                this.resourceSettingComponents.SetElement(entityIndex, resourceSettingComponent);
            }
        }

        /// <summary>
        /// Shared by all entities of this system: it becomes true once any entity has set its
        /// resource since the last Begin.
        /// </summary>
        private bool single { get; set; }
        
        protected override void Begin()
        {
            base.Begin();
            resourceSettingComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<ResourceSettingComponent>();
            modComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            this.attackCollisionComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<AttackCollisionComponent>();
            this.hitComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<HitComponent>();
            this.controllerComponents =
                this.entityWorld.ComponentsManager.GetComponentsMapByType<ShaqCharacterControllerComponent>();
            single = false;
        }

        public override void ProcessEntity(int entityIndex)
        {
            ProxyBehaviour proxy = this.attackCollisionComponents[entityIndex].Proxy;
            string resource = resourceSettingComponents[entityIndex].resourceName;
            bool? isGrounded = resourceSettingComponents[entityIndex].IsGrounded;
            // The pool belongs to the actor named in this entity's HitComponent, not to the
            // trigger entity itself.
            ModComponent mod = modComponents[this.hitComponents[entityIndex].ActorId];
            ManaPool manaPool = mod.GetManaPool();
            bool setResource = false;
            if (proxy.triggersStay.Total > 0)
            {
                // Passes for components not marked single, or, for marked ones, only while no
                // entity has set its resource yet.
                if (!resourceSettingComponents[entityIndex].single || !single)
                {
                    // Without a grounded requirement, any collider in the trigger is enough.
                    if (!isGrounded.HasValue)
                    {  
                        single = true;
                        setResource = true;
                    }
                    else
                    {
                        for (int i = 0; i < proxy.triggersStay.Total; i++)
                        {
                            var collider = proxy.triggersStay.InnerList[i];
                            int hitMaskMappingIndex = LevelManager.Instance.MaskMapping.GetIndexByCollider(collider);
                            int actorId = this.hitComponents[hitMaskMappingIndex].ActorId;
                            // Actors with no controller component count as matching. Actors with
                            // one must have the required grounded state; for example, when true is
                            // required, an actor whose controller reports false is skipped.
                            if (this.controllerComponents[actorId].IsCreated)
                            {
                                if (this.controllerComponents[actorId].IsGrounded != isGrounded.Value)
                                {
                                    continue;
                                }
                            }
                            single = true;
                            setResource = true;
                            // One matching collider is enough, so the search stops at the first.
                            break;
                        }
                    }
                }
            }

            // The XOR is true only when the wanted state differs from whether the pool holds at
            // least 1. Wanted on with 0 held writes 1, wanted off with 1 held writes 0, and
            // matching states write nothing.
            if(setResource ^ manaPool.HasResource(resource, 1))
            {
                manaPool.SetResource(resource, setResource? 1 : 0);
            }

            modComponents.SetElement(this.hitComponents[entityIndex].ActorId, mod); 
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
                // Skips entities that are inactive or whose owning actor is inactive.
                if (!this.entityWorld.IsEntityActive(entityIndex)
                    || !this.entityWorld.IsEntityActive(this.hitComponents[entityIndex].ActorId))
                {
                    continue;
                }


                ProcessEntity(entityIndex);
            }
        }
    }
}
