/*
 * Copies the animator parameters queued in each MecanimComponent into its Unity Animator, and
 * switches animators off or on by their horizontal distance from the camera. Begin refreshes the
 * component maps and the camera position each pass, and loads the distance thresholds once.
 * ProcessActiveOnly prunes inactive entries, stops the animators of finished dead entities, culls
 * the rest, and calls ProcessEntity only for dirty components; it also handles dirty entries in
 * EntitiesToActivate. While enabled, the system listens for play-state changes to pause and resume
 * animators.
 */
using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Core;
using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.Core;
using UnityEngine;

namespace com.lordazo.DRAROLOR.CES.Systems
{
	public class MecanimSystem : ActiveSystem
	{
		private EventedList<GameObjectComponent> goComponents;
		private EventedList<MecanimComponent> mecanimComponents;
		private EventedList<ActorComponent> actorComponents;
		private EventedList<ModComponent> modComponents;
		private EventedList<EntityComponent> entityComponents;
		private SessionCameraManager sessionCamera;
		private Vector3 cameraPosition;
		private float mecanimMin;
		private float mecanimMax;

		private Dictionary<string, int> hashes;

		public MecanimSystem()
			: base(typeof(MecanimComponent))
		{
			hashes = new Dictionary<string, int>();
			// UNKNOWN makes CheckProcessing run this system in every play state; the typed
			// constructor keeps PLAY from the base class.
			ExecuteOnStates = PlayStateTypes.UNKNOWN;
			// NaN marks the thresholds as not yet loaded, and Begin loads them on the first pass.
			mecanimMin = float.NaN;
			mecanimMax = float.NaN;
			sessionCamera = null;
		}
		public MecanimSystem(params System.Type[] types)
			: base(types)
		{
            hashes = new Dictionary<string, int>();
			mecanimMin = float.NaN;
			mecanimMax = float.NaN;
		}
		
		public override void OnEnabled()
		{
			base.OnEnabled();
			// Removing before adding keeps the handler subscribed once even if OnEnabled runs
			// repeatedly.
			Game.Instance.CurrentGameState.OnPlayStateChanged -= HandleOnPlayStateChanged;
			Game.Instance.CurrentGameState.OnPlayStateChanged += HandleOnPlayStateChanged;
		}

		public override void OnDisabled()
		{
			base.OnDisabled();
			Game.Instance.CurrentGameState.OnPlayStateChanged -= HandleOnPlayStateChanged;
		}

		private void HandleOnPlayStateChanged(PlayStateTypes prevState,	PlayStateTypes newState)
		{
			// The maps are fetched here because the event can fire outside Process. modComponents
			// is assigned only in this handler, so ProcessActiveOnly can read it only after at
			// least one play-state change.
			goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
			actorComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ActorComponent>();
			mecanimComponents = entityWorld.ComponentsManager.GetComponentsMapByType<MecanimComponent>();
			modComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ModComponent>();
			
			if (goComponents == null)
				return;
			
			for (int j = 0; j < ActiveEntities.Total; j++)
			{
				int i = ActiveEntities.InnerList[j];
				if (!entityWorld.IsEntityActive(i, false))
				{
					continue;
				}
				
				if (null == goComponents[i].animator)
					continue;
				
				if (!mecanimComponents[i].isNotPausable)
				{
					// Pausable animators are switched off in the ESCAPE, PAUSE, LOSE, WIN and
					// GAMEOVER states.
					if (newState == PlayStateTypes.ESCAPE || newState == PlayStateTypes.PAUSE || newState == PlayStateTypes.LOSE || newState == PlayStateTypes.WIN || newState == PlayStateTypes.GAMEOVER)
					{
						goComponents[i].animator.enabled = false;
						continue;
					}
				}
				
				// PLAY enables every animator, CUTSCENE enables only non-pausable ones, and any
				// other state leaves the animator as it is; e.g. a pausable animator in CUTSCENE
				// stays unchanged.
				if (newState != PlayStateTypes.PLAY)
				{
					if (newState != PlayStateTypes.CUTSCENE)
						continue;
					if (!mecanimComponents[i].isNotPausable)
						continue;
				}
				
				goComponents[i].animator.enabled = true;
			}
		}

