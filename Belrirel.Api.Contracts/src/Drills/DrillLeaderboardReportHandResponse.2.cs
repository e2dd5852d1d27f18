/*
 * Reply to a reported leaderboard hand, carrying only a status message.
 */
namespace Belrirel.Api.Contracts.Drills;

public class DrillLeaderboardReportHandResponse
{
    public string Message { get; set; } = null!;
}
