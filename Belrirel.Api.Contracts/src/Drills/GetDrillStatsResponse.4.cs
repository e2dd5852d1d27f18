using Belrirel.Core.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Response for getting user-specific drill statistics
/// </summary>
public class GetDrillStatsResponse
{
    /// <summary>
    /// Nullable; written as stats: null when unset, since web defaults keep nulls.
    /// </summary>
    public DrillStats? Stats { get; set; }
}
