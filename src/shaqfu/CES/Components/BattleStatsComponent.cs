using System;
using com.lordazo.DRAROLOR.CES.Components;
using UnityEngine;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Battle statistics of an actor (the player's feed the win screen) and its kick streak. Each
	/// hit of a fast attack adds to FastAttacksCount and to the kick streak KicksCount, which is
	/// scored when kicksResetTime passes without a new hit. Each score is its value times the
	/// points field of the same name.
	/// </summary>
	public struct BattleStatsComponent : IDefaultValueComponent
	{
		public int startKickCount;
		public int kickPointsMultiplier;
		public float kicksResetTime;
		public float receivedKicksResetTime;
		public float fastAttacksResetTime;
		public string[] powerAttackNames;

		public int killActorsPoints;
		public int destructionPoints;
		public int pickupLootPoints;
		public int longStrikePoints;
		public float damagePoints;
		public float energyPoints;

		public bool IsCreated { get; set; }
		public float TimeElapsed { get; set; }
		public float TotalDamage { get; set; }
		public float TotalEnergySpent { get; set; }
		public int TotalDestruction { get; set; }
		public int TotalKillActors { get; set; }
		public int TotalPickupLoot { get; set; }
		public int TotalComboPoints { get; set; }
		public int TotalKicks { get; set; }
		public int LongKickStrike { get; set; }
		public int KicksCount { get; set; }
		public float KicksResetTimer { get; set; }
		public int ReceivedKicksCount { get; set; }
		public float ReceivedKicksResetTimer { get; set; }
		public int FastAttacksCount { get; set; }
		public float FastAttacksResetTimer { get; set; }
		public int PostAttackCounter { get; set; }

		public void ApplyDefault(int entityIndex = -1)
		{
			IsCreated = true;
		}

		/// <summary>
		/// A hit taken: counted until receivedKicksResetTime passes without another.
		/// </summary>
		public void ReceiveKick(float damage)
		{
			ReceivedKicksCount++;
			ReceivedKicksResetTimer = receivedKicksResetTime;
		}

		public void AddFastAttacks(int points)
		{
			FastAttacksCount += points;
			FastAttacksResetTimer = fastAttacksResetTime;
			KicksCount++;
			KicksResetTimer = kicksResetTime;
		}

		/// <summary>
		/// The power attack order for the combo level reached (the last one past the end of the
		/// list); null when there is none.
		/// </summary>
		public string GetPowerAttackName(int powerIndex)
		{
			if (powerAttackNames == null || powerAttackNames.Length <= 0 || powerIndex < 0) return null;
			return powerAttackNames[Math.Min(powerIndex, powerAttackNames.Length - 1)];
		}

		public int GetKillActorsScore()
		{
			return TotalKillActors * killActorsPoints;
		}

		public int GetDestructionScore()
		{
			return TotalDestruction * destructionPoints;
		}

		public int GetTotalComboScore()
		{
			return TotalComboPoints;
		}

		public int GetTotalPickupLootScore()
		{
			return TotalPickupLoot * pickupLootPoints;
		}

		public int GetTotalLongStrikeScore()
		{
			return LongKickStrike * longStrikePoints;
		}

		public int GetTotalDamageScore()
		{
			return Mathf.CeilToInt(TotalDamage * damagePoints);
		}

		public int GetTotalEnergyScore()
		{
			return Mathf.CeilToInt(TotalEnergySpent * energyPoints);
		}

		public int GetTotalScore()
		{
			return GetKillActorsScore() + GetDestructionScore() + GetTotalComboScore() + GetTotalPickupLootScore()
				+ GetTotalLongStrikeScore() + GetTotalDamageScore() + GetTotalEnergyScore();
		}

		/// <summary>
		/// Forgets the statistics and streaks of a reused actor.
		/// </summary>
		public void Clear()
		{
			TimeElapsed = 0f;
			TotalDamage = 0f;
			TotalEnergySpent = 0f;
			TotalDestruction = 0;
			TotalKillActors = 0;
			TotalPickupLoot = 0;
			TotalComboPoints = 0;
			TotalKicks = 0;
			LongKickStrike = 0;
			KicksCount = 0;
			KicksResetTimer = 0f;
			ReceivedKicksCount = 0;
			ReceivedKicksResetTimer = 0f;
			FastAttacksCount = 0;
			FastAttacksResetTimer = 0f;
			PostAttackCounter = 0;
		}
	}
}
