namespace com.lordazo.shaqfu.CES.Components
{
	/// <summary>
	/// Sets the resource resourceName in the mana pool of the hitbox's actor while something
	/// touches it; isGrounded ("true"/"false", empty: either) counts only grounded or airborne
	/// touchers, and single lets only one such entity set it per frame.
	/// </summary>
	public struct ResourceSettingComponent
	{
		public string resourceName;
		public string isGrounded;
		public bool single;

		public bool? IsGrounded { get; set; }
	}
}
