/*
 * Runs each fighter's attacks, combos, grabs and battle statistics. SetupEntity first clears the
 * BattleComponent, then creates one child entity per attack and per hitbox from resource templates
 * and binds their indexes back to the fighter. Each frame, ProcessEntity maps the fighter's
 * pending input order to an attack name with GetAttackName and starts that attack with
 * ProcessAttack when no attack is running. It ends the running attack through DeactivateAttack
 * once its "Attack" mod stops, and DeactivateAttack can start the next attack of a repeat or
 * chain. Components are read into locals, changed, and written back with SetElement, so a change
 * counts only once it is stored.
 */
using System;
using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Core;
using com.lordazo.DRAROLOR.CES.Model;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.RMS;
using com.lordazo.DRAROLOR.Utils.Extensions;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.DRAROLOR.Utils.System;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.SystemManagers;
using com.lordazo.shaqfu.Utils;
using com.lordazo.DRAROLOR.Utils.Vectors;
using com.lordazo.shaqfu.CES.Components.Helpers;
using com.lordazo.shaqfu.Managers;
using UnityEngine;
namespace com.lordazo.shaqfu.CES.Systems
{
    /// <summary>
    /// Constructed with BattleComponent as its type, so ProcessEntity and the entity hooks are
    /// meant for entities that carry one; the other component lists are indexed by the same entity
    /// index, or by the index of a bound attack entity.
    /// </summary>
    public class BattleSystem : LiveSystem
    {
        /// <summary>
        /// Animator event that ProcessEntity polls to switch on the collision of an attack whose
        /// autoStart is off.
        /// </summary>
        public const string EVENT_STARTED = "start";
        /// <summary>
        /// Event name kept beside EVENT_STARTED; no method here reads it.
        /// </summary>
        public const string EVENT_FINISHED = "finished";
        /// <summary>
        /// Animator integer parameter that receives CurrentPowerIndex, and is set only for the
        /// player entity.
        /// </summary>
        public const string POWER_INT = "SpecialEffectIndex";
        /// <summary>
        /// Component maps filled in Begin. SetupAttacks and SetupHitboxes fetch some of them again
        /// themselves.
        /// </summary>
        EventedList<GameObjectComponent> goComponents;
        EventedList<AttackComponent> attackComponents;
        EventedList<BattleComponent> battleComponents;
        EventedList<EnergyComponent> energyComponents;
        EventedList<AttackCollisionComponent> attackCollisionComponents;
        EventedList<BattleStatsComponent> battleStatsComponents;
        EventedList<ModComponent> modComponents;
        EventedList<ModInventoryComponent> modInventoryComponents;
        EventedList<BattleSpawnComponent> battleSpawnComponents;
        EventedList<ShaqCharacterControllerComponent> characterControllerComponents;
        EventedList<ResourceGenerationComponent> resourceGenerationComponents;
        EventedList<HoldComponent> holdComponents;
        EventedList<TeleportAttackComponent> teleportAttackComponents;
        EventedList<AttackVoiceOverComponent> attackVOComponents;
        EventedList<AvoidComponent> avoidComponents;
        EventedList<RandomParameterComponent> randomParameterComponents;

        /// <summary>
        /// Passes BattleComponent to the base LiveSystem as the type this system works on.
        /// </summary>
        public BattleSystem() : base(typeof(BattleComponent)) {}
        
        /// <summary>
        /// Caches one EventedList per component type after base.Begin, so the per-frame methods
        /// index them directly instead of asking the ComponentsManager each time.
        /// </summary>
        protected override void Begin()
        {
            base.Begin();

            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            attackComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackComponent>();
            battleComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleComponent>();
            energyComponents = entityWorld.ComponentsManager.GetComponentsMapByType<EnergyComponent>();           
            attackCollisionComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackCollisionComponent>();
            battleStatsComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleStatsComponent>();
            modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            modInventoryComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
            battleSpawnComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleSpawnComponent>();
            characterControllerComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ShaqCharacterControllerComponent>();
            resourceGenerationComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ResourceGenerationComponent>();
            holdComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HoldComponent>();
            teleportAttackComponents = entityWorld.ComponentsManager.GetComponentsMapByType<TeleportAttackComponent>();
            attackVOComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackVoiceOverComponent>();
            avoidComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AvoidComponent>();
            randomParameterComponents = entityWorld.ComponentsManager.GetComponentsMapByType<RandomParameterComponent>();
        }

        /// <summary>
        /// Creates one attack entity for each entry in attacksObject, parents it under the named
        /// socket, and records its index in the BattleComponent with BindAttack.
        /// </summary>
        protected void SetupAttacks(int entityIndex)
        {
            // Fetches these maps here instead of using the fields from Begin, so this method does
            // not depend on Begin having run.
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            battleComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleComponent>();            
            BattleComponent battleComponent = battleComponents[entityIndex];

            // An entry whose socket cannot be found, whose template is empty, or whose creation
            // returns a negative index is logged or skipped. The loop goes on with the remaining
            // attacks.
            foreach(KeyValuePair<string, SocketObject> it in battleComponent.attacksObject) {
                SocketObject attackSocketObject = it.Value;

                Transform parent = null;

                // An empty socket name attaches the attack to the fighter's own transform. A named
                // socket is searched through all descendants.
                if(String.IsNullOrEmpty(attackSocketObject.SocketName)) parent = goComponents[entityIndex].transform;
                else {
                    parent = goComponents[entityIndex].transform.FindInChildrenRecursively(attackSocketObject.SocketName);
                    if(null == parent) {
                        UnityEngine.Debug.LogError("Can't find socket for attack: " + attackSocketObject.SocketName);
                        continue;
                    }
                }

                // Templates are looked up by the attack's ItemName in the "attacks" entity
                // resources, so ItemName doubles as the attack's name in the battle dictionaries.
                EntitySL entityTemplate = ResourceManager.Instance.GetEntityByID(EntityWorld.CreateResourceID("attacks","entity"), attackSocketObject.ItemName);

                if(entityTemplate.IsEmpty) {
                    UnityEngine.Debug.LogError("Can't find attack by id: " + attackSocketObject.ItemName);
                    continue;
                }

                // Merges the template recursively before it is used to create an entity.
                entityTemplate = entityTemplate.RecursiveMerge();

                // Once the world has finished building, entities are added through
                // CreateEntityOnTheRun. Before that, CreateEntity is used. Both return an array
                // whose first element is the new index.
                int iit = -1;
                if(entityWorld.IsComplete) {
                    iit = entityWorld.CreateEntityOnTheRun(entityTemplate, false)[0];
                }
                else {
                    iit = entityWorld.CreateEntity(entityTemplate)[0];
                }

                // A negative index means no entity was created, so nothing is parented or bound.
                if(iit < 0) continue;

                GameObjectComponent newGoComponent = goComponents[iit];
                // worldPositionStays is false, so the template's local position and rotation
                // become offsets from the socket.
                newGoComponent.transform.SetParent(parent, false);
                goComponents.SetElement(iit, newGoComponent);

                // Fetched after the entity is created, so the lookup uses the map as it stands
                // after creation.
                attackComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackComponent>();
                AttackComponent attackComponent = attackComponents[iit];
                attackComponent.ActorId = entityIndex;
                attackComponent.AttackName = attackSocketObject.ItemName;
                attackComponents.SetElement(iit, attackComponent);

                // Binding records the name-to-index link that GetAttackIndex later resolves. The
                // component is stored after every attack, so a later skip does not lose earlier
                // bindings.
                battleComponent.BindAttack(attackSocketObject.ItemName, iit);

                battleComponents.SetElement(entityIndex, battleComponent);
            }
        }

