namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Ends the level when the entity dies: type "win", "mini" or "lose"; a win plays winCutscene
	/// and then, after winDelay seconds, the movie (faded out when fadeOut). IsDirty/WasDirty mark
	/// that the end has started.
	/// </summary>
	public struct WinLoseConditionComponent
	{
		public string type;
		public string winCutscene;
		public string movie;
		public float winDelay;
		public bool fadeOut;

		public bool IsDirty { get; set; }
		public bool WasDirty { get; set; }
	}
}
