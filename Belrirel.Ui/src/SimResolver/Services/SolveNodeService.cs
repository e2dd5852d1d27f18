using Belrirel.Results;
using Belrirel.Ui.Features.Sims.Services;

namespace Belrirel.Ui.Features.SimResolver.Services;

/// <summary>
/// Reads the nodes of a cloud solve's tree and solves the ones that come back unsolved.
/// </summary>
public interface ISolveNodeService
{
    Task<Result<SolverNodeResponse, ApiError>> GetNodeAsync(Guid solveId, string nodeId, CancellationToken ct = default);

    Task<Result<SolverNodeData, ApiError>> GetNodeDataAsync(Guid solveId, string nodeId, string position, string include, CancellationToken ct = default);

    Task<Result<FlopSolveRecalcSubmission, ApiError>> SubmitRecalcAsync(Guid solveId, string nodeId, CancellationToken ct = default);

    Task<Result<FlopSolveRecalcJob, ApiError>> GetRecalcAsync(Guid solveId, string jobId, CancellationToken ct = default);

    /// <summary>The id the solve answers under now; the solve's own id unless the service renewed it.</summary>
    Guid GetServingSolveId(Guid solveId) => solveId;

    /// <summary>Polls a recalc job until it completes; null when the job is gone.</summary>
    Task<FlopSolveRecalcJob?> AwaitRecalcAsync(Guid solveId, FlopSolveRecalcJob job, Func<ApiError, Exception> failure, CancellationToken ct) =>
        SolveNodeClient.AwaitRecalcAsync(job, (jobId, token) => GetRecalcAsync(solveId, jobId, token), failure, ct);
}

/// <summary>A recalc's job, or the node the server wants solved first.</summary>
public sealed record FlopSolveRecalcSubmission(FlopSolveRecalcJob? Job, string? PrerequisiteNodeId);

/// <summary>A submitted flop solve, or why it wasn't submitted.</summary>
public sealed record FlopSolveSubmission(CustomSolve? Solve, string? Error);

/// <summary>One node of a solve's tree, with the sections asked for.</summary>
public sealed record SolverNodeResponse
{
    public SolverNodeView Node { get; init; } = null!;
    public string DataStatus { get; init; } = "";
    public TableStateView? Table { get; init; }
    public IReadOnlyList<ActionOptionView>? Actions { get; init; }
    public NodeNavigationView? Navigation { get; init; }
    public EvSummaryView? EvSummary { get; init; }
    public SolverNodeData? ActingData { get; init; }
    public int? PollAfterMs { get; init; }
    public LiveNodeView? Live { get; init; }
}

public sealed record SolverNodeView
{
    public string NodeId { get; init; } = "";
    /// <summary>One of <see cref="SolverNodeKinds"/>.</summary>
    public string Kind { get; init; } = "";
    public string? ActingPosition { get; init; }
    public float BbInChips { get; init; }
}

public sealed record TableStateView
{
    public IReadOnlyList<SeatView> Seats { get; init; } = [];
    public float MainPotBb { get; init; }
}

public sealed record SeatView
{
    public string Position { get; init; } = "";
    public bool HasFolded { get; init; }
    public float StackBb { get; init; }
    public float BetBb { get; init; }
}

public sealed record FlopSolveErrorView(string Message);

/// <summary>The node data statuses the server sends.</summary>
public static class SolverNodeDataStatuses
{
    public const string Stored = "stored";
    public const string Live = "live";

    /// <summary>Neither stored nor being solved live: the node has no tree beneath it yet.</summary>
    public static bool IsUnsolved(string? status) => status is not (Stored or Live);
}