		protected override void Begin()
		{
			base.Begin();
			
			goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
			mecanimComponents = entityWorld.ComponentsManager.GetComponentsMapByType<MecanimComponent>();
			actorComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ActorComponent>();
			entityComponents = entityWorld.ComponentsManager.GetComponentsMapByType<EntityComponent>();
			if (sessionCamera == null)
			{
				sessionCamera = ShaqFuGame.Instance.SessionCamera;
			}

			if (float.IsNaN(mecanimMax))
			{
				mecanimMax = ShaqFuGame.Instance.GetConfigFloat("mecanimMax");
				mecanimMin = ShaqFuGame.Instance.GetConfigFloat("mecanimMin");
            }
			cameraPosition = sessionCamera.cameraPosition;
		}
		
		public override void ProcessActiveOnly()
		{
			for (int i = ActiveEntities.Total - 1; i >= 0; i--)
			{
                if (!entityWorld.IsEntityActive(ActiveEntities.InnerList[i], true))
				{
					ActiveEntities.RemoveIndexAt(i);
				}
				else
				{
					bool animatorStopped = false;
					
					if(actorComponents[ActiveEntities.InnerList[i]].IsDead)
					{
						if(modComponents[ActiveEntities.InnerList[i]].isCreated)
						{
							if(modComponents[ActiveEntities.InnerList[i]].CurrentModifiers.Total <= 0)
							{
								// A dead entity whose mods are created, which has no current
								// modifiers and no pending "Death" wait, gets its animator stopped
								// and skips culling for this pass.
								if(modComponents[ActiveEntities.InnerList[i]].IsWaitingAndGetIndex("Death") < 0)
								{
									Animator anim = goComponents[ActiveEntities.InnerList[i]].animator;
									if (null != anim)
										anim.enabled = false;
									animatorStopped = true;
								}
							}
						}
					}
					
					if (!animatorStopped)
					{
						Animator animator = goComponents[ActiveEntities.InnerList[i]].animator;
						if (null != animator)
						{
							if (!mecanimComponents[ActiveEntities.InnerList[i]].doNotCull)
							{
								if(!mecanimComponents[ActiveEntities.InnerList[i]].DoNotCullRuntime)
								{
									// Hysteresis on the x distance alone: an enabled animator
									// turns off beyond mecanimMax, and a disabled one turns on
									// below mecanimMin. E.g. with min 20 and max 30, a distance of
									// 25 keeps the current state.
									float dist = Mathf.Abs(goComponents[ActiveEntities.InnerList[i]].transform.position.x - cameraPosition.x);

									if (animator.enabled)
									{
										if (dist > mecanimMax)
										{
											animator.enabled = false;
										}
									}
									else
									{
										if (dist < mecanimMin)
										{
											animator.enabled = true;
												
											// Re-enabling reapplies the stored "Armed" integer
											// when it is positive.
											if (mecanimComponents[ActiveEntities.InnerList[i]].armedState > 0)
											{
												animator.SetInteger("Armed", mecanimComponents[ActiveEntities.InnerList[i]].armedState);
											}
										}
									}
								}
							}
						}
					}
					
					// Clean components skip ProcessEntity, so only entities with queued changes
					// are written to.
					if (!mecanimComponents[ActiveEntities.InnerList[i]].IsDirty)
					{
						continue;
					}
							
					ProcessEntity(ActiveEntities.InnerList[i]);
				}
			}
			
			// Dirty entries in the world's EntitiesToActivate list that match this system are
			// handled here, although they are not in ActiveEntities. Here only doNotCull is
			// checked, and an animator can only be switched on.
			for (int i = 0; i < entityWorld.EntitiesToActivate.Total; i++)
			{
				if (!Interests(entityWorld.EntitiesToActivate.InnerList[i]))
				{
					continue;
				}
				
				if (!mecanimComponents[entityWorld.EntitiesToActivate.InnerList[i]].IsDirty)
				{
					continue;
				}
				
				Animator animator = goComponents[entityWorld.EntitiesToActivate.InnerList[i]].animator;
				if (null != animator)
				{
					if (!mecanimComponents[entityWorld.EntitiesToActivate.InnerList[i]].doNotCull)
					{
						float dist = Mathf.Abs(goComponents[entityWorld.EntitiesToActivate.InnerList[i]].transform.position.x - cameraPosition.x);
						
						if (!animator.enabled && dist < mecanimMin)
						{
							animator.enabled = true;
						
							if(mecanimComponents[entityWorld.EntitiesToActivate.InnerList[i]].armedState > 0)
							{
								animator.SetInteger("Armed", mecanimComponents[entityWorld.EntitiesToActivate.InnerList[i]].armedState);
							}
						}
					}
				}
				
				ProcessEntity(entityWorld.EntitiesToActivate.InnerList[i]);
			}
		}
		
