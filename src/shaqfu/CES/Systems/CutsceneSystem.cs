/*
 * Plays a cutscene as a queue of action entity names, running one action at a time. A dirty
 * cutscene spawns its next action at once. Otherwise, when not paused, it waits for the current
 * action's IsCompleted before dequeuing the next. Once no action is current and the queue is
 * empty, it clears the active cutscene, deactivates itself, returns audio to the "Game" snapshot
 * and may reshow the HUD.
 */
using UnityEngine;
using System;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.CES.Components.Helpers;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using com.lordazo.DRAROLOR.Core;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class CutsceneSystem : EntitySystem
    {
        protected EventedList<SpecialMoveComponent> specialMoveComponents;
        protected EventedList<ModComponent> modComponents;
        protected EventedList<ModInventoryComponent> modInventoryComponents;
        protected EventedList<GameObjectComponent> goComponents;
        protected EventedList<CutsceneComponent> cutsceneComponents;
        protected EventedList<ActionComponent> actionComponents;

        public CutsceneSystem() : base(new Type[] { typeof(CutsceneComponent) })
        { }

        public CutsceneSystem(params Type[] types)
            : base(types)
        { }

        protected override void Begin()
        {
            base.Begin();

            specialMoveComponents = entityWorld.ComponentsManager.GetComponentsMapByType<SpecialMoveComponent>();
            modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            modInventoryComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            cutsceneComponents = entityWorld.ComponentsManager.GetComponentsMapByType<CutsceneComponent>();
            actionComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ActionComponent>();
        }

        public override void ProcessEntity(int i)
        {
            // The dirty check comes before the pause check, so a cutscene can start its first
            // action while the game is paused.
            if (cutsceneComponents[i].IsDirty)
            {
                SpawnAndRemember(i);
                return;
            }

            if ( Game.Instance.CurrentGameState.CurrentPlayState == PlayStateTypes.PAUSE )
            {
                return;
            }

            // After the last action completes, SpawnAndRemember stores -1 because the queue is
            // empty. The cutscene then ends through the next branch on the following frame.
            if (cutsceneComponents[i].CurrentActionIndex >= 0 )
            {
                if (!actionComponents[cutsceneComponents[i].CurrentActionIndex].IsCompleted())
                {
                    return;
                }

                SpawnAndRemember(i);
                
            }
            else if ( null == cutsceneComponents[i].ActionsQueue || cutsceneComponents[i].ActionsQueue.Count <= 0 )
            {
                ZoneManager.Instance.IsCutsceneActive = null;
                entityWorld.DeactivateEntity(i, true);
                AudioManager.Instance.TransitionToSnapshots("Game", 0f);
                // The HUD is shown only if the last spawned action asked for it.
                if (cutsceneComponents[i].LastForceShowHud)
                {
                    SessionHUDManager sessionHud = ShaqFuGame.Instance.SessionHud;
                    sessionHud.ShowGameHUD();
                }
            }
        }

        private void SpawnAndRemember(int entityIndex)
        {
            // The cutscene component is read after SpawnAction returns, so the LastForceShowHud it
            // wrote is kept when this writes back.
            int actionIndex = SpawnAction(entityIndex);

            CutsceneComponent cutsceneComponent = cutsceneComponents[entityIndex];
            cutsceneComponent.IsDirty = false;
            cutsceneComponent.CurrentActionIndex = actionIndex;
            cutsceneComponents.SetElement(entityIndex, cutsceneComponent);
        }

        /// <summary>
        /// Dequeues the next action name, resolves it to an entity index, activates that entity and
        /// marks its action dirty. It also copies the action's forceShowHud onto the cutscene and
        /// returns the index, or -1 when the queue is null or empty.
        /// </summary>
        private int SpawnAction(int entityIndex)
        {
            if (null != cutsceneComponents[entityIndex].ActionsQueue && cutsceneComponents[entityIndex].ActionsQueue.Count > 0)
            {
                string actionName = cutsceneComponents[entityIndex].ActionsQueue.Dequeue();
                var actionIndex = entityWorld.GetIndex(actionName);
                entityWorld.ActivateEntity(actionIndex, false);
                actionComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ActionComponent>();
                ActionComponent actionComponent = actionComponents[actionIndex];
                actionComponent.IsDirty = true;
                actionComponents.SetElement(actionIndex, actionComponent);

                CutsceneComponent cutsceneComponent = cutsceneComponents[entityIndex];
                cutsceneComponent.LastForceShowHud = actionComponent.forceShowHud;
                cutsceneComponents.SetElement(entityIndex, cutsceneComponent);

                return actionIndex;
            }
            return -1;
        }

        /// <summary>
        /// Ignores the count argument and iterates the cached entity list directly, skipping
        /// inactive entities; a null cache processes nothing.
        /// </summary>
        public override void ProcessEntities(int entitiesCount)
        {
            if (null == CachedEntities)
            {
                return;
            }
            for (int i = 0; i < CachedEntities.Count; i++)
            {
                var entityIndex = CachedEntities[i];
                if (!entityWorld.IsEntityActive(entityIndex, false))
                {
                    continue;
                }
                ProcessEntity(entityIndex);
            }
        }
    }
}
