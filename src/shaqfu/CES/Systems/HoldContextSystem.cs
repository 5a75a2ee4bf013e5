/*
 * Runs a hold-and-release interaction between an entity and a target picked from its raycast hits.
 * While no hold is active, a press of "ContextAttack" latches onto the first hit whose hold
 * counter is positive. It then drops armed items, queues "MoveTo" mods toward a side point of the
 * target and sets the battle attack order. During a hold, releasing the key, leaving the ground or
 * a MustReset flag ends it through the target's end mod groups. When the hold timer runs out, the
 * target's counter drops by one and a release or end order is issued. Every change is written back
 * with SetElement.
 */
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.RIS;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Utils;
using System;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems {
    /// <summary>
    /// Its default constructor requires HoldContextComponent and InputComponent, while the params
    /// constructor lets a caller choose other component types.
    /// </summary>
    public class HoldContextSystem : EntitySystem {
        private EventedList<GameObjectComponent> goComponents;
        /// <summary>
        /// One list serves both roles, indexed by entity. The holder's entry carries TargetIndex,
        /// Timer and MustReset, and the target's entry carries Counter, time, inactiveTime, the
        /// orders and the end mod groups.
        /// </summary>
        private EventedList<HoldContextComponent> holdContextComponents;
        private EventedList<ShaqCharacterControllerComponent> characterControllerComponents;
        private EventedList<RaycastComponent> raycastComponents;

        private EventedList<ModInventoryComponent> modInventoryComponents;
        private EventedList<ModComponent> modComponents;

        private EventedList<BattleComponent> battleComponents;

        //======================================================================================================
        public HoldContextSystem()
            : base(typeof(HoldContextComponent),
                typeof(InputComponent)) {
        }

        //======================================================================================================
        public HoldContextSystem(params Type[] types)
            : base(types) {
        }

        //======================================================================================================
        protected override void Begin() {
            base.Begin();
            // The component lists are fetched once here and reused by every ProcessEntity call.
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            holdContextComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HoldContextComponent>();
            characterControllerComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ShaqCharacterControllerComponent>();
            raycastComponents = entityWorld.ComponentsManager.GetComponentsMapByType<RaycastComponent>();
            modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            modInventoryComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
            battleComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleComponent>();
        }

        //======================================================================================================
        public override void ProcessEntities(int entitiesCount) {
            // The entitiesCount argument is not used; the loop walks CachedEntities and skips
            // inactive entities.
            if(null == CachedEntities) return;
            for(int i = 0; i < CachedEntities.Count; i++) {
                int i1 = CachedEntities[i];

                if(false == entityWorld.IsEntityActive(i1))
                    continue;

                ProcessEntity(i1);
            }
        }

        //======================================================================================================
        public override void ProcessEntity(int entityIndex) {
            HoldContextComponent holdContextComponent = holdContextComponents[entityIndex];

            // Timer falls every frame, even when idle, so it keeps going negative and the Timer <=
            // 0 test below stays true until a new hold sets it.
            holdContextComponent.Timer -= Time.deltaTime;

            
            // A non-negative TargetIndex means a hold is in progress; it is set to -1 after a
            // timed release.
            if(holdContextComponent.TargetIndex >= 0) {
                // Any one of three conditions ends the hold early: MustReset is set, the key is no
                // longer held, or the holder is not grounded.
                if(holdContextComponent.MustReset || 
                    false == InputManager.Instance.GetKeyboardButton("ContextAttack") ||
                    false == characterControllerComponents[entityIndex].IsGrounded
                    ) {
                    // If MustReset caused the end, the holder's endHoldMods are skipped, but the
                    // target's endHoldSelfMods always run; both groups are read from the target's
                    // component.
                    if(false == holdContextComponent.MustReset) {
                        ModHelper.ApplyModGroup(entityWorld, entityIndex,
                            holdContextComponents[holdContextComponent.TargetIndex].endHoldMods, holdContextComponent.TargetIndex);
                    }
                    ModHelper.ApplyModGroup(entityWorld, holdContextComponent.TargetIndex,
                        holdContextComponents[holdContextComponent.TargetIndex].endHoldSelfMods, holdContextComponent.TargetIndex);

                    // Returning here keeps the timer and release branch below from also running on
                    // the frame the hold ends.
                    holdContextComponent.Reset();
                    holdContextComponents.SetElement(entityIndex, holdContextComponent);
                    return;
                }
            }

            // MustReset is cleared on any frame that does not end a hold, so a flag raised while
            // idle is dropped.
            holdContextComponent.MustReset = false;
            

            if(holdContextComponent.Timer <= 0) {
                if(holdContextComponent.TargetIndex < 0) {
                    // Only the frame the key goes down can start a hold; keeping the key down
                    // afterwards is what sustains it.
                    if(InputManager.Instance.GetKeyboardButtonDown("ContextAttack")) {
                        // Hits are scanned in list order and the first one with Counter > 0
                        // becomes the target; targets whose counter is used up are skipped.
                        for(int i = 0; i < raycastComponents[entityIndex].Entities.Total; i++) {
                            int i1 = raycastComponents[entityIndex].Entities.InnerList[i];
                            if(holdContextComponents[i1].Counter <= 0)
                                continue;

						    // Armed items are dropped before the hold starts.
						    ModHelper.DropArmed(entityWorld, entityIndex, false);

                            holdContextComponent.TargetIndex = i1;
                            // The hold lasts for the target's time value; when the timer reaches
                            // zero, the release branch below runs.
                            holdContextComponent.Timer = holdContextComponents[i1].time;
                            holdContextComponents.SetElement(entityIndex, holdContextComponent);
                            // Only mods named "MoveTo" in the target's "targetMods" group are
                            // queued on the holder, each with a destination point.
                            if(modInventoryComponents[i1].HasGroup("targetMods")) {
                                ModComponent modComponent = modComponents[entityIndex];
                                foreach(IMod mod in modInventoryComponents[i1].groupDictionary["targetMods"]) {
                                    if(mod.Name != "MoveTo")
                                        continue;
                                    // The destination is the target's child transform named
                                    // "Right" or "Left", chosen by the holder's LookAtRight and
                                    // then projected to the ground by GetGroundPosition.
                                    Vector3 point = PhysicsUtils.GetGroundPosition(i1, 
                                        goComponents[i1].transform.Find(characterControllerComponents[entityIndex].LookAtRight ? "Right" : "Left").position, 
                                        100f, 50f, -1);
                                    modComponent.AddModifierAuto(mod, 0, null, point);
                                }
                                modComponents.SetElement(entityIndex, modComponent);
                            }
						
						    BattleComponent battleComponent = battleComponents[entityIndex];
						    // The holder's attack order becomes the target's holdOrder, aimed at
						    // the target.
						    battleComponent.InputAttackOrder = holdContextComponents[i1].holdOrder;
						    battleComponent.TargetIndex = i1;
						    battleComponents.SetElement(entityIndex, battleComponent);
                            // The holder's state was already stored above, so returning here
                            // safely skips the final SetElement.
                            return;
                        }
                        
                    }
                } else {
                    // The hold timer has expired, so one use of the target's counter is consumed.
                    HoldContextComponent holdComponent = holdContextComponents[holdContextComponent.TargetIndex];
                    holdComponent.Counter--;
                    holdContextComponents.SetElement(holdContextComponent.TargetIndex, holdComponent);
                    BattleComponent battleComponent = battleComponents[entityIndex];
					// Example: a Counter going from 1 to 0 selects endOrder, while one going from
					// 3 to 2 selects releaseOrder.
					battleComponent.InputAttackOrder = (holdComponent.Counter <= 0) ? holdComponent.endOrder : holdComponent.releaseOrder;
					battleComponent.TargetIndex = holdContextComponent.TargetIndex;

					battleComponents.SetElement(entityIndex, battleComponent);

					// The holder then waits the target's inactiveTime before a new press can start
					// a hold, since the start branch needs Timer <= 0. This is read while
					// TargetIndex still points at the target.
					holdContextComponent.Timer = holdContextComponents[holdContextComponent.TargetIndex].inactiveTime;

                    holdContextComponent.TargetIndex = -1;

                    // ZoneManager is notified only once the target's counter is used up.
                    if(holdComponent.Counter <= 0) {
                        ZoneManager.Instance.DeadEnemiesSet(10000);
                    }
                }
            }
            
            // This stores the Timer and MustReset changes made on frames that neither start nor
            // end a hold.
            holdContextComponents.SetElement(entityIndex, holdContextComponent);
        }
        //======================================================================================================
        public override void DeactivateEntity(int entityIndex) {
            // Deactivation resets only the holder's state; no end mod groups are applied here.
            HoldContextComponent holdContextComponent = holdContextComponents[entityIndex];
            holdContextComponent.Reset();
            holdContextComponents.SetElement(entityIndex, holdContextComponent);
        }
    }
}
