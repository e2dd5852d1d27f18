/*
 * Lists the drill leaderboard types available to the client.
 */
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.Drills;

public sealed class DrillLeaderboardsResponse
{
    /// <summary>
    /// Unlike the init-only properties nearby, this setter stays writable after construction.
    /// </summary>
    public List<DrillLeaderboardType> Leaderboards { get; set; } = null!;
}
