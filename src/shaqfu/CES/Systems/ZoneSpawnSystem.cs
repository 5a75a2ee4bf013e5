/*
 * While a zone is the active one, this spawns pooled entities inside that zone's rectangle,
 * following a list of named patterns. SetupEntity fills in missing depth bounds from the zone's
 * ZoneComponent. ProcessEntity counts Timer down and, before the first object of a pattern, drives
 * a signal object's animator as a countdown. When Timer expires, it takes a free pooled entity,
 * places it by the pattern's type, grounds it, applies its self mods and enables its attack
 * collision, then moves ObjectIndex and PatternIndex forward. SpawnSignalObject creates the
 * warning object after each finished pattern and on deactivation, with its auto-destroy delay set
 * to the time between patterns.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using com.lordazo.DRAROLOR.Utils.Collections;
using com.lordazo.DRAROLOR.CES.Systems;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.Core;

using com.lordazo.shaqfu.CES.Components;
using com.lordazo.shaqfu.Managers;
using com.lordazo.shaqfu.Utils;
using com.lordazo.shaqfu.CES.Components.Mods;

namespace com.lordazo.shaqfu.CES.Systems
{
	public class ZoneSpawnSystem : EntitySystem
	{
		/// <summary>
		/// Component maps indexed by entity index; SetupEntity, Begin and SpawnSignalObject each
		/// refill some of them.
		/// </summary>
		private EventedList<GameObjectComponent> goComponents;
		private EventedList<ZoneSpawnComponent> zoneSpawnComponents;
		private EventedList<ZoneComponent> zoneComponents;
		private EventedList<AutoDestroyComponent> autoDestroyComponents;
		private EventedList<AttackCollisionComponent> attackCollisionComponents;

		public ZoneSpawnSystem () : base(new Type[] { typeof(ZoneSpawnComponent) } )
		{
		}

		public ZoneSpawnSystem (params Type[] types) : base (types)
		{
		}

		/// <summary>
		/// Begin is called here so the component maps are filled before they are read below.
		/// </summary>
		public override void SetupEntity(int entityIndex)
		{
			base.SetupEntity(entityIndex);

			Begin();

			ZoneSpawnComponent zoneSpawn = zoneSpawnComponents[entityIndex];

			// Both bounds at zero mean depth was left unset, so the zone's depth bounds are
			// copied; a set range such as -3..3 is kept.
			if(zoneSpawn.zMin == 0f && zoneSpawn.zMax == 0f)
			{
				zoneSpawn.zMin = zoneComponents[entityIndex].zMin;
				zoneSpawn.zMax = zoneComponents[entityIndex].zMax;
				zoneSpawnComponents.SetElement(entityIndex, zoneSpawn);
			}

		}

		protected override void Begin ()
		{
			base.Begin ();

			goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
			zoneSpawnComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ZoneSpawnComponent>();
			zoneComponents = entityWorld.ComponentsManager.GetComponentsMapByType<ZoneComponent>();
			autoDestroyComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AutoDestroyComponent>();
			attackCollisionComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AttackCollisionComponent>();

		}

		/// <summary>
		/// ProcessEntity works on a copy of the spawn component and writes it back at the end of
		/// each call, so timer and index changes persist between frames.
		/// </summary>
		public override void ProcessEntity (int entityIndex)
		{
            // Runs only for the last activated zone while a zone is active and a valid pattern
            // exists. The XOR lets zones with deactivateByExit spawn only while their entity is
            // active (the player inside), and other zones only once ZoneSystem has deactivated
            // their entity on entry.
            if (entityIndex != ZoneManager.Instance.LastZoneId ||
                entityWorld.IsEntityActive(entityIndex) ^ zoneComponents[entityIndex].deactivateByExit ||
                ZoneManager.Instance.IsZoneActive() == false ||
                zoneSpawnComponents[entityIndex].PatternIndex < 0 ||
                zoneSpawnComponents[entityIndex].patterns == null ||
                zoneSpawnComponents[entityIndex].patterns.Length <= 0)
				return;

			ZoneSpawnComponent zoneSpawn = zoneSpawnComponents[entityIndex];
            
			// The timer goes down on every qualifying frame, not only on frames that spawn.
			zoneSpawn.Timer -= Time.deltaTime;

			// The signal animates only while waiting for the first object of a pattern. FloatData
			// rises from 0 to 1 over the last signalTime seconds, or 0.5 when signalTime is unset:
			// with signalTime 1, a Timer of 3 gives 0 and a Timer of 0.25 gives 0.75.
			if(zoneSpawn.Timer > 0f &&
			   zoneSpawn.ObjectIndex == 0 &&
			   zoneSpawn.signalEntityIndex >= 0)
			{
				GameObjectComponent signal = goComponents[zoneSpawn.signalEntityIndex];
				signal.animator.SetFloat("FloatData", 1 - Mathf.Clamp01(zoneSpawn.Timer / ((zoneSpawn.signalTime > 0f) ? zoneSpawn.signalTime : 0.5f)));
			}

			if(zoneSpawn.Timer <= 0f)
			{
				string currentPattern = zoneSpawn.patterns[zoneSpawn.PatternIndex];
				PatternObject pObj = zoneSpawn.PatternObjects[currentPattern];

				string autoEntityName = zoneSpawn.entityName;
				// Entity names cycle by object index: with 3 names, ObjectIndex 4 picks names[1].
				if(pObj.EntityNames != null)
					autoEntityName = pObj.EntityNames[zoneSpawn.ObjectIndex % pObj.EntityNames.Length];

				// Get one pattern to spawn
				var spawnedIndex = entityWorld.EntityPool.GetFreeEntity(autoEntityName);
				entityWorld.ActivateEntity(spawnedIndex);

				var gameObject = goComponents[spawnedIndex];

				gameObject.gameObject.SetActive(true);
				var spawnedPosition = Vector3.zero;
				switch(pObj.Type)
				{
				// The zone is split into an xCount by zCount grid, and a random cell's centre is
				// used. Unity's integer range excludes its maximum, so cells run from 0 to
				// count-1. For example, xMin 0, xMax 10, xCount 5 and cell 2 give x = 0 + 2.5 * 2
				// = 5.
				case "random":
					var randomPos = new KeyValuePair<int, int>(UnityEngine.Random.RandomRange(0, zoneSpawn.xCount), UnityEngine.Random.RandomRange(0, zoneSpawn.zCount));
					float newX = zoneSpawn.xMin + (0.5f + randomPos.Key) * (zoneSpawn.xMax - zoneSpawn.xMin) / zoneSpawn.xCount;
					spawnedPosition = new Vector3(newX, goComponents[spawnedIndex].transform.position.y, zoneSpawn.zMin + (0.5f + randomPos.Value) * (zoneSpawn.zMax - zoneSpawn.zMin) / zoneSpawn.zCount);
					break;
				// Spawns at the player's full position; grounding below adjusts the final point.
				case "aim":
					var playerPosition = goComponents[entityWorld.PlayerIndex].transform.position;
					spawnedPosition = playerPosition;
					break;
				// Depth follows the player but is clamped to zMin..zMax, while x is a random float
				// across the zone and y is the spawned object's current height.
				case "aimDepth":
						var playerDepthPosition = goComponents[entityWorld.PlayerIndex].transform.position;
					float depth = Mathf.Max(zoneSpawn.zMin, Mathf.Min(zoneSpawn.zMax, playerDepthPosition.z));
					spawnedPosition = new Vector3(UnityEngine.Random.Range(zoneSpawn.xMin, zoneSpawn.xMax),goComponents[spawnedIndex].transform.position.y, depth);
					break;
				// Untyped patterns read a fixed grid cell per object from Values and use the same
				// cell-centre formula as "random".
				default:
					var pos = pObj.Values[zoneSpawn.ObjectIndex];
					float posX = zoneSpawn.xMin + (0.5f + pos.Key) * (zoneSpawn.xMax - zoneSpawn.xMin) / zoneSpawn.xCount;
					spawnedPosition = new Vector3(posX, goComponents[spawnedIndex].transform.position.y, zoneSpawn.zMin + (0.5f + pos.Value) * (zoneSpawn.zMax - zoneSpawn.zMin) / zoneSpawn.zCount);
					break;
				}


				// The chosen point is passed through PhysicsUtils.GetGroundPosition before it is
				// applied to the spawned transform.
				gameObject.transform.position = PhysicsUtils.GetGroundPosition(spawnedIndex, spawnedPosition, 100f, 50f);
				ModHelper.ApplyModGroup(entityWorld, spawnedIndex, "selfMods", -1);

				var ac = attackCollisionComponents[spawnedIndex];
				ac.IsEnabled = true;
				attackCollisionComponents.SetElement(spawnedIndex, ac);

				// A typed pattern ends after pObj.Count spawns and an untyped one after its Values
				// count. After the last pattern, oneCycle sets PatternIndex to -1, which the guard
				// at the top of ProcessEntity treats as done; otherwise the patterns loop from 0.
				if(++zoneSpawn.ObjectIndex >= ((!string.IsNullOrEmpty(pObj.Type)) ? (pObj.Count) : (pObj.Values.Count)))
				{
					zoneSpawn.ObjectIndex = 0;
					if(++zoneSpawn.PatternIndex >= zoneSpawn.patterns.Length)
						zoneSpawn.PatternIndex = ((zoneSpawn.oneCycle) ? (-1) : (0));
					// The gap before the next pattern is timeBetweenPatterns, which also becomes
					// the new signal's auto-destroy delay, so the signal lasts about as long as
					// the wait.
					zoneSpawn.Timer = zoneSpawn.timeBetweenPatterns;
					zoneSpawn = SpawnSignalObject(entityIndex, zoneSpawn);
				}
				else
				{
					// Within a pattern, objects are spaced by the pattern's Period.
					zoneSpawn.Timer = pObj.Period;
				}
			}
			
			zoneSpawnComponents.SetElement(entityIndex, zoneSpawn);
		}


		/// <summary>
		/// Deactivating a spawn zone also spawns a signal object and stores its index.
		/// </summary>
		public override void DeactivateEntity (int entityIndex)
		{
			base.DeactivateEntity(entityIndex);

			ZoneSpawnComponent zoneSpawn = zoneSpawnComponents[entityIndex];
			zoneSpawn = SpawnSignalObject(entityIndex, zoneSpawn);
			zoneSpawnComponents.SetElement(entityIndex, zoneSpawn);
		}

		/// <summary>
		/// The component is changed on a copy and returned, so callers must store the result. If
		/// the pool has no free signal entity, a negative index is kept, and ProcessEntity then
		/// skips the signal animation. The signal is placed at the zone entity's position.
		/// </summary>
		private ZoneSpawnComponent SpawnSignalObject(int entityIndex, ZoneSpawnComponent zoneSpawnComponent)
		{
			if(!string.IsNullOrEmpty(zoneSpawnComponent.signalEntityName))
			{
				zoneSpawnComponent.signalEntityIndex = entityWorld.EntityPool.GetFreeEntity(zoneSpawnComponent.signalEntityName);
				if(zoneSpawnComponent.signalEntityIndex < 0)
					return zoneSpawnComponent;

				entityWorld.ActivateEntity(zoneSpawnComponent.signalEntityIndex);
				goComponents = entityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>();
				goComponents[zoneSpawnComponent.signalEntityIndex].transform.position = goComponents[entityIndex].transform.position;

				autoDestroyComponents = entityWorld.ComponentsManager.GetComponentsMapByType<AutoDestroyComponent>();
				var autoDestroy = autoDestroyComponents[zoneSpawnComponent.signalEntityIndex];
				autoDestroy.delay = zoneSpawnComponent.timeBetweenPatterns;
				autoDestroyComponents.SetElement(zoneSpawnComponent.signalEntityIndex, autoDestroy);

			}
			return zoneSpawnComponent;
		}

	}

}
