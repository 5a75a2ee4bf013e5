using System;
using System.Collections;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.CES.Core;
using com.lordazo.DRAROLOR.CES.Model;
using com.lordazo.DRAROLOR.Core;
using com.lordazo.DRAROLOR.RMS;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Helpers
{
	/// <summary>
	/// Builds the entities of a level load in the session entity world: the level entities, the
	/// helper entities and the entity pools. The coroutines yield one frame per created entity.
	/// </summary>
	public static class EntityHelper
	{
		/// <summary>
		/// The entity world of the session game mode, in which a level is built.
		/// </summary>
		private static EntityWorld SessionEntityWorld
		{
			get { return ((GameMode)Game.Instance.Modes.GetState("SessionGameMode")).EntityWorld; }
		}

		/// <summary>
		/// Creates the entities as one batch and queues each created index for activation; returns
		/// the created indexes.
		/// </summary>
		public static int[] CreateAndActivateEntities(EntityWorld entityWorld, EntitiesSL entities)
		{
			int[] indexes = entityWorld.CreateEntitiesFromSave(entities);

			for (int i = 0; i < indexes.Length; i++)
			{
				entityWorld.ActivateEntity(indexes[i]);
			}

			return indexes;
		}

		/// <summary>
		/// Creates and activates the helper entities of the level and registers each one under its
		/// entity name, so systems find them with GetIndex (e.g. "musicIndex").
		/// </summary>
		public static void CreateHelpers(EntitiesSL helpers)
		{
			EntityWorld entityWorld = SessionEntityWorld;
			int[] indexes = entityWorld.CreateEntitiesOnTheRun(helpers.entities);
			var entityComponents = entityWorld.ComponentsManager.GetComponentsMapByType<EntityComponent>();

			for (int i = 0; i < indexes.Length; i++)
			{
				int index = indexes[i];
				entityWorld.SetIndex(entityComponents[index].entityName, index);
				entityWorld.ActivateEntity(index);
			}
		}

		/// <summary>
		/// Pools poolCount copies of the entity under its name.
		/// </summary>
		public static void CreatePoolForEntity(EntitySL entitySL, int poolCount)
		{
			EntitySL poolSL = entitySL.RecursiveMerge();
			poolSL.poolCount = poolCount;

			SessionEntityWorld.CreateEntityOnTheRun(poolSL, true);
		}

		/// <summary>
		/// Pools the entities of the entity resource "name" (e.g. "effects").
		/// </summary>
		public static IEnumerator CreatePool(string name, string[] disableMask = null, string[] enableMask = null)
		{
			ResourceObject resource = ResourceManager.Instance.GetResourceByID(EntityWorld.CreateResourceID(name, "entity"));
			EntitiesSL entities = null != resource ? resource.DeserializedObject as EntitiesSL : null;

			yield return CreatePoolFromEntitiesSl(entities, name, disableMask, enableMask);
		}

		/// <summary>
		/// Pools the entities of the list, each with its own pool count. A name in disableMask is
		/// left out; a non-empty enableMask pools only the names it lists.
		/// </summary>
		public static IEnumerator CreatePoolFromEntitiesSl(EntitiesSL entities, string name, string[] disableMask = null, string[] enableMask = null)
		{
			if (null == entities || null == entities.entities)
			{
				Debug.LogError("No entities to pool for: " + name);
				yield break;
			}

			EntityWorld entityWorld = SessionEntityWorld;

			foreach (EntitySL entitySL in entities.entities)
			{
				if (null != disableMask && Array.IndexOf(disableMask, entitySL.name) >= 0)
				{
					continue;
				}

				if (null != enableMask && enableMask.Length > 0 && Array.IndexOf(enableMask, entitySL.name) < 0)
				{
					continue;
				}

				entityWorld.CreateEntityOnTheRun(entitySL, true);
				yield return null;
			}
		}

		/// <summary>
		/// Pools the actors named in actorsPool, taken from the actors list. An actor without a pool
		/// count gets one copy; the pool grows on demand.
		/// </summary>
		public static IEnumerator CreatePoolFromList(EntitiesSL actors, string[] actorsPool)
		{
			if (null == actors || null == actorsPool)
			{
				yield break;
			}

			EntityWorld entityWorld = SessionEntityWorld;

			foreach (string actorName in actorsPool)
			{
				EntitySL actorSL = actors.GetEntityWithName(actorName);

				if (actorSL.IsEmpty)
				{
					Debug.LogError("Actor to pool not found: " + actorName);
					continue;
				}

				EntitySL poolSL = actorSL.RecursiveMerge();
				if (poolSL.poolCount <= 0)
				{
					poolSL.poolCount = 1;
				}

				entityWorld.CreateEntityOnTheRun(poolSL, true);
				yield return null;
			}
		}
	}
}
