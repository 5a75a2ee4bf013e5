/*
 * Runs a multi-phase AI for entities with an AIBieberComponent. Each frame the entity turns to the
 * player and advances its attack timers. SwitchState then reads the "BulletHell", "DanceCutscene"
 * and "DanceMove" modifiers to set currentState, and ProcessEntity runs the phase that state
 * names. The simple phase follows the player vertically and uses the regular attacks. The
 * bullet-hell phase walks a cycle of move patterns between z lines and fires "specialOrder"
 * actions. The dance phase writes inputs to the DanceComponent, with a rising chance of a
 * deliberate wrong move. Components are read, changed and written back with SetElement so later
 * reads see the change.
 */
using System;
using System.Linq;

using com.lordazo.DRAROLOR.CES;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.Utils;
using com.lordazo.DRAROLOR.Utils.Collections;

using com.lordazo.shaqfu.CES.Helpers;
using com.lordazo.shaqfu.Managers;
using UnityEngine;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Ai;
using com.lordazo.shaqfu.CES.Components.Mods;

namespace com.lordazo.shaqfu.CES.Systems.Ai
{
    public class AIBieberSystem : AIActorAttackSystem
    {
        protected EventedList<AIBieberComponent> aiBieberComponents;
        protected EventedList<DanceComponent> danceComponents;
        protected EventedList<GameObjectComponent> vtGoComponents;
        protected EventedList<ModComponent> modComponents;

        public AIBieberSystem(params Type[] types)
            : base(types)
        {
        }

        public AIBieberSystem()
            : base(typeof(AIComponent), typeof(AIBieberComponent))
        {
        }

        protected override void Begin()
        {
            base.Begin();
            aiBieberComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AIBieberComponent>();
            danceComponents = entityWorld.ComponentsManager.GetComponentsMapByType<DanceComponent>();
            vtGoComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
        }


        public override void ProcessEntity(int entityIndex)
        {
            AIBieberComponent aiComponent = aiBieberComponents[entityIndex];

            // SwitchState runs after the timers update and before the switch, so a phase change
            // caused by a modifier takes effect in the same frame.
            RotateToPlayer(entityIndex);
            UpdateTimers(entityIndex);
            SwitchState(entityIndex);

            // DanceCutscene has an empty handler, so in that state the entity only turns and
            // updates its timers.
            switch (aiBieberComponents[entityIndex].currentState)
            {
                case AIBieberState.SimplePhase:
                    RunSimplePhase(entityIndex);
                    break;
                case AIBieberState.BulletHellPhase:
                    RunBulletHellPhase(entityIndex);
                    break;
                case AIBieberState.DancePhase:
                    RunDancePhase(entityIndex);
                    break;
                case AIBieberState.DanceCutscene:
                    RunDanceCutscenePhase(entityIndex);
                    break;
            }
        }

        private void ActivateCutscene(int entityIndex)
        {
            BattleHelper.StartCutscene(entityWorld, aiBieberComponents[entityIndex].cutscene, true);
        }

