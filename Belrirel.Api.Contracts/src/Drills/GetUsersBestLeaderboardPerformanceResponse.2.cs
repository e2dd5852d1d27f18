/*
 * Wraps a single leaderboard entry for the user's best result, which may be null.
 */
using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

public class GetUsersBestLeaderboardPerformanceResponse
{
    public LeaderboardPlayer? BestPerformance { get; set; }
}
