/*
 * Applies resource changes that are queued on an entity as dirty flags to mana pools.
 * ProcessEntities visits only active entities that have pending flags and a group dictionary.
 * ProcessEntity looks up each flag's group and runs every generation object in it through its
 * include or exclude filter. It then changes or sets a keyed amount, either in the zone's global
 * pool or in the pool of the entity named by TargetEntityIndex. The flags are cleared afterwards,
 * so each queued flag is applied once.
 */
using System;

using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;


using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Model;

using UnityEngine;


namespace com.lordazo.shaqfu.CES.Systems
{
    public class ResourceGenerationSystem : EntitySystem
    {
        protected EventedList<ResourceGenerationComponent> resourceGenerationComponents; 
        protected EventedList<ModComponent> modComponents; 

        public ResourceGenerationSystem() : base(new [] { typeof(ResourceGenerationComponent) })
        {
        }

        public ResourceGenerationSystem(params Type[] types) : base(types)
        {
        }

        protected override void Begin()
        {
            base.Begin();
            this.resourceGenerationComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<ResourceGenerationComponent>();
            this.modComponents = this.entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
        }

        public override void ProcessEntity(int i)
        {
            ResourceGenerationComponent resourceGenerationComponent = this.resourceGenerationComponents[i];
            foreach (ResourceDirtyFlag dirtyFlag in resourceGenerationComponent.DirtyFlags)
            {
                // A flag whose group key has no entry in the dictionary is dropped without effect.
                if (!resourceGenerationComponent.groupDictionary.ContainsKey(dirtyFlag.GroupKey))
                {
                    continue;
                }

                foreach (ResourceGenerationObject resourceGenerationObject in resourceGenerationComponent.groupDictionary[dirtyFlag.GroupKey])
                {
                    // A null or empty filter list lets every flag through, and filter types other
                    // than include and exclude filter nothing.
                    if (resourceGenerationObject.FilterList != null && resourceGenerationObject.FilterList.Count > 0)
                    {
                        if (resourceGenerationObject.FilterType == ResourceGenerationFilterType.include)
                        {
                            // Include mode needs a non-empty TypeParam that is in the list. With
                            // the list [fire, ice], fire passes, while water or an empty TypeParam
                            // is skipped.
                            if (string.IsNullOrEmpty(dirtyFlag.TypeParam)
                                || !resourceGenerationObject.FilterList.Contains(dirtyFlag.TypeParam))
                            {
                                continue;
                            }
                        }
                        else if (resourceGenerationObject.FilterType == ResourceGenerationFilterType.exclude)
                        {
                            // Exclude mode skips only a listed TypeParam; an empty TypeParam
                            // always passes.
                            if (!string.IsNullOrEmpty(dirtyFlag.TypeParam)
                                && resourceGenerationObject.FilterList.Contains(dirtyFlag.TypeParam))
                            {
                                continue;
                            }
                        }
                    }

                    // An empty target or the literal "global" selects the zone's shared pool.
                    if (string.IsNullOrEmpty(resourceGenerationObject.TargetManaPool) || resourceGenerationObject.TargetManaPool == "global")
                    {
                        ManaPool targetPool = ZoneManager.Instance.GlobalMana;
                        // Generation types other than change and set leave the pool untouched.
                        // Objects run in list order, so later objects act on the result of earlier
                        // ones for the same key.
                        if (resourceGenerationObject.GenerationType == ResourceGenerationType.change)
                        {
                            targetPool.ChangeResource(resourceGenerationObject.Key, resourceGenerationObject.Amount);
                        }
                        else if (resourceGenerationObject.GenerationType == ResourceGenerationType.set)
                        {
                            targetPool.SetResource(resourceGenerationObject.Key, resourceGenerationObject.Amount);
                        }
                    }
                    else if (resourceGenerationObject.TargetManaPool == "entity" && resourceGenerationComponent.TargetEntityIndex >= 0)
                    {
                        ModComponent mod = this.modComponents[resourceGenerationComponent.TargetEntityIndex];
                        ManaPool targetPool = mod.GetManaPool();
                        if (resourceGenerationObject.GenerationType == ResourceGenerationType.change)
                        {
                            targetPool.ChangeResource(resourceGenerationObject.Key, resourceGenerationObject.Amount);
                        }
                        else if (resourceGenerationObject.GenerationType == ResourceGenerationType.set)
                        {
                            targetPool.SetResource(resourceGenerationObject.Key, resourceGenerationObject.Amount);
                        }

                        // The mod is stored back after its pool changes so the list holds the
                        // updated component.
                        this.modComponents.SetElement(resourceGenerationComponent.TargetEntityIndex, mod);
                    }
                }
            }

            // Clearing the flags is what stops the next pass from reapplying them, because
            // ProcessEntities skips entities whose flag list is empty.
            resourceGenerationComponent.DirtyFlags.Clear();
           this.resourceGenerationComponents.SetElement(i, resourceGenerationComponent);
        }

        public override void ProcessEntities(int entitiesCount)
        {
            if (this.CachedEntities == null)
            {
                return;
            } 
            
            for (int i = 0; i < this.CachedEntities.Count; i++)
            {
                int entityIndex = this.CachedEntities[i];
                // These checks run before ProcessEntity, whose foreach would throw on a null flag
                // list and whose lookups would throw on a null dictionary.
                if (!this.entityWorld.IsEntityActive(entityIndex)
                    || this.resourceGenerationComponents[entityIndex].DirtyFlags == null
                    || this.resourceGenerationComponents[entityIndex].DirtyFlags.Count <= 0
                    || this.resourceGenerationComponents[entityIndex].groupDictionary == null)
                {
                    continue;
                }

                this.ProcessEntity(entityIndex);
            }
            
        }
    }
}
