/*
 * Leaderboard entries for one response; the list starts empty rather than null.
 */
using Belrirel.Api.Contracts.Drills.Models;
using System.Collections.Generic;

namespace Belrirel.Api.Contracts.Drills;

public class DrillLeaderboardPlayersResponse
{
    public List<LeaderboardPlayer> Players { get; set; } = new();
}
