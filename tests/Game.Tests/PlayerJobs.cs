// Shared start for the jobs that run from the Player: a fresh save folder, then the Player's own boot.
using System;
using System.IO;
using Player;

namespace Tests
{
	public static class PlayerJobs
	{
		public static string SaveFolder { get; private set; }

		/// <summary>Boots through the Player's scenes and frame loop with an empty save folder (or the given one) and passes the loader.</summary>
		public static void Boot(string saveFolder = null)
		{
			SaveFolder = saveFolder ?? Path.Combine(Path.GetTempPath(), "shaqfu-test-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", SaveFolder);
			PlayerHost.Output = TextWriter.Null;
			PlayerHost.Start();
			Run("key Space");
		}

		/// <summary>Typed lines, as a user gives them to the Player.</summary>
		public static void Run(params string[] lines)
		{
			foreach (string line in lines)
			{
				if (!PlayerHost.Execute(line))
				{
					throw new InvalidOperationException("the Player refused: " + line);
				}
			}
		}

		public static string Views()
		{
			return PlayerHost.DescribeViews();
		}
	}
}
