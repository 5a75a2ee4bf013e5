using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// The order an "AutoContext" mod on a nearby entity gives this frame (NewOrder), and that
	/// entity (TargetIndex, -1: none).
	/// </summary>
	public struct AutoContextActionComponent : IDefaultValueComponent, IResetableComponent
	{
		public string NewOrder { get; set; }
		public int TargetIndex { get; set; }

		public void ApplyDefault(int entityIndex = -1)
		{
			Reset();
		}

		public void Reset()
		{
			NewOrder = null;
			TargetIndex = -1;
		}
	}
}
