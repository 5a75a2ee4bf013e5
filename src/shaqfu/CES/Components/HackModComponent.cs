using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Watches the animator float floatParamObserver: CurrentFloatValue is its last value and
	/// TotalFrames the frames it has stayed so.
	/// </summary>
	public struct HackModComponent : IDefaultValueComponent
	{
		public string floatParamObserver;

		public bool IsCreated { get; set; }
		public float CurrentFloatValue { get; set; }
		public int TotalFrames { get; set; }

		public void ApplyDefault(int entityIndex = -1)
		{
			IsCreated = true;
		}
	}
}
