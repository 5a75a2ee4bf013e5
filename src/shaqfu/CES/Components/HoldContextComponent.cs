using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// A context grab, on both sides. The holder keeps TargetIndex (-1: none) and Timer (the hold
	/// time, then the cooldown). The grabbable target gives the hold time and the cooldown
	/// (inactiveTime), the orders, the mod groups applied when the hold is broken, and counter:
	/// how many times it can be grabbed (Counter counts down from it).
	/// </summary>
	public struct HoldContextComponent : IDefaultValueComponent, IResetableComponent
	{
		public float time;
		public float inactiveTime;
		public int counter;
		public string holdOrder;
		public string releaseOrder;
		public string endOrder;
		public string endHoldMods;
		public string endHoldSelfMods;

		// Kept one above the entity index, so a slot without the component reads -1 (no target).
		private int targetIndexStored;

		public float Timer { get; set; }

		public int TargetIndex
		{
			get { return targetIndexStored - 1; }
			set { targetIndexStored = value + 1; }
		}

		public bool MustReset { get; set; }
		public int Counter { get; set; }

		public void ApplyDefault(int entityIndex = -1)
		{
			Reset();
		}

		public void Reset()
		{
			Timer = 0f;
			TargetIndex = -1;
			MustReset = false;
			Counter = counter;
		}
	}
}
