namespace PlatformIntegration
{
	/// <summary>
	/// One entry of a leaderboard lookup.
	/// </summary>
	public class LeaderboardEntry
	{
	}
}