        /// <summary>
        /// Creates the hitbox entities listed in hitboxesObject, sets the fighter as their actor,
        /// and registers each hitbox's mask for collision.
        /// </summary>
        public void SetupHitboxes(int entityIndex)
        {
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            battleComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleComponent>();

            BattleComponent battleComponent = battleComponents[entityIndex];

            foreach(KeyValuePair<string, SocketObject> it in battleComponent.hitboxesObject) {
                SocketObject socketObject = it.Value;
                
                Transform parent = null;

                // Unlike SetupAttacks, a socket that is not found is only logged. The hitbox is
                // still created, with a null parent, which places it at the scene root.
                if(!String.IsNullOrEmpty(socketObject.SocketName)) {
                    parent = goComponents[entityIndex].transform.FindInChildrenRecursively(socketObject.SocketName);
                    
                    if(null == parent) {
                        UnityEngine.Debug.LogError("Can't find socket for item: " + socketObject.SocketName);
                    }
                }
                else parent = goComponents[entityIndex].transform;
                
                // Hitbox templates come from the "hitboxes" entity resources, keyed by ItemName.
                EntitySL entityTemplate = ResourceManager.Instance.GetEntityByID(EntityWorld.CreateResourceID("hitboxes","entity"), socketObject.ItemName);
                
                if(entityTemplate.IsEmpty) {
                    UnityEngine.Debug.LogError("Can't find hitbox by id: " + socketObject.ItemName);
                    continue;
                }
                                
                entityTemplate = entityTemplate.RecursiveMerge();
                
                int iit = -1;
                if(entityWorld.IsComplete) {
                    iit = entityWorld.CreateEntityOnTheRun(entityTemplate, false)[0];
                }
                else {
                    iit = entityWorld.CreateEntity(entityTemplate)[0];
                }

                if(iit < 0) continue;

                GameObjectComponent newGoComponent = goComponents[iit];
                newGoComponent.transform.SetParent(parent, false);
                goComponents.SetElement(iit, newGoComponent);

                // The HitComponent links the hitbox back to its owner through ActorId, and its
                // Mask is used for the collision mapping below.
                EventedList<HitComponent> hits = entityWorld.ComponentsManager.GetComponentsMapByType<HitComponent>();
                HitComponent hit = hits[iit];
                hit.ActorId = entityIndex;
                hits.SetElement(iit, hit);
                // Hitboxes are switched on right after creation. Attack entities stay off until
                // ProcessAttack activates them.
                entityWorld.ActivateEntity(iit, false);

                battleComponent.BindHitbox(socketObject.ItemName, iit);
                battleComponents.SetElement(entityIndex, battleComponent);
                
                // Registers the hitbox index with its mask in the level's collision mapping.
                LevelManager.Instance.MaskMapping.AddHitboxCollision(iit, hit.Mask);
            }
        }

        /// <summary>
        /// Clears the BattleComponent before creating attacks and hitboxes, so stale bindings from
        /// an earlier use of this entity are not mixed with the new ones.
        /// </summary>
        public override void SetupEntity(int entityIndex)
        {
            base.SetupEntity(entityIndex);
           
            battleComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleComponent>();
            BattleComponent battleComponent = battleComponents[entityIndex];
            battleComponent.Clear();
            battleComponents.SetElement(entityIndex, battleComponent);

            // Attacks are created before hitboxes. Each method stores the BattleComponent after
            // every binding.
            SetupAttacks(entityIndex);
            SetupHitboxes(entityIndex);
        }
      
