namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// A trigger box (colliderWidth x colliderHeight x colliderLength); while the player is in it
	/// (InZone) the ambientThemes play, and on the first entry the dialogue.
	/// </summary>
	public struct InteractiveZoneComponent
	{
		public float colliderWidth;
		public float colliderHeight;
		public float colliderLength;
		public string dialogue;
		public string[] ambientThemes;

		public bool InZone { get; set; }
	}
}
