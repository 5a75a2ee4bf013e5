using com.lordazo.DRAROLOR.CES.Components;

namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// An object the player uses with context attacks: contextCount uses (ContextCounter left),
	/// contextOrder for each use but the last, finalContextOrder for the last. forceShowArrow
	/// shows the go arrow when it is used up.
	/// </summary>
	public struct InteractiveComponent : IDefaultValueComponent
	{
		public int contextCount;
		public string contextOrder;
		public string finalContextOrder;
		public bool forceShowArrow;

		public int ContextCounter { get; set; }

		public void ApplyDefault(int entityIndex = -1)
		{
			ContextCounter = contextCount;
		}
	}
}
