/*
 * Lists the players on one leaderboard, identified by category and subcategory; the list starts
 * empty.
 */
using Poker.Enums;
using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

public class DrillLeaderboardPlayersResponse
{
    public DrillLeaderboardCategory Category { get; set; }

    public DrillLeaderboardSubCategory SubCategory { get; set; }

    public List<LeaderboardPlayer> Players { get; set; } = [];
}
