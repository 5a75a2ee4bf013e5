/*
 * Runs one play session: it builds the entity world and its systems, drives the play-state flow,
 * and pauses or resumes the world as that state changes. InitMode has to run before the state
 * callbacks, because they read EntityWorld and its component maps. Activate puts the game into
 * START, UpdatePlayState moves START on to CUTSCENE or PLAY, and HandleOnPlayStateChanged reacts
 * to each later change by freezing or restoring entities and switching audio snapshots. Deactivate
 * ends the session with GAMEOVER and starts unloading the level.
 */
using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.CES.Core;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.Managers;

using com.lordazo.shaqfu.CES.Core;
using com.lordazo.shaqfu.CES.Systems;
using com.lordazo.shaqfu.CES.Systems.Ai;
using com.lordazo.shaqfu.CES.Components;
using Debug = UnityEngine.Debug;
using System;

namespace com.lordazo.shaqfu.Core
{
	public class SessionGameMode : GameMode
	{
		/// <summary>
		/// Component maps filled by ToggleEntityWorld for one pause or resume pass, so that
		/// PauseEntity and ResumeEntity can index them by entity. The first two are set back to
		/// null once the pass ends.
		/// </summary>
		EventedList<GameObjectComponent> goComponents;
		EventedList<PauseComponent> pauseComponents;
		EventedList<SoundComponent> soundComponents;

		public SessionGameMode(string modeName) : base(modeName)
		{
			// Defaults are created only when the base constructor left no HUD or camera manager in
			// place.
			if (HUDManager == null)
			{
				HUDManager = new SessionHUDManager(this);
			}

			if (CameraManager == null)
			{
				CameraManager = new SessionCameraManager(this, "Main Camera");
			}
		}
		
		#region Properties		

		public string MusicTheme
		{
			get;
			set;
		}

		#endregion
    		
		#region Methods

