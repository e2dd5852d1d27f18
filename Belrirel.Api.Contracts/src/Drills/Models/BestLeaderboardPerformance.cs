namespace Belrirel.Api.Contracts.Drills.Models
{
    /// <summary>
    /// Best performance for a sim library leaderboard
    /// </summary>
    public record BestLeaderboardPerformance(
        Guid SimLibraryId,
        float Score,
        int Rank
    );
}