        /// <summary>
        /// Turns the pending InputAttackOrder into an attack name, or null when no attack should
        /// start. It also advances or resets the combo counters and may show a power hint or add a
        /// flip mod for the player.
        /// </summary>
        public string GetAttackName(int entityIndex)
        {
            // With no pending order, returns before any counter is touched.
            if(String.IsNullOrEmpty(battleComponents[entityIndex].InputAttackOrder)) return null;
            
            BattleComponent battleComponent = battleComponents[entityIndex];            
            HoldComponent holdComponent = holdComponents[entityIndex];

            // While this fighter holds a target, orders are remapped through the hold tables, and
            // any order missing from them yields no attack. Example: KickCount 3 uses
            // replaceBattleOrders for the first two kicks (3 and 2 are above 1), then
            // replaceBattleOrdersFinal for the third. ProcessAttack decrements KickCount after
            // each kick.
            if(holdComponent.IsCreated && holdComponent.IsActive())
            {
                if(holdComponent.KickCount > 1) {
                    if(holdComponent.replaceBattleOrders.ContainsKey(battleComponent.InputAttackOrder))
                        battleComponent.InputAttackOrder = holdComponent.replaceBattleOrders[battleComponent.InputAttackOrder];
                    else return null;
                }
                else {
                    if(null != holdComponent.replaceBattleOrdersFinal && !String.IsNullOrEmpty(battleComponent.InputAttackOrder) 
                        && holdComponent.replaceBattleOrdersFinal.ContainsKey(battleComponent.InputAttackOrder))
                        battleComponent.InputAttackOrder = holdComponent.replaceBattleOrdersFinal[battleComponent.InputAttackOrder];
                    else return null;
                }
            }

            // An order with no entry in attackOrdersDict gives no attack, even after remapping.
            if(!battleComponent.attackOrdersDict.ContainsKey(battleComponent.InputAttackOrder))
                return null;
            
            // An override, such as one added by a ReplaceInput mod, takes precedence over the
            // plain mapping.
            string attackName = battleComponent.GetOverrideOrder(battleComponent.InputAttackOrder);
            
            // The plain "attack" order with no override is where the combo series is used.
            if(null == attackName && battleComponent.InputAttackOrder == "attack") {
                
                // For the player, pressing against the facing direction gives "backAttack"
                // instead. While a hold is active, the series is used.
                if(entityIndex == entityWorld.PlayerIndex && ((characterControllerComponents[entityIndex].LookAtRight && characterControllerComponents[entityIndex].MoveDirection.x < 0) || 
                    (!characterControllerComponents[entityIndex].LookAtRight && characterControllerComponents[entityIndex].MoveDirection.x > 0))) 
                {
                    if(!holdComponents[entityIndex].IsCreated || !holdComponents[entityIndex].IsActive())
                        attackName = battleComponent.attackOrdersDict["backAttack"]; 
                    else attackName = GetAttackFromSeriesName(ref battleComponent);
                }
                else attackName = GetAttackFromSeriesName(ref battleComponent);
            }
            else {
                // An overridden "attack" raises only the power index, clamped first so it never
                // exceeds series.Length + 1. Any other order resets both series and power to zero.
                if(null != attackName && battleComponent.InputAttackOrder == "attack") {
                    if(battleComponent.CurrentPowerIndex > battleComponent.series.Length)
                        battleComponent.CurrentPowerIndex = battleComponent.series.Length;
                    battleComponent.CurrentPowerIndex++;
                }
                else {
                    battleComponent.CurrentSeriesIndex = 0;
                    battleComponent.CurrentPowerIndex = 0;
                }

                // No override was found, so the order's own attack is used.
                if(null == attackName)
                    attackName = battleComponent.attackOrdersDict[battleComponent.InputAttackOrder];
            }
            
            // The index returned is the bound attack entity, used to index the attack-side
            // component lists.
            int attackIndex = battleComponent.GetAttackIndex(attackName);
            // A mod on the fighter can block the attack unless the attack ignores those mods.
            // Returning here skips the SetElement below, so the component edited in this call is
            // not written back.
            if(ModHelper.IsAttackBlocked(modComponents[entityIndex], attackComponents[attackIndex].ignoreMods)) return null;

            // The hint is shown once: PowerHintIndex is set to zero as soon as the power index
            // reaches it.
            if(battleComponent.PowerHintIndex > 0 && battleComponent.CurrentPowerIndex >= battleComponent.PowerHintIndex) {
                battleComponent.PowerHintIndex = 0;
                
                SessionHUDManager sessionHud = ShaqFuGame.Instance.SessionHud;
                sessionHud.ShowHint(battleComponent.PowerHint);
            }

            int playerIndex = entityWorld.PlayerIndex;
            if(entityIndex == playerIndex) goComponents[entityIndex].animator.SetInteger(POWER_INT, battleComponent.CurrentPowerIndex);
            
            battleComponents.SetElement(entityIndex, battleComponent);

            // When the player attacks while moving against the facing direction, a short "Rotate"
            // mod tagged "flip" is queued.
            if(entityIndex == playerIndex)
            {
                if((characterControllerComponents[entityIndex].LookAtRight && characterControllerComponents[entityIndex].MoveDirection.x < 0) 
                    || (!characterControllerComponents[entityIndex].LookAtRight && characterControllerComponents[entityIndex].MoveDirection.x > 0))
                {
                    ModComponent modComponent = modComponents[entityIndex];
                    BaseMod baseMod = new BaseMod("Rotate", 0.1f);
                    
                    modComponent.AddModifier(baseMod, 0f, "flip");
                    modComponents.SetElement(entityIndex, modComponent);
                }
            }
            
            return attackName;
        }

        /// <summary>
        /// Picks the next attack of the combo series from the component passed by ref, and advances
        /// its series and power counters. The caller must store the component afterwards.
        /// </summary>
        public string GetAttackFromSeriesName(ref BattleComponent battleComponent)
        {
            string attackName = battleComponent.attackOrdersDict["attack"];

            // Without a series, the base "attack" entry is returned and the counters are left
            // unchanged.
            if(null == battleComponent.series || battleComponent.series.Length <= 0) return attackName;
            // Out-of-range counters are wrapped or clamped before use. The series index restarts
            // at zero, and the power index is capped at the series length.
            if(battleComponent.CurrentSeriesIndex > battleComponent.series.Length) battleComponent.CurrentSeriesIndex = 0;
            if(battleComponent.CurrentPowerIndex > battleComponent.series.Length) battleComponent.CurrentPowerIndex = battleComponent.series.Length;

            string attackFromSeries = attackName;

            // Index 0 gives the base attack, and index k gives series[k-1]. With 3 entries, calls
            // cycle base, series[0], series[1], series[2]. The fifth call sees index 4, which is
            // above 3, and restarts at base.
            if(battleComponent.CurrentSeriesIndex > 0) attackFromSeries = battleComponent.series[battleComponent.CurrentSeriesIndex - 1];
            battleComponent.CurrentSeriesIndex++;
            battleComponent.CurrentPowerIndex++;

            return attackFromSeries;
        }

