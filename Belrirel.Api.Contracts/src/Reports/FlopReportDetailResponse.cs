using Belrirel.Api.Contracts.Common;
using Belrirel.Api.Contracts.Reports.Reports;
using Belrirel.Core;
using Poker.Solvers.UniversalSolver.Lib.Features;

namespace Belrirel.Api.Contracts.Reports;

/// <summary>
/// Response containing per-grid holecard values for the selected actual index.
/// </summary>
public sealed class FlopReportDetailResponse(
    FlopReportHandAggResponse aggregate,
    FlopReportCategoryTotalsResponse categoryTotals
) : ResponseBase
{
    /// <summary>
    /// Both parts are get-only and bound by constructor parameter name, so renaming a parameter
    /// breaks deserialization.
    /// </summary>
    public FlopReportHandAggResponse Aggregate { get; } = aggregate;
    public FlopReportCategoryTotalsResponse CategoryTotals { get; } = categoryTotals;
}
