using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components.Ai
{
	/// <summary>
	/// A bike that rides along the lines of a zone: at most maxActive at once, spawned spawnOffset
	/// outside the camera, waiting rotateDelay before it changes line.
	/// </summary>
	public struct AIBikeComponent : IDefaultValueComponent, IResetableComponent
	{
		public int maxActive;
		public float rotateDelay;
		public float spawnOffset;

		public AIBikeState currentState;
		public AIBikeSide currentSide;

		public float CurrentDelay { get; set; }
		public float MoveTime { get; set; }
		public int CurrentLineIndex { get; set; }
		public bool IsBusy { get; set; }

		public void ApplyDefault(int entityIndex = -1)
		{
			Reset();
		}

		public void Reset()
		{
			currentState = AIBikeState.None;
			currentSide = AIBikeSide.None;
			CurrentDelay = 0f;
			MoveTime = 0f;
			CurrentLineIndex = -1;
			IsBusy = false;
		}
	}
}