		public override void ProcessEntity(int i)
		{
			Animator animator = goComponents[i].animator;
			if (null == animator)
			{
				return;
			}
			
			// The animator is enabled for the duration of the writes and the Update call, then
			// restored to its previous state at the end.
			bool wasEnabled = animator.enabled;
			animator.enabled = true;
			MecanimComponent mecanim = mecanimComponents[i];
			bool doUpdate = false;
			
			// Interactive entities skip floats and bools; ints still apply to an interactive
			// entity named "Valve".
			if(entityComponents[i].entityType != "interactive")
			{
				for (int j = 0; j < mecanim.Floats.Total; j++)
				{
                    animator.SetFloat(mecanim.Floats.InnerList[j].Key, mecanim.Floats.InnerList[j].Value);
					doUpdate = true;
				}
			}

			// The queues are cleared whether or not they were applied, so skipped values are
			// dropped.
			mecanim.Floats.ClearIndexes();
			
			if(entityComponents[i].entityType != "interactive" || entityComponents[i].entityName == "Valve")
			{
				for (int j = 0; j < mecanim.Ints.Total; j++)
				{
                    animator.SetInteger(mecanim.Ints.InnerList[j].Key, mecanim.Ints.InnerList[j].Value);
                    doUpdate = true;
                }
			}

            mecanim.Ints.ClearIndexes();
			
			for (int j = 0; j < mecanim.Triggers.Total; j++)
			{
				animator.SetTrigger(mecanim.Triggers.InnerList[j].Key);
				doUpdate = true;
			}
			
			mecanim.Triggers.ClearIndexes();
			
			if(entityComponents[i].entityType != "interactive")
			{
				// The walk goes backward so that removals don't skip entries. True bools stay
				// queued and are re-sent on each call; false ones are sent once, then their
				// strings are cleared and the entry is removed.
				for (int j = mecanim.Bools.Total - 1; j >= 0; j--)
				{
					animator.SetBool(mecanim.Bools[j].BoolParam, mecanim.Bools[j].Value);
					
					if(!mecanim.Bools[j].Value)
					{
						mecanim.Bools.InnerList[j].WhoOwner = string.Empty;
						mecanim.Bools.InnerList[j].BoolParam = string.Empty;
						mecanim.Bools.RemoveIndexAt(j);
					}
				}
			}
			
			if (doUpdate)
			{
				// A tiny Update applies the new parameters at once whenever any were written.
				animator.Update(0.00001f);
			}
			
			if (mecanim.UpdateTime > 0f)
			{
				// A positive UpdateTime jumps the current state to that normalized time and is
				// then reset to 0.
				animator.ForceStateNormalizedTime(mecanim.UpdateTime);
			}
			
			mecanim.IsDirty = false;
			mecanim.UpdateTime = 0f;
			
			// The changes are written back into the map, including IsDirty = false.
			mecanimComponents.SetElement(i, mecanim);
			
			animator.enabled = wasEnabled;
		}
		
		public override void DeactivateEntity(int entityIndex)
		{
			MecanimComponent mecanim = mecanimComponents[entityIndex];
			// The armed state is reset before ApplyDefault and the write back.
			mecanim.armedState = 0;
			
			mecanim.ApplyDefault(entityIndex);
			
			mecanimComponents.SetElement(entityIndex, mecanim);
		}

		private int GetStringHash(string hashName)
		{
			// Caches Animator.StringToHash results by name.
			if (!hashes.ContainsKey(hashName))
			{
				hashes.Add(hashName, Animator.StringToHash(hashName));
			}
			
			int result = hashes[hashName];
			
			return result;
		}
	}
}
