namespace PlatformIntegration
{
	/// <summary>
	/// Log categories and levels. Record saves a message for the editor's Custom Settings window,
	/// which is editor tooling and not part of a player, so a player keeps nothing.
	/// </summary>
	public static class Log
	{
		public enum Category
		{
			Console
		}

		public enum Level
		{
			Trivial,
			Minor
		}

		public static void Record(Category category, Level level, string message)
		{
		}
	}
}
