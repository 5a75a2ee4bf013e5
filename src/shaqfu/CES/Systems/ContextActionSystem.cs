/*
 * Each frame this rebuilds the context prompts a grounded player-side entity can trigger. Both of
 * its context lists are cleared, and candidates are gathered from its raycast hits and from the
 * colliders touching its proxy. Each candidate is sorted into one of three buckets: interactive
 * objects, actors reached through a hit component's ActorId, or plain entities. Actors can add
 * context entries from a "Context" mod or from their "selfMods" group, set ReplaceOrder when their
 * health is low, and add finisher entries when the finisher conditions hold. Plain entities
 * contribute "selfMods" context entries, and interactive objects contribute their context order.
 * After the component is written back, a finished "MoveTo" mod deactivates the targeted entity,
 * either directly or through its spawn component.
 */
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Core.Enums;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.CES.Structs;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Utils.Collections;
using System;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class ContextActionSystem : PlayerSystem
    {
        /// <summary>
        /// Scratch lists shared by every call; each is cleared with ClearIndexes before use, so
        /// entries never carry over from another entity or frame.
        /// </summary>
        ReuseList<int> entities         = new ReuseList<int>(256, 256);
        ReuseList<int> raycastEntities  = new ReuseList<int>(256, 256);
        ReuseList<int> interactiveEntities = new ReuseList<int>(256, 256);

        private EventedList<RaycastComponent>           raycastComponents;
        private EventedList<ContextActionComponent>     contextActionComponents;
        private EventedList<ModComponent>               modComponents;
        private EventedList<BattleComponent>            battleComponents;
        private EventedList<ModInventoryComponent>      modInventoryComponents;
        private EventedList<GameObjectComponent>        goComponents;
        private EventedList<HealthComponent>            healthComponents;
        private EventedList<BattleSpawnComponent>       spawnComponents;
        private EventedList<ShaqCharacterControllerComponent> characterControllerComponents;
        private EventedList<EntityComponent>            entityControllerComponents;
        private EventedList<ActorComponent>             actorComponents;
        private EventedList<InteractiveComponent>       interactiveComponents;
        private EventedList<StringsComponent>           stringsComponents;
        private EventedList<HitComponent>               hitComponents;
        private EventedList<EntityComponent>            entityComponents;
        private EventedList<AttackCollisionComponent>   attackCollisionComponents;
            
        public ContextActionSystem() : base(typeof(RaycastComponent), typeof(ContextActionComponent)) { }
        public ContextActionSystem(params Type[] types) : base(types) { }

        protected override void Begin()
        {
            base.Begin();
            this.raycastComponents              = entityWorld.ComponentsManager.GetComponentsMapByType<RaycastComponent>();
            this.contextActionComponents        = entityWorld.ComponentsManager.GetComponentsMapByType<ContextActionComponent>();
            this.modComponents                  = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            this.battleComponents               = entityWorld.ComponentsManager.GetComponentsMapByType<BattleComponent>();
            this.modInventoryComponents         = entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
            this.goComponents                   = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            this.healthComponents               = entityWorld.ComponentsManager.GetComponentsMapByType<HealthComponent>();
            this.spawnComponents                = entityWorld.ComponentsManager.GetComponentsMapByType<BattleSpawnComponent>();
            this.characterControllerComponents  = entityWorld.ComponentsManager.GetComponentsMapByType<ShaqCharacterControllerComponent>();
            this.entityControllerComponents     = entityWorld.ComponentsManager.GetComponentsMapByType<EntityComponent>();
            this.actorComponents                = entityWorld.ComponentsManager.GetComponentsMapByType<ActorComponent>();
            this.interactiveComponents          = entityWorld.ComponentsManager.GetComponentsMapByType<InteractiveComponent>();
            this.stringsComponents              = entityWorld.ComponentsManager.GetComponentsMapByType<StringsComponent>();
            this.hitComponents                  = entityWorld.ComponentsManager.GetComponentsMapByType<HitComponent>();
            this.entityComponents               = entityWorld.ComponentsManager.GetComponentsMapByType<EntityComponent>();
            this.attackCollisionComponents      = entityWorld.ComponentsManager.GetComponentsMapByType<AttackCollisionComponent>();
        }

        public override void ProcessEntity(int entityIndex)
        {
            // Inactive entities keep whatever context lists they had; nothing is cleared or
            // written back.
            if (!entityWorld.IsEntityActive(entityIndex)) return;

            int PlayerIndex             = entityWorld.PlayerIndex;
            // The Shaqtus check uses the world's player, not the processed entity, and returns
            // before the lists are cleared, so the previous frame's entries stay in the component.
            bool isShaqTus              = modComponents[PlayerIndex].IsActive("Shaqtus")            ;

            if (isShaqTus) return;

            ContextActionComponent  cac = contextActionComponents[entityIndex];
            // Both lists are created lazily with capacity 256 and are otherwise emptied in place,
            // so the component is reused rather than reallocated each frame.
            if (cac.Entities != null)
            {
                cac.Entities.ClearIndexes()                                                     ;

            }
            else
            {
                cac.Entities = new ReuseList<SimpleKeyValue<int, string>>(256, 256);
            }

            if (cac.FinisherEntities != null)
            {
                cac.FinisherEntities.ClearIndexes()                                                     ;

            }
            else
            {
                cac.FinisherEntities = new ReuseList<SimpleKeyValue<int, string>>(256, 256);
            }

            // ReplaceOrder is reset every frame and is set again only if a low-health actor
            // qualifies below.
            cac.ReplaceOrder            =  null                                                     ;

            // When the entity is not grounded, the lists stay empty, but the component is still
            // written back and the MoveTo check still runs.
            if (characterControllerComponents[entityIndex].IsGrounded)
            {
                entities.ClearIndexes();
                raycastEntities.ClearIndexes();

                // Copies the raycast hits in reverse. Because the loop below also walks backwards,
                // they are visited in their original order: hits [a,b,c] are stored as [c,b,a] and
                // processed a, b, c. Actors appended from trigger contacts are processed before
                // them.
                for(int i = raycastComponents[entityIndex].Entities.Total - 1 ; i >= 0 ; -- i)
                {
                    raycastEntities.Add(raycastComponents[entityIndex].Entities[i]);
                }

                interactiveEntities.ClearIndexes();

                // Trigger contacts are gathered only when there is at least one stay contact;
                // enter contacts are not read when the stay list is empty.
                if(goComponents[entityIndex].proxyBehaivour.triggersStay.Total > 0) // if attached to whatsoever collider
                { 
                    int rmloopCount = 0;
                    while (rmloopCount < goComponents[entityIndex].proxyBehaivour.triggersStay.Total)
                    {
                        Collider col        = goComponents[entityIndex].proxyBehaivour.triggersStay.InnerList[rmloopCount];
                        // Colliders with no entity mapping come back negative and are skipped.
                        int colEntityIndex  = LevelManager.Instance.MaskMapping.GetIndexByCollider(col);

                        if (colEntityIndex < 0)
                        {
                            ++rmloopCount;
                            continue;
                        }

                        // Each contact is sorted by priority. An interactive object with
                        // contextCount and ContextCounter both above zero comes first. Otherwise,
                        // a collider belonging to an actor (ActorId >= 0) adds that actor to the
                        // raycast bucket. Anything else goes to the plain entity bucket. Contains
                        // checks keep each bucket free of duplicates.
                        if (null != interactiveComponents && interactiveComponents[colEntityIndex].contextCount > 0 && interactiveComponents[colEntityIndex].ContextCounter > 0 && !interactiveEntities.Contains(colEntityIndex))
                        {
                            interactiveEntities.Add(colEntityIndex);
                        }
                        else if (hitComponents[colEntityIndex].ActorId >= 0 && !raycastEntities.Contains(hitComponents[colEntityIndex].ActorId))
                        {
                            raycastEntities.Add(hitComponents[colEntityIndex].ActorId);
                        }
                        else if (!entities.Contains(colEntityIndex))
                        {
                            entities.Add(colEntityIndex);
                        }

                        ++rmloopCount;
                    }

                    int triggerenterLoopCount = 0;

                    // Enter contacts go through the same classification, so an entity seen in both
                    // the stay and enter lists is normally recorded once.
                    while (triggerenterLoopCount < goComponents[entityIndex].proxyBehaivour.triggersEnter.Total)
                    {
                        Collider col        = goComponents[entityIndex].proxyBehaivour.triggersEnter.InnerList[triggerenterLoopCount];
                        int colEntityIndex  = LevelManager.Instance.MaskMapping.GetIndexByCollider(col);

                        if(colEntityIndex < 0)
                        {
                            ++triggerenterLoopCount;
                            continue;
                        }

                        if (null != interactiveComponents && interactiveComponents[colEntityIndex].contextCount > 0 && interactiveComponents[colEntityIndex].ContextCounter > 0 && !interactiveEntities.Contains(colEntityIndex))
                        {
                            interactiveEntities.Add(colEntityIndex);
                        }
                        else if (hitComponents[colEntityIndex].ActorId >= 0 && !raycastEntities.Contains(hitComponents[colEntityIndex].ActorId))
                        {
                            raycastEntities.Add(hitComponents[colEntityIndex].ActorId);
                        }
                        else if (!entities.Contains(colEntityIndex))
                        {
                            entities.Add(colEntityIndex);
                        }

                        ++triggerenterLoopCount;
                    }
                }

                for (int matchIdx = raycastEntities.Total - 1 ; matchIdx >= 0 ; -- matchIdx )
                {
                    int actorIndex = raycastEntities[matchIdx];

                    // A "Context" mod on the actor counts only while the player's animator reports
                    // unarmed. It also needs the entity's CurrentSeriesIndex to be at least the
                    // mod's float config, truncated to int: a config of 3.0 needs a series index
                    // of 3 or more, and 2.9 needs 2 or more.
                    if (null != modComponents[actorIndex].CurrentModifiers && goComponents[entityIndex].animator.GetInteger("Armed") == (int) EnumWeaponState.UNARMED && modComponents[actorIndex].CurrentModifiers.Total > 0)
                    {
                        IMod mod = modComponents[actorIndex].GetModeByType("Context");
                        if(mod != null)
                        {
                            if(battleComponents[entityIndex].CurrentSeriesIndex >= (int) mod.GetConfigFloatValue() && !ReuseListContainsKey(cac.Entities, actorIndex))
                            {
                                int cacIndex = cac.Entities.AddNewIndex();
                                cac.Entities.InnerList[cacIndex].Key = actorIndex;
                                cac.Entities.InnerList[cacIndex].Value = mod.GetConfigValue();
                            }
                        }
                    }

                    if (!healthComponents[actorIndex].IsDead)
                    {

                        // An actor at or below replaceHealthThreshold sets ReplaceOrder. Its own
                        // finisherOrder wins and overwrites any earlier value. Otherwise only the
                        // first qualifying actor's GetOrder is kept, filtered by targetNames,
                        // where a null or empty array accepts any name.
                        if (healthComponents[actorIndex].health <= cac.replaceHealthThreshold)
                        {
                            if (!string.IsNullOrEmpty(actorComponents[actorIndex].finisherOrder)) //If the target have a finisher name overrider, use it as priority
                            {
                                cac.ReplaceOrder = actorComponents[actorIndex].finisherOrder;
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(cac.ReplaceOrder))
                                {
                                    if (cac.targetNames == null || cac.targetNames.Length <= 0 || System.Array.IndexOf(cac.targetNames, entityControllerComponents[actorIndex].entityName) >= 0)
                                    {
                                        cac.ReplaceOrder = cac.GetOrder();
                                    }
                                }
                            }
                        }
                    }

                    // NoContext skips only the finisher and selfMods steps; the Context mod entry
                    // and ReplaceOrder above have already been handled for this actor.
                    if (modComponents[actorIndex].isCreated && modComponents[actorIndex].IsActive("NoContext"))
                        continue;

                    // Counts living "BaseActor" colliders inside the hitbox named by
                    // collectorName, leaving out any whose ResistDictionary has "Fatality".
                    // Counting stops at 2 because the finisher rule only asks whether the count is
                    // exactly one.
                    ProxyBehaviour proxyOfEntity = attackCollisionComponents[battleComponents[entityIndex].hitboxIndexes[cac.collectorName]].Proxy;

                    int actorCount = 0;

                    for (int j = 0; j < proxyOfEntity.triggersStay.Total; j++)
                    {
                        Collider col        = proxyOfEntity.triggersStay.InnerList[j];
                        int colEntityIndex  = LevelManager.Instance.MaskMapping.GetIndexByCollider(col);

                        if (colEntityIndex < 0) continue;

                        int atack_attachedToEntity = hitComponents[colEntityIndex].ActorId;

                        if (atack_attachedToEntity < 0 || actorComponents[atack_attachedToEntity].IsDead ) continue;

                        if (stringsComponents[atack_attachedToEntity].stringName == "BaseActor")
                        {
                            if (null != modComponents[atack_attachedToEntity].ResistDictionary)
                            {
                                if (modComponents[atack_attachedToEntity].ResistDictionary.ContainsKey("Fatality"))
                                {
                                    continue;
                                }
                            }

                            ++actorCount;
                            if(actorCount > 1)
                            {
                                break;
                            }
                        }
                    }

                    // A finisher entry needs all of the following: finishers enabled in the zone,
                    // an unarmed player, no active FatalityCountdown, and either the zone's last
                    // actor or exactly one actor in the hitbox. The actor must also be a wave
                    // enemy that does not ignore damage and is not dead. GetFinisherOrder must
                    // return a non-empty order, and the actor must not already be in either list.
                    if (!ZoneManager.Instance.IsFinisherDisable)
                    {
                        if (goComponents[entityIndex].animator.GetInteger("Armed") == (int)EnumWeaponState.UNARMED )
                        {
                            if (!modComponents[entityIndex].IsActive("FatalityCountdown"))
                            {
                                if (ZoneManager.Instance.IsLastActor() || actorCount == 1)
                                {
                                    if (actorComponents[actorIndex].IsWaveEnemy)
                                    {
                                        if (!ModHelper.IsIgnoreDamage(modComponents[actorIndex]))
                                        {
                                            if (!healthComponents[actorIndex].IsDead)
                                            {
                                                BattleComponent bc = battleComponents[entityIndex];

                                                string s;

                                                if (!string.IsNullOrEmpty(s = bc.GetFinisherOrder(entityComponents[actorIndex].entityName, healthComponents[actorIndex].health, modComponents[entityIndex]))
                                                    &&   !ReuseListContainsKey(cac.Entities         , actorIndex )
                                                    &&   !ReuseListContainsKey(cac.FinisherEntities , actorIndex ))
                                                {
                                                    // Add to context action
                                                    int finIndex = cac.FinisherEntities.AddNewIndex();
                                                    cac.FinisherEntities.InnerList[finIndex].Key = actorIndex;
                                                    cac.FinisherEntities.InnerList[finIndex].Value = s;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Only the first "Context" mod in the actor's selfMods is used, since
                    // ReuseListContainsKey blocks any further entry for the same actor.
                    if (modInventoryComponents[actorIndex].HasGroup("selfMods"))
                    {
                        HashSetObject<IMod> mods = modInventoryComponents[actorIndex].groupDictionary["selfMods"];
                        foreach (IMod m in mods)
                        {
                            if (m.ModType == "Context" && !ReuseListContainsKey(cac.Entities, actorIndex))
                            {
                                int newIndex = cac.Entities.AddNewIndex();
                                cac.Entities.InnerList[newIndex].Key = actorIndex;
                                cac.Entities.InnerList[newIndex].Value = m.GetConfigValue();
                            }
                        }
                    }
                }

                for (int matchIdx = entities.Total - 1; matchIdx >= 0; --matchIdx)
                {
                    int actorIndex = entities[matchIdx];

                    // Plain entities need a created ModComponent without NoContext, and they
                    // contribute only through selfMods when their stringName is "BaseActor".
                    if (!modComponents[actorIndex].isCreated || modComponents[actorIndex].IsActive("NoContext"))
                        continue;

                    if (modInventoryComponents[actorIndex].HasGroup("selfMods") && stringsComponents[actorIndex].stringName == "BaseActor")
                    {
                        HashSetObject<IMod> mods = modInventoryComponents[actorIndex].groupDictionary["selfMods"];
                        foreach (IMod m in mods)
                        {
                            if (m.ModType == "Context" && !ReuseListContainsKey(cac.Entities, actorIndex))
                            {
                                int newIndex = cac.Entities.AddNewIndex();
                                cac.Entities.InnerList[newIndex].Key = actorIndex;
                                cac.Entities.InnerList[newIndex].Value = m.GetConfigValue();
                            }
                        }
                    }
                }

                // An interactive object whose ContextCounter is above 1 offers contextOrder, and
                // one at exactly 1 offers finalContextOrder: a counter of 3 gives contextOrder,
                // and 1 gives finalContextOrder. These entries are added without a key check.
                for (int intEntityIdx = interactiveEntities.Total - 1 ; intEntityIdx >= 0 ; --intEntityIdx)
                {
                    int interactiveEntityIndex = interactiveEntities[intEntityIdx];

                    if(modComponents[interactiveEntityIndex].IsActive("NoContext")) continue;

                    int newIdx = cac.Entities.AddNewIndex();
                    cac.Entities.InnerList[newIdx].Key    = interactiveEntityIndex;
                    cac.Entities.InnerList[newIdx].Value  = interactiveComponents[interactiveEntityIndex].ContextCounter > 1 ? interactiveComponents[interactiveEntityIndex].contextOrder : interactiveComponents[interactiveEntityIndex].finalContextOrder;
                }
            }

            // Stores the rebuilt lists and ReplaceOrder so later systems read this frame's
            // prompts.
            contextActionComponents.SetElement(entityIndex, cac);

            // Runs when a "MoveTo" mod on the entity has finished and the component holds a
            // target. A target with a created spawn component receives a "deactivated" event and
            // auto-deactivates unless the finished mod is interactive. Any other target is
            // deactivated directly, and only when the mod is not interactive.
            int finishedModIndex = modComponents[entityIndex].IsFinishedAndGetIndex("MoveTo");
            if (finishedModIndex >= 0 && cac.TargetEntityIndex >= 0)
            {
                if (spawnComponents[cac.TargetEntityIndex].IsCreated)
                {
                    BattleSpawnComponent bsc    = spawnComponents[cac.TargetEntityIndex] ;
                                                bsc.AddEvent("deactivated")              ;
                                                bsc.AutoDeactivate = !(modComponents[entityIndex].FinishedModifiers.InnerList[finishedModIndex].mod.GetIsInteractive());
                                                spawnComponents.SetElement(cac.TargetEntityIndex, bsc);
                }
                else
                {
                    if (!(modComponents[entityIndex].FinishedModifiers.InnerList[finishedModIndex].mod.GetIsInteractive()))
                    {
                        entityWorld.DeactivateEntity(cac.TargetEntityIndex, true);
                    }
                }
            }
        }

        /// <summary>
        /// Same proxy setup as in CheckPointSystem: a ProxyBehaviour is added only when missing,
        /// and the map is looked up here rather than taken from Begin.
        /// </summary>
        public override void SetupEntity(int entityIndex)
        {
            base.SetupEntity(entityIndex);

            this.goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();

            GameObjectComponent go = this.goComponents[entityIndex];

            if (null == go.gameObject.GetComponent<ProxyBehaviour>())
            {
                go.proxyBehaivour = go.gameObject.AddComponent<ProxyBehaviour>();
                go.proxyBehaivour.Clear();
            }

            this.goComponents.SetElement(entityIndex, go);
        }

        /// <summary>
        /// Linear scan over the first Total entries comparing keys only; an empty list returns
        /// false.
        /// </summary>
        public static bool ReuseListContainsKey(ReuseList<SimpleKeyValue<int, string>> reuseList, int key)
        {
            for (int i = 0; i < reuseList.Total; i++)
            {
                if (reuseList[i].Key == key)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
