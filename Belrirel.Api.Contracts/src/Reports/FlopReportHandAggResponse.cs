using Belrirel.Api.Contracts.Common;
using Belrirel.Api.Contracts.Reports.Reports;
using Belrirel.Core;
using Poker.Solvers.UniversalSolver.Lib.Features;

namespace Belrirel.Api.Contracts.Reports;

/// <summary>
/// Response containing per-hand-AGG ev-change and perfect-mix values for the selected board card.
/// </summary>
public sealed class FlopReportHandAggResponse(
    float? evChange,
    float?[]? perfectMix,
    bool? hadNoFreqContributions
) : ResponseBase
{
    public float? EvChange { get; } = evChange;
    /// <summary>
    /// The array and its elements are both nullable; a null array and null entries are separate
    /// cases.
    /// </summary>
    public float?[]? PerfectMix { get; } = perfectMix;
    public bool? HadNoFreqContributions { get; } = hadNoFreqContributions;
}
