/*
 * Resolves hits for attack entities whose target list has been filled elsewhere, applying blocks,
 * damage, mods, holds, finishers, energy and spawn events to the attacker and each hit actor.
 * ProcessActiveOnly walks the active attack entities and hands each dirty, enabled one to
 * ProcessEntity, which runs every queued target through a fixed pipeline and then clears the queue
 * and the dirty flag. The component collections are fetched once in Begin and are shared by all
 * methods, which read components, change them and store them back with SetElement. SetupEntity
 * sizes the attack collider from AttackComponent values, and DeactivateEntity resets the attack's
 * target state for reuse.
 */
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.DRAROLOR.Utils.Extensions;
using com.lordazo.DRAROLOR.Utils.Vectors;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Helpers;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.CES.Helpers;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.SystemManagers;
using com.lordazo.shaqfu.Utils.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems
{

    public class AttackSystem : ActiveSystem
    {
        #region Component collections
        /// <summary>
        /// Per-type component collections, indexed by entity index; they stay unset until Begin
        /// runs, so no processing method may be called before it.
        /// </summary>
        EventedList<AttackComponent> attackComponents;
        EventedList<AttackCollisionComponent> attackCollisionComponents;
        EventedList<HealthComponent> healthComponents;
        EventedList<HitComponent> hitComponents;
        EventedList<BattleComponent> battleComponents;
        EventedList<EnergyComponent> energyComponents;
        EventedList<BattleStatsComponent> battleStatsComponents;
        EventedList<ModInventoryComponent> modInventoryComponents;
        EventedList<ModComponent> modComponents;
        EventedList<BattleSpawnComponent> spawnComponents;
        EventedList<ScalerComponent> scalerComponents;
        EventedList<GameObjectComponent> goComponents;
        EventedList<FinisherZoneComponent> finisherZoneComponents;
        EventedList<FinisherCollectorComponent> finisherCollectorComponents;
        EventedList<ShaqCharacterControllerComponent> characterControllerComponents;
        EventedList<HoldComponent> holdComponents;
        EventedList<AttackFilterComponent> attackFilterComponents;
        EventedList<AttackDragComponent> attackDragComponents;
        EventedList<ResourceGenerationComponent> resourceGenerationComponents;
        EventedList<HoldContextComponent> holdContextComponents;
        EventedList<InteractiveComponent> interactiveComponents;
        EventedList<ActorComponent> actorComponents;
        EventedList<AttackVoiceOverComponent> attackVOComponents;
        EventedList<EntityComponent> entityComponents;
        #endregion Component collections
        /// <summary>
        /// Registers the system for entities that carry an AttackComponent.
        /// </summary>
        public AttackSystem() : base(typeof(AttackComponent))
        {

        }

        /// <summary>
        /// Lets a derived or configured system match on a different set of component types.
        /// </summary>
        public AttackSystem(params Type[] types) : base(types)
        {

        }

        /// <summary>
        /// A value of -1 means "not loaded yet"; BakersDamageMul fills it on first read.
        /// </summary>
        private float bakersDamageMul = -1;


        /// <summary>
        /// Reads "weaponDamageCoeff" from the game config the first time it is needed and caches
        /// it. Because the check is "&lt;= 0", a config value of zero or below is never cached, and
        /// the config is read again on every access.
        /// </summary>
        private float BakersDamageMul
        {
            get
            {
                if(bakersDamageMul<=0)
                {
                    bakersDamageMul = DRAROLOR.Core.Game.Instance.GetConfigFloat("weaponDamageCoeff");
                }
                return bakersDamageMul;
            }
        }

        protected override void Begin()
        {
            base.Begin();
            // Every collection is fetched here, once. Processing methods index into these fields
            // directly and rely on them being set.
            attackComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackComponent>();
            attackCollisionComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackCollisionComponent>();
            healthComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HealthComponent>();
            hitComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HitComponent>();
            battleComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleComponent>();
            energyComponents = entityWorld.ComponentsManager.GetComponentsMapByType<EnergyComponent>();
            battleStatsComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleStatsComponent>();
            modInventoryComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
            modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            spawnComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleSpawnComponent>();
            scalerComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ScalerComponent>();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            finisherCollectorComponents = entityWorld.ComponentsManager.GetComponentsMapByType<FinisherCollectorComponent>();
            finisherZoneComponents = entityWorld.ComponentsManager.GetComponentsMapByType<FinisherZoneComponent>();
            characterControllerComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ShaqCharacterControllerComponent>();
            holdComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HoldComponent>();
            attackFilterComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackFilterComponent>();
            attackDragComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackDragComponent>();
            resourceGenerationComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ResourceGenerationComponent>();
            holdContextComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HoldContextComponent>();
            interactiveComponents = entityWorld.ComponentsManager.GetComponentsMapByType<InteractiveComponent>();
            actorComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ActorComponent>();
            attackVOComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackVoiceOverComponent>();
            entityComponents = entityWorld.ComponentsManager.GetComponentsMapByType<EntityComponent>();

        }

        public override void ProcessActiveOnly()
        {
            // Iterate from last index, to avoid jumps on removal
            for (int i = ActiveEntities.Total - 1; i >= 0; i--)
            {
                // Entities that are no longer active in the world are dropped from the active list
                // here and never processed.
                if (!entityWorld.IsEntityActive(ActiveEntities.InnerList[i], true))
                {
                    ActiveEntities.RemoveIndexAt(i);
                    continue;
                }
                // Only attacks that were marked dirty (new targets queued) and are not disabled
                // are processed. ProcessEntity clears IsDirty, so an attack is handled once per
                // batch of targets.
                if( attackComponents[ActiveEntities.InnerList[i]].IsDisabled || !attackComponents[ActiveEntities.InnerList[i]].IsDirty)continue;
                ProcessEntity(ActiveEntities.InnerList[i]);
            }
        }

        /// <summary>
        /// Cancels an actor's running attack. It removes the "Attack" modifier and sets the
        /// animator "Reset" trigger, then calls Update(0f) so the reset takes effect this frame. It
        /// then applies the "cancelMods" group of the given attack to the actor and, when the third
        /// index is greater than zero, to that other actor as well.
        /// </summary>
        void StopAttack(int actorIndex,int attackIndex,int targetActorIndex) 
        {
            modComponents[actorIndex].RemoveModifier("Attack", true);
            goComponents[actorIndex].animator.SetTrigger("Reset");
            goComponents[actorIndex].animator.Update(0f);
            ModHelper.ApplyModGroup(entityWorld, actorIndex, "cancelMods", attackIndex);
            if(targetActorIndex>0) ModHelper.ApplyModGroup(entityWorld, targetActorIndex, "cancelMods", attackIndex);
        }

        /// <summary>
        /// The parameter i is the attack entity, attackC.ActorId is the actor that owns the attack,
        /// and each queued target is a hit entity that maps to its actor through
        /// HitComponent.ActorId. Each target goes through these steps in order: dedupe and filters,
        /// blocking, damage, on-hit mods, an alive-or-dead branch, stop-attacks, energy and points,
        /// hold setup, events, context and voice-over.
        /// </summary>
        public override void ProcessEntity(int i)
        {
            AttackComponent attackC = attackComponents[i];
            for (int j = 0; j < attackC.targets.Total; j++)
            {
                int targetEntityIndex = attackC.targets.InnerList[j];
                int targetActorIndex = hitComponents[targetEntityIndex].ActorId;

                // affectedTargets is keyed by actor, not by hit entity. An actor with several hit
                // entities is therefore hit once per attack, even across several frames.
                if (attackC.affectedTargets.Contains(targetActorIndex))
                {
                    continue;
                }

                // A dead target is skipped unless the attack's collision component reports
                // IsSpawned, in which case the hit still goes through.
                if (healthComponents[targetActorIndex].IsDead) 
                {

                    if (!attackCollisionComponents[i].IsSpawned()) continue;
                }

                // Targets under an ignore-damage modifier are skipped. The attack's
                // passIgnoreDamage and passKnockdown flags are passed in so the helper can let
                // some attacks through.
                if (ModHelper.IsIgnoreDamage(modComponents[targetActorIndex], attackC.passIgnoreDamage, attackC.passKnockdown)) continue;

                // When the hit entity declares a handleAttacks list, only attacks named in that
                // list can hit it.
                if (hitComponents[targetEntityIndex].HasHandleAttacks()) 
                {
                    if (!hitComponents[targetEntityIndex].handleAttacks.Contains(attackC.AttackName)) continue;
                }
                // Blocking only applies when the target has an attack filter and no active
                // "RemoveBlock" modifier.
                if (attackFilterComponents[targetActorIndex].IsCreated)
                {
                    if (!modComponents[targetActorIndex].IsActive("RemoveBlock"))
                    {
                        AttackFilterComponent afC = attackFilterComponents[targetActorIndex];
                        // The XOR is true when the target and the attacker face opposite ways; the
                        // code treats that as a front hit and checks the front filter. When both
                        // face the same way, the back filter is checked instead.
                        bool lookAtRight = characterControllerComponents[targetActorIndex].LookAtRight ^ characterControllerComponents[attackC.ActorId].LookAtRight;
                        bool was = false;
                        // A removeAttacks entry for this attack name, gated by an optional target
                        // modifier, cancels the attacker's attack. It applies TargetModGroup to
                        // the attacker and SelfModGroup to the target, both with the target as the
                        // source.
                        if ((afC.removeAttacks != null) && !string.IsNullOrEmpty(attackC.AttackName) && afC.removeAttacks.ContainsKey(attackC.AttackName))
                        {
                            string modName = afC.removeAttacks[attackC.AttackName].ModName;
                            if (string.IsNullOrEmpty(modName) || modComponents[targetActorIndex].IsActive(modName))
                            {
                                RemoveAttackObject rA = afC.removeAttacks[attackC.AttackName];
                                modComponents[attackC.ActorId].RemoveModifier("Attack", true);
                                goComponents[attackC.ActorId].animator.SetTrigger("Reset");
                                goComponents[attackC.ActorId].animator.Update(0f);
                                ModHelper.ApplyModGroup(entityWorld, attackC.ActorId, rA.TargetModGroup, targetActorIndex);
                                ModHelper.ApplyModGroup(entityWorld, targetActorIndex, rA.SelfModGroup, targetActorIndex);
                                was = true;
                            }
                        }
                        // A hit is blocked when the filter for the current side exists and does
                        // not list this attack name. A removed attack is never checked for a block
                        // as well.
                        if(!was && ((lookAtRight && afC.HasFrontFilter() && !afC.front.Contains(attackC.AttackName)) || ((!lookAtRight) &&  afC.HasBackFilter() && !afC.back.Contains(attackC.AttackName))))
                        {
                            ModHelper.ApplyModGroup(entityWorld, targetActorIndex, "blockAttackMods", targetActorIndex);
                            was = true;
                        }
                        // A removed or blocked hit still counts as affecting the target and still
                        // sets its damage direction. The continue skips damage and every later
                        // step, including energy, hold and hit events.
                        if(was)
                        {
                            attackC.affectedTargets.Add(targetActorIndex);
                            if (null != goComponents[targetActorIndex].animator)
                            {
                                goComponents[targetActorIndex].animator.SetInteger("DamageDirection", (characterControllerComponents[targetActorIndex].LookAtRight ^ characterControllerComponents[attackC.ActorId].LookAtRight) ? 0 : 1); 
                            }
                            continue;
                        }
                    }
                }

                // An immortal target keeps value at 0. Every later "value > 0" branch then skips,
                // while the attack still counts as a hit.
                HealthComponent hc = healthComponents[targetActorIndex];
                float value = 0f;
                
                bool backstabHit = false;
                if (!hc.isImmortal)
                {
                    value = attackC.damage;
                    // Radius falloff applies when radiusMax > 0. For example, with radiusMin 1,
                    // radiusMax 3, damageMin 10, damage 30 and a horizontal distance of 2: percent
                    // = 1 - (2-1)/(3-1) = 0.5, so the value is 20. Anything closer than radiusMin
                    // is clamped to full damage, and anything beyond radiusMax gets damageMin.
                    if (attackC.radiusMax > 0)
                    {
                        Vector3 dist = goComponents[targetActorIndex].transform.position - goComponents[i].transform.position;
                        dist.y = 0; //Counting only the horizontal distance!
                        float damagePercents = 1 - ((dist.magnitude - attackC.radiusMin) / (attackC.radiusMax - attackC.radiusMin));
                        value = Mathf.Lerp(attackC.damageMin, attackC.damage, Mathf.Clamp01(damagePercents));
                    }else if (scalerComponents[i].IsCreated)
                    {
                        float ratio = scalerComponents[i].Timer / scalerComponents[i].time;
                        value = Mathf.Lerp(attackC.damageMin, attackC.damage, ratio);
                    }

                    float targetMultiplier = ModHelper.GetDamageMultiplierTarget(modComponents[targetActorIndex]);
                    float ownMultiplier = ModHelper.GetDamageMultiplierOwn(modComponents[attackC.ActorId]);
                    // The attacker's own multiplier and the target's multiplier combine by
                    // product. For example, 1.2 own times 0.5 target gives 0.6.
                    float damageMultiplier = ownMultiplier * targetMultiplier;

                    // Backstab applies when both actors face the same way, and it is added to the
                    // multiplier rather than multiplied. Continuing the example, a backstab of 0.5
                    // makes it 1.1. It also marks the hit so backstabTargetMods are applied later.
                    if (attackC.backstab > 0.01)
                    {
                        if (characterControllerComponents[attackC.ActorId].LookAtRight == characterControllerComponents[targetActorIndex].LookAtRight)
                        {
                            damageMultiplier += attackC.backstab;
                            backstabHit = true;
                        }
                    }

                    // A positive actor DamageScale multiplies the whole multiplier, so 1.1 with a
                    // scale of 2 becomes 2.2 and a base value of 20 deals 44. A scale of zero or
                    // below is ignored.
                    if (actorComponents[attackC.ActorId].DamageScale > 0)
                    {
                        damageMultiplier *= actorComponents[attackC.ActorId].DamageScale;
                    }

                    value *= damageMultiplier;

                    hc.Change(-value);

                    // The attacker's TotalDamage stat grows by the final value, after all
                    // multipliers.
                    BattleStatsComponent actorBSC = battleStatsComponents[attackC.ActorId];
                    actorBSC.TotalDamage += value;
                    battleStatsComponents.SetElement(attackC.ActorId, actorBSC);

                    healthComponents.SetElement(targetActorIndex, hc);

                    // Received kicks are counted with the damage value unless the target has
                    // "BlockReceiveKicks" active or the attack sets ignoreStunAvoid.
                    if (!modComponents[targetActorIndex].IsActive("BlockReceiveKicks"))
                    {
                        if (!attackC.ignoreStunAvoid)
                        {
                            BattleStatsComponent tragetBSC = battleStatsComponents[targetActorIndex];
                            tragetBSC.ReceiveKick(value);
                            battleStatsComponents.SetElement(targetActorIndex, tragetBSC);
                        }
                    }
                }
                // The target is recorded even when immortal, so later frames of the same attack
                // skip it.
                attackC.affectedTargets.Add(targetActorIndex);

                // Death is read from the health after this hit. For an immortal target that is the
                // unchanged health, so an immortal target at 0 health still takes the dead branch.
                bool isDead = hc.health <= 0;

                if (null != goComponents[targetActorIndex].animator)
                {
                    // Entities of type "interactive" keep their animator's DamageDirection
                    // untouched. Others get 0 when the two actors face opposite ways and 1 when
                    // they face the same way.
                    if (entityComponents[targetActorIndex].entityType != "interactive")
                    {
                        goComponents[targetActorIndex].animator.SetInteger("DamageDirection", (characterControllerComponents[targetActorIndex].LookAtRight ^ characterControllerComponents[attackC.ActorId].LookAtRight) ? 0 : 1);
                    }
                }
  
                // The mods in onHitTargetGroup come from the target's inventory but are added to
                // the attacker, or to the entity named by lookupName when that is set.
                if(!string.IsNullOrEmpty(attackC.onHitTargetGroup))
                {
                    if (modInventoryComponents[targetActorIndex].HasGroup(attackC.onHitTargetGroup))
                    {
                        IMod[] mods = modInventoryComponents[targetActorIndex].GetGroup(attackC.onHitTargetGroup);
                        int targetIndex = attackC.ActorId;
                        if(!string.IsNullOrEmpty(attackC.lookupName)) targetIndex = entityWorld.GetIndex(attackC.lookupName);
                        for (int k = 0; k< mods.Length;k++)
                        {
                            modComponents[targetIndex].AddModifierAuto(mods[k], 0, null, default(Vector3));
                        }

                    }
                }
                
                if (!isDead)
                {

                   
                    // targetMods come from the attack entity's own inventory and are applied to
                    // the target, with rotation and position resolved by ApplyAttackMods.
                    if (modInventoryComponents[i].HasGroup("targetMods")) 
                    {
                        ApplyAttackMods(modInventoryComponents[i].GetGroup("targetMods"),attackC.ActorId,targetActorIndex);
                    }
                    if (backstabHit) 
                    {
                        if (modInventoryComponents[i].HasGroup("backstabTargetMods"))
                        {
                            ApplyAttackMods(modInventoryComponents[i].GetGroup("backstabTargetMods"), attackC.ActorId,targetActorIndex);
                        }
                    }

                    // The target actor is appended to the attack's drag list only when that list
                    // exists. The drag logic itself runs elsewhere.
                    if (attackDragComponents != null) 
                    {
                        if (attackDragComponents[i].EntitiesList != null)
                        {
                            AttackDragComponent adC = attackDragComponents[i];
                            adC.EntitiesList.Add(targetActorIndex);
                            attackDragComponents.SetElement(i, adC);
                        }
                    }

                    // Targets with an "onHit" resource group get a dirty flag tagged with the
                    // attack type, so resource generation can react to this hit.
                    if (resourceGenerationComponents != null) 
                    {
                        if (resourceGenerationComponents[targetActorIndex].groupDictionary != null) 
                        {
                            if (resourceGenerationComponents[targetActorIndex].groupDictionary.ContainsKey("onHit"))
                            {
                                ResourceGenerationComponent rgC = resourceGenerationComponents[targetActorIndex];
                                rgC.AddDirtyFlag(new ResourceDirtyFlag("onHit", attackC.attackType));
                                rgC.TargetEntityIndex = targetActorIndex;
                                resourceGenerationComponents.SetElement(targetActorIndex, rgC);
                            }
                        }
                    }

                    // Any positive damage breaks a hold the target is performing. Its timer goes
                    // to -1, "FinisherEnd" fires, the held actor's HolderIndex is cleared, and the
                    // joint linking the two is destroyed.
                    if (value > 0) 
                    {
                        if (holdComponents[targetActorIndex].IsCreated)
                        {
                            if (holdComponents[targetActorIndex].IsActive())
                            {
                                HoldComponent hoc = holdComponents[targetActorIndex];
                                hoc.Timer = -1;
                                goComponents[targetActorIndex].animator.SetTrigger("FinisherEnd");
                                holdComponents.SetElement(targetActorIndex, hoc);
                                int holderIndx = hoc.TargetIndex;
                                if (holderIndx >= 0) 
                                {
                                    HoldComponent holderHC = holdComponents[holderIndx];
                                    holderHC.HolderIndex = -1;
                                    holdComponents.SetElement(holderIndx, holderHC);
                                }

                                Joint joint = holdComponents[targetActorIndex].Joint;
                                if (null != joint)
                                {
                                    UnityEngine.Object.Destroy(joint);
                                }
                            }
                        }
                    }

                    // The "damage" spawn event on the target also fires only for positive damage,
                    // so immortal targets never emit it.
                    if (value > 0)
                    {
                        BattleSpawnComponent spawnC = spawnComponents[targetActorIndex];
                        spawnC.AddEvent("damage");
                        spawnComponents.SetElement(targetActorIndex, spawnC);
                    }

                }
                else 
                {
                    // On a kill, the optional stats key is incremented by one.
                    if (!string.IsNullOrEmpty(attackC.killStatsAPI)) 
                    {
                        StatsAchievementsManager.Instance.Api.UpdateStat(attackC.killStatsAPI, 1);
                    }
                    // Finisher mods from the attack entity go to the dying target.
                    if (modInventoryComponents[i].HasGroup("finisherMods")) 
                    {
                        IMod[] group = modInventoryComponents[i].GetGroup("finisherMods");
                        foreach(var mod in group)
                        {
                            string selfRotation = mod.GetSelfRotation();
                            string rotation = null;
                            Vector3 pos = new Vector3();
                            // A mod with a selfRotation only applies when the target has a
                            // character controller and faces that side. Values other than "right"
                            // or "left" skip the mod. A target without a controller ignores the
                            // check.
                            if (!string.IsNullOrEmpty(selfRotation)) 
                            {
                                if (characterControllerComponents[targetActorIndex].IsCreated)
                                {
                                    if (selfRotation == "right" && !characterControllerComponents[targetActorIndex].LookAtRight)
                                    {
                                        continue;
                                    }else if (selfRotation == "left" && characterControllerComponents[targetActorIndex].LookAtRight)
                                    {
                                        continue;
                                    }else if (selfRotation != "right" && selfRotation != "left")
                                    {
                                        continue;
                                    }
                                }
                            }
                            rotation = GetRotateSide(attackC.ActorId, targetActorIndex, mod.GetConfigRotateTarget());
                            // "MoveTo" mods get a destination this far in front of the attacker,
                            // along its forward axis. Other mods get the zero vector.
                            if (mod.Name == "MoveTo")
                            {
                                Vector3 dir = goComponents[attackC.ActorId].transform.position + goComponents[attackC.ActorId].transform.forward * mod.GetConfigFloatValue();
                                pos = dir;
                            }
                            modComponents[targetActorIndex].AddModifier(mod, 0, rotation, pos);
                        }
                        
                    }

                    // A dead target assigned to a finisher zone tries to take a socket there. If
                    // it gets one, the zone's own finisherMods are applied to the target with the
                    // zone as the source.
                    int finisherZIndex = finisherCollectorComponents[targetActorIndex].FinisherZone;
                    if (finisherZIndex >= 0 && finisherZoneComponents != null)
                    {
                        FinisherZoneComponent finisherZC = finisherZoneComponents[finisherZIndex];
                        if (finisherZC.TakeSocket(targetActorIndex))
                        {
                            ModInventoryComponent finMIC = modInventoryComponents[finisherZIndex];
                            IMod[] finisherMods = finMIC.GetGroup("finisherMods");
                            foreach (var finMod in finisherMods)
                            {

                                // Operator precedence makes this "empty config OR (named attack
                                // AND config contains the name)". The check is a substring test,
                                // so a config of "kickHard" also matches an attack named "kick".
                                bool ok = string.IsNullOrEmpty(finMod.GetConfigValue()) ||  !string.IsNullOrEmpty(attackC.AttackName) && finMod.GetConfigValue().Contains(attackC.AttackName);
                                if (ok) 
                                {
                                    ModComponent finisherMC = modComponents[targetActorIndex];
                                    finisherMC.AddModifier(finMod, finisherZIndex, null, default(Vector3));
                                    finisherZoneComponents.SetElement(finisherZIndex, finisherZC);
                                }
                            }
                            
                        }
                    }

                    // When the attacker is holding someone and kills a target, its hold ends. The
                    // timer goes to -1, afterHoldMods are applied to the attacker itself, the held
                    // actor's HolderIndex is cleared, and the joint is destroyed.
                    if (holdComponents[attackC.ActorId].IsCreated)
                    {
                        if (holdComponents[attackC.ActorId].IsActive())
                        {
                            HoldComponent hoc = holdComponents[attackC.ActorId];
                            hoc.Timer = -1;
                            holdComponents.SetElement(attackC.ActorId, hoc);
                            if (modInventoryComponents[i].HasGroup("afterHoldMods"))
                            {
                                ApplyAttackMods(modInventoryComponents[i].GetGroup("afterHoldMods"), attackC.ActorId, attackC.ActorId);
                            }

                            int holderIndx = hoc.TargetIndex;
                            HoldComponent holderHC = holdComponents[holderIndx]; 
                            holderHC.HolderIndex = -1;
                            holdComponents.SetElement(holderIndx, holderHC);

                            Joint joint = holdComponents[attackC.ActorId].Joint;
                            if (null != joint)
                            {
                                Component.Destroy(joint);
                            }

                           


                        }
                    }

                    // A kill by a "replace" attack marks the target as not staying in the scene
                    // and lowers the zone's dead-enemy count by one.
                    if (attackC.attackType == "replace")
                    {
                        ActorComponent actorA = actorComponents[targetActorIndex];
                        actorA.DontStayInScene = true;
                        actorComponents.SetElement(targetActorIndex, actorA);
                        ZoneManager.Instance.DeadEnemiesSet(ZoneManager.Instance.EnemiesDeadCount - 1);
                    }
                }
                // Every processed target, dead or alive, is flagged to reset its hold context.
                if (holdContextComponents != null) 
                {
                    HoldContextComponent holdContextC = holdContextComponents[targetActorIndex];
                    holdContextC.MustReset = true;
                    holdContextComponents.SetElement(targetActorIndex, holdContextC);
                }
                // stopAttacks is a semicolon list. For example, "jab;kick" cancels a target whose
                // current attack is "kick". The attacker and the attack entity itself are never
                // stopped. StopAttack receives the target as the actor whose attack is cancelled
                // and the attacker as the second actor that also gets cancelMods.
                if (!string.IsNullOrEmpty(attackC.stopAttacks) && targetActorIndex != attackC.ActorId && targetActorIndex!=i)
                {
                    if (!string.IsNullOrEmpty(battleComponents[targetActorIndex].CurrentAttack)) 
                    {
                        if( Array.IndexOf(attackC.stopAttacks.Split(';'), battleComponents[targetActorIndex].CurrentAttack)>=0)
                        {
                            StopAttack(targetActorIndex, battleComponents[targetActorIndex].GetAttackIndex(battleComponents[targetActorIndex].CurrentAttack), attackC.ActorId);
                        }
                    }
                }

                // WasHit is set on the attacker's BattleComponent, marking that its attack landed.
                // The same component's CurrentPowerIndex later selects the hit event name.
                BattleComponent wasHitBC = battleComponents[attackC.ActorId];
                wasHitBC.WasHit = true;
                battleComponents.SetElement(attackC.ActorId, wasHitBC);
                // Energy is granted once per attack, not once per target. The "fullEnergy" sound
                // plays only when this gain crosses the maximum. For example, with a max of 100,
                // 90 plus 15 plays it, but an actor already at 100 hears nothing.
                if (!attackC.WasEnergyGenerated)
                {
                    EnergyComponent energyC = energyComponents[attackC.ActorId];
                    var wasEnergy = energyC.energy >= energyC.maxEnergy;
                    energyC.AddEnergy(attackC.energyGeneration);
                    if(!wasEnergy && energyC.energy >= energyC.maxEnergy) {
                        AudioManager.Instance.PlaySound("fullEnergy", goComponents[i].transform.position);
                    }
                    energyComponents.SetElement(attackC.ActorId, energyC);
                    attackC.WasEnergyGenerated = true;
                }
                // Fast-attack points are also granted at most once per attack, and only when
                // positive.
                if (!attackC.WasFastPointsGenerated && attackC.fastAttackPointsGeneration > 0)
                {
                    BattleStatsComponent attackBSC = battleStatsComponents[attackC.ActorId];
                    attackBSC.AddFastAttacks(attackC.fastAttackPointsGeneration);
                    battleStatsComponents.SetElement(attackC.ActorId, attackBSC);
                    attackC.WasFastPointsGenerated = true;
                }
                // A positive holdEnemyTime turns this hit into a grab. The attacker's
                // HoldComponent records timer, kick count, replacement orders, the held target and
                // the attack entity.
                if (attackC.holdEnemyTime>0)
                {
                    HoldComponent attackHC = holdComponents[attackC.ActorId];
                    attackHC.Timer = attackC.holdEnemyTime;
                    attackHC.KickCount = attackC.holdKickCount;
                    attackHC.replaceBattleOrders = attackC.replaceOrder.ToStringDictionary();
                    attackHC.replaceBattleOrdersFinal = attackC.replaceOrderFinal.ToStringDictionary();
                    attackHC.TargetIndex = targetActorIndex;
                    attackHC.AttackIndex = i;
                    // If another actor already holds this target, that holder is released. Its
                    // timer is zeroed, its target is cleared, its animator resets, any "BlockMove"
                    // it has is cut to 0.5 seconds, and its "IgnoreDamage" is removed.
                    if (holdComponents[targetActorIndex].HolderIndex != attackC.ActorId) 
                    {
                        if (holdComponents[targetActorIndex].HolderIndex >= 0)
                        {
                           
                            int holdedIndex = holdComponents[targetActorIndex].HolderIndex;
                           
                            HoldComponent holdedHC = holdComponents[holdedIndex];
                            holdedHC.Timer = 0;
                            holdedHC.TargetIndex = -1;
                            holdComponents.SetElement(holdComponents[targetActorIndex].HolderIndex, holdedHC);
                            goComponents[holdComponents[targetActorIndex].HolderIndex].animator.SetTrigger("Reset");
                            ModComponent holdedMC = modComponents[holdedIndex];
                            int hIndx = holdedMC.IsActiveAndGetIndex("BlockMove");
                            if (hIndx >= 0)
                            {
                                holdedMC.CurrentModifiers.InnerList[hIndx].TimeRemain = 0.5f;
                            }
                            holdedMC.RemoveModifier("IgnoreDamage", true);



                        }
                    }
                    // With a jointOffset, a FixedJoint on the attacker, or on the named child
                    // socket, links to the target's rigidbody. The anchor is parsed from the
                    // offset string. An existing joint on that socket is reused.
                    if (!string.IsNullOrEmpty(attackC.jointOffset))
                    {
                        Transform socket = goComponents[attackC.ActorId].transform;
                        if (!string.IsNullOrEmpty(attackC.jointSocket))
                        {
                            socket = socket.FindInChildrenRecursively(attackC.jointSocket);
                        }
                        // A socket without a Rigidbody gets a kinematic, gravity-free one before
                        // the joint is added, so the joint is attached to a body that does not
                        // fall or react to physics.
                        if (null == socket.gameObject.GetComponent<Rigidbody>())
                        {
                            Rigidbody rb = socket.gameObject.AddComponent<Rigidbody>();
                            rb.isKinematic = true;
                            rb.useGravity = false;
                            rb.mass = 1;
                        }
                        FixedJoint joint = socket.gameObject.GetComponent<FixedJoint>();

                        if(null == joint)
                        {
                            joint  = socket.gameObject.AddComponent<FixedJoint>();
                        }

                        joint.autoConfigureConnectedAnchor = false;
                        joint.connectedAnchor = Vector3.zero;
                        joint.connectedBody = goComponents[targetActorIndex].rigidBody;
                        
                        joint.anchor = VectorUtils.ParseStrToVec3(attackC.jointOffset);
                        attackHC.Joint = joint;
                       
                    }
                    // Both sides of the grab are stored: the attacker's hold data, and the
                    // target's HolderIndex pointing back at the attacker. Other code uses
                    // HolderIndex to find and release the holder.
                    holdComponents.SetElement(attackC.ActorId, attackHC);
                    HoldComponent targetHC = holdComponents[targetActorIndex];
                    targetHC.HolderIndex = attackC.ActorId;
                    holdComponents.SetElement(targetActorIndex, targetHC);
                    // When the player is grabbed, ModHelper.DropArmed is called on the player.
                    if (targetActorIndex == entityWorld.PlayerIndex)
                    {
                        ModHelper.DropArmed(entityWorld, targetActorIndex, false);
                    }
                }

                // The power-indexed hit event fires at each target. The same event without a
                // target, plus "attackHitOnce", fire only on the attack's first hit. "attackHit"
                // fires for every target.
                BattleSpawnComponent attackSpawnC = spawnComponents[i];
                attackSpawnC.AddEventAtTarget(SFConstants.EVENT_ATTACK_HITS[wasHitBC.CurrentPowerIndex], targetActorIndex);
                if (!attackC.WasHitEvent) {
                    attackC.WasHitEvent = true;
                    attackSpawnC.AddEvent(SFConstants.EVENT_ATTACK_HITS[wasHitBC.CurrentPowerIndex]);
                    attackSpawnC.AddEvent("attackHitOnce");
                }
                attackSpawnC.AddEvent("attackHit");
                spawnComponents.SetElement(i, attackSpawnC);

                // "context" attacks count down the target's context counter. When it reaches zero
                // and the target asks for it, the zone is told to force-show its arrow.
                if (attackC.attackType == "context" && interactiveComponents != null) 
                {
                    if (interactiveComponents[targetActorIndex].contextCount>0) 
                    {
                        InteractiveComponent intC = interactiveComponents[targetActorIndex];
                        intC.ContextCounter--;
                        interactiveComponents.SetElement(targetActorIndex,intC);
                        if (intC.forceShowArrow && intC.ContextCounter <= 0) { ZoneManager.Instance.ForceShowArrow = true; }
                    }
                }

                // Voice-over data lives on the entity indexed by the zone manager's LastZoneId. A
                // line is dequeued for this attack name only when a line exists at hit and the
                // target is within camera bounds.
                if (!string.IsNullOrEmpty(attackC.AttackName) && ZoneManager.Instance.LastZoneId>=0 && attackVOComponents != null) 
                {
                    if (attackVOComponents[ZoneManager.Instance.LastZoneId].attacksVOObjects != null) 
                    {
                        if (attackVOComponents[ZoneManager.Instance.LastZoneId].attacksVOObjects.ContainsKey(attackC.AttackName)) 
                        {
                            if (attackVOComponents[ZoneManager.Instance.LastZoneId].attacksVOObjects[attackC.AttackName].ExistsAtHit() && BattleHelper.InCameraBounds(entityWorld,targetActorIndex, 0)) 
                            {
                                AttackVoiceOverComponent attackVOC = attackVOComponents[ZoneManager.Instance.LastZoneId];
                                AttackVOObject attackVOO = attackVOC.attacksVOObjects[attackC.AttackName];
                                string currDialogName = attackVOO.DialogueNamesAtHit.Dequeue();
                                // The changed voice-over object is stored back into the dictionary
                                // under the same attack name.
                                attackVOC.attacksVOObjects[attackC.AttackName] = attackVOO;
                                SoundHelper.StartVODialogue(entityWorld, currDialogName,attackVOO.Delay);
                            }
                        }
                    }
                }


            }
            // Clearing the queue and the dirty flag means the attack waits for new targets before
            // it runs again. affectedTargets is kept, so repeat hits stay blocked until
            // DeactivateEntity.
            attackC.targets.ClearIndexes();
            attackC.IsDirty = false;
            attackComponents.SetElement(i, attackC);
        }
    
        /// <summary>
        /// Adds each mod to the target with a rotation resolved from the mod's rotate-target
        /// config. A "MoveTo" mod also gets a point in front of the actor. For example, an actor at
        /// (0,0,0) facing (0,0,1) with a value of 2 yields (0,0,2).
        /// </summary>
        public void ApplyAttackMods(IMod[] modList,int actorId,int targetActorIndex) 
        {
            for (int k = 0; k < modList.Length; k++)
            {
                IMod mod = modList[k];
                string rotation = GetRotateSide(actorId, targetActorIndex, mod.GetConfigRotateTarget());
                Vector3 pos = new Vector3();
                if (mod.Name == "MoveTo")
                {
                    Vector3 dir = goComponents[actorId].transform.position + goComponents[actorId].transform.forward * mod.GetConfigFloatValue();
                    pos = dir;
                }
                modComponents[targetActorIndex].AddModifierAuto(mod, 0, rotation, pos);
            }
            
        
        }

        /// <summary>
        /// Maps the rotate-target config strings to the cases in GetRotateSide. A string missing
        /// from this table makes the dictionary indexer throw KeyNotFoundException.
        /// </summary>
        private static Dictionary<string, int> _rotateTargetDict = new Dictionary<string, int>() {
        { "left", 0 },
        { "right", 1 },
        { "flip" ,2},
        { "same" ,3},
        { "other" ,4},
        { "to", 5},
        { "from", 6}
        };

        /// <summary>
        /// Turns a rotate-target keyword into "left", "right" or null. Null comes back for an empty
        /// keyword or when a needed character controller is missing.
        /// </summary>
        private string GetRotateSide(int actorIndex, int targetActorIndex, string rotateTarget) 
        {
            if (string.IsNullOrEmpty(rotateTarget)) return null;
            switch (AttackSystem._rotateTargetDict[rotateTarget])
            {
                case 0:
                    return "left";
                case 1:
                    return "right";
                // "flip" returns the side opposite to where the target currently looks.
                case 2:
                    if (characterControllerComponents[targetActorIndex].IsCreated)
                    {
                        return characterControllerComponents[targetActorIndex].LookAtRight ? "left" : "right";
                    }
                    break;
                // "same" and "other" return the actor's facing or its opposite. They need
                // controllers on both the actor and the target.
                case 3:
                    if (characterControllerComponents[targetActorIndex].IsCreated)
                    {
                        if (characterControllerComponents[actorIndex].IsCreated)
                        {
                            return characterControllerComponents[actorIndex].LookAtRight ? "right" : "left";
                        }
                    }
                    break;
                case 4:
                    if (characterControllerComponents[targetActorIndex].IsCreated)
                    {
                        if (characterControllerComponents[actorIndex].IsCreated)
                        {
                            return characterControllerComponents[actorIndex].LookAtRight ? "left" : "right";
                        }
                    }
                    break;
                // "to" compares x positions. With the actor at x=5 and the target at x=2 it
                // returns "right", and "from" returns "left" for the same positions.
                case 5:
                    return goComponents[actorIndex].transform.position.x > goComponents[targetActorIndex].transform.position.x ? "right" : "left";
                case 6:
                    return goComponents[actorIndex].transform.position.x < goComponents[targetActorIndex].transform.position.x ? "right" : "left";
                default:
                    break;
            }
            return null;
        
        }

        /// <summary>
        /// Sizes the attack's collider from the AttackComponent. A positive colliderRadius only
        /// affects a SphereCollider and ends setup there. Otherwise a BoxCollider is resized and
        /// positioned.
        /// </summary>
        public override void SetupEntity(int entityIndex)
        {
            base.SetupEntity(entityIndex);

            GameObjectComponent goc = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>()[entityIndex];
            AttackComponent attackC = entityWorld.ComponentsManager.GetComponentsMapByType<AttackComponent>()[entityIndex];

            if (attackC.colliderRadius > 0) 
            {
                SphereCollider spc = goc.collider as SphereCollider;
                if (null == spc) return;
                spc.radius = attackC.colliderRadius;
                return;
            }
            BoxCollider bc = goc.collider as BoxCollider;
            Vector3 size = new Vector3(attackC.colliderWidth, attackC.colliderHeight, attackC.colliderLength);
            string boxPosition = attackC.colliderPosition;
            if (null != bc)
            {
                // Zero size components keep the box's current values. For example, width 2, height
                // 0 and length 1 on a (1,3,1) box give (2,3,1). An all-zero size leaves the box
                // unchanged.
                if(Vector3.zero != size)
                {
                    for(int i=0; i<3; i++)
                    {
                        if (size[i] == 0) size[i]=bc.size[i];
                    }
                    bc.size = size;
                }
                if (!string.IsNullOrEmpty(boxPosition))
                {
                    // "center" lifts the box so its base sits at the origin, at (0, h/2, 0).
                    // "front" and "back" also shift it half its length forward or backward along
                    // z. Unknown strings leave the center as it is.
                    switch (boxPosition)
                    {
                        case "center":
                            bc.center = (Vector3.up * bc.size.y * 0.5f);
                            break;
                        case "front":
                            bc.center = new Vector3(0f, bc.size.y, bc.size.z) * 0.5f;
                            break;
                        case "back":
                            bc.center = new Vector3(0f, bc.size.y, -bc.size.z) * 0.5f;
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Clears the attack's targets and re-enables it, so the entity starts clean when it is
        /// activated again.
        /// </summary>
        public override void DeactivateEntity(int entityIndex)
        {
            base.DeactivateEntity(entityIndex);
            AttackComponent attackC = attackComponents[entityIndex];
            attackC.ClearTargets();
            attackC.IsDisabled = false;
            attackComponents.SetElement(entityIndex, attackC);
        }

    }
}
