/*
 * Runs scripted action entities frame by frame. When an action component is dirty it is started:
 * its timer and hint index reset, the camera target may be set, and each mod in its "targetMods"
 * group is queued on the entity named by the mod. Starting also triggers HUD, music, kill-all and
 * weapon-drop effects. On later frames the system prunes the per-actor lists of mods the action
 * waits on. Once IsCompleted reports true, the action entity is deactivated and the camera may be
 * repositioned; until then the timer advances to show timed hints and stripes. Begin fetches the
 * component maps, entity index selects entries in them, and modified components are written back
 * with SetElement.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.DRAROLOR.Utils.Vectors;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Helpers;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.CES.Helpers;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Utils;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class ActionSystem : EntitySystem
    {
        #region Variables Declaration

        /// <summary>
        /// Component maps indexed by entity index; they stay null until Begin runs, so
        /// ProcessEntity depends on Begin having been called.
        /// </summary>
        protected EventedList<SpecialMoveComponent> specialMoveComponents;
        protected EventedList<ModComponent> modComponents;
        protected EventedList<ModInventoryComponent> modInventoryComponents;
        protected EventedList<GameObjectComponent> goComponents;
        protected EventedList<ShaqCharacterControllerComponent> charComponents;
        protected EventedList<CutsceneComponent> cutsceneComponents;
        protected EventedList<ActionComponent> actionComponents;
        protected EventedList<ActorComponent> actorComponents;
        protected EventedList<HealthComponent> healthComponents;
        protected EventedList<ZoneComponent> zoneComponents;
        protected EventedList<MecanimComponent> mecanimComponents;

        #endregion Variables Declaration

        #region Unity Methods

        public ActionSystem()
            : base(typeof(ActionComponent))
        {
        }

        /// <summary>
        /// Lets a derived system require a different set of component types than the default
        /// ActionComponent.
        /// </summary>
        public ActionSystem(params Type[] types)
            : base(types)
        {
        }

        #endregion Unity Methods

        #region Public Methods

        protected override void Begin()
        {
            base.Begin();
            // The maps are fetched once here and then reused on every frame.
            specialMoveComponents = entityWorld.ComponentsManager.GetComponentsMapByType<SpecialMoveComponent>();
            modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            modInventoryComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModInventoryComponent>();
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            charComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ShaqCharacterControllerComponent>();
            cutsceneComponents = entityWorld.ComponentsManager.GetComponentsMapByType<CutsceneComponent>();
            actionComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ActionComponent>();
            actorComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ActorComponent>();
            healthComponents = entityWorld.ComponentsManager.GetComponentsMapByType<HealthComponent>();
            zoneComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ZoneComponent>();
            mecanimComponents = entityWorld.ComponentsManager.GetComponentsMapByType<MecanimComponent>();
        }

        public override void ProcessEntity(int i)
        {
            // Returning while paused keeps Timer, hints and mod pruning frozen until play resumes.
            if(Game.Instance.CurrentGameState.CurrentPlayState == PlayStateTypes.PAUSE)
                return;
            // A dirty component is a freshly started action; this branch runs its setup once and
            // returns, so completion is not checked in the same frame.
            if (actionComponents[i].IsDirty)
            {
                var actionComponent = actionComponents[i];
                // Clearing the flag keeps setup from repeating, and resetting Timer and HintIndex
                // makes timed hints replay from the first one.
                actionComponent.IsDirty = false;
                actionComponent.Timer = 0f;
                actionComponent.HintIndex = 0;
                
                if(!string.IsNullOrEmpty(actionComponent.cameraPosition))
                {
                    SessionCameraManager sessionCamera = ShaqFuGame.Instance.SessionCamera;
                    // The camera position string is split on ';' to build the vector.
                    sessionCamera.TargetPosition = VectorUtils.ParseStrToVec3(actionComponent.cameraPosition, ';');
                }


                if (modInventoryComponents[i].HasGroup("targetMods"))
                {
                    foreach (IMod mod in modInventoryComponents[i].GetGroup("targetMods"))
                    {
                        IMod actionMod = mod;

                        // find mod target
                        int targetId = entityWorld.GetIndex(actionMod.GetLookupName());
                        // A lookup name that matches no entity gives a negative index; such mods
                        // are skipped, so the action never waits on them.
                        if (targetId < 0)
                            continue;

                        // enable animator if mecanim
                        if (null != goComponents[targetId].animator)
                        {
                            goComponents[targetId].animator.enabled = true;
                            // The component is read into a local, changed and stored back with
                            // SetElement so that the DoNotCullRuntime change is kept.
                            MecanimComponent mecanimComp = mecanimComponents[targetId];
                            mecanimComp.DoNotCullRuntime = true;
                            mecanimComponents.SetElement(targetId, mecanimComp);
                        }


                        // try rotate source to target
                        var target = actionMod.GetConfigRotateTarget();
                        // Stays the zero vector for every mod except WalkTo.
                        var position = new Vector3();

                        // For WalkTo the config value is the destination. Without an explicit
                        // rotate target, the target faces toward it: an actor at x=2 walking to
                        // x=5 gets "right", while one at x=7 gets "left".
                        if (actionMod.Name == "WalkTo")
                        {
                            position = VectorUtils.ParseStrToVec3(actionMod.GetConfigValue(), ';');

                            if (string.IsNullOrEmpty(actionMod.GetConfigRotateTarget()))
                                target = goComponents[targetId].transform.position.x < position.x ? "right" : "left";
                        }

                        // add delayed mod to target
                        modComponents[targetId].AddModifierAuto(actionMod, 0f, target, position);

                        // if is not interactive add it to the list of mods to wait
                        bool cancel = (actionMod.StartTimer > 0.0f && !actionMod.GetIsInteractive());
                        // A mod with a positive StartTimer that is not interactive is fired
                        // without being awaited. All other mods are recorded under targetId, and
                        // completion then waits for them.
                        if (!cancel)
                            actionComponent.AddDependMod(targetId, actionMod);
                    }

                }

                // Stores the reset timer, cleared dirty flag and new DependMods before the UI and
                // sound side effects run.
                actionComponents.SetElement(i, actionComponent);

                #region UI setup
                var sessionHud = ShaqFuGame.Instance.SessionHud;
                if (!string.IsNullOrEmpty(actionComponent.movie))
                {
                    // The callback runs once the movie ends. TeleportTo maps entity lookup names
                    // to positions, and each position is snapped to the ground before the entity
                    // is moved.
                    sessionHud.ShowMovieHUD(actionComponent.movie, true, () =>
                    {
                        if (null != actionComponent.TeleportTo && actionComponent.TeleportTo.Count > 0)
                        {
                            foreach (var target in actionComponent.TeleportTo)
                            {
                                var targetIndex = entityWorld.GetIndex(target.Key);
                                var position = PhysicsUtils.GetGroundPosition(targetIndex, target.Value);
                                goComponents[targetIndex].transform.position = position;

                                // When the player was teleported the camera is moved to the
                                // player, so the view does not stay at the old spot.
                                if (targetIndex == entityWorld.PlayerIndex)
                                {
                                    SessionCameraManager sessionManager = ShaqFuGame.Instance.SessionCamera;
                                    sessionManager.MoveToPlayer();
                                }
                            }
                        }
                    });
                }
                else if (!string.IsNullOrEmpty(actionComponent.dialogue))
                {
                    // With dontShowCutsceneHUD the dialogue is only voiced through SoundHelper,
                    // with no dialogue panel.
                    if (!actionComponent.dontShowCutsceneHUD)
                        sessionHud.ShowDialogueHUD(actionComponent.dialogue);
                    else
                        SoundHelper.StartVODialogue(entityWorld, actionComponent.dialogue, 0f);
                }
                else if (ZoneManager.Instance.LastZoneId >= 0)
                {
                    // show cutscene black stripes
                    if (!zoneComponents[ZoneManager.Instance.LastZoneId].notPauseGame && !actionComponent.dontShowCutsceneHUD)
                        sessionHud.ShowCutsceneHUD(false, actionComponent.alert);
                }
                #endregion

                // completes kill all
                if (actionComponent.killAll)
                    BattleHelper.KillAll(entityWorld);

                // An empty themeName leaves the current music playing.
                if (!string.IsNullOrEmpty(actionComponents[i].themeName))
                    SoundHelper.ReplaceMusicTheme(entityWorld, actionComponents[i].themeName);
                int playerIndex = entityWorld.PlayerIndex;
                // If the player's animator reports an Armed value above zero, the weapon is
                // dropped before the action plays.
                if (goComponents[playerIndex].animator.GetInteger("Armed") > 0)
                    ModHelper.DropArmed(entityWorld, playerIndex);

                // Ends this frame after setup; waiting and completion start next frame.
                return;
            }
            else if (!actionComponents[i].IsCompleted())
            {
                // Entries are collected here and removed after the loop, rather than during
                // enumeration of DependMods.
                List<int> removeIds = new List<int>();
                // search for actor with dependendable mod
                foreach (var actor in actionComponents[i].DependMods)
                {
                    // A mod counts as finished when the actor's ModComponent reports it neither
                    // active nor delayed. For example, a list of WalkTo and Jump becomes just Jump
                    // once WalkTo ends, and the actor is dropped when its list is empty.
                    var actorId = actor.Key;
                    // search for mod to wait
                    List<string> removeMods = actor.Value.Where(r => !modComponents[actorId].IsActive(r) && !modComponents[actorId].IsDelayed(r)).ToList();
                    // The matches were copied with ToList, so removing from actor.Value does not
                    // disturb the query that found them.
                    foreach (string remove in removeMods)
                        actor.Value.Remove(remove);

                    // If no more mods to wait remove it
                    if (actor.Value.Count <= 0)
                        removeIds.Add(actorId);
                }

                // remove all absent ids
                for (int id = 0; id < removeIds.Count; id++)
                    actionComponents[i].DependMods.Remove(removeIds[id]);
            }
            #region Completed?
            // Checked again right after pruning, so an action finishes on the same frame its last
            // awaited mod ends; an action that awaited nothing finishes on the frame after setup.
            if (actionComponents[i].IsCompleted())
            {
                // deactivate entity
                entityWorld.DeactivateEntity(i, true);

                // hide ui
                var sessionHud = (SessionHUDManager)ShaqFuGame.Instance.GetGameModeByName("SessionGameMode").HUDManager;
                // The completed action's hint is dismissed through the same call that shows hints,
                // using a marker string.
                sessionHud.ShowCutsceneHint("{REMOVE_HINT}");

                SessionCameraManager sessionManager;

                if (!string.IsNullOrEmpty(actionComponents[i].cameraTarget))
                {
                    // cameraTarget holds only an x coordinate, parsed with the invariant culture
                    // so "12.5" reads the same in any locale; text that is not a number makes
                    // float.Parse throw.
                    float targetXPosition = float.Parse(actionComponents[i].cameraTarget, System.Globalization.CultureInfo.InvariantCulture.NumberFormat);
                    ZoneManager.Instance.LastPlayerX = targetXPosition;
                    sessionManager = ShaqFuGame.Instance.SessionCamera;
                    // Y and Z come from the camera manager for that x, which keeps the new
                    // position on the camera's usual path.
                    float cameraTargetY = sessionManager.GetTargetY(targetXPosition);
                    float cameraTargetZ = sessionManager.GetTargetZ(targetXPosition);

                    sessionManager.cameraPosition = new Vector3(targetXPosition, cameraTargetY, cameraTargetZ);
                }
            }
            #endregion Completed?
            else
            {
                var actionComp = actionComponents[i];
                // Timer accumulates seconds since setup. HintText keys are trigger times taken in
                // stored order: with keys 2 and 5, the first hint shows once Timer reaches 2 and
                // the second at 5, and at most one hint shows per frame.
                actionComp.Timer += Time.deltaTime;
                if (actionComp.HintText != null && actionComp.HintIndex < actionComp.HintText.Count && actionComp.Timer >= actionComp.HintText.Keys.ElementAt(actionComp.HintIndex))
                {
                    var hud = (SessionHUDManager)ShaqFuGame.Instance.GetGameModeByName("SessionGameMode").HUDManager;
                    string hint = actionComp.HintText.Values.ElementAt(actionComp.HintIndex);
                    hud.ShowCutsceneHint(hint);
                    actionComp.HintIndex++;
                }

                // "force" passes true as the first argument and "hide" passes true as the second.
                // Any other non-empty value except "false" passes false for both, and the call
                // repeats every frame while the action runs.
                if (!string.IsNullOrEmpty(actionComp.showStripes) && actionComp.showStripes != "false")
                {
                    var sessionHud = ShaqFuGame.Instance.SessionHud;
                    sessionHud.ShowCutsceneStripes(actionComp.showStripes == "force" ? true : false,
                         actionComp.showStripes == "hide" ? true : false);
                }

                // Writes back the advanced Timer and HintIndex so the next frame continues from
                // them.
                actionComponents.SetElement(i, actionComp);
            }

        }

        public override void ProcessEntities(int entitiesCount)
        {
            // While a dialogue is active no action advances, so timers and hints wait for the
            // dialogue to close.
            if (null == CachedEntities || ZoneManager.Instance.IsDialogueActive)
                return;

            for (int i = 0; i < cachedTotal; i++)
            {
                // Inactive entities, including actions deactivated on completion, are skipped
                // without being processed.
                if (!entityWorld.IsEntityActive(cachedIndexes[i], false))
                    continue;

                ProcessEntity(cachedIndexes[i]);
            }
        }

        #endregion Public Methods

    }
}
