using Belrirel.Api.Contracts.Drills.Models;
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Response containing all leaderboards in the system.
/// </summary>
public record DrillLeaderboardsResponse(List<DrillLeaderboard> Leaderboards, int PageCount);
