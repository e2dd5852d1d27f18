using System.ComponentModel.DataAnnotations;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Reports the outcome and the score the server gave the hand.
/// </summary>
public sealed class DrillLeaderboardReportHandResponse
{
    [Required]
    public bool Success { get; init; }

    public float HandScore { get; init; }
}
