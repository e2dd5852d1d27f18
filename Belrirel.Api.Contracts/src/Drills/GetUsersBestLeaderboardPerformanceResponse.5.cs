/*
 * Response pairing two BestLeaderboardPerformance values, BestScore and BestRank.
 */
using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

public record GetUsersBestLeaderboardPerformanceResponse(
    BestLeaderboardPerformance BestScore,
    BestLeaderboardPerformance BestRank
);
