using System.ComponentModel.DataAnnotations;
using Belrirel.Api.Contracts.Drills.Models;

namespace Belrirel.Api.Contracts.Drills;

/// <summary>
/// Session is a required member, so deserializing a payload without it throws.
/// </summary>
public sealed class DrillLeaderboardReportHandRequest
{
    /// <summary>
    /// The drill session metadata and hand answers.
    /// </summary>
    [Required]
    public required DrillSessionDto Session { get; init; }
}
