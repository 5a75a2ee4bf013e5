using UnityEngine;

namespace com.lordazo.DRAROLOR.CES.Components
{
	/// <summary>
	/// Energy spent by attacks. energy lives between 0 and maxEnergy; countEnergy is the number of
	/// segments the HUD bar is drawn with. Recovery grants energyRecoveryAmount every
	/// energyRecoveryDelay seconds.
	/// </summary>
	public struct EnergyComponent
	{
		public float energy;
		public float maxEnergy;
		public int countEnergy;
		public float energyRecoveryAmount;
		public float energyRecoveryDelay;

		public float timeSinceLastRecovery;

		public bool IsFull
		{
			get { return energy >= maxEnergy; }
		}

		/// <summary>
		/// Energy as a percentage of maxEnergy (0-100); 0 when maxEnergy is not set.
		/// </summary>
		public float Percent
		{
			get { return maxEnergy > 0 ? energy / maxEnergy * 100f : 0f; }
		}

		/// <summary>
		/// Adds (or, when negative, takes) energy, kept within 0 and maxEnergy.
		/// </summary>
		public void AddEnergy(float value)
		{
			energy = Mathf.Clamp(energy + value, 0f, maxEnergy);
		}
	}
}
