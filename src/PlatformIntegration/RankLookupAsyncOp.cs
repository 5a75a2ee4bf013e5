/*
 * Holds the result of a leaderboard rank lookup: a status together with position, top percentage
 * and score. Two factory methods build the NOT_RANKED and ERROR results.
 */
namespace PlatformIntegration
{
    public class RankLookupAsyncOp
    {
        public enum CompleteStatus
        {
            NOT_RANKED,
            SUCCESS,
            ERROR,
            NETWORK_ERROR
        }

        public int position;
        public double topPercent;
        public float score;
        public CompleteStatus status;

        public RankLookupAsyncOp()
        {
        }

        public RankLookupAsyncOp(CompleteStatus status, int position, double topPercent, float score)
        {
            this.status = status;
            this.position = position;
            this.topPercent = topPercent;
            this.score = score;
        }

        public static RankLookupAsyncOp CreateNotRanked()
        {
            // The numbers are all zero here, so callers must check status first rather than read
            // position 0 as a real rank.
            return new RankLookupAsyncOp(CompleteStatus.NOT_RANKED, 0, 0, 0);
        }

        public static RankLookupAsyncOp CreateError()
        {
            return new RankLookupAsyncOp(CompleteStatus.ERROR, 0, 0, 0);
        }
    }
}
