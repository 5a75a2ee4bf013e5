/*
 * Turns spawn requests on battle entities into live spawned entities each frame. Requests come
 * from named events, from events aimed at another entity, and from an auto group; each matching
 * SpawnObject template that passes its Chance roll is copied into ActiveSpawnObjects. Queued
 * copies wait out StartTimer, then take a pooled entity (or build a wave entity from level data),
 * are placed from a socket or an offset, given motion, and linked to the spawner's actor, mods and
 * dependency lists. DestroyDict records which spawned entities to deactivate on a later event or
 * when the spawner itself is deactivated.
 */
using UnityEngine;
using System.Collections.Generic;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.Utils.Extensions;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.CES.Structs;
using com.lordazo.shaqfu.CES.Components.Ai;
using com.lordazo.DRAROLOR.CES.Model;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.Utils;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class BattleSpawnSystem : com.lordazo.DRAROLOR.CES.Systems.ActiveSystem
    {
        /// <summary>
        /// Component maps indexed by entity index, fetched in Begin. Components are read out,
        /// changed and written back with SetElement, so a change without SetElement may not be
        /// kept.
        /// </summary>
        private EventedList<BattleSpawnComponent> spawnComponents;
        private EventedList<GameObjectComponent> goComponents;
        private EventedList<MoverComponent> moverComponents;
        private EventedList<AttackCollisionComponent> attackCollisionComponents;
        private EventedList<HealthDependComponent> healthDependComponents;
        private EventedList<DependComponent> dependComponents;
        private EventedList<com.lordazo.shaqfu.CES.Components.AttackComponent> attackComponents;
        private EventedList<DestructionComponent> destructionComponents;
        private EventedList<ModInventoryComponent> modInventoryComponents;
        private EventedList<ModComponent> modComponents;
        private EventedList<ActorComponent> actorComponents;
        private EventedList<WaveComponent> waveComponents;
        private EventedList<ShaqCharacterControllerComponent> characterControllerComponents;
        private EventedList<AutoDestroyComponent> autoDestroyComponents;
        private EventedList<EntityComponent> entityComponents;
        private EventedList<RandomParameterComponent> randomParameterComponents;
        private EventedList<EffectSpawnComponent> effectSpawnComponents;
        /// <summary>
        /// The target-event path requires this or effectSpawnComponents to be created on the target
        /// entity.
        /// </summary>
        private EventedList<AIBattleHelperComponent> aiHelperComponents;
        
        /// <summary>
        /// BattleSpawnComponent is the one component type handed to ActiveSystem.
        /// </summary>
        public BattleSpawnSystem() : base(typeof(BattleSpawnComponent))
        {
        }

        protected override void Begin()
        {
            base.Begin();            

            spawnComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleSpawnComponent>();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            moverComponents = entityWorld.ComponentsManager.GetComponentsMapByType<MoverComponent>();
            attackCollisionComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackCollisionComponent>();
            healthDependComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HealthDependComponent>();
            dependComponents = entityWorld.ComponentsManager.GetComponentsMapByType<DependComponent>();
            attackComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackComponent>();
            destructionComponents = entityWorld.ComponentsManager.GetComponentsMapByType<DestructionComponent>();
            modInventoryComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
            modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            actorComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ActorComponent>();
            waveComponents = entityWorld.ComponentsManager.GetComponentsMapByType<WaveComponent>();
            characterControllerComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ShaqCharacterControllerComponent>();
            autoDestroyComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AutoDestroyComponent>();
            entityComponents = entityWorld.ComponentsManager.GetComponentsMapByType<EntityComponent>();
            randomParameterComponents = entityWorld.ComponentsManager.GetComponentsMapByType<RandomParameterComponent>();
            effectSpawnComponents = entityWorld.ComponentsManager.GetComponentsMapByType<EffectSpawnComponent>();
            aiHelperComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AIBattleHelperComponent>();
        }

        /// <summary>
        /// The three request passes run before the queue is drained, so a request with no
        /// StartTimer is spawned in the same frame it was queued. Events are cleared afterwards so
        /// each one is handled once, and IsDirty is set so ProcessAutoSpawn stays idle until
        /// something clears the flag again.
        /// </summary>
        public override void ProcessEntity(int i)
        {
            ProcessEvents(i);
            ProcessEventsAtTarget(i);
            ProcessAutoSpawn(i);
            if (spawnComponents[i].ActiveSpawnObjects != null)
            {
                if (spawnComponents[i].ActiveSpawnObjects.Count > 0)
                {
                    ProcessActiveSpawnObjects(i);
                }
            }
            BattleSpawnComponent spawnComponent = spawnComponents[i];
            spawnComponent.ClearEvents();
            spawnComponent.IsDirty = true;
            spawnComponents.SetElement(i, spawnComponent);
        }

        /// <summary>
        /// Caches socket transforms on the template SpawnObjects so spawns on the spawner's own
        /// hierarchy need no search later; ShallowCopy carries socketTransform to each queued copy.
        /// </summary>
        public override void SetupEntity(int entityIndex)
        {
            base.SetupEntity(entityIndex);

            // The maps are fetched again because setup may run before Begin has filled the fields.
            spawnComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleSpawnComponent>();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            BattleSpawnComponent spawnComponent = spawnComponents[entityIndex];
            if (spawnComponents[entityIndex].SpawnObjects != null)
            {
                // update sockets
                foreach (KeyValuePair<string, SpawnObject[]> item in spawnComponents[entityIndex].SpawnObjects)
                {
                    for(int i = 0; i < item.Value.Length; i++)
                    {
                        // A socket name with no match leaves socketTransform null, which
                        // ProcessActiveSpawnObjects later reports with an error log.
                        Transform t = goComponents[entityIndex].transform.FindInChildrenRecursively(item.Value[i].socketName);
                        item.Value[i].socketTransform = (null != t) ? t.transform : null;
                    }
                }
            }
            // Sockets for target spawns are looked up on the spawner's own object too; when the
            // socket owner turns out to be another entity, ProcessActiveSpawnObjects searches that
            // entity instead.
            if (spawnComponents[entityIndex].SpawnObjectsAtTarget != null)
            {
                // update sockets
                foreach (KeyValuePair<string, SpawnObject[]> item in spawnComponents[entityIndex].SpawnObjectsAtTarget)
                {
                    for (int i = 0; i < item.Value.Length; i++)
                    {
                        Transform t = goComponents[entityIndex].transform.FindInChildrenRecursively(item.Value[i].socketName);
                        item.Value[i].socketTransform = (null != t) ? t.transform : null;
                    }
                }
            }
            spawnComponents.SetElement(entityIndex, spawnComponent);
        }

        /// <summary>
        /// Queues the templates stored under the string.Empty key, parented to the spawner itself.
        /// </summary>
        private void ProcessAutoSpawn(int entityIndex)
        {
            // ProcessEntity sets IsDirty to true at the end of each pass, so this group is queued
            // only on a pass where the flag was still false.
            if (!spawnComponents[entityIndex].IsDirty)
            {
                if (spawnComponents[entityIndex].SpawnObjects.ContainsKey(string.Empty))
                {
                    BattleSpawnComponent spawnComponent = spawnComponents[entityIndex];
                    foreach(SpawnObject spawn in spawnComponents[entityIndex].SpawnObjects[string.Empty])
                    {
                        // The roll works the same in all three request paths: a template is kept
                        // when r is not above Chance. With Chance 0.25 and r 0.6 it is skipped; a
                        // Chance of 1 or more is always kept.
                        float r = Random.Range(0,1.0f);
                       if (spawn.Chance < r)
                        {
                            continue;
                        }
                        // SpawnObject is a reference type (its StartTimer is changed in place
                        // later), so copying keeps the template's timer and parent index untouched
                        // for the next request.
                        SpawnObject item = spawn.ShallowCopy();
                        item.ParentEntityIndex = entityIndex;
                        spawnComponent.ActiveSpawnObjects.Add(item);
                    }
                    spawnComponents.SetElement(entityIndex, spawnComponent);
                }
            }
        }

        /// <summary>
        /// EventsAtTarget pairs a SpawnObjectsAtTarget key with a target entity index; spawns for
        /// that key are placed relative to the target rather than the spawner.
        /// </summary>
        private void ProcessEventsAtTarget(int entityIndex)
        {
            for (int i = 0; i < spawnComponents[entityIndex].EventsAtTarget.Total; i++)
            {
                SimpleKeyValue<string, int> item = spawnComponents[entityIndex].EventsAtTarget[i];
                if (!spawnComponents[entityIndex].SpawnObjectsAtTarget.ContainsKey(item.Key))
                {
                    continue;
                }
                // The target is skipped unless it has an AIBattleHelperComponent or an
                // EffectSpawnComponent created; the null check lets the effect map be absent.
                if (!aiHelperComponents[item.Value].IsCreated && (null == effectSpawnComponents || !effectSpawnComponents[item.Value].IsCreated))
                {
                    continue;
                }
                BattleSpawnComponent spawnComponent = spawnComponents[entityIndex];
                foreach (SpawnObject spawn in spawnComponents[entityIndex].SpawnObjectsAtTarget[item.Key])
                {
                    float r = Random.Range(0,1.0f);
                    if (spawn.Chance < r)
                    {
                        continue;
                    }
                    SpawnObject object1 = spawn.ShallowCopy();
                    // ParentEntityIndex is the target, so offsets, facing and socket searches
                    // later use the target's transform.
                    object1.ParentEntityIndex = item.Value;
                    spawnComponent.ActiveSpawnObjects.Add(object1);
                }
                spawnComponents.SetElement(entityIndex, spawnComponent);
            }

        }

        /// <summary>
        /// Drains the queue: each expired entry becomes a live entity, while entries still counting
        /// down stay queued.
        /// </summary>
        private void ProcessActiveSpawnObjects(int entityIndex)
        {
            // Becomes true once any entry's timer has run out, even if that entry is then dropped,
            // and then allows AutoDeactivate to switch the spawner off.
            bool deactivateRequired = false;
            BattleSpawnComponent spawnComponent = spawnComponents[entityIndex];
            // Runs backwards because entries are removed with RemoveAt(i) inside the loop, which
            // would otherwise skip the next entry.
            for (int i = spawnComponent.ActiveSpawnObjects.Count - 1; i >= 0; i--)
            {
                SpawnObject item = spawnComponent.ActiveSpawnObjects[i];
                // process logic
                if (item.StartTimer > 0)
                {
                    // The timer is decremented on the queued copy itself; an entry with StartTimer
                    // 0.5 at 60 frames per second is spawned after about 30 frames.
                    item.StartTimer -= Time.deltaTime;
                    continue;
                }
                deactivateRequired = true;
                // process rotation condition
                if (!string.IsNullOrEmpty(item.selfRotation))
                {
                    // Drops a "left" entry while the spawner's actor faces right, and a "right"
                    // entry while it faces left. The actor is found through
                    // attackComponents[entityIndex].ActorId.
                    if ((item.selfRotation == "left" && characterControllerComponents[attackComponents[entityIndex].ActorId].LookAtRight) ||
                        (item.selfRotation == "right" && !characterControllerComponents[attackComponents[entityIndex].ActorId].LookAtRight))
                    {
                        spawnComponent.ActiveSpawnObjects.RemoveAt(i);
                        continue;
                    }
                }

                // create enity
                string entityName = item.EntityName;
                // EntityName wins; only when it is empty is the next name taken from
                // EntitySequence, cycling through it.
                if (string.IsNullOrEmpty(entityName) && null != item.EntitySequence && item.EntitySequence.Count > 0)
                {
                    entityName = item.EntitySequence.GetCurrentItemCycle();
                }
                // A non-negative index is a free pooled entity; otherwise the entity is built from
                // the level's wave data.
                int entityIndex2 = entityWorld.EntityPool.GetFreeEntity(entityName);
                if (entityIndex2 >= 0)
                {
                    entityWorld.ActivateEntity(entityIndex2, false);
                    if (!string.IsNullOrEmpty(item.EventDestroy))
                    {
                        // Registers the new entity so the event named in EventDestroy later
                        // deactivates it in ProcessEvents.
                        spawnComponent.DestroyDict.Add(new SimpleKeyValue<string, int> { Key = item.EventDestroy, Value = entityIndex2 });
                    }
                }
                else
                {
                    // create on the run
                    EntitySL child = LevelManager.Instance.WavesSl.GetEntityWithName(entityName);
                    // An empty merged result means no usable wave definition exists for the name,
                    // so the entry is dropped.
                    child = child.RecursiveMerge();
                    if (child.IsEmpty)
                    {
                        spawnComponent.ActiveSpawnObjects.RemoveAt(i);
                        continue;
                    }
                    // A wave entity built here gets none of the placement and linking below: it is
                    // tagged with the last zone, counted as a wave, activated and dequeued.
                    entityIndex2 = entityWorld.CreateEntityOnTheRun(child, false)[0];
                    WaveComponent waveComponent = waveComponents[entityIndex2];
                    waveComponent.ZoneIndex = ZoneManager.Instance.LastZoneId;
                    waveComponents.SetElement(entityIndex2, waveComponent);
                    
                    ZoneManager.Instance.WavesCount += 1;
                    entityWorld.ActivateEntity(entityIndex2, false);

                    // The dead-enemy count is reset to zero for each new wave unless the wave opts
                    // out with notResetDeadCount.
                    if (!waveComponent.notResetDeadCount)
                    {
                        ZoneManager.Instance.DeadEnemiesSet(0);
                    }
                    // remove from list
                    spawnComponent.ActiveSpawnObjects.RemoveAt(i);
                    continue;
                }

                GameObjectComponent gameObjectComponent = goComponents[entityIndex2];
                // The spawner's ParentIndex, when set, supplies the facing used for mover velocity
                // below; otherwise the spawner's own transform does.
                int parentEntityIndex = entityIndex;
                if (spawnComponents[entityIndex].ParentIndex >= 0)
                {
                    parentEntityIndex = spawnComponents[entityIndex].ParentIndex;
                }

                if (!string.IsNullOrEmpty(item.socketName))
                {
                    // The socket owner defaults to the entry's parent (the spawner or an event
                    // target); "attack" switches it to the spawner's actor.
                    int socketParentEntityIndex = item.ParentEntityIndex;
                    if (!string.IsNullOrEmpty(item.socketParent))
                    {
                        if (item.socketParent == "attack")
                        {
                            socketParentEntityIndex = attackComponents[entityIndex].ActorId;
                        }
                    }
                    Transform st = item.socketTransform;
                    // The cached socketTransform belongs to the spawner's hierarchy only, so any
                    // other owner is searched by name.
                    if (socketParentEntityIndex != entityIndex)
                    {
                        st = goComponents[socketParentEntityIndex].transform.FindInChildrenRecursively(item.socketName);
                    }
                    
                    if (null == st)
                    {
                        Debug.LogError("Can't find socket for spawned object, index: " + socketParentEntityIndex + ", socket: " + item.socketName);
                        // The item stays queued, so it is retried and logs again every frame until
                        // the socket appears. The pooled instance is returned until then.
                        if (!string.IsNullOrEmpty(item.EventDestroy))
                        {
                            // The last DestroyDict entry is the one added for this entity in this
                            // pass, so it is dropped before the entity goes back to the pool.
                            spawnComponent.DestroyDict.RemoveIndexAt(spawnComponent.DestroyDict.Total - 1);
                        }
                        entityWorld.DeactivateEntity(entityIndex2, false);
                        continue;
                    }
                    if (item.setParent)
                    {
                        // Parented entities get a "deactivated" entry unless an EventDestroy entry
                        // already tracks them, so DeactivateEntity on the spawner also switches
                        // them off.
                        gameObjectComponent.transform.SetParent(st);
                        if (string.IsNullOrEmpty(item.EventDestroy))
                        {
                            spawnComponent.DestroyDict.Add(new SimpleKeyValue<string, int> { Key = "deactivated", Value = entityIndex2 });
                        }
                    }
                    gameObjectComponent.transform.position = st.position;
                    if (item.copyRotation)
                    {
                        gameObjectComponent.transform.eulerAngles = st.eulerAngles;
                    }
                }
                else
                {
                    // DyRandom replaces Dy instead of adding to it: with DyRandom 0.5 the height
                    // is anywhere in -0.5..0.5 whatever Dy is.
                    float localY = item.Dy;
                    if (item.DyRandom > 0)
                    {
                        localY = Random.Range(-item.DyRandom, item.DyRandom);
                    }
                    float localX = item.Dx;
                    float localZ = item.Dz + spawnComponent.GlobalDeltaX;
                    // Random ranges are added around the base offset: Dx 1 with localXRandom 0.5
                    // gives a local x in 0.5..1.5.
                    if (item.HasOptionalFloat("localXRandom"))
                    {
                        float localXRandomRange = item.GetOptionalFloat("localXRandom");
                        float localXRandom = Random.Range(-localXRandomRange, localXRandomRange);
                        localX += localXRandom;
                    }
                    if (item.HasOptionalFloat("localZRandom"))
                    {
                        float localZRandomRange = item.GetOptionalFloat("localZRandom");
                        float localZRandom = Random.Range(-localZRandomRange, localZRandomRange);
                        localZ += localZRandom;
                    }
                    Vector3 localEndPosition = new Vector3(localX, localY, localZ);
                    // Offsets are local to the parent entity, so they turn and flip with it before
                    // the world-space clamps below.
                    Vector3 globalEndPosition = goComponents[item.ParentEntityIndex].transform.TransformPoint(localEndPosition);
                    if (item.HasOptionalFloat("xMin") && item.HasOptionalFloat("xMax"))
                    {
                        // The clamps apply only when both bounds exist and work in world space:
                        // xMin -5, xMax 5 and a world x of 7 give 5.
                        globalEndPosition.x = Mathf.Clamp(globalEndPosition.x, item.GetOptionalFloat("xMin"), item.GetOptionalFloat("xMax"));
                    }
                    if (item.HasOptionalFloat("zMin") && item.HasOptionalFloat("zMax"))
                    {
                        globalEndPosition.z = Mathf.Clamp(globalEndPosition.z, item.GetOptionalFloat("zMin"), item.GetOptionalFloat("zMax"));
                    }
                    gameObjectComponent.transform.position = globalEndPosition;
                    if (item.copyRotation)
                    {
                        gameObjectComponent.transform.eulerAngles = goComponents[item.ParentEntityIndex].transform.eulerAngles;
                    }
                    if (item.setParent)
                    {
                        gameObjectComponent.transform.SetParent(goComponents[item.ParentEntityIndex].transform);
                        if (string.IsNullOrEmpty(item.EventDestroy))
                        {
                            spawnComponent.DestroyDict.Add(new SimpleKeyValue<string, int> { Key = "deactivated", Value = entityIndex2 });
                        }
                    }
                }

                // Spawned enemies start on the inactive enemies layer.
                if (gameObjectComponent.gameObject.layer == SFConstants.LAYER_ENEMIES)
                {
                    gameObjectComponent.gameObject.layer = SFConstants.LAYER_ENEMIES_INACTIVE;
                }

                ActorComponent actorComponent = actorComponents[entityIndex2];
                actorComponent.DontStayInScene = true;
                actorComponents.SetElement(entityIndex2, actorComponent);

                if (!string.IsNullOrEmpty(item.setLookupName))
                {
                    // Publishes the new entity under a name, which later entries can aim at
                    // through aimLookup.
                    entityWorld.SetIndex(item.setLookupName, entityIndex2);
                }

                // Auto-aim moves the entity onto the named target, or onto the player when no name
                // is set; a name that resolves to a negative index leaves the position as it was.
                if (item.autoAim)
                {
                    if (!string.IsNullOrEmpty(item.aimLookup))
                    {
                        int aimIndex = entityWorld.GetIndex(item.aimLookup);
                        if (aimIndex >= 0)
                        {
                            gameObjectComponent.transform.position = goComponents[aimIndex].transform.position;
                        }
                    }
                    else
                    {
                        int lookupIndex = entityWorld.PlayerIndex;
                        gameObjectComponent.transform.position = goComponents[lookupIndex].transform.position;
                    }
                }
                // Aimed or grounded entities are snapped to the ground position from
                // PhysicsUtils.GetGroundPosition and then raised by Dy, the same Dy that was
                // already used in the offset path.
                if (item.autoAim || item.onGround)
                {
                    Vector3 autoPosition = PhysicsUtils.GetGroundPosition(entityIndex2, gameObjectComponent.transform.position, 50f, 25f, -1);
                    autoPosition.y += item.Dy;
                    gameObjectComponent.transform.position = autoPosition;
                }
                if (item.autoFlip)
                {
                    Vector3 localScale = gameObjectComponent.transform.localScale;
                    // The parent's forward x becomes the scale x, so a parent facing +x gives 1
                    // and one facing -x gives -1, mirroring the sprite.
                    localScale.x = goComponents[item.ParentEntityIndex].transform.forward.x;
                    gameObjectComponent.transform.localScale = localScale;
                }
                goComponents.SetElement(entityIndex2, gameObjectComponent);
                if (null != moverComponents)
                {
                    MoverComponent mover = moverComponents[entityIndex2];
                    // Gravity movers are thrown at the player's ground position: velocity comes
                    // from speed and angle, and gravity is solved so the arc ends there after the
                    // horizontal travel time.
                    if (mover.useGravity)
                    {
                        int playerIndex = entityWorld.PlayerIndex;
                        Vector3 endPosition = PhysicsUtils.GetGroundPosition(playerIndex, goComponents[playerIndex].transform.position,
                            10f, 0.5f, -1);
                        Vector3 distance = endPosition - goComponents[entityIndex2].transform.position;
                        // A horizontal gap under 1 unit is widened to 1 (sign kept, 0 becomes -1)
                        // to keep the flight time away from zero.
                        if (Mathf.Abs(distance.x) < 1f)
                        {
                            distance.x = (distance.x > 0 ? 1f : -1f);
                        }
                        // The horizontal sign follows the facing of parentEntityIndex, not the
                        // direction to the player.
                        mover.Velocity = new Vector3(mover.speed * Mathf.Cos(Mathf.Deg2Rad * mover.angle) * Mathf.Sign(goComponents[parentEntityIndex].transform.forward.x),
                            mover.speed * Mathf.Sin(Mathf.Deg2Rad * mover.angle),
                            0);
                        float time = Mathf.Abs(distance.x / mover.Velocity.x);
                        // From dy = vy*t + g*t*t/2. Speed 10, angle 0 and a gap of (20, -2) give
                        // vx 10, t 2 and gy = 2/4*(-2-0) = -1, which drops 2 units in 2 seconds.
                        float gy = 2.0f / time / time * (distance.y - mover.Velocity.y * time);
                        mover.Gravity = Vector3.up * gy;

                        BattleSpawnComponent childSpawnComponent = spawnComponents[entityIndex2];
                        if (childSpawnComponent.SpawnObjects != null)
                        {
                        foreach (KeyValuePair<string, SpawnObject[]> item2 in childSpawnComponent.SpawnObjects)
                        {
                            if(item2.Value == null)
                            {
                                continue;
                            }
                            foreach (SpawnObject item3 in item2.Value)
                            {
                                // Every template of the child is delayed by the flight time, so
                                // spawns the child queues later start only after it lands; its
                                // AutoDestroy delay is set to the same time.
                                item3.StartTimer = time;
                            }
                        }
                        }
                        spawnComponents.SetElement(entityIndex2, childSpawnComponent);

                        AutoDestroyComponent ad = autoDestroyComponents[entityIndex2];
                        ad.delay = time;
                        autoDestroyComponents.SetElement(entityIndex2, ad);
                    }
                    else
                    {
                        if (!mover.toPlayer)
                        {
                            // Without toPlayer the mover flies straight along the facing of
                            // parentEntityIndex.
                            mover.Velocity = goComponents[parentEntityIndex].transform.forward * mover.speed;
                        }
                        else
                        {
                            int playerIndex = entityWorld.PlayerIndex;
                            Vector3 endPosition = PhysicsUtils.GetGroundPosition(playerIndex, goComponents[playerIndex].transform.position, 100f, 50f, -1);
                            Vector3 distance = endPosition - goComponents[entityIndex2].transform.position;
                            mover.Velocity = distance.normalized * mover.speed;
                            // Straight flight to the player's ground point: a distance of 12 at
                            // speed 6 gives 2 seconds, used for the child's spawn delays and
                            // auto-destroy delay.
                            float time = distance.magnitude / mover.speed;
                            BattleSpawnComponent childSpawnComponent = spawnComponents[entityIndex2];
                            if (childSpawnComponent.SpawnObjects != null)
                            {
                                foreach (KeyValuePair<string, SpawnObject[]> item2 in childSpawnComponent.SpawnObjects)
                                {
                                    if (item2.Value == null)
                                    {
                                        continue;
                                    }
                                    foreach (SpawnObject item3 in item2.Value)
                                    {
                                        item3.StartTimer = time;
                                    }
                                }
                            }
                            spawnComponents.SetElement(entityIndex2, childSpawnComponent);
                            AutoDestroyComponent ad = autoDestroyComponents[entityIndex2];
                            ad.delay = time;
                            autoDestroyComponents.SetElement(entityIndex2, ad);
                        }
                    }
                    moverComponents.SetElement(entityIndex2, mover);
                }
                BattleSpawnComponent spawnComponent2 = spawnComponents[entityIndex2];
                // Raises "spawn" on the child, so its own pass through ProcessEvents queues any
                // templates stored under that key.
                spawnComponent2.AddEvent("spawn");
                spawnComponents.SetElement(entityIndex2, spawnComponent2);

                AttackCollisionComponent collisionComponent = attackCollisionComponents[entityIndex2];
                collisionComponent.IsEnabled = true;
                attackCollisionComponents.SetElement(entityIndex2, collisionComponent);
                if (null != healthDependComponents)
                {
                    // Health dependency points at the spawner's actor when the spawner has an
                    // attack component, else at the spawner itself.
                    int actorEntityIndex = entityIndex;
                    if (attackComponents[entityIndex].IsCreated)
                    {
                        actorEntityIndex = attackComponents[entityIndex].ActorId;
                    }
                    HealthDependComponent healthDepend = healthDependComponents[entityIndex2];
                    healthDepend.ActorId = actorEntityIndex;
                    healthDependComponents.SetElement(entityIndex2, healthDepend);
                }
                if (null != dependComponents)
                {
                    // The child records the spawner as its parent only if its own ChildIndexes
                    // list exists, and the spawner lists the child only if the spawner's list
                    // exists.
                    if (dependComponents[entityIndex2].ChildIndexes != null)
                    {
                        DependComponent depend = dependComponents[entityIndex2];
                        depend.ParentIndex = entityIndex;
                        dependComponents.SetElement(entityIndex2, depend);
                    }
                    if (dependComponents[entityIndex].ChildIndexes != null)
                    {
                        DependComponent depend = dependComponents[entityIndex];
                        depend.ChildIndexes.Add(entityIndex2);
                        dependComponents.SetElement(entityIndex, depend);
                    }
                }
                AttackComponent attackComponent = attackComponents[entityIndex2];
                // The child attacks on behalf of the spawner's actor and names the attack after
                // its own entity name.
                attackComponent.ActorId = attackComponents[entityIndex].ActorId;
                attackComponent.AttackName = entityComponents[entityIndex2].entityName;
                attackComponents.SetElement(entityIndex2, attackComponent);
                
                // An actor child counts as a wave enemy when the spawner is not an actor, or when
                // the spawner's attackType is "replace"; otherwise any "selfMods" group in the
                // child's inventory is applied to its ModComponent instead.
                if (actorComponents[entityIndex2].IsCreated &&
                    (!actorComponents[entityIndex].IsCreated || attackComponents[entityIndex].attackType == "replace"))
                {
                    ActorComponent ac = actorComponents[entityIndex2];
                    ac.IsWaveEnemy = true;
                    ac.ShouldNotIncreaseDeadCount = item.actorShouldNotIncreaseDeadCount;
                    // A ChangeLayerZ of positive infinity is a threshold no z position can pass.
                    ac.ChangeLayerZ = float.PositiveInfinity;
                    actorComponents.SetElement(entityIndex2, ac);

                    ZoneManager.Instance.AddWaveEnemy(entityIndex2);
                }
                else
                {
                    if (modComponents[entityIndex2].isCreated)
                    {
                        // apply self mods
                        if (modInventoryComponents[entityIndex2].HasGroup("selfMods"))
                        {
                            IMod[] selfMods = modInventoryComponents[entityIndex2].GetGroup("selfMods");
                            ModComponent mc = modComponents[entityIndex2];
                            for (int i2 = 0; i2 < selfMods.Length; i2++)
                            {
                                IMod m = selfMods[i2];
                                mc.AddModifier(m);
                            }
                            modComponents.SetElement(entityIndex2, mc);
                        }
                    }
                }

                ModHelper.ApplyModGroup(entityWorld, entityIndex2, item.modGroup, entityIndex);
                // The parent mod group goes to the spawner's actor, or to the spawner when ActorId
                // is negative.
                int parentId = attackComponents[entityIndex].ActorId;
                if (parentId < 0)
                {
                    parentId = entityIndex;
                }
                
                ModHelper.ApplyModGroup(entityWorld, parentId, item.parentModGroup, entityIndex);

                RandomParameterComponent randomParameter = randomParameterComponents[entityIndex2];
                // The child takes over the spawner's random parameters.
                randomParameter.Set(randomParameterComponents[entityIndex]);
                randomParameterComponents.SetElement(entityIndex2, randomParameter);

                // Removal happens only after full setup; failed or skipped entries were removed or
                // kept above.
                spawnComponent.ActiveSpawnObjects.RemoveAt(i);
                if (item.hide)
                {
                    GameObjectComponent go = goComponents[entityIndex2];
                    // Hidden entities are left inactive with AutoActivate off; the others are
                    // shown now, since ActivateEntity was called with false.
                    go.AutoActivate = false;
                    goComponents.SetElement(entityIndex2, go);
                }
                else
                {
                    goComponents[entityIndex2].gameObject.SetActive(true);
                }
            }
            // Written back once after the loop, so the removals and DestroyDict changes made above
            // are stored.
            spawnComponents.SetElement(entityIndex, spawnComponent);
            if (deactivateRequired)
            {
                if (spawnComponents[entityIndex].AutoDeactivate)
                {
                    entityWorld.DeactivateEntity(entityIndex, true);
                } 
            }
        }

        /// <summary>
        /// For each event, entities registered under that key are deactivated first, then the key's
        /// templates are queued. Entries are added to DestroyDict only when an entity is spawned,
        /// so the queuing never removes anything.
        /// </summary>
        private void ProcessEvents(int entityIndex)
        {
            for (int i = 0; i < spawnComponents[entityIndex].Events.Total; i++)
            {
                string key = spawnComponents[entityIndex].Events[i];

                // destroy objects which have destroy event
                if (spawnComponents[entityIndex].DestroyDict.Total > 0)
                {
                    // Runs backwards because matching entries are removed while the loop runs.
                    for(int i2 = spawnComponents[entityIndex].DestroyDict.Total - 1; i2 >= 0; i2--)
                    {
                        if (spawnComponents[entityIndex].DestroyDict[i2].Key == key)
                        {
                            entityWorld.DeactivateEntity(spawnComponents[entityIndex].DestroyDict[i2].Value, true);
                            spawnComponents[entityIndex].DestroyDict.RemoveIndexAt(i2);
                        }
                    }
                }

                // spawn new objects if event not found - skip
                if (!spawnComponents[entityIndex].SpawnObjects.ContainsKey(key))
                {
                    // Events with no template list still deactivate their registered entities.
                    continue;
                }
                // spawn object
                BattleSpawnComponent spawnComponent = spawnComponents[entityIndex];
                foreach(SpawnObject spawn in spawnComponents[entityIndex].SpawnObjects[key])
                {
                    float r = Random.Range(0,1.0f);
                    if (spawn.Chance < r)
                    {
                        continue;
                    }
                    SpawnObject item = spawn.ShallowCopy();
                    item.ParentEntityIndex = entityIndex;
                    spawnComponent.ActiveSpawnObjects.Add(item);
                }
                spawnComponents.SetElement(entityIndex, spawnComponent);
            }
            
        }

        /// <summary>
        /// Deactivating the spawner also deactivates the entities registered under "deactivated"
        /// (the ones parented to it) and then resets the component with ApplyDefault.
        /// </summary>
        public override void DeactivateEntity(int entityIndex)
        {
            base.DeactivateEntity(entityIndex);
            if (null == spawnComponents)
            {
                // This can be called before Begin has filled the field.
                spawnComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleSpawnComponent>();
            }
            BattleSpawnComponent spawnComponent = spawnComponents[entityIndex];
            if (spawnComponent.DestroyDict.Total > 0)
            {
                for (int i2 = spawnComponent.DestroyDict.Total - 1; i2 >= 0; i2--)
                {
                    if (spawnComponents[entityIndex].DestroyDict[i2].Key == "deactivated")
                    {
                        entityWorld.DeactivateEntity(spawnComponent.DestroyDict[i2].Value, true);
                        spawnComponent.DestroyDict.RemoveIndexAt(i2);
                    }
                }
            }
            spawnComponent.ApplyDefault(-1);
            spawnComponents.SetElement(entityIndex, spawnComponent);
        }
    }
}
