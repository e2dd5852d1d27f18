using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Response containing drill statistics.
/// </summary>
public sealed class GetDrillStatsResponse
{
    /// <summary>
    /// The drill stats summary.
    /// </summary>
    public DrillStatsSummaryDto Stats { get; init; } = null!;
}
