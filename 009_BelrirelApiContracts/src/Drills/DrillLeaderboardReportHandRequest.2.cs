using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.Drills;

public class DrillLeaderboardReportHandRequest
{
    /// <summary>
    /// Required cannot fail on these ints; omitted values bind as 0.
    /// </summary>
    [Required]
    public int Leaderboard { get; set; }

    [Required]
    public string UserId { get; set; } = null!;

    [Required]
    public int HandIndex { get; set; }
}
