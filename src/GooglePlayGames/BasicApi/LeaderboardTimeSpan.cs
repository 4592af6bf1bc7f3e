/*
 * Enumerates three leaderboard time spans with explicit values 1 (Daily) to 3 (AllTime).
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardTimeSpan
    {
        Daily = 1,
        Weekly = 2,
        AllTime = 3
    }
}