		public override void InitMode()
		{
			// A world left over from an earlier InitMode is torn down before the new one is built.
			if (EntityWorld != null)
			{
				EntityWorld.DestroyContainer();
			}

			// These systems are created once and placed in both the active-systems array and the
			// main systems array, so both arrays hold the same instance. The character controller
			// also goes into the late-update list below.
			var ContextActionUISystem = new ContextActionUISystem();
			var ShaqCharacterControllerSystem = new ShaqCharacterControllerSystem();
			var ActorSystem = new ActorSystem();
			var AttackSystem = new AttackSystem();
			var RaycastSystem = new RaycastSystem();
			var AttackCollisionSystem = new AttackCollisionSystem();
			var BattleSystem = new BattleSpawnSystem();
			var CustomModSystem = new CustomModSystem();
			var ModSystem = new ModSystem();
			var MecanimSystem = new MecanimSystem();
			var AnimatorProxySystem = new AnimatorProxySystem();
			var WalkToSystem = new WalkToSystem();
			var LootGenerationSystem = new LootGenerationSystem();
			var AutoDestroySystem = new AutoDestroySystem();
			var AttackTimeSystem = new AttackTimeSystem();
			var RandomMaterialSystem = new RandomMaterialSystem();
			var MoverSystem = new MoverSystem();
			var ScalerSystem = new ScalerSystem();

			var activeSystems = new ActiveSystem[]
			{
				ActorSystem,
				AttackSystem,
				ShaqCharacterControllerSystem,
				ContextActionUISystem,
				RaycastSystem,
				BattleSystem,
				AttackCollisionSystem,
				CustomModSystem,
				ModSystem,
				MecanimSystem,
				AnimatorProxySystem,
				WalkToSystem,
				LootGenerationSystem,
				AutoDestroySystem,
				AttackTimeSystem,
				RandomMaterialSystem,
				MoverSystem,
				ScalerSystem
			};

			var systems = new EntitySystem[]
			{
				BattleSystem,
				new EnergyRecoverySystem(),
				new HoldContextSystem(),
				new RandomAccessoriesSystem(),
				AutoDestroySystem,

				new AIActorAttackSystem(),
				new AIActorRangedSystem(),
				new AIAttackSystem(),
				new AIBieberSystem(),
				new AIBikeSystem(),

				RaycastSystem,

				new AutoContextActionSystem(),
				new AvoidSystem(),
				new CharacterInputSystem(),
				new ContextActionSystem(),
				new PursuitSystem(),
				new SpecialMoveSystem(),
				WalkToSystem,
				AnimatorProxySystem,
				AttackTimeSystem,

				new BattleSystem(),
				new CheckPointSystem(),
				new DanceSystem(),
				new DialogueSystem(),
				new ExclamationSystem(),
				new InteractiveZoneSystem(),
				new LaserSystem(),
				LootGenerationSystem,
				new LootSystem(),
				MoverSystem,
				new ShaqDieselSystem(),
				new ShaqtusSystem(),
				new TeleportSystem(),
				new WaveSystem(),
				new ZoneSystem(),

				AttackCollisionSystem,
				new CutsceneSystem(),
				new ActionSystem(),
				new AttackBackSystem(),
				AttackSystem,
				new RessurectSystem(),
				ShaqCharacterControllerSystem,
				new ZoneSpawnSystem(),
				new AttackDragSystem(),
				new AutoSpellSystem(),
				new HookSystem(),
				ContextActionUISystem,
				new EffectSpawnSystem(),
				new ResourceGenerationSystem(),
				new ResourceSettingSystem(),
				new RespawnSystem(),
				new HealthDependSystem(),
				ModSystem,
				new WinLoseConditionSystem(),
				ActorSystem,
				ScalerSystem,
				new SoundSystem(),
				new CameraTrackingSystem(),
				CustomModSystem,
				new DecalSystem(),
				new DependSystem(),
				new FinisherZoneSystem(),
				new PlayerUISystem(),
				new BattleStatsSystem(),
				new MusicProcessorSystem(),
				MecanimSystem,

				new PlayerSwitchSystem(),
				RandomMaterialSystem,
			};

			EntityWorld world = new EntityWorld(
				new SessionEWFactory(),
				systems,
				activeSystems,
				2
			);
			
			world.SystemManager.SystemsLate = new IEntitySystemLate[]
			{
				ShaqCharacterControllerSystem,
			};

			// The new world is assigned here, before LoadState and base.InitMode, so both run with
			// it in place.
			EntityWorldManager = new GMEntityWorld(this, world);

			LoadState();

			base.InitMode();
		}

		protected override void StateActivated ()
		{
			base.StateActivated ();

			// Update checks IsInited and skips all activator processing until this call has run.
			ActivatorManager.Instance.Init ();		
		}

		public override void Activate ()
		{
			base.Activate ();

			Game.Instance.CurrentGameState.SetPlayState(PlayStateTypes.START);
		}

		public override void Update ()
		{
			// Nothing runs while the level is unloading, not even the base update; Deactivate is
			// what starts the unload.
			if (LevelManager.Instance.IsUnloading)
			{
				return;
			}

			base.Update ();

			// Zones advance only in PLAY, so they stand still in every other play state.
			if (Game.Instance.CurrentGameState.CurrentPlayState == PlayStateTypes.PLAY)
			{
				ZoneManager.Instance.Update ();
			}

			// AI activators are processed before the general activators each frame.
			if(ActivatorManager.Instance.IsInited)
				ActivatorManager.Instance.ProcessAiActivators();

			if (ActivatorManager.Instance.IsInited)
			{				
				ActivatorManager.Instance.Process();
			}
		}

		public override void UpdatePlayState ()
		{
			var gameState = Game.Instance.CurrentGameState;

			// Only START is handled. While this mode is still Activating, the session opens with
			// CUTSCENE; once activation is over, START goes straight to PLAY. Other play states
			// are left as they are.
			if (gameState.CurrentPlayState == PlayStateTypes.START)
			{
				if (Status == DRAROLOR.Utils.States.StateStatusEnum.Activating)
				{
					gameState.SetPlayState (PlayStateTypes.CUTSCENE);
				}
				else 
				{
					gameState.SetPlayState (PlayStateTypes.PLAY);
				}
			}
		}
      
