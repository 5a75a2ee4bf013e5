namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// A finisher an actor can offer: the battle order, the target names it applies to (all when
	/// empty) and the health at or below which the target can be finished.
	/// </summary>
	public struct FinisherOrderObject
	{
		public string Order;
		public string[] TargetNames;
		public float Health;
	}
}
