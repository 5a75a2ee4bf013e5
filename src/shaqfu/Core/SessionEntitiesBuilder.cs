/*
 * Sorts the entities of a level description into per-category lists and hands them back as new
 * EntitiesSL collections. ParseLevel must run first. It routes each source entity by its type
 * string to a Parse method, which stores the result of RecursiveMerge. That result is deep-cloned
 * for every category except the player. Each getter then builds a fresh array from the current
 * list contents, and nothing clears the lists, so the getters reflect every ParseLevel call made
 * so far.
 */
using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Model;
using com.lordazo.DRAROLOR.Utils.Serialize;

namespace com.lordazo.shaqfu.Core
{
	public class SessionEntitiesBuilder
	{
		/// <summary>
		/// Set by ParseActor to the merged actor that carries PlayerUIComponent. It stays null
		/// until such an actor is parsed, and a later one replaces an earlier one.
		/// </summary>
		EntitySL player;
		List<EntitySL> actors = new List<EntitySL>();
		List<EntitySL> zones = new List<EntitySL>();
		List<EntitySL> teleports = new List<EntitySL>();
		List<EntitySL> checkpoints = new List<EntitySL>();
		List<EntitySL> lightings = new List<EntitySL>();
		List<EntitySL> finisherZones = new List<EntitySL>();
		List<EntitySL> interactive = new List<EntitySL>();
		List<EntitySL> helpers = new List<EntitySL>();
		List<EntitySL> loot = new List<EntitySL>();
		
		public SessionEntitiesBuilder()
		{			
		}
		
		public EntitySL GetPlayer()
		{
			return player;
		}

		public EntitiesSL GetHelpers()
		{
			return EntitiesSL.CreateEntities(string.Empty, helpers.ToArray());
		}

		/// <summary>
		/// Combines zones, finisher zones, teleports, interactive and loot, in that order, into one
		/// collection; actors, checkpoints, lightings and helpers are left out. The list is sized
		/// up front to the sum of the five counts, e.g. 3 zones and 2 loot with no others gives
		/// capacity 5.
		/// </summary>
		public EntitiesSL GetLevelEntities()
		{
			var ret = new List<EntitySL>(zones.Count + teleports.Count + finisherZones.Count + interactive.Count +
			                             loot.Count);
			
			ret.AddRange(zones);
			ret.AddRange(finisherZones);
			ret.AddRange(teleports);
			ret.AddRange(interactive);
			ret.AddRange(loot);
			
			return EntitiesSL.CreateEntities(string.Empty, ret.ToArray());
		}
		
		public EntitiesSL GetActors()
		{
			return EntitiesSL.CreateEntities(string.Empty, actors.ToArray());
		}

		public EntitiesSL GetZones()
		{
			return EntitiesSL.CreateEntities(string.Empty, zones.ToArray());
		}

		public EntitiesSL GetTeleports()
		{
			return EntitiesSL.CreateEntities(string.Empty, teleports.ToArray());
		}

		public EntitiesSL GetCheckPoints()
		{
			return EntitiesSL.CreateEntities(string.Empty, checkpoints.ToArray());
		}

		public EntitiesSL GetLightings()
		{
			return EntitiesSL.CreateEntities(string.Empty, lightings.ToArray());
		}

		public EntitiesSL GetFinisherZones()
		{
			return EntitiesSL.CreateEntities(string.Empty, finisherZones.ToArray());
		}

		public EntitiesSL GetInteractive()
		{
			return EntitiesSL.CreateEntities(string.Empty, interactive.ToArray());
		}

		public void ParseLevel(EntitiesSL source)
		{
			// Type matching uses string.Equals, which is ordinal and case-sensitive, so a type
			// such as "Zones", or any type not listed here, is skipped without notice. The
			// lighting category is matched by the singular "lighting".
			foreach (var es in source.entities)
			{
				if (es.type.Equals("actors"))
				{
					ParseActor(es);
				}
				else if (es.type.Equals("zones"))
				{
					ParseZones(es);
				}
				else if (es.type.Equals("teleports"))
				{
					ParseTeleports(es);
				}
				else if (es.type.Equals("checkpoints"))
				{
					ParseCheckpoints(es);
				}
				else if (es.type.Equals("lighting"))
				{
					ParseLightings(es);
				}
				else if (es.type.Equals("finisherZones"))
				{
					ParseFinisherZones(es);
				}
				else if (es.type.Equals("interactive"))
				{
					ParseInteractive(es);
				}
				else if (es.type.Equals("helpers"))
				{
					ParseHelpers(es);
				}
				else if (es.type.Equals("loot"))
				{
					ParseLoot(es);
				}
			}
		}

		void ParseHelpers(EntitySL source)
		{
			// Each Parse method merges first and clones the merged result, so the stored entity is
			// the merged form, not the one passed in.
			source = source.RecursiveMerge();
			helpers.Add(SerializeUtility.DeepClone(source));
		}
		
		void ParseLoot(EntitySL source)
		{
			source = source.RecursiveMerge();
			loot.Add(SerializeUtility.DeepClone(source));
		}

		void ParseActor(EntitySL source)
		{
			source = source.RecursiveMerge();

			// Actors are split here. The one with PlayerUIComponent becomes the player and is kept
			// as the merged entity itself rather than a deep clone, while every other actor is
			// cloned into the actors list.
			if (source.HasComponent("PlayerUIComponent"))
			{
				player = source;
			}
			else
			{
				actors.Add(SerializeUtility.DeepClone(source));
			}
		}

		void ParseZones(EntitySL source)
		{
			source = source.RecursiveMerge();
			zones.Add(SerializeUtility.DeepClone(source));
		}

		void ParseFinisherZones(EntitySL source)
		{
			source = source.RecursiveMerge();
			finisherZones.Add(SerializeUtility.DeepClone(source));
		}

		void ParseTeleports(EntitySL source)
		{
			source = source.RecursiveMerge();
			teleports.Add(SerializeUtility.DeepClone(source));
		}

		void ParseCheckpoints(EntitySL source)
		{
			source = source.RecursiveMerge();
			checkpoints.Add(SerializeUtility.DeepClone(source));
		}

		void ParseLightings(EntitySL source)
		{
			source = source.RecursiveMerge();
			lightings.Add(SerializeUtility.DeepClone(source));
		}

		void ParseInteractive(EntitySL source)
		{
			source = source.RecursiveMerge();
			interactive.Add(SerializeUtility.DeepClone(source));
		}
	}
}
