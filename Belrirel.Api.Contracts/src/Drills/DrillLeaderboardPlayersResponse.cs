/*
 * Wraps the ranked players of one drill leaderboard for serialization.
 */
using System.Collections.Generic;
using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

public sealed class DrillLeaderboardPlayersResponse
{
    /// <summary>
    /// Stays null unless set, because null! only quiets the compiler.
    /// </summary>
    public List<LeaderboardPlayer> Players { get; init; } = null!;
}
