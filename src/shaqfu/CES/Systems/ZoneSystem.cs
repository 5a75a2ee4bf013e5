/*
 * This drives level zones, which are trigger volumes that the player enters to start waves,
 * cutscenes, tutorial input changes and other per-zone setup, and which are deactivated once done.
 * SetupEntity gives each zone's GameObject a ProxyBehaviour for trigger counts and can resize its
 * BoxCollider. Each frame, unless LevelManager is loading, every active cached zone first tries
 * ActivateZone and then DeactivateZone. Activation writes shared state into ZoneManager, such as
 * LastZoneId, which ZoneSpawnSystem reads. Deactivation turns off the zone entity and preactivates
 * the pre-wave of the next cached zone.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.CES.Components;

using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.CES.Components.Helpers;
using com.lordazo.shaqfu.CES.Components.Mods;

namespace com.lordazo.shaqfu.CES.Systems
{
	public class ZoneSystem : EntitySystem
	{
		/// <summary>
		/// Component maps indexed by entity index; several are fetched again before use in the
		/// methods below.
		/// </summary>
		private EventedList<GameObjectComponent> goComponents;
		private EventedList<ZoneComponent> zoneComponents;
		private EventedList<WaveComponent> waveComponents;
        private EventedList<ActorComponent> actorComponents;
        private EventedList<ShaqCharacterControllerComponent> characterControllerComponents;
		private EventedList<TutorialComponent> tutorialComponents;
		private EventedList<EntityComponent> entityComponents;

		public ZoneSystem() : base( typeof(ZoneComponent))
        {}

		/// <summary>
		/// The two maps used here are fetched directly so setup does not depend on Begin having
		/// run. A ProxyBehaviour is added and cleared only when none is present.
		/// </summary>
		public override void SetupEntity(int entityIndex)
		{
			base.SetupEntity(entityIndex);

			goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
			zoneComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ZoneComponent>();

			GameObjectComponent gameObject = goComponents[entityIndex];
			var proxyBehaviour = gameObject.gameObject.GetComponent<ProxyBehaviour>();

			if(null == proxyBehaviour)
			{
				gameObject.proxyBehaivour= gameObject.gameObject.AddComponent<ProxyBehaviour>();
				gameObject.proxyBehaivour.Clear();
			}

			ZoneComponent zone = zoneComponents[entityIndex];

			var boxCollider = gameObject.collider as BoxCollider;
			var resizeTo = new Vector3(zone.colliderWidth, zone.colliderHeight, zone.colliderLength);

			// Each axis set to about zero keeps the collider's current size. For example, zone
			// sizes (4, 0, 2) on a collider of (1, 3, 1) give (4, 3, 2). An all-zero size leaves
			// the collider untouched.
			if(null != boxCollider && Vector3.zero != resizeTo)
			{
				for(int i = 0; i < 3; i++)
				{
                    if(Math.Abs(resizeTo[i]) > 0.001f)
						continue;
					resizeTo[i] = boxCollider.size[i];
				}
				boxCollider.size = resizeTo;
			}

			goComponents.SetElement(entityIndex, gameObject);

		}

		protected override void Begin ()
		{
			base.Begin();

            goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
            zoneComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ZoneComponent>();
            waveComponents = entityWorld.ComponentsManager.GetComponentsMapByType<WaveComponent>();
			actorComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ActorComponent>();
			characterControllerComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ShaqCharacterControllerComponent>();
			tutorialComponents = entityWorld.ComponentsManager.GetComponentsMapByType<TutorialComponent>();
			entityComponents = entityWorld.ComponentsManager.GetComponentsMapByType<EntityComponent>();

		}
		public override void ProcessEntities (int entitiesCount)
		{
			// No zone logic runs while a level is loading.
			if(LevelManager.Instance.IsLoading)
				return; // lock

			// Check of deleted entities
			for(int i = 0; i < cachedTotal; i++)
			{
				if(!entityWorld.IsEntityActive(cachedIndexes[i])) continue;
				ProcessEntity(cachedIndexes[i]);
			}
		}

		/// <summary>
		/// Activation runs before deactivation in the same call, so a zone without deactivateByExit
		/// is deactivated on the very frame it activates.
		/// </summary>
		public override void ProcessEntity (int i)
		{
			ActivateZone(i);
			DeactivateZone(i);
		}

		private void DeactivateZone(int entityIndex)
		{
			if(!zoneComponents[entityIndex].IsActivated)
				return;
			
			// A deactivateByExit zone stays active while anything is still inside its trigger, or
			// while the player's x is less than the zone's x.
			int stayCount = goComponents[entityIndex].proxyBehaivour.triggersStay.Total;
			int playerId = entityWorld.PlayerIndex;
			if(zoneComponents[entityIndex].deactivateByExit)
				if(stayCount != 0 ||
				   goComponents[playerId].transform.position.x < goComponents[entityIndex].transform.position.x)
				{
					return; //lock
				}

			entityWorld.DeactivateEntity(entityIndex);

			// The loop finds entityIndex among the cached zones and preactivates the next cached
			// zone. It stops at Count-2, so the last two cached zones trigger no preactivation.
			for(int i = 0; i < CachedEntities.Count-2; i++)
			{
				if(CachedEntities[i] == entityIndex)
					PreactivateZone(CachedEntities[i + 1]);
			}
		}

		/// <summary>
		/// Pre-waves are looked up by entity name; a missing name or an unknown entity does
		/// nothing. Otherwise the wave is marked Pre, tied to this zone, counted in WavesCount and
		/// activated.
		/// </summary>
		private void PreactivateZone(int entityIndex)
		{
			string preWave = zoneComponents[entityIndex].preWave;
			if(String.IsNullOrEmpty(preWave))
				return;

			int preWaveIndex = entityWorld.GetIndex(preWave);
			if(preWaveIndex < 0)
				return;

			waveComponents = entityWorld.ComponentsManager.GetComponentsMapByType<WaveComponent>();
			var wcomp = waveComponents[preWaveIndex];
			wcomp.ZoneIndex = entityIndex;
			wcomp.Pre = true;
			waveComponents.SetElement(preWaveIndex, wcomp);
			ZoneManager.Instance.WavesCount++;
			entityWorld.ActivateEntity(preWaveIndex);
		}

		/// <summary>
		/// A zone activates only after its trigger reports an enter or a stay.
		/// </summary>
		private void ActivateZone(int i)
		{
			if(zoneComponents[i].IsActivated)
				return;

			int enterCount = goComponents[i].proxyBehaivour.triggersEnter.Total;
			int stayCount = goComponents[i].proxyBehaivour.triggersStay.Total;
			if(enterCount <= 0 && stayCount <= 0)
				return;

			// While another zone is active, this zone is blocked unless it has ignoreActive and
			// ZoneManager's ForceShowArrow is also set.
			if(ZoneManager.Instance.IsZoneActive())
				if(!zoneComponents[i].ignoreActive || !ZoneManager.Instance.ForceShowArrow)
				{
					return; //lock
				}

			// Check completed zones
			if(zoneComponents[i].completedZones != null)
				if(zoneComponents[i].completedZones.Length > 0)
					for(int j = 0;j < zoneComponents[i].completedZones.Length;j++)
					{
						string completedZoneName = zoneComponents[i].completedZones[j];
						if(!ZoneManager.Instance.WasZoneCompleted(completedZoneName))
							return; //lock
					}

			AudioManager.Instance.PlaySound("EnterZone", goComponents[i].transform.position);
			// ClearActiveZone gets true only when the zone has no prerequisite list.
			ZoneManager.Instance.ClearActiveZone((zoneComponents[i].completedZones == null) ||
			                                     !(zoneComponents[i].completedZones.Length > 0));

			// Start cutscene
			if (!zoneComponents[i].IsCutsceneActivated)
            {
                if (zoneComponents[i].cutscene != null)
                {
                    if (zoneComponents[i].cutscene.Length > 0)
					{
						Helpers.BattleHelper.StartCutscene(entityWorld, zoneComponents[i].cutscene, !zoneComponents[i].notPauseGame);
						SoundHelper.StartVODialogue(entityWorld);
					}
                }
            }


			int newPlayerId = entityWorld.PlayerIndex;

			// Animator.Update(0) applies the Reset trigger at once, and the velocity is zeroed so
			// the player stops.
			if(zoneComponents[i].resetPlayer)
			{
				goComponents[newPlayerId].animator.SetTrigger("Reset");
				goComponents[newPlayerId].animator.Update(0);
				goComponents[newPlayerId].rigidBody.velocity = Vector3.zero;
			}

			// Activate wave entities
			if(zoneComponents[i].waves != null)
			{
				// Wave names that do not resolve are skipped; each found wave is tied to this
				// zone, counted in WavesCount and activated.
				foreach(string waveName in zoneComponents[i].waves)
				{
					int waveIndex = entityWorld.GetIndex(waveName);
					if(waveIndex < 0)
						continue; //lock
					
					waveComponents = entityWorld.ComponentsManager.GetComponentsMapByType<WaveComponent>();
					var wcomp = waveComponents[waveIndex];
					wcomp.ZoneIndex = i;
					waveComponents.SetElement(waveIndex, wcomp);
					ZoneManager.Instance.WavesCount++;
					entityWorld.ActivateEntity(waveIndex);

				}
			}

			// Activate current entity
			var zone = zoneComponents[i];
            zone.IsActivated = true;
            zoneComponents.SetElement(i, zone);

			// LastZoneId is what ZoneSpawnSystem checks to decide which zone spawns; checkpoint
			// zones also become the restart zone.
			ZoneManager.Instance.LastZoneId = i;
			if(zone.checkpoint)
				ZoneManager.Instance.RestartZoneId = i;
			ZoneManager.Instance.LastPlayerId = newPlayerId;
			ZoneManager.Instance.LastPlayerX = zoneComponents[i].cameraTargetX;
			ZoneManager.Instance.IsFinisherDisable = zoneComponents[i].finisherDisable;


			var zoneName = entityComponents[i].entityName;

			// Active enemies whose zoneName matches this zone's entity name, that are not yet wave
			// enemies and whose Armed animator value is 0 become wave enemies. They are registered
			// with ZoneManager and moved to the enemies layer.
			List<int> enemies = LevelManager.Instance.Groups["enemy"];
			for(int j = 0; j < enemies.Count; j++)
			{
				int actor = enemies[j];
				if(!entityWorld.IsEntityActive(actor))
					continue;

				ActorComponent ac = actorComponents[actor];
				if(ac.IsWaveEnemy || ac.zoneName != zoneName)
					continue;

				if(goComponents[actor].animator.GetInteger("Armed") != 0)
					continue;

				ac.IsWaveEnemy = true;
				actorComponents.SetElement(actor, ac);
				ZoneManager.Instance.AddWaveEnemy(actor);
				goComponents[actor].gameObject.layer = SFConstants.LAYER_ENEMIES;
			}

			// Show Movie Dialog
			if(!string.IsNullOrEmpty(zone.movie))
			{
				SessionHUDManager session = ShaqFuGame.Instance.SessionHud;
				session.ShowMovieHUD(zone.movie, true, null, false);
			}
			
			// The controller copy collects every tutorial change and is written back at the end.
			// Unlocks run before locks, so an input listed in both gets LockInput as its last
			// call.
			ShaqCharacterControllerComponent characterController = characterControllerComponents[newPlayerId];

			if(null != tutorialComponents)
				if(!string.IsNullOrEmpty(tutorialComponents[i].unlockInput))
				{
					// Input lists are semicolon-separated, and each input is changed on both the
					// controller and the HUD.
					var unlockInputs = tutorialComponents[i].unlockInput.Split(';');
					var session = ShaqFuGame.Instance.SessionHud;
					foreach(var input in unlockInputs)
					{
						characterController.UnlockInput(input);
						session.UnlockInput(input);
					}
					characterControllerComponents.SetElement(newPlayerId, characterController);
				}

			if(null != tutorialComponents)
				if(!string.IsNullOrEmpty(tutorialComponents[i].lockInput))
				{
					var lockInputs = tutorialComponents[i].lockInput.Split(';');
					var session = ShaqFuGame.Instance.SessionHud;
					foreach(var input in lockInputs)
					{
						characterController.LockInput(input);
						session.LockInput(input);
					}
					characterControllerComponents.SetElement(newPlayerId, characterController);
				}

			// ExpectedInput is overwritten only when the tutorial names one; otherwise the
			// previous value stays.
			if(null != tutorialComponents)
				if(!string.IsNullOrEmpty(tutorialComponents[i].expectedInput))
					characterController.ExpectedInput = tutorialComponents[i].expectedInput;

			characterControllerComponents.SetElement(newPlayerId, characterController);

			// The player's mod group is applied with this zone's index.
			ModHelper.ApplyModGroup(entityWorld, newPlayerId, "playerMods", i);

			// A positive kill target is stored and shown on the HUD with progress 0.
			if(zone.killCount > 0)
			{
				ZoneManager.Instance.KillCount = zone.killCount;
				SessionHUDManager session = ShaqFuGame.Instance.SessionHud;
				session.UpdateKillEvent(0, ZoneManager.Instance.KillCount, false, true);
			}

			// Character names to unlock are semicolon-separated.
			if(!string.IsNullOrEmpty(zone.unlockNames))
			{
				string[] tempStrings = zone.unlockNames.Split(';');
				foreach(var character in tempStrings)
				{
					ShaqFuGame.Instance.Profile.UnlockCharacter(character);
				}
			}

			// The exclamation entity is found by name and set up with null when the zone has no
			// exclamation, otherwise with the data stored under that key.
			var exclamationComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ExclamationComponent>();
			var exclamationIndex = entityWorld.GetIndex("exclamationIndex");
			var exclamationComponent = exclamationComponents[exclamationIndex];
			exclamationComponent.Setup(
				                        (string.IsNullOrEmpty(zone.exclamation)) ? null
				                                            : ShaqFuGame.Instance.ExclamationDatas[zone.exclamation]
			);
			exclamationComponents.SetElement(exclamationIndex, exclamationComponent);

		}

		/// <summary>
		/// Clearing IsActivated and IsCutsceneActivated lets the zone activate again, and start its
		/// cutscene again, if its entity becomes active later.
		/// </summary>
		public override void DeactivateEntity (int entityIndex)
		{
			base.DeactivateEntity(entityIndex);

			ZoneComponent zone = zoneComponents[entityIndex];
			zone.IsActivated = false;
            zone.IsCutsceneActivated = false;
			

			zoneComponents.SetElement(entityIndex, zone);
		}

	}
}
