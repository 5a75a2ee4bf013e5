namespace com.lordazo.shaqfu.SystemManagers
{
	/// <summary>
	/// Lazily created singleton in front of the platform's stats and achievements backend.
	/// </summary>
	public class StatsAchievementsManager
	{
		private static StatsAchievementsManager _instance;
		public static StatsAchievementsManager Instance
		{
			get
			{
				return _instance ?? (_instance = new StatsAchievementsManager());
			}
		}

		/// <summary>
		/// The backend in use; stats sent before Initialize go to the no-op backend.
		/// </summary>
		public IStatsApi Api { get; private set; }

		public StatsAchievementsManager()
		{
			Api = new EmptyStatsApi();
		}

		/// <summary>
		/// Switches to the given backend and asks it for the current stats.
		/// </summary>
		public void Initialize( IStatsApi api )
		{
			Api = api;
			Api.RequestCurrentStats();
		}

		public void LateUpdate()
		{
			Api.LateUpdate();
		}
	}
}
