/*
 * Record pairing a SimLibraryId with a float score and an integer rank.
 */
namespace Belrirel.Api.Contracts.Drills.Models;

public record BestLeaderboardPerformance(Guid SimLibraryId, float Score, int Rank);
