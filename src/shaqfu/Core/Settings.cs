namespace com.lordazo.shaqfu.Core
{
	/// <summary>
	/// Player-facing game settings kept in the profile.
	/// </summary>
	public static class Settings
	{
		/// <summary>
		/// The profile's Difficulty value, the index of the difficulty switcher and of the HP and
		/// damage scales.
		/// </summary>
		public enum Difficulty
		{
			EASY = 0,
			NORMAL = 1,
			HARD = 2
		}
	}
}