		public override void Deactivate ()
		{
			base.Deactivate ();

			var gameState = Game.Instance.CurrentGameState;
			gameState.SetPlayState (PlayStateTypes.GAMEOVER);

			// The unload runs as a coroutine, while the zone, slot and destruction managers are
			// cleared within this same call.
			CoroutineHolder.Instance.StartCoroutine (LevelManager.Instance.UnloadLevel());
			ZoneManager.Instance.FullClear ();
			SlotManager.Instance.Clear ();
			DestructionManager.Instance.Clear ();		
		}

		protected void LoadState()
		{
			// Если текущего состояние игры нету, то перходим к началу.
			if (ShaqFuGame.Instance.CurrentGameState.CurrentStateData == null)
			{
				return;
			}
		}

		#endregion

		#region Callbacks

		protected override void HandleOnPlayStateChanged (PlayStateTypes prevState, PlayStateTypes newState)
		{
			// A garbage collection is forced on every real state change; a repeated state skips
			// it.
			if (prevState != newState)
			{
				Debug.Log ("GC.Collect");
				GC.Collect ();
			}

			base.HandleOnPlayStateChanged (prevState, newState);
            			
			switch (newState)
			{
				case PlayStateTypes.PLAY:
				// Entering PLAY resumes the world only when it comes from a state that paused it.
				if (prevState == PlayStateTypes.PAUSE || prevState == PlayStateTypes.WIN || prevState == PlayStateTypes.LOSE)
				{
					ToggleEntityWorld (false);
				}

				// No snapshot change is made while the level is still loading. The Cutscene
				// snapshot is chosen whenever IsCutsceneActive has a value, whatever that value
				// is, and Game is chosen only when it has none.
				if (!LevelManager.Instance.IsLoading)
				{
					AudioManager.Instance.TransitionToSnapshots (
						ZoneManager.Instance.IsCutsceneActive.HasValue ? "Cutscene" : "Game");
				}
				break;

				case PlayStateTypes.PAUSE:
				ToggleEntityWorld(true);
				AudioManager.Instance.TransitionToSnapshots ("Pause");
				break;

				case PlayStateTypes.WIN:
				var playerIndex = EntityWorld.PlayerIndex;
				var battleStats = EntityWorld.ComponentsManager.GetComponentsMapByType<BattleStatsComponent>()[playerIndex];

				// The win screen is shown only when the current level is not marked final. The
				// flag passed says whether the win came straight from PAUSE. The world is paused
				// either way.
				if (!ShaqFuGame.Instance.LevelDatas[LevelManager.Instance.CurrentLevelIndex].isFinalLevel)
				{
					ShaqFuGame.Instance.SessionHud.WinLevel(battleStats, prevState == PlayStateTypes.PAUSE);
				}

				ToggleEntityWorld(true);
				AudioManager.Instance.TransitionToSnapshots ("Menu");
				break;

				case PlayStateTypes.LOSE:
				ShaqFuGame.Instance.SessionHud.LoseLevel();
				ToggleEntityWorld(true);
				AudioManager.Instance.TransitionToSnapshots ("Menu");
				break;

				default:
				break;
			}
		}

