namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// A level checkpoint: Index is its chapter, CompletedZone the zone that must be completed
	/// first; Activated once reached, WasShowed once announced.
	/// </summary>
	public struct CheckPointComponent
	{
		public int Index { get; set; }
		public string CompletedZone { get; set; }
		public bool Activated { get; set; }
		public bool WasShowed { get; set; }
	}
}
