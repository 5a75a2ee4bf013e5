namespace com.lordazo.shaqfu.SystemManagers
{
	/// <summary>
	/// The stats backend for builds without a platform stats service: it keeps and sends nothing.
	/// </summary>
	public class EmptyStatsApi : IStatsApi
	{
		public void LateUpdate()
		{
		}

		public void UpdateStat( string name, int incrementValue = 1 )
		{
		}

		public void RequestCurrentStats()
		{
		}
	}
}
