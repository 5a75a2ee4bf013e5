using System.Collections.Generic;

namespace PlatformIntegration
{
	/// <summary>
	/// Keeps a record of log messages, by category and level, for tools that show them later.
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

		private static List<string> records = new List<string>();

		public static void Record(Category category, Level level, string message)
		{
			records.Add("[" + category + "][" + level + "] " + message);
		}
	}
}
