/*
 * Returns a user's best leaderboard performances, split into category and subcategory lists that
 * both start empty.
 */
using Poker.Enums;

namespace Belrirel.Api.Contracts.Drills;

public class GetUsersBestLeaderboardPerformanceResponse
{
    public List<BestLeaderboardPerformance> Category { get; set; } = [];
    public List<BestLeaderboardPerformance> SubCategory { get; set; } = [];
}
