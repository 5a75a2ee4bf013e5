/*
 * Runs spawn waves. Each active entity with a WaveComponent waits for its kill-count and zone-time
 * triggers, counts down its start delay and performs one-time start actions, then spawns its
 * actors over several frames until none remain. Zone-wide counters such as zoneTime, EnemiesCount,
 * EnemiesDeadCount, KillCount and MaxLive live on ZoneManager, and the enemy group lives on
 * LevelManager, so waves of one zone affect each other. Pre waves spawn enemies tagged with the
 * zone name, and a later non-Pre wave of that zone adopts them. When spawning ends, a wave applies
 * its target modifiers and is deactivated, which can mark the zone completed.
 */
using System;
using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Helpers;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.CES.Helpers;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Model;
using com.lordazo.shaqfu.Utils;
using UnityEngine;
using CultureInfo = System.Globalization.CultureInfo;

namespace com.lordazo.shaqfu.CES.Systems
{
    public class WaveSystem : EntitySystem
    {
        private EventedList<GameObjectComponent> goComponents = null;
        private EventedList<WaveComponent> waveComponents = null;
        private EventedList<ActorComponent> actorComponents = null;
        private EventedList<ZoneComponent> zoneComponents = null;
        private EventedList<ModComponent> modComponents = null;
        private EventedList<ShaqCharacterControllerComponent> characterControllerComponents = null;
        private EventedList<MecanimComponent> mecanimComponents = null;
        private EventedList<LootGenerationComponent> lootGenerationComponents = null;
        private EventedList<TutorialComponent> tutorialComponents = null;
        private EventedList<EntityComponent> entityComponents = null;

        private Camera camera;


        /// <summary>
        /// Only WaveComponent is required; the other component lists are read by entity index.
        /// </summary>
        public WaveSystem() : base(typeof(WaveComponent))
        {
        }

        /// <summary>
        /// Caches the same lists as Begin, so they are set during entity setup as well as during
        /// processing.
        /// </summary>
        public override void SetupEntity(int entityIndex)
        {
            base.SetupEntity(entityIndex);
            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            waveComponents = entityWorld.ComponentsManager.GetComponentsMapByType<WaveComponent>();
            actorComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ActorComponent>();
            zoneComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ZoneComponent>();
            modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            characterControllerComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ShaqCharacterControllerComponent>();
            lootGenerationComponents = entityWorld.ComponentsManager.GetComponentsMapByType<LootGenerationComponent>();
            tutorialComponents = entityWorld.ComponentsManager.GetComponentsMapByType<TutorialComponent>();
            entityComponents = entityWorld.ComponentsManager.GetComponentsMapByType<EntityComponent>();
            mecanimComponents = entityWorld.ComponentsManager.GetComponentsMapByType<MecanimComponent>();
        }

        protected override void Begin()
        {
            base.Begin();

            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            waveComponents = entityWorld.ComponentsManager.GetComponentsMapByType<WaveComponent>();
            actorComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ActorComponent>();
            zoneComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ZoneComponent>();
            modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
            characterControllerComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ShaqCharacterControllerComponent>();
            lootGenerationComponents = entityWorld.ComponentsManager.GetComponentsMapByType<LootGenerationComponent>();
            tutorialComponents = entityWorld.ComponentsManager.GetComponentsMapByType<TutorialComponent>();
            entityComponents = entityWorld.ComponentsManager.GetComponentsMapByType<EntityComponent>();
            mecanimComponents = entityWorld.ComponentsManager.GetComponentsMapByType<MecanimComponent>();
        }

        /// <summary>
        /// Camera.main is looked up lazily and kept once found. Only cached indexes that are still
        /// active are processed, so deactivated waves are skipped.
        /// </summary>
        public override void ProcessEntities(int entitiesCount)
        {
            if (null == camera)
            {
                camera = Camera.main;
            }
            for (var i = 0; i < cachedTotal; i++)
            {
                if (!entityWorld.IsEntityActive(cachedIndexes[i], false)) continue;
                ProcessEntity(cachedIndexes[i]);
            }
        }


