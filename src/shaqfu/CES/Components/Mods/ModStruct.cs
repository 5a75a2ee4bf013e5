using UnityEngine;

namespace com.lordazo.shaqfu.CES.Components.Mods
{
	/// <summary>
	/// A mod in one of ModComponent's queues, with its timer and per-instance copies, so the
	/// shared config is left unchanged. SetTime starts the timer: TimeRemain equals TimeInitial
	/// until ModSystem first counts it down, which makes IsStarted true for one pass of every
	/// system. ModSystem marks an expired entry with a TimeRemain of -1.
	/// </summary>
	public struct ModStruct
	{
		public IMod mod;

		public float TimeRemain;
		public float TimeInitial;

		public float FloatValueCopy;
		public Vector3 VectorCopy;
		public string RotateTargetCopy;

		/// <summary>
		/// Name of the mod that cut this one short; set on the copies in InterruptedModifiers.
		/// </summary>
		public string InterruptedBy;

		public void SetTime(float time)
		{
			TimeInitial = time;
			TimeRemain = time;
		}

		public bool IsStarted()
		{
			return TimeRemain == TimeInitial;
		}

		public bool IsActive()
		{
			return TimeRemain >= 0f;
		}
	}
}