        /// <summary>
        /// Per-frame update for one fighter: input remapping, the combo timer, hold release, the
        /// attack lifecycle, animator events, clearing the input, the stat timers, and dropping a
        /// weapon on knockdown.
        /// </summary>
        public override void ProcessEntity(int i)
        {
            BattleComponent battleComp = battleComponents[i];

            // For the player, a started ReplaceInput mod adds its "key:value;..." config as
            // override orders. Once that mod has finished, the same mappings are removed again.
            if(ModHelper.IsPlayerIndex(entityWorld, i)) {
                int replaceInputModIndex = modComponents[i].IsActiveAndGetIndex("ReplaceInput");
                if(replaceInputModIndex >= 0 && modComponents[i].CurrentModifiers.InnerList[replaceInputModIndex].IsStarted()) {
                    Dictionary<string, string> mappingDict = Utils.Extensions.StringExtensions.ToStringDictionary(modComponents[i].CurrentModifiers.InnerList[replaceInputModIndex].mod.GetConfigValue(), ';');
                    battleComp.AddOverrideOrdersFromDict(mappingDict);
                    
                    battleComponents.SetElement(i, battleComp);
                }
                else {
                    int replaceInputModFinishedIndex = modComponents[i].IsFinishedAndGetIndex("ReplaceInput");
                    if(replaceInputModFinishedIndex >= 0) {
                        Dictionary<string, string> mappingDict = Utils.Extensions.StringExtensions.ToStringDictionary(modComponents[i].FinishedModifiers.InnerList[replaceInputModFinishedIndex].mod.GetConfigValue(), ';');
                        battleComp.RemoveOverrideOrdersFromDict(mappingDict);
                        
                        battleComponents.SetElement(i, battleComp);
                    }
                }
            }
            
            // The series timer runs only between attacks. ProcessAttack resets it to zero.
            if(String.IsNullOrEmpty(battleComp.CurrentAttack)) battleComp.AttackSeriesTimer += Time.deltaTime;

            HoldComponent holdComp = holdComponents[i];
            // Hold handling. If the target is gone or dead, the hold ends at once. Otherwise the
            // hold timer counts down, and at zero both sides are released.
            if(holdComp.IsCreated && holdComp.IsActive()) 
            {
                if(holdComp.TargetIndex < 0 || healthComponents[holdComp.TargetIndex].IsDead) {
                    var joint = holdComponents[i].Joint;
                    // The joint is destroyed after a delay of the remaining hold time, and the
                    // timer is then set to -1.
                    if(null != joint) GameObject.Destroy(joint, holdComp.Timer);
                    holdComp.Timer = -1;
                    holdComp.TargetIndex = -1;

                    goComponents[i].animator.SetTrigger("FinisherEnd");
                }
                else
                {   
                    holdComp.Timer -= Time.deltaTime;
                    if(holdComp.Timer <= 0) 
                    {
                        // Releasing clears the target's HolderIndex and zeroes its timer before
                        // this fighter's own fields change, because TargetIndex is still needed
                        // here.
                        HoldComponent targetHoldComp = holdComponents[holdComp.TargetIndex];
                        targetHoldComp.Timer = 0;
                        targetHoldComp.HolderIndex = -1;
                        holdComponents.SetElement(holdComp.TargetIndex, targetHoldComp);
                            
                        holdComp.Timer = -1;

                        // Release mods come from the attack stored in the hold. They are applied
                        // only when AttackIndex is above zero, and to the target only when its
                        // index is above zero too.
                        if(holdComp.AttackIndex > 0) ModHelper.ApplyModGroup(entityWorld, i, "releaseSelfMods", holdComp.AttackIndex);
                        if(holdComp.TargetIndex > 0 && holdComp.AttackIndex > 0) ModHelper.ApplyModGroup(entityWorld, holdComp.TargetIndex, "releaseTargetMods", holdComp.AttackIndex);
                        
                        holdComp.TargetIndex = -1;
                        
                        var joint = holdComponents[i].Joint;
                        if(null != joint) GameObject.Destroy(joint);
                    }
                }                
                
                holdComponents.SetElement(i, holdComp);
            }

            // The combo survives only while the last attack hit, or while ignoreHitForCombo is
            // set, and the idle time stays under hitTiming. ProcessAttack clears WasHit.
            if((!battleComp.ignoreHitForCombo && !battleComp.WasHit) || battleComp.AttackSeriesTimer >= battleComp.hitTiming) {
                battleComp.CurrentSeriesIndex = 0;
                battleComp.CurrentPowerIndex = 0;

                if(i == entityWorld.PlayerIndex) goComponents[i].animator.SetInteger(POWER_INT, battleComp.CurrentPowerIndex);
            }

            battleComponents.SetElement(i, battleComp);

            // GetAttackName runs only when no attack is running, because of the short-circuit. A
            // running attack is ended once its "Attack" mod is neither active nor delayed, and
            // interrupted is passed from that mod's state.
            if(!String.IsNullOrEmpty(battleComponents[i].CurrentAttack) || ProcessAttack(i, GetAttackName(i)) == false) {
                if(!String.IsNullOrEmpty(battleComponents[i].CurrentAttack)) {
                    if(!modComponents[i].IsActive("Attack")) {
                        if(!modComponents[i].IsDelayed("Attack")) DeactivateAttack(i, modComponents[i].IsInterrupted("Attack"));
                    }
                }
            }
            
            AnimatorProxyBehaviour animatorProxyBehaviour = goComponents[i].animatorProxyBehaviour;

            if(null != animatorProxyBehaviour) {
                // The "start" event switches on the attack's collision for attacks that do not
                // auto-start. The event is cleared with a delay instead of at once.
                if(animatorProxyBehaviour.HasEvent(BattleSystem.EVENT_STARTED)) {
                    animatorProxyBehaviour.DelayedClearEvent(BattleSystem.EVENT_STARTED);

                    if(null != battleComponents[i].CurrentAttack) {
                        AttackComponent attackComp = attackComponents[battleComponents[i].GetAttackIndex(battleComponents[i].CurrentAttack)];

                        if(!attackComp.autoStart) ActivateAttack(i);
                    }
                }

                // A teleport attack moves the fighter when its animator event fires. A positive
                // distance places it beside the camera centre on the far side from the fighter.
                // Example: camera x 10, fighter x 4, distance 6 gives x = 10 + 1·6 = 16, with z
                // set to targetZ.
                if(battleComponents[i].CurrentAttackIndex >= 0 && null != teleportAttackComponents) {
                    if(!String.IsNullOrEmpty(teleportAttackComponents[battleComponents[i].CurrentAttackIndex].animatorEvent))
                    {
                        if(animatorProxyBehaviour.HasEvent(teleportAttackComponents[battleComponents[i].CurrentAttackIndex].animatorEvent)) {
                            animatorProxyBehaviour.DelayedClearEvent(teleportAttackComponents[battleComponents[i].CurrentAttackIndex].animatorEvent);

                            SessionCameraManager sessionCameraManager = ShaqFuGame.Instance.SessionCamera;
                            Vector3 targetPos = goComponents[i].transform.position;

                            if(teleportAttackComponents[battleComponents[i].CurrentAttackIndex].distance > 0) {
                                targetPos.x = sessionCameraManager.cameraPosition.x;
                                targetPos.x += Math.Sign(sessionCameraManager.cameraPosition.x - goComponents[i].transform.position.x) 
                                    * teleportAttackComponents[battleComponents[i].CurrentAttackIndex].distance;
                                targetPos.z = teleportAttackComponents[battleComponents[i].CurrentAttackIndex].targetZ;
                            }
                            else if(!String.IsNullOrEmpty(teleportAttackComponents[battleComponents[i].CurrentAttackIndex].customPosition)) {
                                // Without a distance, a custom position string is parsed into a
                                // vector and used as the target.
                                Vector3 pos = VectorUtils.ParseStrToVec3(teleportAttackComponents[battleComponents[i].CurrentAttackIndex].customPosition);

                                targetPos = pos;    
                            }
                            
                            // The final position is snapped to the ground before it is assigned.
                            goComponents[i].transform.position = PhysicsUtils.GetGroundPosition(i, targetPos, 100, 50);
                        }
                    }
                }
            }

            // Reloaded because the calls above store the component again. The order and target are
            // then cleared, so input lasts for one frame only.
            battleComp = battleComponents[i];
            battleComp.InputAttackOrder = null;
            battleComp.TargetIndex = -1;
            battleComponents.SetElement(i, battleComp);

            // When the kick reset timer runs out, the kick streak is scored. Example: 5 kicks with
            // startKickCount 3 and multiplier 10 add 50 combo points. Below startKickCount, no
            // points are added, but the kicks still count toward the totals.
            if(battleStatsComponents[i].IsCreated)
            {
                BattleStatsComponent battleStatsComp = battleStatsComponents[i];

                if(battleStatsComponents[i].KicksResetTimer > 0) {
                    battleStatsComp.KicksResetTimer -= Time.deltaTime;
                    if(battleStatsComp.KicksResetTimer <= 0 && battleStatsComp.KicksCount > 0) {
                        if(battleStatsComp.KicksCount >= battleStatsComp.startKickCount) {
                            int newPoints = battleStatsComp.KicksCount * battleStatsComp.kickPointsMultiplier;
                            battleStatsComp.TotalComboPoints += newPoints;

                            if(i == entityWorld.PlayerIndex) {
                                SessionHUDManager sessionHud = ShaqFuGame.Instance.SessionHud;
                                sessionHud.ShowIncreasePointsXP(battleStatsComp.KicksCount, newPoints, 0.4f);
                            }
                        }

                        // Records the longest streak, adds the streak to TotalKicks, and resets
                        // the count.
                        if(battleStatsComp.KicksCount > battleStatsComp.LongKickStrike) {
                            battleStatsComp.LongKickStrike = battleStatsComp.KicksCount;
                        }

                        battleStatsComp.TotalKicks += battleStatsComp.KicksCount;
                        battleStatsComp.KicksCount = 0;
                    }
                }

                // The received-kicks timer is lowered every frame. Once it reaches zero, the
                // received count is reset.
                battleStatsComp.ReceivedKicksResetTimer -= Time.deltaTime;
                if(battleStatsComp.ReceivedKicksResetTimer <= 0 && battleStatsComp.ReceivedKicksCount > 0) {
                    battleStatsComp.ReceivedKicksCount = 0;
                }
    
                battleStatsComponents.SetElement(i, battleStatsComp);
            }

            if(null != battleStatsComponents) {
                // Fast-attack count is cleared once its timer expires. The timer is lowered only
                // while it is positive.
                if(battleStatsComponents[i].FastAttacksResetTimer > 0) {
                    BattleStatsComponent battleStatsComp = battleStatsComponents[i];
                    battleStatsComp.FastAttacksResetTimer -= Time.deltaTime;
                    if(battleStatsComp.FastAttacksResetTimer <= 0) {
                        if(battleStatsComponents[i].FastAttacksCount > 0) battleStatsComp.FastAttacksCount = 0;
                    }
    
                    battleStatsComponents.SetElement(i, battleStatsComp);
                }
            }    
            
            // A player holding a weapon (Armed not 0) drops it as soon as a Knockdown mod has
            // started.
            if(ModHelper.IsPlayerIndex(entityWorld, i)) {
                if(goComponents[i].animator.GetInteger("Armed") != 0) {
                    int knockdownModIndex = modComponents[i].IsActiveAndGetIndex("Knockdown");
                    if(knockdownModIndex >= 0){
                        if(modComponents[i].CurrentModifiers.InnerList[knockdownModIndex].IsStarted()){
                            ModHelper.DropArmed(entityWorld, i, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts an attack: checks and spends energy, activates the attack entity, applies the
        /// hold, mod, spawn and resource side effects, and handles player-only extras. It returns
        /// false only for an empty name or too little energy.
        /// </summary>
        public bool ProcessAttack(int entityIndex, string attackName) 
        {
            if(String.IsNullOrEmpty(attackName)) return false;

            // Any running attack is ended first as interrupted, so it neither chains nor applies
            // after-mods. This happens even when the energy check below then fails.
            DeactivateAttack(entityIndex, true);
            
            BattleComponent battleComponent = battleComponents[entityIndex];
            int attackIndex = battleComponent.GetAttackIndex(attackName);

            
            // "shaqDash" attacks spend from the shared entity found under "globalEnergyIndex".
            // Every other attack spends the fighter's own energy. Each failure shows a different
            // HUD signal.
            if(attackComponents[attackIndex].attackType == "shaqDash") {
                int globalEnergyIndex = entityWorld.GetIndex("globalEnergyIndex");
                bool hasEnergy = attackComponents[attackIndex].energyCost <= energyComponents[globalEnergyIndex].energy;

                if(!hasEnergy) {
                    SessionHUDManager sessionHud = ShaqFuGame.Instance.SessionHud;
                    sessionHud.GetHudAnimator().SetTrigger("Charge_fail");
                    
                    return false;
                }
            }
            else {
                bool hasEnergy = attackComponents[attackIndex].energyCost <= energyComponents[entityIndex].energy;

                if(!hasEnergy) {
                    SessionHUDManager sessionHud = ShaqFuGame.Instance.SessionHud;
                    sessionHud.ShowAlert(1.6f);
                    return false;
                }
            }
            
            // The attack's alert is shown only on the first play of a repeated attack, when
            // SeriesCounter is zero.
            if(!String.IsNullOrEmpty(attackComponents[attackIndex].alert) && battleComponent.SeriesCounter == 0) {
                SessionHUDManager sessionHud = ShaqFuGame.Instance.SessionHud;
                sessionHud.ShowAlert(attackComponents[attackIndex].alert);
            }

            // Resets the attack's targets, starts its timer one frame below zero, and gives it the
            // fighter's pending target.
            AttackComponent attackComp = attackComponents[attackIndex];            
            attackComp.ClearTargets();
            attackComp.Timer = -Time.deltaTime;
            attackComp.TargetIndex = battleComponent.TargetIndex;
            
            attackComponents.SetElement(attackIndex, attackComp);

            if(attackComp.dropWeapon) {
                if(goComponents[entityIndex].animator.GetInteger("Armed") > 0) {
                    ModHelper.DropArmed(entityWorld, entityIndex, false);
                }
            }

            // Marks the attack as running, restarts the idle series timer, and clears WasHit so
            // the combo needs a fresh hit.
            battleComponent.CurrentAttack = attackName;
            battleComponent.CurrentAttackIndex = attackIndex;
            battleComponent.AttackSeriesTimer = 0;  
            battleComponent.WasHit = false;
            
            // Energy is deducted only for a positive cost. Only the fighter's own energy spending
            // is counted in TotalEnergySpent.
            if(attackComponents[attackIndex].energyCost > 0) {
                if(attackComponents[attackIndex].attackType == "shaqDash") {
                    int globalEnergyIndex = entityWorld.GetIndex("globalEnergyIndex");
                    EnergyComponent energyComp = energyComponents[globalEnergyIndex];
                    energyComp.energy -= attackComp.energyCost;

                    energyComponents.SetElement(globalEnergyIndex, energyComp);
                }
                else {
                    EnergyComponent energyComp = energyComponents[entityIndex];
                    energyComp.energy -= attackComp.energyCost;

                    energyComponents.SetElement(entityIndex, energyComp);

                    BattleStatsComponent battleStatsComp = battleStatsComponents[entityIndex];
                    battleStatsComp.TotalEnergySpent += attackComp.energyCost;
                    
                    battleStatsComponents.SetElement(entityIndex, battleStatsComp);
                }
            }

            // A fastAttackPointsGeneration of -1 resets the fast-attack count.
            if(attackComponents[attackIndex].fastAttackPointsGeneration == -1) {
                BattleStatsComponent battleStatsComp = battleStatsComponents[entityIndex];
                battleStatsComp.FastAttacksCount = 0;
    
                battleStatsComponents.SetElement(entityIndex, battleStatsComp);
            }

            if(!String.IsNullOrEmpty(attackComponents[attackIndex].statsAPI)) {
                StatsAchievementsManager.Instance.Api.UpdateStat(attackComponents[attackIndex].statsAPI, 1);
            }

            // The attack entity is activated here. Its collision is enabled later, by
            // ActivateAttack.
            entityWorld.ActivateEntity(attackIndex, true);

            // During a hold, the attack targets the held entity. When KickCount drops to zero, the
            // held entity's HolderIndex is cleared and the joint is destroyed, ending the hold.
            HoldComponent holdComp = holdComponents[entityIndex];
            if(holdComp.IsCreated && holdComp.IsActive()) 
            {
                battleComponent.TargetIndex = holdComp.TargetIndex;
                attackComp.TargetIndex = battleComponent.TargetIndex;
                attackComponents.SetElement(attackIndex, attackComp);

                if(--holdComp.KickCount <= 0) {
                    holdComp.Timer = -1;
                    int holdedIndex = holdComp.TargetIndex;
                    HoldComponent holdedHoldComp = holdComponents[holdedIndex];
                    holdedHoldComp.HolderIndex = -1;
                    holdComponents.SetElement(holdedIndex, holdedHoldComp);

                    var joint = holdComponents[entityIndex].Joint;
                    if(null != joint) GameObject.Destroy(joint);
                }
                
                holdComponents.SetElement(entityIndex, holdComp);
            }
            
            // Copies the attack's "selfMods" onto the fighter. A mod with a self rotation is
            // applied only when the fighter faces that way. A MoveTo mod gets its config parsed as
            // a position, and any other mod gets a zero vector.
            if(modInventoryComponents[attackIndex].HasGroup("selfMods")) {
                foreach(IMod mod in modInventoryComponents[attackIndex].GetGroup("selfMods")) {
                    string selfRotation = mod.GetSelfRotation();
                    string modConfigRotateTarget = mod.GetConfigRotateTarget();

                    if(!String.IsNullOrEmpty(selfRotation)) {
                        if(!((selfRotation == "right" && characterControllerComponents[entityIndex].LookAtRight) 
                            || (selfRotation == "left" && !characterControllerComponents[entityIndex].LookAtRight))) {
                            continue;
                        }
                    }

                    ModComponent mc = modComponents[entityIndex];
                    mc.AddModifierAuto(mod, 0, modConfigRotateTarget, mod.Name == "MoveTo" ? VectorUtils.ParseStrToVec3(mod.GetConfigValue()) : new Vector3());
                    modComponents.SetElement(entityIndex, mc);
                }
            }
            
            // For a "destroy" collision, the fighter is added to affectedTargets of the
            // AttackComponent at this attack's TargetIndex.
            if(attackCollisionComponents[attackIndex].collisionType == "destroy") {
                attackComponents[attackComponents[attackIndex].TargetIndex].affectedTargets.Add(entityIndex);
            }

            // Raises "attackStart" on the attack's spawn component, with the fighter as parent.
            BattleSpawnComponent battleSpawnComp = battleSpawnComponents[attackIndex];
            battleSpawnComp.AddEvent("attackStart");
            battleSpawnComp.ParentIndex = entityIndex;
            battleSpawnComponents.SetElement(attackIndex, battleSpawnComp);

            // Flags "attack" resource generation on the attack entity, targeting the fighter, when
            // that group exists.
            if(null != resourceGenerationComponents) {
                
                if(null != resourceGenerationComponents[attackIndex].groupDictionary) {
                    
                    if(resourceGenerationComponents[attackIndex].groupDictionary.ContainsKey("attack")) {
                        ResourceGenerationComponent resourceGenerationComp = resourceGenerationComponents[attackIndex];
                        resourceGenerationComp.AddDirtyFlag(new ResourceDirtyFlag("attack"));
                        resourceGenerationComp.TargetEntityIndex = entityIndex;

                        resourceGenerationComponents.SetElement(attackIndex, resourceGenerationComp);
                    }
                }
            }
            
            battleComponents.SetElement(entityIndex, battleComponent);

            // Auto-start attacks enable collision now. The others wait for the "start" animator
            // event in ProcessEntity.
            if(attackComp.autoStart) ActivateAttack(entityIndex);

            if(null != avoidComponents) {
                AvoidComponent avoidComp = avoidComponents[entityIndex];
                avoidComp.AttackIndex = attackIndex;
                avoidComponents.SetElement(entityIndex, avoidComp);
            }

            // Player extras. An armed attack equips a weapon set and sets PostAttackCounter from
            // weaponAttackCount, which DeactivateAttack counts down. Target MoveTo mods move the
            // player to the target. A matching expected input clears the hint.
            if(entityIndex == entityWorld.PlayerIndex) {
                int attackArmedSet = attackComponents[attackIndex].armedSet;
                
                if(attackArmedSet > 0) {
                    ModHelper.DropArmed(entityWorld, entityIndex, false);
                    
                    BattleStatsComponent bsc = battleStatsComponents[entityIndex];
                    bsc.PostAttackCounter = attackComponents[attackIndex].weaponAttackCount;
                    
                    if(null != attackComponents[attackIndex].armedSeriesOrders)
                        if(attackComponents[attackIndex].armedSeriesOrders.Length > 0) {
                            battleComponent.ArmedSeriesOrders = attackComponents[attackIndex].armedSeriesOrders;
                            battleComponents.SetElement(entityIndex, battleComponent);
                        }
                    
                    goComponents[entityIndex].animator.SetInteger("Armed", attackArmedSet);                    

                    battleStatsComponents.SetElement(entityIndex, bsc);
                
                    ShaqCharacterControllerComponent shaqCharacterControllerComp = characterControllerComponents[entityIndex];
                    shaqCharacterControllerComp.DisableDodge = attackComponents[attackIndex].disableDodge;
                    characterControllerComponents.SetElement(entityIndex, shaqCharacterControllerComp);

                    // Copies the random parameters from the target entity.
                    RandomParameterComponent randomParameterComp = randomParameterComponents[entityIndex];
                    randomParameterComp.Set(randomParameterComponents[battleComponent.TargetIndex]);

                    randomParameterComponents.SetElement(entityIndex, randomParameterComp);
                }
                
                if(battleComponent.TargetIndex >= 0) {
                    if(modInventoryComponents[battleComponent.TargetIndex].HasGroup("targetMods")) {

                        ModComponent mc = modComponents[entityIndex];
                        for(int n = 0; n < modInventoryComponents[battleComponent.TargetIndex].groupDictionary["targetMods"].Length; n++) {
                            IMod mod = modInventoryComponents[battleComponent.TargetIndex].groupDictionary["targetMods"][n];

                            // Only MoveTo mods are used. The destination is the target's child
                            // transform named "Right" or "Left", chosen by the player's facing and
                            // snapped to the ground. If that child does not exist, the mod is
                            // skipped.
                            if(mod.Name == "MoveTo") {
                                IMod moverMod = mod;
                                string lookAt = characterControllerComponents[entityIndex].LookAtRight ? "Right" : "Left";
                                Transform moveTo = goComponents[battleComponent.TargetIndex].transform.FindInChildrenRecursively(lookAt);
                                
                                if(null == moveTo) {
                                    continue;
                                }
                                
                                Vector3 target = moveTo.position;
                                Vector3 position = PhysicsUtils.GetGroundPosition(entityIndex, target, 100, 50);
                                
                                mc.AddModifier(moverMod, 0, mod.GetConfigRotateTarget(), position);
                            }
                        }
                        
                        modComponents.SetElement(entityIndex, mc);
                        
                    }
                }
                
                SessionHUDManager sessionHudManager = ShaqFuGame.Instance.SessionHud;
                
                if(!String.IsNullOrEmpty(characterControllerComponents[entityIndex].ExpectedInput)) {
                    // When the pressed button equals the expected input and a hint is showing, the
                    // hint is removed, the expectation cleared, and the "expectedInputMods" group
                    // for the last zone applied.
                    if(battleComponent.InputButtonName == characterControllerComponents[entityIndex].ExpectedInput) {
                        if(sessionHudManager.IsHintActive) {
                            sessionHudManager.ShowHint("{REMOVE_HINT}");

                            ShaqCharacterControllerComponent shaqCharacterControllerComp = characterControllerComponents[entityIndex];
                            shaqCharacterControllerComp.ExpectedInput = null;
                            characterControllerComponents.SetElement(entityIndex, shaqCharacterControllerComp);
    
                            ModHelper.ApplyModGroup(entityWorld, entityIndex, "expectedInputMods", ZoneManager.Instance.LastZoneId);
                        }
                    }
                }
            }
            else if(battleComponent.InputAttackOrder == "jump") {
                // For a non-player "jump" order, the fighter is flagged to jump along its forward
                // axis and JumpKick is reset to 0.
                ShaqCharacterControllerComponent shaqCharacterControllerComp = characterControllerComponents[entityIndex];
                shaqCharacterControllerComp.IsJumpOrder = true;
                shaqCharacterControllerComp.MoveDirection = goComponents[entityIndex].transform.forward;
                goComponents[entityIndex].animator.SetFloat("JumpKick", 0);
                characterControllerComponents.SetElement(entityIndex, shaqCharacterControllerComp);
            }

            // Reloads the stored component before clearing InputButtonName, so the write-back
            // starts from what the list holds now.
            battleComponent = battleComponents[entityIndex];
            battleComponent.InputButtonName = string.Empty;
            battleComponents.SetElement(entityIndex, battleComponent);
            
            // Voice-over for the last zone. If this attack has start lines and no dialogue is
            // running, the next line is dequeued and played after the object's delay, and the
            // object is stored back in its dictionary.
            if(ZoneManager.Instance.LastZoneId >= 0 && null != attackVOComponents && null != attackVOComponents[ZoneManager.Instance.LastZoneId].attacksVOObjects) {
                if(attackVOComponents[ZoneManager.Instance.LastZoneId].attacksVOObjects.ContainsKey(attackName)) {
                    if(attackVOComponents[ZoneManager.Instance.LastZoneId].attacksVOObjects[attackName].ExistsAtStart() && !SoundHelper.IsDialogue(entityWorld)) {                        
                        AttackVoiceOverComponent voComponent = attackVOComponents[ZoneManager.Instance.LastZoneId];
                        AttackVOObject voObject = voComponent.attacksVOObjects[attackName];
                        string nextDialogueTakeOut = voObject.DialogueNamesAtStart.Dequeue();
                        voComponent.attacksVOObjects[attackName] = voObject;
                        
                        SoundHelper.StartVODialogue(entityWorld, nextDialogueTakeOut, voObject.Delay);
                    }
                }
            }

            // An order listed in finisherAttackCountdownDict starts a countdown mod named after
            // the order. A positive FatalityCountdown adds a second countdown mod.
            if(null != battleComponent.finisherAttackCountdownDict && !String.IsNullOrEmpty(battleComponent.InputAttackOrder) && battleComponent.finisherAttackCountdownDict.ContainsKey(battleComponent.InputAttackOrder)) {
                ModComponent mc = modComponents[entityIndex];
                mc.AddModifier(new BaseMod(battleComponent.InputAttackOrder, battleComponent.finisherAttackCountdownDict[battleComponent.InputAttackOrder]), 0, null);
                modComponents.SetElement(entityIndex, mc);

                if(battleComponent.FatalityCountdown > 0) {
                    // mc2 is a separate copy, read after mc is stored and stored back in turn.
                    ModComponent mc2 = modComponents[entityIndex];
                    mc2.AddModifier(new BaseMod("FatalityCountdown", battleComponent.FatalityCountdown), 0, null);
                    modComponents.SetElement(entityIndex, mc2);
                }
            }

            return true;
        }

        /// <summary>
        /// Ends the running attack: switches off its entity and collision, clears CurrentAttack,
        /// counts down a player weapon, and, unless interrupted, applies after-mods and may start a
        /// repeat or a chained attack.
        /// </summary>
        public void DeactivateAttack(int entityIndex, bool interrupted)
        {
            BattleComponent battleComponent = battleComponents[entityIndex];
            
            // Nothing to end when no attack is running. This also makes the call inside
            // ProcessAttack harmless during a chain, because CurrentAttack is cleared and stored
            // before ProcessAttack is called.
            if(String.IsNullOrEmpty(battleComponent.CurrentAttack)) return;

            string previousAttack = battleComponent.CurrentAttack;

            int attackIndex = battleComponent.GetAttackIndex(battleComponent.CurrentAttack);
            entityWorld.DeactivateEntity(attackIndex);

            AttackCollisionComponent attackCollisionComp = attackCollisionComponents[attackIndex];
            attackCollisionComp.IsEnabled = false;
            attackCollisionComponents.SetElement(attackIndex, attackCollisionComp);

            battleComponent.CurrentAttack = null;
            battleComponents.SetElement(entityIndex, battleComponent);

            // Each armed attack of the player lowers PostAttackCounter. At zero or below, the
            // weapon is dropped, with dontDrop passed along. Example: weaponAttackCount 3 drops
            // after the third armed attack ends.
            if(entityIndex == entityWorld.PlayerIndex) {
                if(attackComponents[attackIndex].isArmed) {
                    BattleStatsComponent bsc = battleStatsComponents[entityIndex];
                    
                    if(--bsc.PostAttackCounter <= 0) {
                        ModHelper.DropArmed(entityWorld, entityIndex, attackComponents[attackIndex].dontDrop);
                    }

                    battleStatsComponents.SetElement(entityIndex, bsc);

                    // Stored by one of the SetElement calls below, which every path reaches.
                    battleComponent.CurrentArmedSeriesIndex++;
                }
            }

            // A normal ending repeats or chains. An interrupted one only resets SeriesCounter.
            if(!interrupted) {
                ModHelper.ApplyModGroup(entityWorld, entityIndex, "afterSelfMods", attackIndex);
                
                string newAttackName = String.Empty;

                // Repeats the same attack up to the socket object's Count. With Count 3, the
                // counter goes 1 and 2 (repeat), then 3, which is not below 3 and moves on to the
                // chain.
                if(battleComponent.attacksObject[previousAttack].Count > 1)
                    if(++battleComponent.SeriesCounter < battleComponent.attacksObject[previousAttack].Count) {
                        newAttackName = previousAttack;
                }
                
                // With no repeat, the chained attack is looked up, if any, and the counter is
                // reset.
                if(String.IsNullOrEmpty(newAttackName)) {
                    if(battleComponent.attackChainDict.ContainsKey(previousAttack)) 
                        newAttackName = battleComponent.attackChainDict[previousAttack];

                    battleComponent.SeriesCounter = 0;
                    battleComponents.SetElement(entityIndex, battleComponent);
                }

                // The next attack keeps the previous attack's target and starts through
                // ProcessAttack.
                if(!String.IsNullOrEmpty(newAttackName)) {
                    battleComponent.TargetIndex = attackComponents[battleComponent.GetAttackIndex(previousAttack)].TargetIndex;
                    battleComponents.SetElement(entityIndex, battleComponent);
                    
                    ProcessAttack(entityIndex, newAttackName);
                }
            }
            else {
                battleComponent.SeriesCounter = 0;
                battleComponents.SetElement(entityIndex, battleComponent);
            }
        }

        /// <summary>
        /// Enables the collision of the running attack and raises "attackActivated". A "destroy"
        /// attack also deactivates its target entity.
        /// </summary>
        public void ActivateAttack(int entityIndex)
        {
            int attackIndex = battleComponents[entityIndex].GetAttackIndex(battleComponents[entityIndex].CurrentAttack);

            AttackCollisionComponent attackCollisionComp = attackCollisionComponents[attackIndex];
            attackCollisionComp.IsEnabled = true;
            attackCollisionComponents.SetElement(attackIndex, attackCollisionComp);

            BattleSpawnComponent battleSpawnComp = battleSpawnComponents[attackIndex];
            battleSpawnComp.AddEvent("attackActivated");
            battleSpawnComp.ParentIndex = entityIndex;
            battleSpawnComponents.SetElement(attackIndex, battleSpawnComp);

            if(attackCollisionComponents[attackIndex].collisionType == "destroy") {
                entityWorld.DeactivateEntity(attackComponents[attackIndex].TargetIndex);
            }
        }

        /// <summary>
        /// Shuts down a fighter: ends its attack without chaining, deactivates every bound attack
        /// entity still active, clears animator events, and resets its battle component and stats.
        /// </summary>
        public override void DeactivateEntity(int entityIndex)
        {
            base.DeactivateEntity(entityIndex);

            DeactivateAttack(entityIndex, true);

            if(null != battleComponents[entityIndex].attackIndexes) {
                foreach(KeyValuePair<string, int> it in battleComponents[entityIndex].attackIndexes) {
                    if(entityWorld.IsEntityActive(it.Value)) {
                        entityWorld.DeactivateEntity(it.Value);
                    }
                }
            }
            
            AnimatorProxyBehaviour animatorProxyBehaviour = goComponents[entityIndex].animatorProxyBehaviour;

            if(null != animatorProxyBehaviour) {
                animatorProxyBehaviour.ClearAllEvents();
            }
            
            BattleComponent battleComponent = battleComponents[entityIndex];
            battleComponent.Clear();
            battleComponents.SetElement(entityIndex, battleComponent);
            
            // The stats reset is skipped when no stats map exists.
            if(null == battleStatsComponents) return;
            BattleStatsComponent battleStatsComponent = battleStatsComponents[entityIndex];
            battleStatsComponent.Clear();
            battleStatsComponents.SetElement(entityIndex, battleStatsComponent);
        }
    }
}
