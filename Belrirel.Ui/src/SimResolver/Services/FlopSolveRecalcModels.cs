/*
 * Immutable records holding a recalculation request for a node and the resulting job's status,
 * poll delay, error and node.
 */
namespace Belrirel.Ui.Features.SimResolver.Services;

public sealed record FlopSolveRecalcRequest(string NodeId, string Include);

public sealed record FlopSolveRecalcJob
{
    public required string JobId { get; init; }
    public string Status { get; init; } = "";
    public int? PollAfterMs { get; init; }
    public string? Error { get; init; }
    public SolverNodeResponse? Node { get; init; }
}