        /// <summary>
        /// Runs once per frame for each active wave. It returns early until both triggers hold, and
        /// the spawn loop below can run over many frames before the wave closes.
        /// </summary>
        public override void ProcessEntity(int i)
        {
            //Kill Count reached, close wave
            if (ZoneManager.Instance.KillCount > 0 && ZoneManager.Instance.KillCount <= ZoneManager.Instance.EnemiesDeadCount)
            {
                DeactivateWave(i);
                return;
            }

            // A null IsCutsceneActive is treated like false.
            if (ZoneManager.Instance.IsCutsceneActive.HasValue)
            {
                if (ZoneManager.Instance.IsCutsceneActive.Value) return;
            }

            // A trigger of 0 or less disables the death condition; otherwise it holds once the
            // zone's dead count reaches it. For example, trigger 5 holds at 5 dead but not at 4.
            bool deathCountTrigger = waveComponents[i].deathCountTrigger <= 0 || !(ZoneManager.Instance.EnemiesDeadCount < waveComponents[i].deathCountTrigger);
            float timeLeft = waveComponents[i].timeTrigger - ZoneManager.Instance.zoneTime;

            // When every live enemy is dead before the time trigger, the shared zone clock jumps
            // ahead to it. For example, timeTrigger 30 with zoneTime 12 moves zoneTime to 30,
            // which also brings forward the time triggers of other waves.
            if (timeLeft > 0f && ZoneManager.Instance.EnemiesCount == 0 && ZoneManager.Instance.EnemiesDeadCount > 0)
            {
                ZoneManager.Instance.zoneTime += timeLeft;
                timeLeft = 0f;
            }

            // A time trigger of 0 or less means no wait.
            bool timeTrigger = waveComponents[i].timeTrigger <= 0f || timeLeft <= 0f;

            if (!deathCountTrigger || !timeTrigger) return;

            var waveComponent = waveComponents[i];
            if (!waveComponent.Started)
            {
                // The start delay only counts down once both triggers hold. Started is stored
                // before returning, so the start actions below run on a single frame.
                waveComponent.delay -= Time.deltaTime;
                waveComponent.Started = waveComponent.delay <= 0f;
                waveComponents.SetElement(i, waveComponent);
                if (!waveComponent.Started) return;
                
                //texto de ajuda/dica do tutorial
                if (!string.IsNullOrEmpty(waveComponent.hintText))
                {
                    var sessionHud = ShaqFuGame.Instance.SessionHud;
                    sessionHud.ShowHint(waveComponent.hintText);
                }

                if (null != tutorialComponents)
                {
                    if(tutorialComponents[i].IsCreated)
                    {
                        int playerIndex = entityWorld.PlayerIndex;
                        ShaqCharacterControllerComponent shaqController = characterControllerComponents[playerIndex];
                        // Comandos a serem desbloqueados
                        if (!string.IsNullOrEmpty(tutorialComponents[i].unlockInput))
                        {
                            // Input names are separated by ';' and each one is applied to both the
                            // player's controller and the HUD.
                            string[] inputs = tutorialComponents[i].unlockInput.Split(';');
                            SessionHUDManager sHUD = ShaqFuGame.Instance.SessionHud;
                            foreach (string input in inputs)
                            {
                                shaqController.UnlockInput(input);
                                sHUD.UnlockInput(input);
                            }
                            characterControllerComponents.SetElement(playerIndex, shaqController);
                        }
                        // Comandos a serem bloqueados
                        if (!string.IsNullOrEmpty(tutorialComponents[i].lockInput)) 
                        {
                            string[] inputs = tutorialComponents[i].lockInput.Split(';');
                            SessionHUDManager sHUD = ShaqFuGame.Instance.SessionHud;
                            foreach (string input in inputs)
                            {
                                shaqController.LockInput(input);
                                sHUD.LockInput(input);
                            }
                            characterControllerComponents.SetElement(playerIndex, shaqController);
                        }
                        if(!string.IsNullOrEmpty(tutorialComponents[i].expectedInput))
                        {
                            shaqController.ExpectedInput = tutorialComponents[i].expectedInput;
                        }
                        // Written back again so an ExpectedInput change is kept even when neither
                        // a lock nor an unlock list is given.
                        characterControllerComponents.SetElement(playerIndex, shaqController);
                    }
                }

                if (!string.IsNullOrEmpty(waveComponent.powerHint))
                {
					int playerIndex = entityWorld.PlayerIndex;
					// The power hint goes into the player's BattleComponent, and its
					// CurrentPowerIndex is reset to 0.
					EventedList<BattleComponent> battleComponents = entityWorld.ComponentsManager.GetComponentsMapByType<BattleComponent>();
					BattleComponent battleComponent = battleComponents[playerIndex];
					battleComponent.PowerHintIndex = waveComponent.powerHintIndex;
                    battleComponent.PowerHint = waveComponent.powerHint;
                    battleComponent.CurrentPowerIndex = 0;
					battleComponents.SetElement(playerIndex, battleComponent);
                }

                var lootGeneration = lootGenerationComponents[i];
                lootGeneration.DirtyGroup = "loot";
                lootGenerationComponents.SetElement(i, lootGeneration);
                //mostra a dialogueHud se tem algum dialogo na zona
                if (!waveComponent.Pre)
                {
                    //mostra a dialogueHud se tem algum dialogo na zona
                    if (!string.IsNullOrEmpty(waveComponent.dialogue) && !ShaqFuGame.Instance.DialogueDatas[waveComponent.dialogue].notPauseGame)
                    {
	                    SessionHUDManager sessionHud = ShaqFuGame.Instance.SessionHud;
	                    sessionHud.ShowDialogueHUD(waveComponent.dialogue);
	                    return;
                    }
                    else
                    {
	                    // Otherwise the game HUD is shown, and a dialogue marked notPauseGame
	                    // plays as voice-over with no delay.
	                    SessionHUDManager sessionHud = ShaqFuGame.Instance.SessionHud;
	                    sessionHud.ShowGameHUD();
						//dialogo voz do player
						if (!string.IsNullOrEmpty(waveComponent.dialogue))
						{
							SoundHelper.StartVODialogue(entityWorld, waveComponent.dialogue, 0f);
						}
                    }
                }
            }

            var zoneIndex = waveComponents[i].ZoneIndex;
            var zoneComponent = zoneComponents[zoneIndex];
            // canSpawn stays true only if every actor has nothing left to spawn and none was held
            // back by the live cap; only then does the wave close at the end of this call.
            bool canSpawn = true;

            //--auto set enemy zone 
            string name = entityComponents[zoneIndex].entityName;
            // Non-Pre waves adopt active enemies whose zoneName matches this zone entity's name
            // and that are not yet wave enemies, such as those spawned by a Pre wave of this zone.
            // Each one is moved to the enemy layer, registered with ZoneManager and given this
            // wave's selfMods.
            if (!waveComponents[i].Pre)
            {
                List<int> enemyList = LevelManager.Instance.Groups["enemy"];
                for (int e = 0; e < enemyList.Count; e++)
                {
                    int entityIndex = enemyList[e];
                    if (!entityWorld.IsEntityActive(entityIndex, false)) continue;
                    ActorComponent actortComponent = actorComponents[entityIndex];
                    if (!actortComponent.IsWaveEnemy && actortComponent.zoneName == name)
                    {
                        actortComponent.IsWaveEnemy = true;
                        actortComponent.ChangeLayerZ = float.PositiveInfinity;
                        actorComponents.SetElement(entityIndex, actortComponent);
                        goComponents[entityIndex].animator.SetInteger("Armed", actortComponent.armed);
                        MecanimComponent mecanimComponent = mecanimComponents[entityIndex];
                        mecanimComponent.armedState = actortComponent.armed;
						mecanimComponents.SetElement(entityIndex, mecanimComponent);
                        ZoneManager.Instance.AddWaveEnemy(entityIndex);
                        goComponents[entityIndex].gameObject.layer = SFConstants.LAYER_ENEMIES;
						ModHelper.ApplyModGroup(entityWorld, entityIndex, "selfMods", i);
                    }
                }
            }
            if (null != waveComponents[i].actors)
            {
                for (var a = 0; a < waveComponents[i].actors.Count; a++)
                {
                    var actor = waveComponents[i].actors[a];
                    actor.Timer -= Time.deltaTime;
                    // Unless the actor is InstantWave, nothing spawns while the live enemy count
                    // is at MaxLive, and the wave stays open.
                    if (!actor.InstantWave && ZoneManager.Instance.LiveIndexes.Total >= ZoneManager.Instance.MaxLive)
                    {
                        canSpawn = false;
                        continue;
                    }
                    string key = null;
                    // With two or more RandomSpawnNames one is chosen at random; otherwise
                    // SpawnName is used. The key selects optional SpawnData that can override the
                    // spawn point, the X offsets and the mods.
                    if (null != actor.RandomSpawnNames && actor.RandomSpawnNames.Count > 1)
                    {
                        key = ArrayUtils.GetRandom(actor.RandomSpawnNames); // Randomize spawn and mod from enemy data
                    }
                    else
                    {
                        key = actor.SpawnName;
                    }
                    SpawnData spawnData = ZoneManager.Instance.GetSpawnData(key);
                    // DelaySkip makes the actor spawn at once when the zone has no live enemies.
                    if (actor.DelaySkip && ZoneManager.Instance.EnemiesCount <= 0)
                    {
                        actor.Timer = 0.0f;
                    }
                    waveComponents[i].actors[a] = actor;
                    // An actor spawns one entity each time its timer runs out and then waits
                    // Period seconds, so TotalToSpawn 3 with Period 2 spawns three entities two
                    // seconds apart. canSpawn is cleared even for the last one, so the wave closes
                    // on a later frame at the earliest.
                    if (actor.Timer <= 0.0f && actor.TotalToSpawn > 0)
                    {
                        actor.Timer = actor.Period;
                        if (0 == actor.TotalToSpawn--)
                        {
                            waveComponents[i].actors[a] = actor;
                            continue;
                        }
						canSpawn = false;
						waveComponents[i].actors[a] = actor;
                    }
                    else
                    {
                        if (actor.TotalToSpawn > 0)
                        {
                            canSpawn = false;
                        }
                        continue;
                    }
                    // Takes a pooled entity by the actor's name and activates it. A Hide actor
                    // keeps its GameObject inactive and has AutoActivate turned off.
                    var newEntity = entityWorld.EntityPool.GetFreeEntity(actor.Name);
                    var newGCC = goComponents[newEntity];
                    entityWorld.ActivateEntity(newEntity, false);
                    if(actor.Hide)
                    {
                        newGCC.AutoActivate = false;
                    }
                    newGCC.gameObject.SetActive(!actor.Hide);
                    // New entities join the enemy group, which the adoption scan above walks for
                    // later waves.
                    LevelManager.Instance.Groups["enemy"].Add(newEntity);
                    ActorComponent newActorComponent = actorComponents[newEntity];
					newActorComponent.ShouldNotIncreaseDeadCount = actor.ActorShouldNotIncreaseDeadCount;
                    newActorComponent.IsWaveEnemy = true;
                    newActorComponent.ChangeLayerZ = actor.ChangeLayerZ;
                    newGCC.animator.SetInteger("Armed", newActorComponent.armed);
                    actorComponents.SetElement(newEntity, newActorComponent);
                    MecanimComponent mecanimComponent = mecanimComponents[newEntity];
                    mecanimComponent.armedState = newActorComponent.armed;
                    mecanimComponents.SetElement(newEntity, mecanimComponent);
                    if (!string.IsNullOrEmpty(newActorComponent.lookupName))
                    {
                        entityWorld.SetIndex(actorComponents[newEntity].lookupName, newEntity);
                    }
                    if (!waveComponents[i].Pre)
                    {
                        ZoneManager.Instance.AddWaveEnemy(newEntity);
                    }
                    var sessionCam = ShaqFuGame.Instance.SessionCamera;
                    Vector3 v;
                    // A non-empty spawnPoint in SpawnData overrides the actor's. Three
                    // ';'-separated numbers are parsed as x;y;z in invariant culture, e.g.
                    // "12.5;0;-3"; anything else is read as a keyword.
                    var spawnPoint = null != spawnData && !string.IsNullOrEmpty(spawnData.spawnPoint) ? spawnData.spawnPoint : actor.SpawnPoint;
                    var vectorSpawnPoint = spawnPoint.Split(';');
                    if (3 == vectorSpawnPoint.Length)
                    {
                        v = new Vector3(float.Parse(vectorSpawnPoint[0], CultureInfo.InvariantCulture), float.Parse(vectorSpawnPoint[1], CultureInfo.InvariantCulture),
                            float.Parse(vectorSpawnPoint[2], CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        switch (spawnPoint)
                        {
                            case "left":
                            case "right":
                                // left and right take a random ground position on that side within
                                // the zone's Z range.
                                v = GridHelper.GenerateRandomSpawnPositionOnGround(newEntity, "left" == spawnPoint, zoneComponent.zMin, zoneComponent.zMax, zoneComponent.spawnY, 0f);
                                break;
                            case "camera":
                                var f = UnityEngine.Random.value;
                                // TotalToSpawn is already decremented here, so later spawns of one
                                // actor land further right. For example, camera x 20, TotalToSpawn
                                // 2 and a second random value of 0.5 give x = 20 - 2 + 3.6 + 0.4 =
                                // 22. f sets both the Z offset, from zMin to zMin + 3, and the
                                // SpawnFloat animator parameter.
                                v = new Vector3(sessionCam.cameraPosition.x - actor.TotalToSpawn + 3.6f + UnityEngine.Random.value * 0.8f, zoneComponent.spawnY,
                                    zoneComponent.zMin + f * 3.0f);
                                v = PhysicsUtils.GetGroundPosition(newEntity, v, 100.0f, 50.0f, -1);
                                newGCC.transform.position = v;
                                ModComponent newModComponent = modComponents[newEntity];
                                goComponents[newEntity].animator.SetFloat("SpawnFloat", f);
                                modComponents.SetElement(newEntity, newModComponent);
                                // Camera spawns start on the inactive enemy layer.
                                var layer = SFConstants.LAYER_ENEMIES_INACTIVE;
                                goComponents[newEntity].gameObject.layer = layer;
                                break;
                            // center offsets from the zone object's X and centerCamera from the
                            // camera's X. SpawnData offsets replace the wave's only when non-zero,
                            // and Z is random within the zone range.
                            case "center":
                                v = new Vector3(goComponents[zoneIndex].transform.position.x +
                                                UnityEngine.Random.Range(null != spawnData && spawnData.offsetMinX != 0.0f ? spawnData.offsetMinX : waveComponent.offsetMinX,
                                                    null != spawnData && spawnData.offsetMaxX != 0.0f ? spawnData.offsetMaxX : waveComponent.offsetMaxX),
                                    zoneComponent.spawnY, UnityEngine.Random.Range(zoneComponent.zMin, zoneComponent.zMax));
                                break;
                            case "centerCamera":
                                v = new Vector3(sessionCam.cameraPosition.x +
                                                UnityEngine.Random.Range(null != spawnData && spawnData.offsetMinX != 0.0f ? spawnData.offsetMinX : waveComponent.offsetMinX,
                                                    null != spawnData && spawnData.offsetMaxX != 0.0f ? spawnData.offsetMaxX : waveComponent.offsetMaxX),
                                    zoneComponent.spawnY, UnityEngine.Random.Range(zoneComponent.zMin, zoneComponent.zMax));
                                break;
                            // Unknown keywords start at the origin and are then snapped to the
                            // ground below.
                            default:
                                v = Vector3.zero;
                                break;
                        }
                    }
                    // Coordinates, center, centerCamera and unknown keywords are snapped to the
                    // ground here; left, right and camera positions were already placed above.
                    if ("camera" != spawnPoint && "left" != spawnPoint && "right" != spawnPoint)
                    {
                        v = PhysicsUtils.GetGroundPosition(newEntity, v, 100.0f, 50.0f, -1);
                    }
                    newGCC.transform.position = v;
                    goComponents.SetElement(newEntity, newGCC);
                    // Checa se o inimigo precisa de alguma modificacao
                    if (null != spawnData && null != spawnData.modList && 0 < spawnData.modList.Count)
                    {
                        // Each SpawnData mod is added to the new entity at the spawn position. A
                        // MoveTo mod first shifts that position along X by its config value and
                        // re-grounds it, so later mods receive the shifted point.
                        for (int m = 0; m < spawnData.modList.Count; ++m)
                        {
                            IMod mod = spawnData.modList[m];
                            if (mod.Name.Equals("MoveTo"))
                            {
                                newGCC.transform.position = PhysicsUtils.GetGroundPosition(newEntity, v + mod.GetConfigFloatValue() * Vector3.right, 100.0f, 50.0f, -1);
                                v = newGCC.transform.position;
                            }
                            modComponents[newEntity].AddModifierAuto(mod, 0f, null, v);
						}
					}
					ShaqCharacterControllerComponent charComponent = characterControllerComponents[newEntity];
					// Entities spawned from the left face right (yaw 90) and all others face left
					// (yaw 270), except center and centerCamera spawns, which use the actor's
					// LookAtRight.
					if(characterControllerComponents[newEntity].IsCreated)
					{
						//right ( em referencia a camera => LeftSide )
						charComponent.LookAtRight = "left" == spawnPoint;
						//camera ( em referencia ao forward do player e de outros inimigos )
						if( "center" == spawnPoint || "centerCamera" == spawnPoint )
						{
							charComponent.LookAtRight = actor.LookAtRight;
						}
						newGCC.transform.eulerAngles = Vector3.up * (charComponent.LookAtRight ? 90.0f : 270.0f);
						characterControllerComponents.SetElement(newEntity, charComponent);
					}
                    
                    //### Wave for Cutscene
                    if (waveComponents[i].Pre)
                    {
                        goComponents[newEntity].gameObject.layer = SFConstants.LAYER_ENEMIES_INACTIVE;//LayerMask of off screen spawns
                        newActorComponent = actorComponents[newEntity];
                        newActorComponent.IsWaveEnemy = false;
                        newActorComponent.ChangeLayerZ = float.PositiveInfinity;
                        string zoneName = entityComponents[zoneIndex].entityName;
                        newActorComponent.zoneName = zoneName;
                        actorComponents.SetElement(newEntity, newActorComponent);
                        charComponent.LookAtRight = actor.LookAtRight;
                        characterControllerComponents.SetElement(newEntity, charComponent);
                        if (0 <= actor.Armed)
                        {
                            goComponents[newEntity].animator.SetInteger("Armed", actor.Armed);
                            mecanimComponent = mecanimComponents[newEntity];
                            mecanimComponent.armedState = actor.Armed;
							mecanimComponents.SetElement(newEntity, mecanimComponent);
                        }
                    }
                    // The selfMods group is read from wave entity i.
                    ModHelper.ApplyModGroup(entityWorld, newEntity, "selfMods", i);
                }
            }
            // With no spawns pending, the wave applies its targetMods and closes.
            if (canSpawn)
            {
                AddWaveModifiers(i);
                DeactivateWave(i);
            }
        }


        /// <summary>
        /// Deactivates the wave entity and decrements the zone's wave count. If the zone is then no
        /// longer active and the wave is not Pre, the zone object's name up to the first '%' is
        /// recorded as completed, so "Gate%2" gives "Gate".
        /// </summary>
        public void DeactivateWave(int entityIndex)
        {
            entityWorld.DeactivateEntity(entityIndex, true);
            ZoneManager.Instance.WavesCount--;
            if (!ZoneManager.Instance.IsZoneActive())
            {
                if (!waveComponents[entityIndex].Pre)
                {
                    // Add to completed zones
                    int zoneIndex = waveComponents[entityIndex].ZoneIndex;
                    string zoneN = goComponents[zoneIndex].gameObject.name.Split('%')[0];
                    ZoneManager.Instance.AddZoneCompleted(zoneN);
                }
            }
        }

        private void AddWaveModifiers(int i) //Add targeting mod to wave (target components when finished)
        {
            ModHelper.ApplyTargetModGroup(entityWorld, i, "targetMods");
        }

        /// <summary>
        /// Clears Started so a reactivated wave goes through the start block again.
        /// </summary>
        public override void DeactivateEntity(int entityIndex)
        {
            base.DeactivateEntity(entityIndex);
            var waveComponent = waveComponents[entityIndex];
            waveComponent.Started = false;
            waveComponents.SetElement(entityIndex, waveComponent);
        }
    }
}
