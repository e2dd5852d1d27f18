/*
 * Groups leaderboards into category and subcategory lists, both starting empty.
 */
using Poker.Enums;

namespace Belrirel.Api.Contracts.Drills;

public class DrillLeaderboardsResponse
{
    public List<DrillCategoryLeaderboard> Category { get; set; } = [];
    public List<DrillSubCategoryLeaderboard> SubCategory { get; set; } = [];
}
