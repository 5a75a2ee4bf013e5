namespace com.lordazo.shaqfu.Managers
{
	/// <summary>
	/// Lazily created singleton holding the look of the running level version: IsHellEffect is
	/// set from the level data at each level load.
	/// </summary>
	public class VersionManager
	{
		private static VersionManager _instance;
		public static VersionManager Instance
		{
			get
			{
				return _instance ?? (_instance = new VersionManager());
			}
		}

		public bool IsHellEffect { get; set; }

		/// <summary>
		/// Called on every game init, which each level load runs after LevelManager has set
		/// IsHellEffect, so it leaves the flag as it is; there is nothing else to prepare.
		/// </summary>
		public void Init()
		{
		}
	}
}
