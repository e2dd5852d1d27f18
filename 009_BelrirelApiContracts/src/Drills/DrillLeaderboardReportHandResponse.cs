using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Reports the outcome only as a flag, with no further detail.
/// </summary>
public sealed class DrillLeaderboardReportHandResponse
{
    [Required]
    public bool Success { get; init; }
}
