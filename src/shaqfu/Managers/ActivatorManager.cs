/*
 * Spawns pooled entities when the camera's x position comes near stored spawn points and returns
 * them to the pool when it moves away. It keeps two sets: plain activators in a fixed array, and
 * AI activators in a reuse list that also adjust the spawned entity's attack-order delays and
 * record it in AiAttackList. Init must run before either Process method, because both read the
 * entity world and session camera it fetches. Clear resets every slot and drops those references,
 * so Init is needed again afterwards.
 */
using System;
using System.Collections.Generic;
using com.lordazo.shaqfu.Core;
using com.lordazo.shaqfu.Utils;
using UnityEngine;
using com.lordazo.DRAROLOR;
using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.CES.Core;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.shaqfu.CES.Components.Ai;
using com.lordazo.shaqfu.CES.Structs;
using com.lordazo.shaqfu.Utils.Collections;


namespace com.lordazo.shaqfu.Managers
{
	public class ActivatorManager
	{
		/// <summary>
		/// Created lazily on first access and never replaced afterwards.
		/// </summary>
		private static ActivatorManager _instance;
		public static ActivatorManager Instance
		{
			get
			{
				return _instance ?? (_instance = new ActivatorManager());
			}
		}

		protected const int max = 256;
		protected int total;
		protected ActivatorStruct[] activators = new ActivatorStruct[256];
		/// <summary>
		/// AI spawn points; each is added through AddAiActivator and used by ProcessAiActivators.
		/// </summary>
		public ReuseList<AiAttackActivatorStruct> AiActivators = new ReuseList<AiAttackActivatorStruct>(256, 256);
		/// <summary>
		/// Ids of the AI entities that are currently active, kept in the order they were activated.
		/// </summary>
		public ReuseList<int> AiAttackList = new ReuseList<int>(64, 64);

		private EntityWorld ew;
		private SessionCameraManager sessionCamera;
		private Vector3 cameraPosition;

		/// <summary>
		/// Activation uses a smaller distance than deactivation, so an entity whose distance falls
		/// between the two keeps its current state.
		/// </summary>
		private float activatorMin;
		private float activatorMax;

		public bool IsInited { get; set; }

		public ActivatorManager()
		{
		}

		public void ProcessAiActivators()
		{
			EventedList<GameObjectComponent> gameObjects = ew.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
			EventedList<AIBattleHelperComponent> battleHelpers = ew.ComponentsManager.GetComponentsMapByType<AIBattleHelperComponent>();
			cameraPosition = sessionCamera.realCameraPosition;

			for (int i = 0; i < AiActivators.Total; i++)
			{
				// Only horizontal distance counts; y and z are ignored.
				float dist = Mathf.Abs(AiActivators.InnerList[i].Position.x - cameraPosition.x);

				// An ActivatedEntity of zero or less means nothing is spawned, which covers both a
				// fresh slot and one reset to -1.
				if (dist < activatorMin && AiActivators.InnerList[i].ActivatedEntity <= 0)
				{
					// If the pool returns zero or less, the slot stays empty and the same check
					// runs again on the next call.
					int activatedEntity = ew.EntityPool.GetFreeEntity(AiActivators.InnerList[i].EntityName);
					if (activatedEntity > 0)
					{
						AiActivators.InnerList[i].ActivatedEntity = activatedEntity;
						// Store the ai order entities (for processing in update order)
						AiAttackList.Add(activatedEntity);

						ew.ActivateEntity(activatedEntity, false);
						gameObjects[activatedEntity].transform.position = AiActivators.InnerList[i].Position;
						gameObjects[activatedEntity].transform.localScale = AiActivators.InnerList[i].Scale;

						// With IsRotateChild set, the stored rotation goes to the first child, so
						// the root transform keeps its own rotation.
						if (AiActivators.InnerList[i].IsRotateChild) gameObjects[activatedEntity].transform.GetChild(0).rotation = AiActivators.InnerList[i].Rotation;
						else gameObjects[activatedEntity].transform.rotation = AiActivators.InnerList[i].Rotation;

						if (!String.IsNullOrEmpty(AiActivators.InnerList[i].InitialDelayParam))
						{
							AIBattleHelperComponent bhComponent = battleHelpers[activatedEntity];
							// A negative index means the named order was not found, and no delay
							// is changed.
							int orderIndex = bhComponent.GetAiOrderIndex(AiActivators.InnerList[i].InitialDelayParam);

							if (orderIndex >= 0)
							{
								AIAttackOrderObject order = bhComponent.attackOrderList[orderIndex];
								// Setting both min and max to the stored value turns the delay
								// range into one fixed value.
								order.InitialDelayMin = AiActivators.InnerList[i].InitialDelayValue;
								order.InitialDelayMax = AiActivators.InnerList[i].InitialDelayValue;
								// The edited order is written back into the list, and the
								// component is passed to SetElement, so the change reaches the
								// stored data even if these are value types.
								bhComponent.attackOrderList[orderIndex] = order;
							}

							battleHelpers.SetElement(activatedEntity, bhComponent);
						}

						if (!String.IsNullOrEmpty(AiActivators.InnerList[i].DelayParam))
						{
							AIBattleHelperComponent bhComponent = battleHelpers[activatedEntity];
							int orderIndex = bhComponent.GetAiOrderIndex(AiActivators.InnerList[i].DelayParam);

							if (orderIndex >= 0)
							{
								AIAttackOrderObject order = bhComponent.attackOrderList[orderIndex];
								order.DelayMin = AiActivators.InnerList[i].DelayValue;
								order.DelayMax = AiActivators.InnerList[i].DelayValue;
								bhComponent.attackOrderList[orderIndex] = order;
							}

							battleHelpers.SetElement(activatedEntity, bhComponent);
						}
					}
				}
				else if (dist > activatorMax && AiActivators.InnerList[i].ActivatedEntity > 0)
				{
					// The entity is removed from the attack list before it is deactivated, so the
					// list keeps only live entities.
					AiAttackList.Remove(AiActivators.InnerList[i].ActivatedEntity);

					ew.DeactivateEntity(AiActivators.InnerList[i].ActivatedEntity, true);
					AiActivators.InnerList[i].ActivatedEntity = -1;
				}
			}
		}

