/*
 * Spawns pickups from an entity, either in steps as its health falls or once when a named group is
 * flagged. SetupEntity sets the first health threshold and resolves each loot entry's socket name
 * to a child transform. ProcessEntity emits the "loot" group once for each healthStep crossed, or
 * else emits DirtyGroup and clears it. GenerateAllLoot rolls each entry's Chance, takes a free
 * pooled entity, places it at the socket or the entity, raises it by dy and launches it in a
 * random horizontal direction.
 */
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.DRAROLOR.Utils.Extensions;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.Managers;
using System;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems {
    public class LootGenerationSystem : ActiveSystem {
        private EventedList<GameObjectComponent> goComponents;
        private EventedList<LootGenerationComponent> lootGenerationComponents;
        private EventedList<HealthComponent> healthComponents;

        //======================================================================================================
        public LootGenerationSystem()
            : base(typeof(LootGenerationComponent)) {
        }

        //======================================================================================================
        protected override void Begin() {
            base.Begin();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            lootGenerationComponents = entityWorld.ComponentsManager.GetComponentsMapByType<LootGenerationComponent>();
            healthComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HealthComponent>();
        }

        //======================================================================================================
        public override void SetupEntity(int entityIndex) {
            base.SetupEntity(entityIndex);
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            lootGenerationComponents = entityWorld.ComponentsManager.GetComponentsMapByType<LootGenerationComponent>();
            healthComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HealthComponent>();

            LootGenerationComponent loot = lootGenerationComponents[entityIndex];
            // The first threshold is one step below full health. Example: MaxHealth 100 with
            // healthStep 25 gives 75.
            if(null != healthComponents)
                loot.NextHealth = healthComponents[entityIndex].MaxHealth - loot.healthStep;

            foreach(var group in loot.lootGroups) {
                for(int i = 0; i < group.Value.Length; i++) {
                    LootSpawnObject lot = group.Value[i];
                    // Sockets are looked up once here by a recursive search of child names. An
                    // empty socket gives a null transform, so that loot spawns at the entity's own
                    // position.
                    lot.SocketTransform = !string.IsNullOrEmpty(lot.Socket) ? 
                        GameObjectEx.FindInChildrenRecursively(goComponents[entityIndex].transform, lot.Socket) :
                        default(Transform);
                    // The changed entry is written back into the group's array so the resolved
                    // transform is kept.
                    group.Value[i] = lot;
                }
            }

            lootGenerationComponents.SetElement(entityIndex, loot);
        }

        //======================================================================================================
        public override void ProcessEntity(int i) {
            LootGenerationComponent loot = lootGenerationComponents[i];
            // Health-step mode takes precedence: when healthStep > 0 and the health component is
            // created, DirtyGroup is never checked.
            if(loot.healthStep > 0f && healthComponents[i].IsCreated) {
                // Several thresholds crossed in one frame each produce a drop. Example: with
                // NextHealth 75 and healthStep 25, health falling to 40 drops at 75 and 50,
                // leaving NextHealth at 25.
                while(healthComponents[i].health < loot.NextHealth) {
                    GenerateAllLoot(i, "loot");
                    loot.NextHealth -= loot.healthStep;
                    lootGenerationComponents.SetElement(i, loot);
                }
            } else if(false == string.IsNullOrEmpty(loot.DirtyGroup)) {
                // The flagged group is emitted once, then cleared so it does not repeat on later
                // frames.
                GenerateAllLoot(i, loot.DirtyGroup);
                loot.DirtyGroup = null;
                lootGenerationComponents.SetElement(i, loot);

            }
        }

        //======================================================================================================
        private void GenerateAllLoot(int entityIndex, string groupKey) {
            // A group key that is not present produces no loot.
            if(false == lootGenerationComponents[entityIndex].lootGroups.ContainsKey(groupKey))
                return;

            LootSpawnObject[] group = lootGenerationComponents[entityIndex].lootGroups[groupKey];

            foreach(LootSpawnObject lootKeeper in group) {
                float value = UnityEngine.Random.Range(0f, 1f);

                // An entry spawns when the roll is at or below its Chance, so a Chance of 0.3
                // spawns on roughly 30% of rolls and a Chance of 1 always spawns.
                if(lootKeeper.Chance < value)
                    continue;

                int spawnedEntity = entityWorld.EntityPool.GetFreeEntity(lootKeeper.Name);
                // When the pool has no free entity for this name, the entry is skipped and the
                // other entries still roll.
                if(spawnedEntity < 0)
                    continue;

                entityWorld.ActivateEntity(spawnedEntity);

                var lootGOC = goComponents[spawnedEntity];
                // The spawn point is the socket's position if one was resolved, otherwise the
                // entity's own position.
                var lootPosition = goComponents[entityIndex].transform.position;
                if(null != lootKeeper.SocketTransform)
                    lootPosition = lootKeeper.SocketTransform.position;

                lootGOC.transform.position = lootPosition + new Vector3(0f, 
                    lootGenerationComponents[entityIndex].dy, 0f);

                lootGOC.rigidBody.velocity = new Vector3(0f, 0f, 0f);

                // A random angle makes horizontalSpeed the size of the horizontal launch in any
                // direction, with verticalSpeed added straight up.
                float angle = UnityEngine.Random.Range(0f, Mathf.PI * 2f);

                float xspeed = Mathf.Cos(angle) * lootGenerationComponents[entityIndex].horizontalSpeed;
                float zspeed = Mathf.Sin(angle) * lootGenerationComponents[entityIndex].horizontalSpeed;

                Vector3 lootVelocity = new Vector3(xspeed, lootGenerationComponents[entityIndex].verticalSpeed, zspeed);

                lootGOC.rigidBody.velocity = lootVelocity;
                goComponents.SetElement(spawnedEntity, lootGOC);

            }
        }
    }
}
