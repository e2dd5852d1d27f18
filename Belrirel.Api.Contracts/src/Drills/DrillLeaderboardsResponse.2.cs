using Belrirel.Core.Sims.Models;
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Response containing the sim libraries that have a leaderboard.
/// </summary>
public record DrillLeaderboardsResponse(List<SimLibrary> Items, int PageCount);
