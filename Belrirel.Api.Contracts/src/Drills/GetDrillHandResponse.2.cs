using System.ComponentModel.DataAnnotations;
using Belrirel.Api.Contracts.Common;
using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Response containing a drill hand history.
/// </summary>
public sealed class GetDrillHandResponse : ResponseBase
{
    /// <summary>
    /// Whether the drill hand was found.
    /// </summary>
    [Required]
    public bool Found { get; init; }

    /// <summary>
    /// The drill hand history if found.
    /// </summary>
    public DrillHandHistoryDetail? Hand { get; init; }
}
