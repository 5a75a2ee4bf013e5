using System;
using System.Globalization;
using UnityEngine;

namespace com.lordazo.DRAROLOR.CES.Components
{
	/// <summary>
	/// Health of an entity. The data gives "health" (its value is the starting and base health,
	/// its optional min and max the bounds). With no min health stops at 0; with no max the base
	/// health is the maximum. CurrentScale (difficulty) scales the maximum; Restore refills to the
	/// scaled maximum.
	/// </summary>
	public struct HealthComponent : IDefaultValueComponent, IMinMaxComponent
	{
		public const string HEALTH = "health";

		public float health;
		public bool isImmortal;

		public bool IsDead { get; set; }
		public bool IsCreated { get; set; }
		public float CurrentScale { get; set; }
		public float BaseHealth { get; set; }
		public float MinHealth { get; set; }
		public float MaxHealthValue { get; set; }

		/// <summary>
		/// The maximum after scaling.
		/// </summary>
		public float MaxHealth
		{
			get { return (MaxHealthValue > 0 ? MaxHealthValue : BaseHealth) * (CurrentScale > 0 ? CurrentScale : 1f); }
		}

		/// <summary>
		/// Health as a percentage of MaxHealth (0-100).
		/// </summary>
		public float HealthPercent
		{
			get { return MaxHealth > 0 ? health / MaxHealth * 100f : 0f; }
		}

		/// <summary>
		/// Adds delta (negative is damage) within MinHealth and MaxHealth; reaching 0 or less
		/// marks the entity dead.
		/// </summary>
		public void Change(float delta)
		{
			health = Mathf.Clamp(health + delta, MinHealth, MaxHealth);
			if (health <= 0f)
			{
				IsDead = true;
			}
		}

		public void Kill()
		{
			health = Mathf.Min(0f, health);
			IsDead = true;
		}

		/// <summary>
		/// Alive again with full (scaled) health.
		/// </summary>
		public void Restore()
		{
			health = MaxHealth;
			IsDead = false;
		}

		public void ApplyDefault(int entityIndex = -1)
		{
			if (CurrentScale <= 0)
			{
				CurrentScale = 1f;
			}
			IsCreated = true;
		}

		public void SetMinMax(string paramName, float min, float max)
		{
			if (paramName != HEALTH)
				return;
			// An open side (no min or no max in the data) arrives as float.MinValue/MaxValue; an
			// open minimum means 0 and an open maximum falls back to the base health.
			MinHealth = min > float.MinValue ? min : 0f;
			MaxHealthValue = max < float.MaxValue ? max : 0f;
		}

		public void SetBaseValue(string paramName, object value)
		{
			if (paramName != HEALTH)
				return;
			BaseHealth = Convert.ToSingle(value, CultureInfo.InvariantCulture);
		}
	}
}
