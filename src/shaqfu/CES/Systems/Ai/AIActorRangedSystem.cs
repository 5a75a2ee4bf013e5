/*
 * Runs ranged AI actors each tick by calling ProcessEntity for each live entity the system is
 * interested in. Each call turns the actor toward the player, pulls it back into camera bounds,
 * updates timers, attacks from its slot or closer, and then either moves to a slot or idles. A
 * special attack fires once received kicks reach a threshold, or when the player comes within the
 * activation distance and attacks are not blocked. A teleport event from the animator shifts the
 * actor horizontally relative to the camera. Component maps are cached in Begin, and changed
 * components are written back with SetElement.
 */
using System;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.DRAROLOR.Utils.System;
using com.lordazo.shaqfu.CES;
using com.lordazo.shaqfu.CES.Systems;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Ai;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.Managers;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace com.lordazo.shaqfu.CES.Systems.Ai
{
    public class AIActorRangedSystem : AIActorSystem
    {
        /// <summary>
        /// Animator event name that ProcessEntity checks for and clears before moving the actor.
        /// </summary>
        private static string EVENT_TELEPORT = "Teleport";

        protected EventedList<AIActorRangedComponent> aiRangedComponents;
        protected EventedList<ModComponent> kp;
        protected EventedList<GameObjectComponent> ks;

        public AIActorRangedSystem(params Type[] types) : base(types)
        {
        }

        /// <summary>
        /// By default an entity needs both an AIComponent and an AIActorRangedComponent.
        /// </summary>
        public AIActorRangedSystem() : base(new Type[]
                                            {typeof(AIComponent), typeof(AIActorRangedComponent)})
        {
        }

        protected override void Begin()
        {
            base.Begin();
            // ProcessEntity indexes these maps directly by entity index, so Begin must run before
            // any processing.
            aiRangedComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AIActorRangedComponent>();
            kp = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            ks = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
        }

        public override void ProcessEntity(int entityIndex)
        {
            RotateToPlayer(entityIndex);

            // A CameraBoundOffset of -1 turns off the bounds check; while the actor is being moved
            // back into bounds, the rest of the tick is skipped.
            if (aiHelperComponents[entityIndex].CameraBoundOffset != -1f && MoveIntoCameraBounds(entityIndex))
                return;


            UpdateTimers(entityIndex);

            if (IsInSlotOrCloser(entityIndex))
            {
                // The normal attack runs only when the actor can attack and no special action took
                // the turn.
                if (CanAttack(entityIndex, 1, true) && !DoSpecialActions(entityIndex, 1))
                {
                    Attack(entityIndex, 1, false);
                }
            }

            if (NeedMoveToSlot(entityIndex))
                MoveToSlot(entityIndex);
            else
            {
                IdleMove(entityIndex);
            }

            BattleStatsComponent stats = battleStatsComponents[entityIndex];
            // A kickCount of 0 turns off the kick trigger, and an activationDistance of 0 turns
            // off the distance trigger; for example, with kickCount 3 the third received kick
            // triggers.
            if ((aiRangedComponents[entityIndex].kickCount > 0 && stats.ReceivedKicksCount >=
                 aiRangedComponents[entityIndex].kickCount) ||
                (aiRangedComponents[entityIndex].activationDistance > 0f &&
                 (GetDirectionToPlayer(entityIndex, false).magnitude < aiRangedComponents[entityIndex].activationDistance && 
                 ModHelper.IsAttackBlocked(kp[entityIndex], null) == false)))
            {
                // Only actors with a teleport distance set react; the kick count is reset even
                // when NoSpecAttack or Knockdown suppresses the attack.
                if (aiRangedComponents[entityIndex].distance > 0f || aiRangedComponents[entityIndex].ShortDistance > 0f)
                {
                    if (!kp[entityIndex].IsActive("NoSpecAttack") && !kp[entityIndex].IsActive("Knockdown"))
                    {
                        // Active mods are cleared before the special attack starts.
                        kp[entityIndex].Clear();
                        Attack(entityIndex, "attackSpec");
                    }

                    stats.ReceivedKicksCount = 0;
                    battleStatsComponents.SetElement(entityIndex, stats);
                }
            }

            var animatorProxyBehaviour = ks[entityIndex].animatorProxyBehaviour;
            if (animatorProxyBehaviour != null && animatorProxyBehaviour.HasEvent(EVENT_TELEPORT))
            {
                animatorProxyBehaviour.DelayedClearEvent(EVENT_TELEPORT);

                SessionCameraManager camera = ShaqFuGame.Instance.SessionCamera;
                Vector3 position = ks[entityIndex].transform.position;
                // Math.Sign(camera x minus actor x) picks the side: an actor at x 2 with the
                // camera at 10 lands at 10 plus distance, across the camera; equal positions land
                // on the camera centre.
                if (aiRangedComponents[entityIndex].distance > 0f)
                {
                    position.x = camera.cameraPosition.x;
                    position.x += Math.Sign(camera.cameraPosition.x - ks[entityIndex].transform.position.x) *
                                  aiRangedComponents[entityIndex].distance;
                }
                else
                {
                    AIActorRangedComponent aiRangedComponent = aiRangedComponents[entityIndex];
                    // The actor jumps toward the camera by ShortDistance, which shrinks by
                    // shortDistanceStep each time; 6 with step 2 gives jumps of 6, 4 and 2, after
                    // which the trigger at the check above stops if distance is 0.
                    position.x += Math.Sign(camera.cameraPosition.x - ks[entityIndex].transform.position.x) *
                                  aiRangedComponent.ShortDistance;
                    aiRangedComponent.ShortDistance -= aiRangedComponent.shortDistanceStep;
                    aiRangedComponents.SetElement(entityIndex, aiRangedComponent);
                }

                // Only x changes; y and z keep the actor's current values.
                ks[entityIndex].transform.position = position;
            }

        }

        public override void DeactivateEntity(int entityIndex)
        {
            base.DeactivateEntity(entityIndex);

            AIActorRangedComponent component = aiRangedComponents[entityIndex];
            component.IsBusy = false;
            // Clearing IsBusy and restoring defaults lets a reused entity index start fresh.
            component.ApplyDefault(entityIndex);
            aiRangedComponents.SetElement(entityIndex, component);
        }

        public override void ProcessEntities(int entitiesCount)
        {
            // Without a player, no entity is processed this tick.
            if (!CanFindPlayer()) return;

            // A null cutscene flag counts as no cutscene.
            if (ZoneManager.Instance.IsCutsceneActive != null && ZoneManager.Instance.IsCutsceneActive.Value)
                return;

            {
                // Iterates the zone's live indexes rather than entitiesCount; Total limits how
                // much of InnerList is read.
                com.lordazo.shaqfu.Utils.Collections.ReuseList<int> list = ZoneManager.Instance.LiveIndexes;
                for (int i = 0; i < list.Total; i++)
                {
                    if (Interests(list.InnerList[i]))
                        ProcessEntity(list.InnerList[i]);
                }
            }

        }


    }
}