        /// <summary>
        /// The checks run in a fixed order, and each may overwrite currentState, so the later check
        /// wins when several hold at once. A started DanceMove beats DanceCutscene, which beats
        /// BulletHell. A phase is entered only once its modifier reports IsStarted, not merely when
        /// it is active. When BulletHell or DanceMove finishes or is interrupted, the entity
        /// returns to SimplePhase and that phase's data is reset.
        /// </summary>
        private void SwitchState(int entityIndex)
        {
            int bulletHellStartIndex = modComponents[entityIndex].IsActiveAndGetIndex("BulletHell");
            int bulletHellFinishIndex = modComponents[entityIndex].IsFinishedAndGetIndex("BulletHell");
            int bulletHellInterruptIndex = modComponents[entityIndex].IsInterruptedAndGetIndex("BulletHell");
            // The finished or interrupted branch runs only when no active BulletHell modifier is
            // found.
            if (bulletHellStartIndex >= 0)
            {
                if (modComponents[entityIndex].CurrentModifiers.InnerList[bulletHellStartIndex].IsStarted())
                {
                    AIBieberComponent aiBieberSystemComponent = aiBieberComponents[entityIndex];
                    aiBieberSystemComponent.currentState = AIBieberState.BulletHellPhase;
                    aiBieberComponents.SetElement(entityIndex, aiBieberSystemComponent);
                    //reset timers
                    AIBattleHelperComponent aiBattleHelperComponent = aiHelperComponents[entityIndex];
                    aiBattleHelperComponent.AttackTimers[0] = 0f;
                    aiBattleHelperComponent.AttackTimers[1] = 0f;
                    aiHelperComponents.SetElement(entityIndex, aiBattleHelperComponent);
                    ModComponent modComponent = modComponents[entityIndex];
                    modComponent.RemoveModifier("Attack", true);
                    modComponents.SetElement(entityIndex, modComponent);
                }
            }
            else if (bulletHellFinishIndex >= 0 || bulletHellInterruptIndex >= 0)
            {
                AIBieberComponent aiBieberSystemComponent = aiBieberComponents[entityIndex];
                aiBieberSystemComponent.currentState = AIBieberState.SimplePhase;
                aiBieberSystemComponent.ResetBulletHellPhase();
                aiBieberComponents.SetElement(entityIndex, aiBieberSystemComponent);
            }

			// look for dance cutscene for phase2
			int danceCutSceneIndex = modComponents[entityIndex].IsActiveAndGetIndex("DanceCutscene");
            if (danceCutSceneIndex >= 0)
            {
                // A DanceCutscene that is active but not yet started leaves the state unchanged.
                if (modComponents[entityIndex].CurrentModifiers.InnerList[danceCutSceneIndex].IsStarted())
                {
                    AIBieberComponent aiBieberSystemComponent = aiBieberComponents[entityIndex];
                    aiBieberSystemComponent.currentState = AIBieberState.DanceCutscene;
                    aiBieberComponents.SetElement(entityIndex, aiBieberSystemComponent);
					ActivateCutscene(entityIndex);
                }
            }
						
            int danceOrderStartIndex = modComponents[entityIndex].IsActiveAndGetIndex("DanceMove");
            int danceOrderFinishIndex = modComponents[entityIndex].IsFinishedAndGetIndex("DanceMove");
            int danceOrderInterruptIndex = modComponents[entityIndex].IsInterruptedAndGetIndex("DanceMove");
            if (danceOrderStartIndex >= 0)
            {
                if (modComponents[entityIndex].CurrentModifiers.InnerList[danceOrderStartIndex].IsStarted())
                {
                    AIBieberComponent aiBieberSystemComponent = aiBieberComponents[entityIndex];
					aiBieberSystemComponent.currentState = AIBieberState.DancePhase;
					aiBieberComponents.SetElement(entityIndex, aiBieberSystemComponent);
                }
            }
            else if (danceOrderFinishIndex >= 0 || danceOrderInterruptIndex >= 0)
            {
                AIBieberComponent aiBieberSystemComponent = aiBieberComponents[entityIndex];
				aiBieberSystemComponent.ResetDancePhase();
                aiBieberSystemComponent.currentState = AIBieberState.SimplePhase;
                aiBieberComponents.SetElement(entityIndex, aiBieberSystemComponent);
            }
        }

        /// <summary>
        /// Left empty: during the dance cutscene, nothing runs beyond the turning and timer updates
        /// in ProcessEntity.
        /// </summary>
        private void RunDanceCutscenePhase(int entityIndex)
        {	
        }
		
        private void RunSimplePhase(int entityIndex)
		{
			// do not do another attack if health attack executed already
			if(DoHealthAttack(entityIndex)) return;
		
			// Movement comes before the attack loop. Attack is called with false here, where
			// AIAttackSystem passes true.
			MoveToPlayerVer(entityIndex);
			int attackCount = GetAttackCount(entityIndex);
			for (int i = 0; i < attackCount; ++i)
			{
				if (!CanAttackByTimer(entityIndex, i)) continue;
				if (Attack(entityIndex, i, false))
					break;
			}
        }

