namespace PlatformIntegration
{
	/// <summary>
	/// The platform's stats and leaderboards. A platform plugin manager provides it.
	/// </summary>
	public interface IPlatformStatsManager
	{
	}
}
