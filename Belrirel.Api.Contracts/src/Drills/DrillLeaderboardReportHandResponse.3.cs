/*
 * Returns a drill hand history id after a leaderboard report.
 */
namespace Belrirel.Api.Contracts.Drills;

public class DrillLeaderboardReportHandResponse
{
    public Guid DrillHandHistoryId { get; set; }
}