        /// <summary>
        /// Works on a local copy taken at the start. CurrentAttackDelay counts down to gate the
        /// special actions. CurrentDelay is the pause after a move ends, during which action slot 1
        /// is used instead of slot 0. Example: with CurrentDelay 0.5 and a 0.02 s frame, slot 1 is
        /// picked, the delay drops to 0.48, and the method returns without moving. Once the delay
        /// is 0 or less, the entity heads for its pattern's line again.
        /// </summary>
        private void RunBulletHellPhase(int entityIndex)
        {
            AIBieberComponent aiBieberSystemComponent = aiBieberComponents[entityIndex];

            // A blocked move freezes the whole phase, including both delay countdowns.
            if (ModHelper.IsMoveBlocked(modComponents[entityIndex], false))
            {
                return;
            }

            if (aiBieberSystemComponent.CurrentAttackDelay > 0)
            {
                aiBieberSystemComponent.CurrentAttackDelay -= Time.deltaTime;
                aiBieberComponents.SetElement(entityIndex, aiBieberSystemComponent);
            }

            // A null result skips the special actions. Otherwise the flag at the chosen index must
            // be true for that entry to run.
            bool[] actions = GetSpecialActions(entityIndex);

            if (actions != null && aiBieberSystemComponent.CurrentAttackDelay <= 0)
            {
                int index = aiBieberSystemComponent.CurrentDelay > 0 ? 1 : 0;
                // The "specialOrder" group needs at least two entries: index 1 is used while
                // pausing and index 0 while moving.
                AIAttackOrderObject actionData = aiHelperComponents[entityIndex].actionsGroup["specialOrder"][index];
                if (actions[index] && (actionData.IgnoreTimer || CanAttackByTimer(entityIndex, index)))
                    DoAction(entityIndex, actionData, index);
            }

            // in case something above modified the blocker/delays
            if (aiBieberSystemComponent.CurrentDelay > 0)
            {
                aiBieberSystemComponent.CurrentDelay -= Time.deltaTime;
                aiBieberComponents.SetElement(entityIndex, aiBieberSystemComponent);
                return;
            }


            // GetNextMovePattern writes to the stored component, so the local copy is reloaded
            // right after the call.
            if (aiBieberSystemComponent.CurrentMovePattern == null)
            {
                GetNextMovePattern(entityIndex);
                aiBieberSystemComponent = aiBieberComponents[entityIndex];
            }

            // Only z changes. The target keeps the entity's current x and y and takes the center
            // of the pattern's line, out of totalLines spread between zStart and zEnd.
            float targetZ = GridHelper.GetLineCenter(
			                aiBieberSystemComponent.CurrentMovePattern.LineIndex, aiBieberSystemComponent.totalLines,
                            aiBieberSystemComponent.zStart, aiBieberSystemComponent.zEnd);

            Vector3 targetPos = vtGoComponents[entityIndex].transform.position;
            targetPos.z = targetZ;

            // When MoveToPoint returns false, the pattern's Delay and AttackDelay are loaded and
            // the pattern is cleared, so the next pattern is fetched after the pause.
            if (!MoveToPoint(entityIndex, targetPos))
            {
                aiBieberSystemComponent.CurrentDelay = aiBieberSystemComponent.CurrentMovePattern.Delay;
                aiBieberSystemComponent.CurrentAttackDelay = aiBieberSystemComponent.CurrentMovePattern.AttackDelay;
                aiBieberSystemComponent.CurrentMovePattern = null;
                aiBieberComponents.SetElement(entityIndex, aiBieberSystemComponent);
            }
        }

        /// <summary>
        /// If no list is held, it takes the current list from the PatternMovesList cycle, then the
        /// current pattern from that list. A null pattern marks the list as used up. The list's
        /// index is reset, the list is dropped, and the method calls itself to take the next list
        /// from the cycle. The result stays in the stored component rather than being returned.
        /// </summary>
        private void GetNextMovePattern(int entityIndex)
        {
            AIBieberComponent aiBieberSystemComponent = aiBieberComponents[entityIndex];

            if (aiBieberSystemComponent.CurrentMovePatternList == null)
            {
                aiBieberSystemComponent.CurrentMovePatternList = aiBieberSystemComponent.PatternMovesList.GetCurrentItemCycle();
            }
            if (aiBieberSystemComponent.CurrentMovePattern == null)
            {
                aiBieberSystemComponent.CurrentMovePattern = aiBieberSystemComponent.CurrentMovePatternList.GetCurrentItem();
                if (aiBieberSystemComponent.CurrentMovePattern == null)
                {
                    aiBieberSystemComponent.CurrentMovePatternList.ResetIndex();
                    aiBieberSystemComponent.CurrentMovePatternList = null;
                    aiBieberComponents.SetElement(entityIndex, aiBieberSystemComponent);
                    GetNextMovePattern(entityIndex);
                    return;
                }
            }
            aiBieberComponents.SetElement(entityIndex, aiBieberSystemComponent);
        }

