using Belrirel.Api.Contracts.Common;
using Belrirel.Api.Contracts.Reports.Reports;
using Poker.Solvers.UniversalSolver.Lib.Features;

namespace Belrirel.Api.Contracts.Reports;

/// <summary>
/// Response containing the resolved schema and report metadata context for a report.
/// The client uses this to construct card index and pot, and later request lazy content by board cards.
/// </summary>
public sealed class FlopReportMetaResponse : ResponseBase
{
    /// <summary>Resolved solving schema (street, snapshot, parameters).</summary>
    public SolvingSchema Schema { get; init; } = null!;

    /// <summary>Flop report metadata (suits, actions, pot).</summary>
    public FlopReportMeta Report { get; init; } = null!;
}
