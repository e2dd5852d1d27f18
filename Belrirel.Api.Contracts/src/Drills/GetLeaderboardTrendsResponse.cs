/*
 * Response record with a score and rank plus nullable ScoreDelta and RankDelta.
 */
using FastEndpoints;

namespace Belrirel.Api.Contracts.Drills;

public record GetLeaderboardTrendsResponse(float Score, int Rank, float? ScoreDelta, int? RankDelta);
