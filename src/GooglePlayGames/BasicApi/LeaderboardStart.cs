/*
 * Enumerates two leaderboard start points, TopScores 1 and PlayerCentered 2.
 */
namespace GooglePlayGames.BasicApi
{
    public enum LeaderboardStart
    {
        TopScores = 1,
        PlayerCentered = 2
    }
}
