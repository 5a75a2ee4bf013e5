using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// A hook thrown out and pulled back: CurrentFloatValue (the animator float mecanimFloatName)
	/// runs from minFloatValue to maxFloatValue at speed and back, waiting reverseDelay seconds at
	/// the turn (only on a collision when reverseDelayOnlyCollision).
	/// </summary>
	public struct HookComponent : IDefaultValueComponent, IResetableComponent
	{
		public float maxFloatValue;
		public float minFloatValue;
		public float speed;
		public float reverseDelay;
		public bool reverseDelayOnlyCollision;
		public bool stopDragOnReverse;
		public bool ignoreCollision;
		public string selfModsGroup;
		public string mecanimFloatName;

		public float WaitDelay { get; set; }
		public float CurrentFloatValue { get; set; }
		public float Velocity { get; set; }

		public void ApplyDefault(int entityIndex = -1)
		{
			Reset();
		}

		public void Reset()
		{
			WaitDelay = 0f;
			CurrentFloatValue = minFloatValue;
			Velocity = speed;
		}
	}
}
