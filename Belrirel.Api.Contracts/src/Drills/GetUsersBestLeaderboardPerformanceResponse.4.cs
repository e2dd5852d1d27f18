namespace Belrirel.Api.Contracts.Drills
{
    /// <summary>
    /// Details of the user's best leaderboard performance by score and by rank
    /// </summary>
    public record GetUsersBestLeaderboardPerformanceResponse(
        Models.BestLeaderboardPerformance BestScore,
        Models.BestLeaderboardPerformance BestRank);
}
