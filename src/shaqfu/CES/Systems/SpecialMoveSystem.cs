/*
 * Runs a timed sequence of special-move inputs while the "SpecialMove" mod is active on a player.
 * On the start frame, the move key is taken from the mod's config, the move queue and fail timer
 * are built, and the HUD prompt is shown at the entity. Later frames first wait out WaitDelay,
 * then count down the fail timer. Expiry drops the current step and applies the timeout mod
 * groups; a "ContextAttack" press drops it and applies the success mod groups. When the queue
 * empties, including when the holder dies, the finishing mods are applied, the hold is released,
 * and the component and HUD are cleared.
 */
using System;
using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.RIS;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.Core;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class SpecialMoveSystem : PlayerSystem
    {
        protected EventedList<SpecialMoveComponent> specialMoveComponents;
        protected EventedList<ModComponent> modComponents;
        protected EventedList<ModInventoryComponent> modInventoryComponents;
        protected EventedList<GameObjectComponent> goComponents;
        protected EventedList<HoldComponent> holdComponents;
        protected EventedList<AttackCollisionComponent> attackCollisionComponents;
        protected EventedList<AttackComponent> attackComponents;
        protected EventedList<AttackTimeComponent> attackTimeComponents;
        protected EventedList<ContextSocketComponent> contextSocketComponents;
        protected EventedList<ShaqCharacterControllerComponent> controllerComponents;
        /// <summary>
        /// Holds HealthComponent entries; only the holder's IsDead flag is read from it.
        /// </summary>
        protected EventedList<HealthComponent> battlecomponents;

        private float inputTreshold = 0.25f;
        private float inputReleaseTreshold = 0.1f;

        /// <summary>
        /// Passes SpecialMoveComponent to the base constructor as this system's only component
        /// type.
        /// </summary>
        public SpecialMoveSystem() : base(typeof(SpecialMoveComponent))
        {
        }

        protected override void Begin()
        {
            base.Begin();
            specialMoveComponents = entityWorld.ComponentsManager.GetComponentsMapByType<SpecialMoveComponent>();
            modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            modInventoryComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            holdComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HoldComponent>();
            attackCollisionComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackCollisionComponent>();
            attackComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackComponent>();
            attackTimeComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackTimeComponent>();
            contextSocketComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ContextSocketComponent>();
            controllerComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ShaqCharacterControllerComponent>();
            battlecomponents = entityWorld.ComponentsManager.GetComponentsMapByType<HealthComponent>();
        }

        public override void ProcessEntity(int entityIndex)
        {
            int iModIndex = modComponents[entityIndex].IsActiveAndGetIndex("SpecialMove");

            if (iModIndex >= 0)
            {
                // After ProcessStarted the method carries on in the same call, so the delay and
                // queue logic also run on the start frame.
                if (modComponents[entityIndex].CurrentModifiers.InnerList[iModIndex].IsStarted())
                {
                    ProcessStarted(entityIndex, iModIndex);
                }

                //wait animation delay
                if (specialMoveComponents[entityIndex].WaitDelay > 0)
                {
                    // While the delay is positive, the whole call ends here, so neither the fail
                    // timer nor input is checked. A delay of 0.5 at 0.02 seconds per frame pauses
                    // for 25 frames.
                    SpecialMoveComponent specialMoveCmp = specialMoveComponents[entityIndex];
                    specialMoveCmp.WaitDelay -= Time.deltaTime;
                    specialMoveComponents.SetElement(entityIndex, specialMoveCmp);
                    return;
                }

                if (specialMoveComponents[entityIndex].WaitDelay <= 0)
                {
                    // Without queued steps there is nothing to time or check.
                    if (specialMoveComponents[entityIndex].MovesQueue == null ||
                        specialMoveComponents[entityIndex].MovesQueue.Count <= 0)
                    {
                        return;
                    }
                    SessionHUDManager sessionHud = ShaqFuGame.Instance.SessionHud;

                    SpecialMoveComponent specialMoveCmp = specialMoveComponents[entityIndex];
                    // The decremented timer is written back and then read again, so every later
                    // branch works on the updated value.
                    specialMoveCmp.FailTimer -= Time.deltaTime;
                    specialMoveComponents.SetElement(entityIndex,specialMoveCmp);


                    specialMoveCmp = specialMoveComponents[entityIndex];
                    // The step is peeked before any dequeue, so the success branch applies the
                    // action group for the step that was just completed.
                    string currMoveAction = specialMoveCmp.MovesQueue.Peek();

                    // Timeout: the step is dropped, the delay becomes timeAnimationDelay, the
                    // timer is reset, and the HUD shows the failure and then the next icon if any.
                    if (specialMoveCmp.FailTimer < 0)
                    {
                        // Setting this makes the branch below clear the flag in the same call
                        // instead of reading input. A step that timed out therefore cannot also
                        // succeed on that frame.
                        specialMoveCmp.WaitForRelease = true;
                        specialMoveCmp.WaitDelay = specialMoveCmp.timeAnimationDelay;
                        specialMoveCmp.SetFailTimer();
                        specialMoveCmp.MovesQueue.Dequeue();
                        specialMoveComponents.SetElement(entityIndex, specialMoveCmp);
                        sessionHud.SpecialMoveUiProxy.TimeFail();

                        if (specialMoveCmp.MovesQueue.Count > 0)
                            sessionHud.SpecialMoveUiProxy.UpdateIcon(specialMoveCmp.MovesQueue.Peek());

                        SpecialMoveObject moveAction = specialMoveCmp.GetCurrentMoveObject();
                        ModHelper.ApplyModGroup(entityWorld, entityIndex, moveAction.TimeMoveSelfModsGroup);

                        // A holder index of 0 or more means this entity is held. The holder
                        // receives the target group, with this entity's index passed along.
                        if (holdComponents[entityIndex].HolderIndex >= 0)
                        {
                            int iHolderIndex = holdComponents[entityIndex].HolderIndex;
                            ModHelper.ApplyModGroup(entityWorld, iHolderIndex, moveAction.TimeMoveTargetModsGroup, entityIndex);

                        }

                    }

                    // The flag uses up one processed call without checking input. It is set on
                    // start and on timeout.
                    if (specialMoveCmp.WaitForRelease)
                    {
                        specialMoveCmp.WaitForRelease = false;
                        specialMoveComponents.SetElement(entityIndex, specialMoveCmp);
                    }
                    else if (CheckSuccessMove())
                    {
                        // Success: the delay becomes successAnimationDelay and the fail timer
                        // restarts for the next step.
                        specialMoveCmp.WaitDelay = specialMoveCmp.successAnimationDelay;
                        specialMoveCmp.SetFailTimer();
                        specialMoveCmp.MovesQueue.Dequeue();
                        specialMoveComponents.SetElement(entityIndex, specialMoveCmp);

                        // With steps left, the HUD shows the hit and the next icon; when none are
                        // left, the prompt is cleared.
                        if (specialMoveCmp.MovesQueue.Count > 0)
                        {
                            sessionHud.SpecialMoveUiProxy.SuccessHit();
                            sessionHud.SpecialMoveUiProxy.UpdateIcon(specialMoveCmp.MovesQueue.Peek());
                        }
                        else
                        {
                            sessionHud.SpecialMoveUiProxy.Clear();
                        }

                        SpecialMoveObject moveAction = specialMoveCmp.GetCurrentMoveObject();

                        //apply mods
                        ModHelper.ApplyModGroup(entityWorld, entityIndex, moveAction.SuccessMoveSelfModsGroup);
                        // Applies the group tied to the action name of the step just completed.
                        ModHelper.ApplyModGroup(entityWorld, entityIndex, moveAction.GetMoveActionModGroup(currMoveAction));
                        
                        if (holdComponents[entityIndex].HolderIndex >= 0)
                        {
                            int iHolderIndex = holdComponents[entityIndex].HolderIndex;
                            ModHelper.ApplyModGroup(entityWorld, iHolderIndex, moveAction.SuccessMoveTargetModsGroup, entityIndex);
                        }

                        //set registered hit to go (if needed)
                        if (!string.IsNullOrEmpty(moveAction.DropDotSuccessMove))
                        {
                            // Resets the time counter of the entity named by DropDotSuccessMove.
                            int iDotIndex = entityWorld.GetIndex(moveAction.DropDotSuccessMove);
                            AttackTimeComponent attackTimeCmp = attackTimeComponents[iDotIndex];
                            attackTimeCmp.TimeCounter = 0;
                            attackTimeComponents.SetElement(iDotIndex, attackTimeCmp);
                        }

                    }

                    //check if other player has died
                    if (holdComponents[entityIndex].HolderIndex >= 0)
                    {
                        // The holder's death empties the queue, so the finishing block below runs
                        // in this same call.
                        if (battlecomponents[holdComponents[entityIndex].HolderIndex].IsDead)
                        {
                            while (specialMoveCmp.MovesQueue.Count > 0)
                            {
                                specialMoveCmp.MovesQueue.Dequeue();
                            }
                           
                        }
                    }
                    //finish special move
                    if (specialMoveCmp.MovesQueue.Count <= 0)
                    {
                        
                        // Finishing runs whenever the queue is empty, whether the last step
                        // succeeded, timed out, or the holder died.
                        SpecialMoveObject moveAction = specialMoveCmp.GetCurrentMoveObject();

                        //apply mods
                        ModHelper.ApplyModGroup(entityWorld, entityIndex, moveAction.SuccessSelfModsGroup);

                        //apply success lookupmods
                        ApplySuccessLookupMods(entityIndex, moveAction);
                        
                        if (holdComponents[entityIndex].HolderIndex >= 0)
                        {
                            int iHolderIndex = holdComponents[entityIndex].HolderIndex;
                            ModHelper.ApplyModGroup(entityWorld, iHolderIndex, moveAction.SuccessTargetModsGroup, entityIndex);
                        }

                        //reset
                        specialMoveCmp.Clear();
                        specialMoveComponents.SetElement(entityIndex, specialMoveCmp);
                        // Releases the hold on the holder's side before the HUD prompt is cleared.
                        ClearHold(entityIndex);
                        sessionHud.SpecialMoveUiProxy.Clear();
                    }
                    
                }

               
 
            }
            else
            {
                int iFinishedIndex = modComponents[entityIndex].IsFinishedAndGetIndex("SpecialMove");
                int iInterruptedIndex = modComponents[entityIndex].IsInterruptedAndGetIndex("SpecialMove");

                if (iFinishedIndex >= 0 || iInterruptedIndex >= 0)
                {
                    ProcessFinished(entityIndex);
                }
            }
        }

        protected bool CheckSuccessMove()
        {
            // Any press of "ContextAttack" counts as success; the queued action name is not
            // compared.
            return InputManager.Instance.GetKeyboardButtonDown("ContextAttack");
        }

        protected Vector3 GetPosition(int entityIndex)
        {
            // Places the HUD prompt: without a socket name, the entity position is raised by
            // contextLabelOffset, or by 2.65 when that offset is 0 or less.
            Vector3 position = goComponents[entityIndex].transform.position;

            if (string.IsNullOrEmpty(contextSocketComponents[entityIndex].socketName))
            {
                float fCtxOffset = controllerComponents[entityIndex].contextLabelOffset;
                position += Vector3.up * (fCtxOffset > 0 ? fCtxOffset : 2.65f);
            }
            else
            {
                if (null != contextSocketComponents[entityIndex].SocketTransform)
                {
                    // If the socket transform is not set, the entity position is used; the socket
                    // Offset is added in both cases.
                    position = contextSocketComponents[entityIndex].SocketTransform.position;
                }
                position += contextSocketComponents[entityIndex].Offset;
            }

            return position;
        }

        protected void ClearHold(int entityIndex)
        {
            // Only a held entity has a holder to release.
            if (holdComponents[entityIndex].HolderIndex < 0)
            {
                return;
            }

            int iHolderIndex = holdComponents[entityIndex].HolderIndex;
            // Reads the holder's own HoldComponent, not this entity's.
            HoldComponent holedcmp = holdComponents[iHolderIndex];
            if (holedcmp.IsActive())
            {
                // Only an active hold has its timer zeroed, but the component is written back in
                // both cases.
                holedcmp.Timer = 0;
            }
            holdComponents.SetElement(iHolderIndex, holedcmp);
        }

        protected void ApplySuccessLookupMods(int entityIndex, SpecialMoveObject moveAction)
        {
            // With no lookup table, no entity outside this one and its holder is affected.
            if (moveAction.SuccessLookupModGroup == null)
            {
                return;
            }

            // Each key is an entity name and each value a mod group name.
            foreach (KeyValuePair<string, string> kvp in moveAction.SuccessLookupModGroup)
            {
                int iLookupIndex = entityWorld.GetIndex(kvp.Key);
                // Names that do not resolve to an entity are skipped.
                if (iLookupIndex < 0)
                {
                    continue;
                }

                // The mod group is taken from this entity's inventory but applied to the looked-up
                // entity.
                IMod[] iModList = modInventoryComponents[entityIndex].GetGroup(kvp.Value);
                ModHelper.ApplyModList(entityWorld, iLookupIndex, iModList);

                if (moveAction.LookupDisableAttack)
                {
                    // When LookupDisableAttack is set, the target's attack collision and attack
                    // are both turned off.
                    AttackCollisionComponent attackCollisionCmp = attackCollisionComponents[iLookupIndex];
                    attackCollisionCmp.IsEnabled = false;
                    attackCollisionComponents.SetElement(iLookupIndex, attackCollisionCmp);

                    AttackComponent attackCmp = attackComponents[iLookupIndex];
                    attackCmp.IsDisabled = true;
                    attackComponents.SetElement(iLookupIndex, attackCmp);
                }

            }
        }

        protected void ProcessStarted(int entityIndex, int activeModIndex)
        {
            SpecialMoveComponent specialMoveCmp = specialMoveComponents[entityIndex];
            // The move key comes from the active modifier's config value and is stored before the
            // queue and fail timer are built.
            specialMoveCmp.CurrentSpecialMoveKey = modComponents[entityIndex].CurrentModifiers.InnerList[activeModIndex].mod.GetConfigValue();
            specialMoveCmp.SetMoveQueue();
            specialMoveCmp.SetFailTimer();
            // This makes the first processed call skip the input check.
            specialMoveCmp.WaitForRelease = true;

            SessionHUDManager sessionHud = ShaqFuGame.Instance.SessionHud;
            // The prompt is shown at the position GetPosition computes, with the icon for the
            // first queued action.
            sessionHud.SpecialMoveUiProxy.Show(GetPosition(entityIndex));

            sessionHud.SpecialMoveUiProxy.UpdateIcon(specialMoveCmp.MovesQueue.Peek());
            specialMoveComponents.SetElement(entityIndex, specialMoveCmp);
        }

        /// <summary>
        /// Runs while the mod is reported finished or interrupted, clearing the component and the
        /// HUD prompt.
        /// </summary>
        protected void ProcessFinished(int entityIndex)
        {
            SpecialMoveComponent specialMoveCmp = specialMoveComponents[entityIndex];
            specialMoveCmp.Clear();
            specialMoveComponents.SetElement(entityIndex, specialMoveCmp);

            SessionHUDManager sessionHud = ShaqFuGame.Instance.SessionHud;
            sessionHud.SpecialMoveUiProxy.Clear();
        }
    }
}
