using Belrirel.Core.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Response for getting a specific drill hand
/// </summary>
public class GetDrillHandResponse
{
    /// <summary>
    /// Nullable; written as drillHand: null when unset, since web defaults keep nulls.
    /// </summary>
    public DrillHandHistory? DrillHand { get; set; }
}
