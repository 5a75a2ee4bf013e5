/*
 * Holds the outcome of an opponent search: a status code and the leaderboard entries found, set
 * together through the two-argument constructor.
 */
namespace PlatformIntegration
{
    public class FindOpponentsAsyncOp
    {
		public enum CompleteStatus
        {
			IN_PROGRESS,
			PLATFORM_ERROR,
			OK,
			NO_USERS,
			QUALIFICATION,
			NETWORK_ERROR,
		}

		public LeaderboardEntry[] Result;
		public CompleteStatus Status;

		public FindOpponentsAsyncOp()
        {
		}

		public FindOpponentsAsyncOp(CompleteStatus status, LeaderboardEntry[] result)
        {
			Status = status;
			Result = result;
		}
	}
}