		void ToggleEntityWorld(bool pause)
		{
			goComponents = EntityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
			pauseComponents = EntityWorld.ComponentsManager.GetComponentsMapByType<PauseComponent>();
			soundComponents = EntityWorld.ComponentsManager.GetComponentsMapByType<SoundComponent>();

			// Every entity slot up to EntitiesBitMask.Count is visited, and inactive ones are
			// skipped. Animator, body and particles are frozen only for entities with
			// PauseComponent. Sound sources are handled for any entity with SoundComponent,
			// independently of PauseComponent.
			for (int i = 0; i < EntityWorld.EntitiesBitMask.Count; i++)
			{
				if (!EntityWorld.IsEntityActive(i))
				{
					continue;
				}

				if (EntityWorld.EntityHasComponent(i, typeof(PauseComponent)))
				{
					if (pause)
					{
						PauseEntity(i);
					}
					else
					{
						ResumeEntity(i);
					}
				}

				if (EntityWorld.EntityHasComponent(i, typeof(SoundComponent)))
				{
					// A null or empty source list is skipped.
					if (soundComponents[i].SoundSources != null)
					{
						if (soundComponents[i].SoundSources.Count > 0)
						{
							for (int j = 0; j < soundComponents[i].SoundSources.Count; j++)
							{
								var soundSource = soundComponents[i].SoundSources[j];
								if (pause)
								{
									soundSource.AudioSource.Pause();
								}
								else
								{
									soundSource.AudioSource.UnPause();
								}
							}
						}
					}
				}
			}

			goComponents = null;
			pauseComponents = null;

			// The audio manager's global pause or resume runs after the per-entity pass.
			if (pause)
			{
				AudioManager.Instance.PauseAllSounds ();
			}
			else
			{
				AudioManager.Instance.ResumeAllSounds ();
			}
		}
      
		void PauseEntity(int entityIndex)
		{
			var pauseComponent = pauseComponents[entityIndex];

			if (null != goComponents [entityIndex].animator)
			{
				// Speed is recorded only when it is above zero. Pausing an already paused entity,
				// as in PAUSE followed by WIN, therefore keeps the speed saved the first time
				// instead of saving 0.
				if (goComponents [entityIndex].animator.speed > 0f)
				{
					pauseComponent.AnimatorSpeed = goComponents [entityIndex].animator.speed;
					goComponents [entityIndex].animator.speed = 0f;
				}
			}

			if (null != goComponents [entityIndex].rigidBody)
			{
				// The sleeping flag, kinematic flag and both velocities are saved first. The body
				// is then put to sleep and made kinematic so physics no longer moves it while
				// paused.
				pauseComponent.RigidbodyIsSleeping = goComponents [entityIndex].rigidBody.IsSleeping();
				pauseComponent.RigidbodyIsKinematic = goComponents [entityIndex].rigidBody.isKinematic;
				pauseComponent.RigidbodyVelocity = goComponents [entityIndex].rigidBody.velocity;
				pauseComponent.RigidbodyAngularVelocity = goComponents [entityIndex].rigidBody.angularVelocity;

				goComponents [entityIndex].rigidBody.Sleep ();
				goComponents [entityIndex].rigidBody.isKinematic = true;
			}
            
			if (goComponents [entityIndex].particleSystems != null)
			{
				foreach (var ps in goComponents [entityIndex].particleSystems)
				{
					if (null != ps)
					{
						ps.Pause ();
					}
				}
			}

			// The saved values are written back into the map with SetElement, which is where
			// ResumeEntity reads them from.
			pauseComponents.SetElement(entityIndex, pauseComponent);
		}

		void ResumeEntity(int entityIndex)
		{
			if (null != goComponents [entityIndex].animator)
			{
				goComponents [entityIndex].animator.speed = pauseComponents [entityIndex].AnimatorSpeed;
			}

			if (null != goComponents [entityIndex].rigidBody)
			{
				// Kinematic state is restored first, and the body is woken only if it was awake
				// when paused; only then are the saved velocities assigned back.
				goComponents [entityIndex].rigidBody.isKinematic = pauseComponents [entityIndex].RigidbodyIsKinematic;

				if (!pauseComponents [entityIndex].RigidbodyIsSleeping)
				{
					goComponents [entityIndex].rigidBody.WakeUp ();
				}

				goComponents [entityIndex].rigidBody.velocity = pauseComponents [entityIndex].RigidbodyVelocity;
				goComponents [entityIndex].rigidBody.angularVelocity = pauseComponents [entityIndex].RigidbodyAngularVelocity;
			}
            
			if (goComponents [entityIndex].particleSystems != null)
			{
				foreach (var ps in goComponents [entityIndex].particleSystems)
				{
					if (null != ps)
					{
						ps.Play ();
					}
				}
			}
		}
        
		#endregion
	}
}
