using System.Collections.Generic;
using com.lordazo.DRAROLOR.CES.Components;
using com.lordazo.DRAROLOR.Core;
using com.lordazo.shaqfu.CES.Components.Mods;
using com.lordazo.shaqfu.Model;
using com.lordazo.shaqfu.Utils.Collections;
using UnityEngine;

namespace com.lordazo.shaqfu.Managers
{
	/// <summary>
	/// Lazily created singleton with the state of the level's fight zones: the zone last entered,
	/// its waves and live wave enemies, the dead count and kill goal, the zones completed so far,
	/// the cutscene and dialogue flags, the guide arrow, the difficulty scales and the shared
	/// mana and cooldown pools.
	/// A zone is active while it has waves running or wave enemies alive.
	/// </summary>
	public class ZoneManager
	{
		private static ZoneManager _instance;
		public static ZoneManager Instance
		{
			get
			{
				return _instance ?? (_instance = new ZoneManager());
			}
		}

		private readonly HashSet<string> completedZones = new HashSet<string>();
		private readonly HashSet<int> deadActors = new HashSet<int>();
		private readonly HashSet<int> interactiveDeadActors = new HashSet<int>();
		private readonly Dictionary<string, SpawnData> spawnDatas = new Dictionary<string, SpawnData>();

		public ZoneManager()
		{
			LiveIndexes = new ReuseList<int>(64, 64);
			HpScales = new DifficultyScales();
			DamageScales = new DifficultyScales();
			GlobalCooldowns = new CooldownPool();
			FullClear();
		}

		#region Properties

		/// <summary>
		/// Null while no cutscene ran since the last clear; true while one runs.
		/// </summary>
		public bool? IsCutsceneActive { get; set; }
		public bool IsDialogueActive { get; set; }

		public int LastZoneId { get; set; }
		public int RestartZoneId { get; set; }
		public int LastPlayerId { get; set; }
		public float LastPlayerX { get; set; }
		public bool IsFinisherDisable { get; set; }
		/// <summary>
		/// Set when the way on leads down out of the zone; the arrow then points down and the
		/// camera stays on the zone.
		/// </summary>
		public bool ForceShowArrow { get; set; }

		/// <summary>
		/// Seconds the active zone has been running.
		/// </summary>
		public float zoneTime;
		public int WavesCount { get; set; }
		public int KillCount { get; set; }
		public int EnemiesDeadCount { get; private set; }
		public int ActiveAIEnemies { get; set; }
		public int MaxLive { get; set; }
		public float SpawnOffset { get; set; }

		/// <summary>
		/// Entity indexes of the live wave enemies.
		/// </summary>
		public ReuseList<int> LiveIndexes { get; private set; }

		public int EnemiesCount
		{
			get { return LiveIndexes.Total; }
		}

		public DifficultyScales HpScales { get; private set; }
		public DifficultyScales DamageScales { get; private set; }
		public ManaPool GlobalMana { get; private set; }
		public CooldownPool GlobalCooldowns { get; private set; }

		#endregion

		public void Update()
		{
			if (IsZoneActive())
			{
				zoneTime += Time.deltaTime;
			}
			GlobalCooldowns.Update(Time.deltaTime);
		}

		#region Zones

		public bool IsZoneActive()
		{
			return WavesCount > 0 || LiveIndexes.Total > 0;
		}

		/// <summary>
		/// Starts the state of a newly entered zone. A zone that depends on no completed zone
		/// starts its dead count and kill goal afresh; a follow-up zone keeps them.
		/// </summary>
		public void ClearActiveZone(bool resetCounters)
		{
			zoneTime = 0f;
			ForceShowArrow = false;
			if (resetCounters)
			{
				EnemiesDeadCount = 0;
				KillCount = 0;
				ActiveAIEnemies = 0;
			}
		}

		public void AddZoneCompleted(string zoneName)
		{
			completedZones.Add(zoneName);
		}

		public bool WasZoneCompleted(string zoneName)
		{
			return completedZones.Contains(zoneName);
		}

		public bool IsDownArrowDirection()
		{
			return ForceShowArrow;
		}

		/// <summary>
		/// Where a down arrow points: the zone the player has to leave downwards. Null for the
		/// plain "go on" arrow.
		/// </summary>
		public Vector3? GetArrowPosition()
		{
			if (!IsDownArrowDirection() || LastZoneId < 0)
			{
				return null;
			}

			GameMode sessionGm = Game.Instance.GetGameModeByName("SessionGameMode");
			return sessionGm.EntityWorld.ComponentsManager.GetComponentsMapByType<GameObjectComponent>()[LastZoneId].transform.position;
		}

		public SpawnData GetSpawnData(string spawnName)
		{
			SpawnData spawnData;
			return spawnName != null && spawnDatas.TryGetValue(spawnName, out spawnData) ? spawnData : null;
		}

		#endregion

		#region Enemies

		public void AddWaveEnemy(int entityIndex)
		{
			if (!LiveIndexes.Contains(entityIndex))
			{
				LiveIndexes.Add(entityIndex);
			}
		}

		/// <summary>
		/// A wave enemy died; it adds to the dead count unless it must not.
		/// </summary>
		public void RemoveWaveEnemy(int entityIndex, bool shouldNotIncreaseDeadCount)
		{
			LiveIndexes.Remove(entityIndex);
			if (!shouldNotIncreaseDeadCount)
			{
				EnemiesDeadCount++;
			}
		}

		public void DeadEnemiesSet(int count)
		{
			EnemiesDeadCount = count;
		}

		/// <summary>
		/// True when no wave is left to spawn and one wave enemy is alive.
		/// </summary>
		public bool IsLastActor()
		{
			return WavesCount <= 0 && LiveIndexes.Total == 1;
		}

		/// <summary>
		/// Registers a body that stays in the scene; true the first time, when its physics is to be
		/// frozen.
		/// </summary>
		public bool AddDeadActor(int entityIndex)
		{
			return deadActors.Add(entityIndex);
		}

		/// <summary>
		/// Registers a body that stays in the scene as an interactive object; true the first time.
		/// </summary>
		public bool AddInteractiveDeadActor(int entityIndex)
		{
			return interactiveDeadActors.Add(entityIndex);
		}

		#endregion

		/// <summary>
		/// Forgets all zone state, as at the start of a level or a respawn. The difficulty scales,
		/// MaxLive and SpawnOffset are set by each level load and stay.
		/// </summary>
		public void FullClear()
		{
			IsCutsceneActive = null;
			IsDialogueActive = false;
			LastZoneId = -1;
			RestartZoneId = -1;
			LastPlayerId = -1;
			LastPlayerX = 0f;
			IsFinisherDisable = false;
			ForceShowArrow = false;
			zoneTime = 0f;
			WavesCount = 0;
			KillCount = 0;
			EnemiesDeadCount = 0;
			ActiveAIEnemies = 0;
			LiveIndexes.ClearIndexes();
			completedZones.Clear();
			deadActors.Clear();
			interactiveDeadActors.Clear();
			GlobalMana = new ManaPool();
			GlobalCooldowns.Clear();
		}
	}
}