		public void Process()
		{
			EventedList<GameObjectComponent> gameObjects = ew.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
			cameraPosition = sessionCamera.realCameraPosition;

			for (int i = 0; i < total; i++)
			{
				float dist = Mathf.Abs(activators[i].Position.x - cameraPosition.x);

				float currentActivatorMin = activatorMin;
				float currentActivatorMax = activatorMax;
				// A positive CustomGap replaces both configured distances for this slot. For
				// example, a gap of 10 spawns the entity within 10 units and despawns it beyond
				// 13.
				if (activators[i].CustomGap > 0)
				{
					currentActivatorMin = activators[i].CustomGap;
					currentActivatorMax = currentActivatorMin + 3;
				}

				if (dist < currentActivatorMin && activators[i].ActivatedEntity <= 0)
				{
					int activatedEntity = ew.EntityPool.GetFreeEntity(activators[i].EntityName);
					if (activatedEntity > 0)
					{
						activators[i].ActivatedEntity = activatedEntity;

						ew.ActivateEntity(activatedEntity, false);
						gameObjects[activatedEntity].transform.position = activators[i].Position;
						gameObjects[activatedEntity].transform.localScale = activators[i].Scale;

						if (activators[i].IsRotateChild) gameObjects[activatedEntity].transform.GetChild(0).rotation = activators[i].Rotation;
						else gameObjects[activatedEntity].transform.rotation = activators[i].Rotation;
					}
				}
				else if (dist > currentActivatorMax && activators[i].ActivatedEntity > 0)
				{
					ew.DeactivateEntity(activators[i].ActivatedEntity, true);
					activators[i].ActivatedEntity = -1;
				}
			}
		}

		public void Init()
		{
			if (ew == null)
			{
				// The entity world is taken from the state registered as "SessionGameMode".
				GameMode gameMode = (GameMode) Game.Instance.Modes.GetState("SessionGameMode");
				ew = gameMode.EntityWorld;
			}

			if (sessionCamera == null) sessionCamera = ShaqFuGame.Instance.SessionCamera;

			// Clear does not reset these values, so the config is read only while activatorMax is
			// still unset, zero or NaN.
			if (Single.IsNaN(activatorMax) || activatorMax <= 0)
			{
				activatorMax = ShaqFuGame.Instance.GetConfigFloat("activatorMax");
				activatorMin = ShaqFuGame.Instance.GetConfigFloat("activatorMin");
			}

			this.IsInited = true;
		}
        
		public int AddAiActivator(string entityName, bool isRotateChild, Vector3 position, Vector3 scale, Quaternion rotation)
		{
			// AddNewIndex supplies the slot, and the delay fields stay as they were until they are
			// set elsewhere.
			int newActivator = AiActivators.AddNewIndex();
			AiActivators.InnerList[newActivator].EntityName = entityName;
			AiActivators.InnerList[newActivator].Position = position;
			AiActivators.InnerList[newActivator].Scale = scale;
			AiActivators.InnerList[newActivator].Rotation = rotation;
			AiActivators.InnerList[newActivator].IsRotateChild = isRotateChild;
            
			return newActivator;
		}

		public int AddActivator(string entityName, bool isRotateChild, float customGap, Vector3 position, Vector3 scale, Quaternion rotation)
		{
			// Slots are filled in order at total, and only the first total entries are processed.
			activators[total].EntityName = entityName;
			activators[total].Position = position;
			activators[total].Scale = scale;
			activators[total].Rotation = rotation;
			activators[total].IsRotateChild = isRotateChild;
			activators[total].CustomGap = customGap;
			total++;

			return -1;
		}

		public void Clear()
		{
			// Only the used slots are reset. EntityName, Position, Scale and Rotation keep their
			// values until the next AddActivator overwrites them.
			for (int i = 0; i < total; i++)
			{
				activators[i].ActivatedEntity = -1;
				activators[i].IsRotateChild = false;
				activators[i].CustomGap = 0f;
			}
			total = 0;

			for (int i = 0; i < AiActivators.Total; i++)
			{
				AiActivators.InnerList[i].ActivatedEntity = -1;
				AiActivators.InnerList[i].DelayValue = -1f;
				AiActivators.InnerList[i].InitialDelayValue = -1f;
				AiActivators.InnerList[i].DelayParam = null;
				AiActivators.InnerList[i].InitialDelayParam = null;
				AiActivators.InnerList[i].IsRotateChild = false;
			}
			// Clearing the indexes only marks the slots as unused, which is why the fields were
			// reset one by one above.
			AiActivators.ClearIndexes();
			AiAttackList.ClearIndexes();

			this.IsInited = false;
			ew = null;
			sessionCamera = null;
		}
	}
}
