/*
 * Resolves hits for attack entities and records each struck hitbox index in an attack's target
 * list. Begin caches the component maps, SetupEntity prepares each attack's trigger proxy and
 * physics layer, and each tick ProcessActiveOnly prunes inactive entities and sends enabled ones
 * to ProcessEntity. ProcessEntity pauses during cutscenes and picks one strategy: laser raycast,
 * trigger overlap, every living enemy, a fixed target, or a spawned child. The strategies share
 * ApplyAttack to filter victims and AddTarget to deduplicate hitboxes and skip self-hits. Changes
 * made to a component are written back with SetElement, so read, modify and SetElement must stay
 * together.
 */
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Core;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.CES.Helpers;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Utils;
using System;
using System.Linq;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class AttackCollisionSystem : ActiveSystem
    {
        /// <summary>
        /// Component maps indexed by entity index, filled in Begin; hitbox indexes and actor ids
        /// from HitComponent index into the same maps.
        /// </summary>
        private EventedList<GameObjectComponent>            goComponents;
        private EventedList<AttackComponent>                attackComponents;
        private EventedList<AttackCollisionComponent>       attackCollisionComponents;
        private EventedList<BattleComponent>                battleComponents;
        private EventedList<HealthComponent>                healthComponents;
        private EventedList<AutoDestroyComponent>           autoDestroyComponents;
        private EventedList<HitComponent>                   hitComponents;
        private EventedList<StringsComponent>               stringsComponents;
        private EventedList<ModInventoryComponent>          modInventoryComponents;
        private EventedList<ModComponent>                   modComponents;
        private EventedList<ActorComponent>                 actorComponents;
        private EventedList<DependComponent>                dependComponents;
        private EventedList<LaserComponent>                 laserComponents;
        private EventedList<EntityComponent>                entityComponents;
        private EventedList<AIComponent>                    aIComponents;

        public AttackCollisionSystem() : base(typeof(AttackCollisionComponent))
        {
        }

        protected override void Begin()
        {
            base.Begin();

            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            attackComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackComponent>();
            attackCollisionComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackCollisionComponent>();
            battleComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleComponent>();
            healthComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HealthComponent>();
            autoDestroyComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AutoDestroyComponent>();
            hitComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HitComponent>();
            stringsComponents  = entityWorld.ComponentsManager.GetComponentsMapByType<StringsComponent>();
            modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            modInventoryComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
            actorComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ActorComponent>();
            dependComponents = entityWorld.ComponentsManager.GetComponentsMapByType<DependComponent>();
            laserComponents = entityWorld.ComponentsManager.GetComponentsMapByType<LaserComponent>();
            entityComponents = entityWorld.ComponentsManager.GetComponentsMapByType<EntityComponent>();
            aIComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AIComponent>();
        }

        /// <summary>
        /// Gives the entity a ProxyBehaviour if its GameObject has none, initialises the proxy, and
        /// moves the object onto the attack layer that matches its mask.
        /// </summary>
        public override void SetupEntity(int entityIndex)
        {
            base.SetupEntity(entityIndex);

            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            attackCollisionComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackCollisionComponent>();

            var go = goComponents[entityIndex];
            var attackCollision = attackCollisionComponents[entityIndex];

            if (null == go.gameObject.GetComponent<ProxyBehaviour>())
            {
                go.gameObject.AddComponent<ProxyBehaviour>();
                attackCollision.Proxy = go.gameObject.GetComponent<ProxyBehaviour>();
            }

            // Init runs on every setup, whether the proxy was just added or already existed.
            attackCollision.Proxy.Init();

            //Set correct layer
            if(attackCollision.Mask == CollisionMask.player)
            {
                go.gameObject.layer = SFConstants.LAYER_ATTACK_PLAYER;
            }
            else if (attackCollision.Mask == CollisionMask.enemy)
            {
                go.gameObject.layer = SFConstants.LAYER_ATTACK_ENEMY;
            }

            // Writes both components back so the proxy reference and layer change persist.
            goComponents.SetElement(entityIndex, go);
            attackCollisionComponents.SetElement(entityIndex, attackCollision);
        }

        public override void ProcessActiveOnly()
        {
            // Iterates backwards so that RemoveIndexAt(j) only shifts entries that have already
            // been visited; a forward loop would skip the entry that slides into slot j.
            for (var j = ActiveEntities.Total - 1; j >= 0; j--)
            {
                var i = ActiveEntities.InnerList[j];
                if (!entityWorld.IsEntityActive(i, true))
                {
                    ActiveEntities.RemoveIndexAt(j);
                    continue;
                }

                // Disabled attacks stay in the active list but are skipped; ProcessAllAttack and
                // the disposal paths in ProcessRegualAttack rely on this to stop further hits.
                if (!attackCollisionComponents[i].IsEnabled)
                {
                    continue;
                }

                ProcessEntity(i);
            }
        }

        public override void ProcessEntity(int i)
        {
            // A null IsCutsceneActive is treated as no cutscene; only an explicit true pauses
            // attack processing.
            if (ZoneManager.Instance.IsCutsceneActive != null)
            {
                if (ZoneManager.Instance.IsCutsceneActive.Value)
                {
                    return;
                }
            }

            // IsDirty is cleared at the start of each tick, so the flag that ProcessRegualAttack
            // sets after finishing an enemy stays visible only until this entity's next pass.
            if(attackCollisionComponents[i].IsDirty)
            {
                var collision = attackCollisionComponents[i];
                collision.IsDirty = false;
                attackCollisionComponents.SetElement(i, collision);
            }

            // The checks are exclusive and tried in this order; the first kind that matches is the
            // only one processed.
            if (attackCollisionComponents[i].IsLaser())
            {
                ProcessLaserAttack(i);
            }else if (attackCollisionComponents[i].IsRegular())
            {
                ProcessRegualAttack(i);
            }else if (attackCollisionComponents[i].IsAll())
            {
                ProcessAllAttack(i);
            }else if (attackCollisionComponents[i].IsTarget())
            {
                ProcessTargetAttack(i);
            }else if (attackCollisionComponents[i].IsSpawned())
            {
                ProcessSpawnedAttack(i);
            }
        }

        //Attack first battle entity
        protected void ProcessTargetAttack(int i)
        {
            // Runs every tick while enabled; AddTarget's duplicate check keeps the target list
            // from growing, although IsDirty is still set each pass.
            var attack = attackComponents[i];

            //if there's no first target
            if (attack.TargetIndex < 0)
            {
                return;
            }

            //first hitbox
            var enumerator = battleComponents[attack.TargetIndex].hitboxIndexes.GetEnumerator();
            enumerator.MoveNext();
            var targetIndex = enumerator.Current.Value;
            
            AddTarget(ref attack, targetIndex, attackCollisionComponents[i].notIgnoreSelf);

            attack.IsDirty = true;
            attackComponents.SetElement(i, attack);
        }

        //Attack spawner spawned entity
        protected void ProcessSpawnedAttack(int i)
        {

            var attack = attackComponents[i];

            //first hitbox
            var enumerator = battleComponents[dependComponents[i].ChildIndexes[0]].hitboxIndexes.GetEnumerator();
            enumerator.MoveNext();
            var targetIndex = enumerator.Current.Value;

            AddTarget(ref attack, targetIndex, attackCollisionComponents[i].notIgnoreSelf);

            attack.IsDirty = true;
            attackComponents.SetElement(i, attack);
        }

        protected void ProcessAllAttack(int i)
        {
            //skip all check for future checks
            var attack = attackComponents[i];

            var collision = attackCollisionComponents[i];
            // Disabling the collision before adding targets makes this a one-shot attack, because
            // ProcessActiveOnly skips disabled entries from then on.
            collision.IsEnabled = false;
            attackCollisionComponents.SetElement(i, collision);

            // Every non-dead member of the "enemy" group gets all of its hitboxes added as
            // targets, with no ApplyAttack filtering.
            var list = LevelManager.Instance.Groups["enemy"];
            for (int j = 0; j < list.Count; j++)
            {
                var index = list[j];

                if (healthComponents[index].IsDead == true)
                {
                    continue;
                }

                var enumerator = battleComponents[index].hitboxIndexes.GetEnumerator();

                while (enumerator.MoveNext())
                {
                    AddTarget(ref attack, enumerator.Current.Value, attackCollisionComponents[i].notIgnoreSelf);
                }

            }

            attack.IsDirty = true;
            attackComponents.SetElement(i, attack);
        }

        //attack colliding with unit hitbox
        protected void ProcessRegualAttack(int i)
        {
            // A negative ParentEntityId falls back to this entity itself. Otherwise the attack
            // data and trigger proxy come from the parent, so several collision entities can feed
            // one shared target list.
            var parentId = attackCollisionComponents[i].ParentEntityId;
            if (parentId < 0) 
            {
                //just in case
                parentId = i;
            }

            var attack = attackComponents[parentId];
            var proxy = attackCollisionComponents[parentId].Proxy;
            var isFinishEnemy = false;
            var isFinalHit = false;

            // The dispose list is split on commas and semicolons; for example "Boss;Guard" becomes
            // ["Boss", "Guard"], and hitting a BaseActor whose entityName is in that list counts
            // as the final hit.
            var dispose = string.IsNullOrEmpty(attackCollisionComponents[i].disposeAfterCollisionWith) ? null : attackCollisionComponents[i].disposeAfterCollisionWith.Split(',', ';');

            //loop stay triggers for longer AOE
            for (int j = 0; j < proxy.triggersStay.Total; j++)
            {
                var collider = proxy.triggersStay.InnerList[j];
                var hitboxIndex = LevelManager.Instance.MaskMapping.GetIndexByCollider(collider);
                if (hitboxIndex < 0)
                {
                    continue;
                }

                if (!ApplyAttack(i, hitboxIndex, attackCollisionComponents[i].targetNames))
                {
                    continue;
                }

                attack.IsDirty = true;
                var canHit = AddTarget(ref attack, hitboxIndex, attackCollisionComponents[i].notIgnoreSelf);

                var actorId = hitComponents[hitboxIndex].ActorId;
                // Only hits whose actor has the "BaseActor" string drive disposal. isFinishEnemy
                // becomes true only when AddTarget actually added a new hitbox, so repeat contact
                // with an already-hit target does not count.
                if (stringsComponents[actorId].stringName == "BaseActor")
                {
                    isFinishEnemy = isFinishEnemy || canHit;
                    var entityName = entityComponents[actorId].entityName;

                    isFinalHit = isFinalHit || (dispose != null && Array.IndexOf(dispose, entityName) >= 0);
                }
            }

            //loop enter triggers for instant triggers
            for (var j = 0; j < proxy.triggersEnter.Total; j++)
            {
                var collider = proxy.triggersEnter.InnerList[j];
                var hitboxIndex = LevelManager.Instance.MaskMapping.GetIndexByCollider(collider);
                if (hitboxIndex < 0) 
                {
                    continue;
                }

                if (!ApplyAttack(i, hitboxIndex, attackCollisionComponents[i].targetNames))
                {
                    continue;
                }

                attack.IsDirty = true;
                var canHit = AddTarget(ref attack, hitboxIndex, attackCollisionComponents[i].notIgnoreSelf);

                var actorId = hitComponents[hitboxIndex].ActorId;
                if (stringsComponents[actorId].stringName == "BaseActor")
                {
                    isFinishEnemy = isFinishEnemy || canHit;
                    var entityName = entityComponents[actorId].entityName;
                    isFinalHit = isFinalHit || (dispose != null && Array.IndexOf(dispose, entityName) >= 0);
                }
            }

            //apply attack on enemy
            if (attack.IsDirty && !attack.WasEndTriggerSet && !string.IsNullOrEmpty(attack.animationEndTrigger))
            {
                goComponents[attack.ActorId].animator.SetTrigger(attack.animationEndTrigger);

                attack.WasEndTriggerSet = true;
            }

            // Marks this collision dirty for the rest of the tick when a new enemy was struck;
            // ProcessEntity clears it on the next pass.
            if(isFinishEnemy)
            {
                var collisionComponent = attackCollisionComponents[i];
                collisionComponent.IsDirty = true;
                attackCollisionComponents.SetElement(i, collisionComponent);
            }

            // The attack is written back under the parent id, since that is where it was read
            // from.
            attackComponents.SetElement(parentId, attack);

            //dispose after colliding with enemy
            if (isFinishEnemy)
            {
                // Disposal needs a fresh enemy hit plus either the general disposeAfterCollision
                // flag or a match in the dispose name list.
                if (attackCollisionComponents[i].disposeAfterCollision || isFinalHit)
                {
                    // Re-read after the dirty write above, so this copy also carries IsDirty =
                    // true when it is saved.
                    var collisionComponent = attackCollisionComponents[i];
                    collisionComponent.IsEnabled = false;

                    if(collisionComponent.IsProjectile())
                    {
                        // Projectiles have their destroy timeout set to the configured delay, so
                        // removal follows a fixed delay after the hit.
                        var autoDestroy = autoDestroyComponents[i];
                        autoDestroy.DestroyTimeout = autoDestroy.delay;
                        autoDestroyComponents.SetElement(i, autoDestroy);
                    }

                    attackCollisionComponents.SetElement(i, collisionComponent);


                    //get actor and apply collisionMods
                    if (modInventoryComponents[i].HasGroup("collisionMods"))
                    {
                        var list = modInventoryComponents[i].GetGroup("collisionMods");

                        foreach (var mod in list)
                        {
                            var modComponent = modComponents[attack.ActorId];

                            modComponent.AddModifier(mod, 0);


                            if (mod.GetConfigFloatValue() > 0)
                            {
                                var cr = actorComponents[attack.ActorId];                              
                                cr.RemoveTimer = mod.GetConfigFloatValue();
                                actorComponents.SetElement(attack.ActorId, cr);
                            }
                        }
                    }

                }
            }

            // The dispose flag disables the collision after a single pass, whether or not anything
            // was hit.
            if(attackCollisionComponents[i].dispose)
            {
                var collisionComponent = attackCollisionComponents[i];
                collisionComponent.IsEnabled = false;
                attackCollisionComponents.SetElement(i, collisionComponent);
            }

        }

        //check's entity's conditions to be attabked
        public bool ApplyAttack(int entityIndex, int hitboxIndex, string[] tragetNames = null)
        {
            var actorIndex = hitComponents[hitboxIndex].ActorId;

            if(actorComponents[actorIndex].isDestroyable && !BattleHelper.InCameraBounds(entityWorld, actorIndex, 0f))
            {
                return false;
            }

            if (aIComponents[actorIndex].IsCreated)
            {
                if(!actorComponents[actorIndex].IsWaveEnemy)
                {
                    return false;
                }
            }

            if (hitboxIndex < 0 || healthComponents[actorIndex].IsDead == true)
            {
                return false;
            }

            //if there're any target names
            if (tragetNames != null && tragetNames.Length > 0)

            {//exclude from attacking if it's not on list
                if (Array.IndexOf(tragetNames, entityComponents[actorIndex].entityName) < 0)
                {
                    return false;
                }
            }

            return true;
        }

        //laser attack
        private void ProcessLaserAttack(int entityIndex)
        {
            // The beam runs from this entity to its first dependent child; with no child there is
            // no beam and nothing happens.
            var secondIndex = dependComponents[entityIndex].GetFirstChild();
            if (secondIndex < 0)
            {
                return;
            }

            var pos1 = goComponents[entityIndex].transform.position;
            var pos2 = goComponents[secondIndex].transform.position;

            var layerMask = 0;
            // The targetLayers array takes precedence; the single targetLayer is used only when
            // the array is null.
            if (laserComponents[entityIndex].targetLayers != null)
            {
                layerMask = LayerMask.GetMask(laserComponents[entityIndex].targetLayers);
            }
            else
            {
                layerMask = LayerMask.GetMask(laserComponents[entityIndex].targetLayer);
            }

            // The ray length equals the distance between the two ends, so only colliders between
            // them are hit. For ends (0,0,0) and (3,4,0) the ray is 5 units long.
            var direction = pos2 - pos1;
            var ray = new Ray(pos1, direction);
            var hits = Physics.RaycastAll(ray, direction.magnitude, layerMask);

            if (hits != null && hits.Length > 0)
            {
                var attack = attackComponents[entityIndex];
                foreach (var hit in hits)
                {
                    var name = hit.collider.name;
                    // Hitboxes are matched by collider name through EntityWorld rather than the
                    // collider map used for trigger hits; names with no entity index are skipped.
                    var hitboxIndex = EntityWorld.GetIndexByName(name);
                    if (hitboxIndex < 0)
                    {
                        continue;
                    }

                    if (!ApplyAttack(entityIndex, hitboxIndex, attackCollisionComponents[entityIndex].targetNames))
                    {
                        continue;
                    }

                    attack.IsDirty = true;
                    AddTarget(ref attack, hitboxIndex, attackCollisionComponents[entityIndex].notIgnoreSelf);

                }

                // Written back only when the raycast returned hits; every accepted hit sets
                // IsDirty.
                attackComponents.SetElement(entityIndex, attack);

            }
        }

        public override void DeactivateEntity(int entityIndex)
        {
            base.DeactivateEntity(entityIndex);

            //clear proxy instantly not wait for death confirm
            attackCollisionComponents[entityIndex].Proxy.Clear();
        }

        /// <summary>
        /// Returns true only when the hitbox was newly added. A hitbox already in the list, or one
        /// belonging to the attacking actor itself, is rejected unless notIgnoreSelf is set. For
        /// example, with attack.ActorId 7, a hitbox whose ActorId is 7 returns false unless
        /// notIgnoreSelf is true.
        /// </summary>
        private bool AddTarget(ref AttackComponent attack, int hitboxIndex, bool notIgnoreSelf)
        {
            var curActorId = attack.ActorId;
            var otherActoId = hitComponents[hitboxIndex].ActorId;

            if (!attack.targets.Contains(hitboxIndex))
            {               
                if(notIgnoreSelf || curActorId != otherActoId)
                {
                    attack.targets.Add(hitboxIndex);
                    return true;
                }
            }

            return false;

        }


    }
}
