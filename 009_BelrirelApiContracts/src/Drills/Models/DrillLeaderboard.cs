namespace Belrirel.Api.Contracts.Drills.Models;

/// <summary>
/// One leaderboard in <see cref="Belrirel.Api.Contracts.Drills.DrillLeaderboardsResponse"/>. Nothing reads its fields yet.
/// </summary>
public record DrillLeaderboard;
