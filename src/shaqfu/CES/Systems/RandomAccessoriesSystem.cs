/*
 * Picks random accessories for entities from groups of options, each option naming a socket child
 * under the entity's transform. SetupEntity resolves each option's socket object once by searching
 * the children recursively. ProcessEntities only handles active entities marked IsDirty;
 * ProcessEntity then picks one option per group, activates its socket object and hides the others,
 * and registers the chosen option's death and spawn events. DeactivateEntity resets the component
 * to its defaults.
 */
using System;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.DRAROLOR.Utils.Extensions;
using com.lordazo.shaqfu.CES.Components;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class RandomAccessoriesSystem : EntitySystem
    {
        EventedList<GameObjectComponent> goComponents;
        EventedList<RandomAccessoriesComponent> randomAccessoriesComponents;
        EventedList<BattleSpawnComponent> spawnComponents;

        public RandomAccessoriesSystem() : base(typeof(RandomAccessoriesComponent)) { }
        public RandomAccessoriesSystem(params Type[] types) : base(types) { }

        protected override void Begin()
        {
            base.Begin();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            randomAccessoriesComponents = entityWorld.ComponentsManager.GetComponentsMapByType<RandomAccessoriesComponent>();
            spawnComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleSpawnComponent>();
        }
        public override void ProcessEntities(int entitiesCount)
        {
            if (CachedEntities == null)
            {
                return;
            }
            for (var i = 0; i < CachedEntities.Count; i++)
            {
                var entityIndex = CachedEntities[i];

                if (!entityWorld.IsEntityActive(entityIndex, false))
                {
                    continue;
                }
                // Accessories are rerolled only when IsDirty is set; ProcessEntity clears it so
                // each roll happens once.
                if (!randomAccessoriesComponents[entityIndex].IsDirty)
                    continue;

                ProcessEntity(entityIndex);
            }
        }

        public override void SetupEntity(int entityIndex)
        {
            base.SetupEntity(entityIndex);
            // The maps are fetched here as well so SetupEntity can read them without relying on
            // Begin having run.
            randomAccessoriesComponents = entityWorld.ComponentsManager.GetComponentsMapByType<RandomAccessoriesComponent>();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            var c = randomAccessoriesComponents[entityIndex];
            if (c.AccessoriesObjects != null)
            {
                foreach (var objs in c.AccessoriesObjects)
                {
                    // For 3 objects the index is 0 to 2.
                    var index = UnityEngine.Random.Range(0, objs.Length);
                    for (int j = 0; j < objs.Length; j++)
                    {
                        var obj = objs[j];
                        var go = goComponents[entityIndex].transform.FindInChildrenRecursively(obj.SocketName);
                        // An unmatched socket name stores null, and ProcessEntity then skips
                        // toggling that option.
                        obj.SocketObject = null != go ? go.gameObject : null;
                    }
                }
            }
        }

        public override void ProcessEntity(int entityIndex)
        {
            var c = randomAccessoriesComponents[entityIndex];
            c.IsDirty = false;
            if (c.AccessoriesObjects != null)
            {
                foreach (var objs in c.AccessoriesObjects)
                {
                    // Random.Range with int arguments excludes the maximum, so every option in the
                    // group can be picked and none beyond it.
                    var index = UnityEngine.Random.Range(0, objs.Length);
                    for (int j = 0; j < objs.Length; j++)
                    {
                        var obj = objs[j];
                        if (null != obj.SocketObject)
                            obj.SocketObject.SetActive(j == index);
                        if (j == index && !string.IsNullOrEmpty(obj.AddDeathEvent))
                        {
                            // Events are added for the chosen option only, and added again on
                            // every reroll.
                            c.AddDeathEvents.Add(obj.AddDeathEvent);
                        }
                        if (j == index && !string.IsNullOrEmpty(obj.SpawnEven))
                        {
                            var spawnc = spawnComponents[entityIndex];
                            spawnc.AddEvent(obj.SpawnEven);
                            spawnComponents.SetElement(entityIndex, spawnc);
                        }
                    }
                }
                randomAccessoriesComponents.SetElement(entityIndex, c);
            }
        }

        public override void DeactivateEntity(int entityIndex)
        {
            base.DeactivateEntity(entityIndex);
            // The map may still be null if the entity is deactivated before Begin has fetched it.
            if (randomAccessoriesComponents == null)
                return;
            var c = randomAccessoriesComponents[entityIndex];
            c.ApplyDefault(-1);
            randomAccessoriesComponents.SetElement(entityIndex, c);
        }
    }
}
