/*
 * Drives ground combat for AI entities that carry an AIActorAttackComponent. It visits only
 * ZoneManager's live indexes, and only while the player can be found and no cutscene is running.
 * Each entity turns to face the player and may be pulled back inside the camera bounds. While
 * airborne it only steers its jump kick. On the ground it tries a health attack, then a check
 * action, then paid special actions, then regular attack orders in priority order. After that come
 * the special-kick counter, movement toward a slot or idle movement, and finally a jump order
 * triggered by a kick threshold.
 */
using com.lordazo.DRAROLOR.CES;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Ai;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.CES.Helpers;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Utils.Collections;
using System;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems.Ai
{
    /// <summary>
    /// Most of the helpers and shared lists used here come from the AIActorSystem base; this class
    /// adds only the attack component list and the GameObject list.
    /// </summary>
    public class AIActorAttackSystem : AIActorSystem
    {
        protected EventedList<AIActorAttackComponent> aiAttackComponents;
        protected EventedList<GameObjectComponent> goComponents;

        /// <summary>
        /// The parameterless constructor requires both AIComponent and AIActorAttackComponent; the
        /// other lets subclasses pass their own types.
        /// </summary>
        public AIActorAttackSystem(params Type[] types) : base(types) { }
        public AIActorAttackSystem() : base(typeof(AIComponent), typeof(AIActorAttackComponent)) { }

        protected override void Begin()
        {
            base.Begin();
            aiAttackComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AIActorAttackComponent>();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
        }

        public override void ProcessEntity(int entityIndex)
        {
            RotateToPlayer(entityIndex);
            //Keep the attacker inside the camera bounds.
            if (aiHelperComponents[entityIndex].CameraBoundOffset != -1)
            {
                // If the entity had to move back into view, it does nothing else this frame.
                if (MoveIntoCameraBounds(entityIndex))
                {
                    return;
                }
            }

            var characterController = characterComponents[entityIndex];
            // The jump order is cleared every frame and only set again by the kick-threshold check
            // at the end.
            characterController.IsJumpOrder = false;
            characterComponents.SetElement(entityIndex, characterController);

            var attackComponent = aiAttackComponents[entityIndex];

            //Make jump kick.
            if (!characterComponents[entityIndex].IsGrounded)
            {
                characterController = characterComponents[entityIndex];
                var session = ShaqFuGame.Instance.SessionCamera;
                // Airborne jump-kickers steer horizontally toward the camera's x. For example,
                // camera x 10 and actor x 4 give a sign of +1, so they move right. Others keep
                // their facing direction's sign with the size of the player direction's x
                // component, and its z component.
                if (0 < attackComponent.jumpKickCount)
                {
                    characterController.MoveDirection = Vector3.right * Mathf.Sign(session.cameraPosition.x - goComponents[entityIndex].transform.position.x);
                }
                else
                {
                    var dir = GetDirectionToPlayer(entityIndex, false).normalized;
                    characterController.MoveDirection = new Vector3(Mathf.Sign(goComponents[entityIndex].transform.forward.x) * Mathf.Abs(dir.x), 0f, dir.z);
                }
                characterComponents.SetElement(entityIndex, characterController);
                CheckGroundAndKill(entityIndex);
                return;
            }

            //ASSERT: On Ground.
            UpdateTimers(entityIndex);

            // A successful health attack ends the frame before any other attack is considered.
            if (DoHealthAttack(entityIndex)) { return; }

            var isMadeAttack = false;

            //Actor Specifications first. If checkSlot is true. Use it else break. for normal attack processing.
            var checkAction = GetCheckSpecialAction(entityIndex);
            // The check action is the first choice, used only when no "Attack" mod is running. It
            // uses attack order 0 for the timer and line checks, and its flags can skip either
            // check.
            if (null != checkAction)
            {
                if (!modComponents[entityIndex].IsActive("Attack"))
                {
                    var action = checkAction.Value;
                    if (action.IgnoreTimer || CanAttackByTimer(entityIndex, 0))
                    {
                        if (action.AnyPoint || InLineOfAttack(entityIndex, 0))
                        {
                            DoAction(entityIndex, checkAction.Value, 0);
                            isMadeAttack = true;
                        }
                    }
                }
            }

            //Process special actions.
            var specialActions = GetSpecialActions(entityIndex);
            if (null != specialActions)
            {
                // specialActions runs parallel to actionsGroup["specialOrder"], and this loop runs
                // even when the check action already fired. The first enabled order that passes
                // its checks and can pay its resources fires, taken from the entity's mana pool
                // when ResourcePool is "entity" and from the global pool otherwise. An order that
                // cannot pay is skipped and the next one is tried.
                for (var i = 0; i < specialActions.Length; i++)
                {
                    var specialOrder = aiHelperComponents[entityIndex].actionsGroup["specialOrder"][i];
                    if (specialActions[i])
                    {
                        if (specialOrder.IgnoreTimer || CanAttackByTimer(entityIndex, 0))
                        {
                            if (specialOrder.AnyPoint || InLineOfAttack(entityIndex, 0))
                            {
                                var resources = specialOrder.GetParsedResources();
                                if (specialOrder.ResourcePool == "entity")
                                {
                                    if (modComponents[entityIndex].manaPool == null) continue;
                                    if (!modComponents[entityIndex].GetManaPool().HasResources(resources)) continue;
                                    modComponents[entityIndex].GetManaPool().ChangeResources(resources, true);
                                    DoAction(entityIndex, specialOrder);
                                    isMadeAttack = true;
                                    break;
                                }
                                else
                                {
                                    if (!ZoneManager.Instance.GlobalMana.HasResources(resources)) continue;
                                    ZoneManager.Instance.GlobalMana.ChangeResources(resources, true);
                                    DoAction(entityIndex, specialOrder);
                                    isMadeAttack = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            //Process Subtypes.
            //ASSERT: Not Special Action. Check Each Attack Order and perform by it priority.
            if (!isMadeAttack)
            {
                // Regular attack orders are tried by index. The first one for which CanAttack is
                // true stops the loop, whether or not Attack succeeds, and may release the slot
                // afterwards.
                var total = GetAttackCount(entityIndex);
                for (var i = 0; i < total; i++)
                {
                    var canAttack = CanAttack(entityIndex, i);
                    if (canAttack)
                    {
                        if (Attack(entityIndex, i))
                        {
                            isMadeAttack = true;
                        }
                        if (NeedReleaseSlot(entityIndex, i))
                        {
                            DoReleaseSlot(entityIndex);
                        }
                        break;
                    }
                }
            }

            var enemystat = battleStatsComponents[entityIndex];
            // Once received kicks reach specKickCount, an active "Attack" mod is cancelled first.
            // The count is not reset then, so the next frame performs "attackSpec" and resets it.
            // For example, with a threshold of 3 this takes two frames after the third kick.
            if (0 < attackComponent.specKickCount && enemystat.ReceivedKicksCount >= attackComponent.specKickCount)
            {
                if (modComponents[entityIndex].IsActive("Attack"))
                {
                    var mod1 = modComponents[entityIndex];
                    mod1.RemoveModifier("Attack", true);
                    modComponents.SetElement(entityIndex, mod1);
                }
                else
                {
                    Attack(entityIndex, "attackSpec");
                    enemystat.ReceivedKicksCount = 0;
                    battleStatsComponents.SetElement(entityIndex, enemystat);
                }
            }
            // Movement is skipped entirely while the battle input order is "jump".
            if (battleComponents[entityIndex].InputAttackOrder != "jump")
            {
                if (!ModHelper.IsMoveBlocked(modComponents[entityIndex]) && !ModHelper.IsGlobalMoveBlocked(entityWorld))
                {

                    var needMoveToSlot = NeedMoveToSlot(entityIndex);
                    if (needMoveToSlot)
                    {
                        MoveToSlot(entityIndex);
                    }
                    else
                    {
                        IdleMove(entityIndex);
                    }
                }
                else
                {
                    // When movement is blocked, only a "MoveToPlayer" mod still steers.
                    // "CanBackMove" allows the full direction to the player, while other types
                    // keep the facing sign so the actor does not turn around.
                    if (modComponents[entityIndex].IsActive("MoveToPlayer"))
                    {
                        var ind = modComponents[entityIndex].IsActiveAndGetIndex("MoveToPlayer");
                        var dir = GetDirectionToPlayer(entityIndex, true).normalized;
                        var model = characterComponents[entityIndex];
                        if (modComponents[entityIndex].CurrentModifiers.InnerList[ind].mod.ModType == "CanBackMove")
                        {
                            model.MoveDirection = dir;
                        }
                        else
                        {
                            model.MoveDirection = new Vector3(Mathf.Sign(goComponents[entityIndex].transform.forward.x) * Mathf.Abs(dir.x), 0f, dir.z);
                        }
                        characterComponents.SetElement(entityIndex, model);
                    }
                }
            }
            //ASSERT: Jump Order.
            if (0 < attackComponent.jumpKickCount && enemystat.ReceivedKicksCount >= attackComponent.jumpKickCount)
            {
                // The jump order needs no Context-type mod and no Stun. Kicks are reset either
                // way, but the jump, which clears all mods, only happens when the actor is farther
                // than distance from the camera's x.
                if ((!modComponents[entityIndex].IsActiveByType("Context")) && (!modComponents[entityIndex].IsActive("Stun")))
                {
                    enemystat.ReceivedKicksCount = 0;
                    battleStatsComponents.SetElement(entityIndex, enemystat);
                    var session = ShaqFuGame.Instance.SessionCamera;
                    if (Math.Abs(session.cameraPosition.x - goComponents[entityIndex].transform.position.x) > attackComponent.distance)
                    {
                        characterController = characterComponents[entityIndex];
                        characterController.IsJumpOrder = true;
                        characterComponents.SetElement(entityIndex, characterController);
                        modComponents[entityIndex].Clear();
                    }
                }
            }
        }

        /// <summary>
        /// entitiesCount is not used: the loop walks ZoneManager's live indexes and keeps only
        /// those this system is interested in.
        /// </summary>
        public override void ProcessEntities(int entitiesCount)
        {
            if (!CanFindPlayer()) { return; }
            if (ZoneManager.Instance.IsCutsceneActive.HasValue)
            {
                if (ZoneManager.Instance.IsCutsceneActive.Value)
                {
                    return;
                }
            }
            var total = ZoneManager.Instance.LiveIndexes;
            for (var i = 0; i < total.Total; i++)
            {
                if (Interests(total.InnerList[i]))
                {
                    ProcessEntity(total.InnerList[i]);
                }
            }
        }
    }
}
