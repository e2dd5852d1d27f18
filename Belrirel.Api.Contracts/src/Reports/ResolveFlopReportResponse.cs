using Belrirel.Api.Contracts.Common;
using Belrirel.Api.Contracts.Reports.Reports;
using Poker.Solvers.UniversalSolver.Lib.Features;

namespace Belrirel.Api.Contracts.Reports;

/// <summary>
/// Response containing the resolved solve schema and flop context for a report.
/// The client uses this to construct the grid axes, board, and pot via Tools/Solving ports.
/// </summary>
public sealed class ResolveFlopReportResponse : ResponseBase
{
    /// <summary>Resolved solving schema (street, snapshot, parameters).</summary>
    public SolvingSchema Schema { get; init; } = null!;

    /// <summary>Flop context (suits, board, strategy/action serializations, pot).</summary>
    public FlopReport Report { get; init; } = null!;
}