        /// <summary>
        /// Looks at the next queued dance action without removing it. When the dance clock is
        /// inside the action's normal or perfect gap, it writes an input to
        /// DanceComponent.InputOrder: the action's own input, or "wrong" when a roll succeeds.
        /// </summary>
        private void RunDancePhase(int entityIndex)
        {
            DanceComponent danceComponent = danceComponents[entityIndex];
            if (danceComponent.DanceActionQueue == null)
                return;

            if (danceComponent.DanceActionQueue.Count <= 0)
                return;

            DanceAction currentDanceAction = danceComponent.DanceActionQueue.Peek();
            

            // make the last moves correct order
            if (danceComponent.DanceActionQueue.Count <= 2)
            {
                AIBieberComponent aiBieberSystemComponent = aiBieberComponents[entityIndex];
                aiBieberSystemComponent.CurrentWrongChance = 0f;
                aiBieberComponents.SetElement(entityIndex, aiBieberSystemComponent);
            }

            bool acceptableMove = DanceHelper.CheckGap(danceComponent.CurrentTime, danceComponent.normalGap, currentDanceAction) ||
                                  DanceHelper.CheckGap(danceComponent.CurrentTime, danceComponent.perfectGap, currentDanceAction);
            if (acceptableMove)
            {
                string inputOrder = currentDanceAction.InputOrder;
                // A wrong input is possible only while health stays above danceWrongHpThreshold
                // and fewer than danceWrongCount mistakes have been made.
                bool allowHearts = healthComponents[entityIndex].health > aiBieberComponents[entityIndex].danceWrongHpThreshold;
                
                if (allowHearts)
                {
                    if (aiBieberComponents[entityIndex].TotalWrongCount < aiBieberComponents[entityIndex].danceWrongCount)
                    {
                        // The roll from 0 to 100 is compared with CurrentWrongChance as a
                        // percentage. A hit resets the chance to danceWrongChanceInitial and
                        // counts the mistake. A miss raises the chance by danceWrongChanceDelta:
                        // with initial 10 and delta 15, three misses give 25, 40, 55, and a hit
                        // returns it to 10.
                        float random = UnityEngine.Random.Range(0, 100f);
                        if (random <= aiBieberComponents[entityIndex].CurrentWrongChance)
                        {

                            AIBieberComponent aiBieberSystemComponent = aiBieberComponents[entityIndex];
                            aiBieberSystemComponent.CurrentWrongChance = aiBieberSystemComponent.danceWrongChanceInitial;
                            aiBieberSystemComponent.TotalWrongCount++;
                            aiBieberComponents.SetElement(entityIndex, aiBieberSystemComponent);
                            inputOrder = "wrong";
                        }
                        else
                        {
                            AIBieberComponent aiBieberSystemComponent = aiBieberComponents[entityIndex];
                            aiBieberSystemComponent.CurrentWrongChance += aiBieberSystemComponent.danceWrongChanceDelta;
                            aiBieberComponents.SetElement(entityIndex, aiBieberSystemComponent);
                        }
                    }
                }
                // The input is written, with a fresh roll, on every frame the action stays inside
                // its gap.
                danceComponent.InputOrder = inputOrder;
                danceComponents.SetElement(entityIndex, danceComponent);
            }
        }


        public override void DeactivateEntity(int entityIndex)
        {
            base.DeactivateEntity(entityIndex);
            AIBieberComponent aiComponent = aiBieberComponents[entityIndex];
            // Runs after the base cleanup, so the entity is left not busy.
            aiComponent.IsBusy = false;
            aiBieberComponents.SetElement(entityIndex, aiComponent);
        }


        // ON EACH FRAME
        public override void ProcessEntities(int entitiesCount)
        {
				
			if(!CanFindPlayer()) return;
			if(ZoneManager.Instance.IsCutsceneActive != null) {
			   if((bool)ZoneManager.Instance.IsCutsceneActive) return;
		   	}
						
            // Unlike AIAttackSystem, this loop walks CachedEntities and applies no wave or zone
            // filter.
            if (CachedEntities != null)
                for (int i = 0; i < CachedEntities.Count; i++)
                {
                    int entityIndex_0 = CachedEntities[i];

                    if (!entityWorld.IsEntityActive(entityIndex_0))
                        continue;

                    ProcessEntity(entityIndex_0);
                }
        }
    }
}
